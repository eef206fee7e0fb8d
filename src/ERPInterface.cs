/*
 * Reads an Excel workbook through OLE DB. The constructor opens one connection to the given path,
 * and ReadExcel fills a DataTable from a caller-supplied query on that connection.
 * CloseConnection, Dispose or the finalizer release the connection. Exceptions from opening and
 * reading are caught and not rethrown, so a failure shows up only as a null result or a closed
 * connection.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace FenroVel
{
    public class ERPInterface : IDisposable
    {
        private string oERPExcelPAth;
        /// <summary>
        /// Set by the constructor. It stays null if building it fails and is closed if Open fails.
        /// CloseConnection resets it to null.
        /// </summary>
        private OleDbConnection ODbConnection;

        #region IDisposable Support
        private bool disposed = false; // To detect redundant calls      

        /// <summary>
        /// CloseConnection runs on every call, from Dispose() and from the finalizer alike, outside
        /// the disposed check. It tolerates repeated calls because it nulls the connection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    disposed = true;
                }
            }
            // Dispose unmanaged objects now
            CloseConnection();
        }

        ~ERPInterface()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


        /// <summary>
        /// Returns null for an empty query, and null when the table cannot be filled.
        /// </summary>
        public DataTable ReadExcel(string sqlReadExcel)
        {
            DataTable Data = null;

            try
            {
                if (!string.IsNullOrEmpty(sqlReadExcel))
                {
                    Data = new DataTable("ModelProperties");
                    // The adapter uses the shared connection; Fill opens a closed connection
                    // itself and closes it again afterwards.
                    OleDbDataAdapter ODa = new OleDbDataAdapter(sqlReadExcel, ODbConnection);
                    try
                    {
                        ODa.Fill(Data);
                    }
                    catch (Exception Ex)
                    {
                        // A failed fill returns null rather than a partly filled table.
                        Data = null;
                    }
                    finally
                    {
                        ODa.Dispose();
                        ODa = null;
                    }
                 }


            }
            catch (Exception ex)
            {
            }
            return Data;
        }

        public ERPInterface(string ERPPath)
        {
            try
            {
                oERPExcelPAth = ERPPath;
                // Extended Properties "excel 8.0" selects the Excel 97-2003 workbook format. The
                // provider name comes from FenvoRa.MComponent.outility.AccessProvider.
                string connString = "Provider=" + FenvoRa.MComponent.outility.AccessProvider + ";Data Source=" + ERPPath + ";Extended Properties=excel 8.0;";
                ODbConnection = new OleDbConnection(connString);
                ODbConnection.Open();
            }
            catch (Exception Ex)
            {
            }
        }

        public void CloseConnection()
        {
            try
            {
                if (ODbConnection != null)
                {
                    ODbConnection.Close();
                    ODbConnection = null;
                }
                // Runs even when no connection was open, so OLE DB object pooling can be cleared
                // on every close.
                OleDbConnection.ReleaseObjectPool();
            }
            catch (Exception ex)
            {
            }
        }

        public static void Log(string str)
        {
        }
    }
}
