using System;
using System.Data;
using System.Data.OleDb;
using HyDrawLibraryManager_Utility;

namespace FenvoRa
{
    /// <summary>
    /// The CAD-drawing links of models (table DWGHeader in ComponentData), kept as ComponentData
    /// keeps the document links in ComponentDocuments.
    /// </summary>
    public class GeometryData : IDisposable
    {
        public OleDbConnection oConn;

        /// <summary>
        /// Opens ComponentData as ComponentData does: the Access file in the folder (a blank folder
        /// falls back to MComponent.DataFodlerPath), or the SQL catalog when the utility says so.
        /// A connection that fails to open stays closed, and the methods below then return false.
        /// </summary>
        public GeometryData(string DataFolder = "", object HydrawUtility = null, short showMsg = 0)
        {
            if (HydrawUtility == null)
            {
                MComponent.outility = new CUtility();
                MComponent.GetUtility();
            }

            string connectionString;
            if (!MComponent.UseSQLLibrary)
            {
                if (string.IsNullOrWhiteSpace(DataFolder))
                {
                    DataFolder = MComponent.DataFodlerPath;
                }
                connectionString = "Provider=" + MComponent.outility.AccessProvider + ";Data Source=" + DataFolder + "\\ComponentData.mdb";
            }
            else
            {
                MComponent.SetEncryptor();
                connectionString = "Provider= " + MComponent.outility.SQLProvider + " ;Data Source=" + MComponent.SQLServerName + ";Initial Catalog=" + MComponent.outility.SQLComponentData + ";User ID=" + MComponent.DecryptText(MComponent.SQLUserName) + ";Password=" + MComponent.DecryptText(MComponent.SQLPassword) + ";";
            }

            oConn = new OleDbConnection(connectionString);
            try
            {
                oConn.Open();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Deletes every CAD-drawing link of a model, as DeleteAllDocsLink does for its documents.</summary>
        public bool DeleteAllCADFileLink(int modelCodeID)
        {
            try
            {
                var cmd = new OleDbCommand("DELETE FROM DWGHeader WHERE ModelCodeID = ?", oConn);
                cmd.Parameters.AddWithValue("ModelCodeID", modelCodeID);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Upgrades DWGHeader once, as ModifyCompDocTable upgrades ComponentDocuments: the old key is
        /// dropped, SortOrder is added and set to 0, and an auto-numbered ID is added and made the
        /// key PK_DWGHeader, all in one transaction. Returns true when the table has that layout
        /// (already or now) and false when the upgrade failed and was rolled back. The first
        /// argument is not read, as in ModifyCompDocTable (CheckPKForDocNCAD passes a query there).
        /// </summary>
        public bool ModifyCompCADTable(string DataFolder = "", object HydrawUtility = null)
        {
            if (HydrawUtility == null)
            {
                MComponent.outility = new CUtility();
            }
            MComponent.UseSQLLibrary = MComponent.outility.UseSQLLibrary;

            OleDbTransaction oTrn = null;
            try
            {
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }
                oTrn = oConn.BeginTransaction();

                bool hasSortOrder;
                var query = new OleDbCommand();
                query.Connection = oConn;
                query.Transaction = oTrn;
                if (MComponent.UseSQLLibrary)
                {
                    query.CommandText = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'DWGHeader' AND COLUMN_NAME = 'SortOrder'";
                    hasSortOrder = Convert.ToInt32(query.ExecuteScalar()) != 0;
                }
                else
                {
                    // As for the documents, the probe fails when the column is missing.
                    query.CommandText = "SELECT TOP 1 SortOrder FROM DWGHeader";
                    try
                    {
                        query.ExecuteNonQuery();
                        hasSortOrder = true;
                    }
                    catch (OleDbException)
                    {
                        hasSortOrder = false;
                    }
                }

                if (!hasSortOrder)
                {
                    string[] steps;
                    if (MComponent.UseSQLLibrary)
                    {
                        steps = new[] { "ALTER TABLE DWGHeader DROP CONSTRAINT [DWGHeader$PrimaryKey]", "ALTER TABLE DWGHeader ADD SortOrder INT", "UPDATE DWGHeader SET SortOrder = 0", "ALTER TABLE DWGHeader ADD ID INT IDENTITY(1,1)", "ALTER TABLE DWGHeader ADD CONSTRAINT PK_DWGHeader PRIMARY KEY (ID)" };
                    }
                    else
                    {
                        steps = new[] { "ALTER TABLE DWGHeader DROP CONSTRAINT PrimaryKey", "ALTER TABLE DWGHeader ADD COLUMN SortOrder INT", "UPDATE DWGHeader SET SortOrder = 0", "ALTER TABLE DWGHeader ADD COLUMN ID AUTOINCREMENT", "ALTER TABLE DWGHeader ADD CONSTRAINT PK_DWGHeader PRIMARY KEY (ID)" };
                    }
                    foreach (string step in steps)
                    {
                        var cmd = new OleDbCommand(step, oConn);
                        cmd.Transaction = oTrn;
                        cmd.ExecuteNonQuery();
                    }
                }

                oTrn.Commit();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (oTrn != null)
                {
                    oTrn.Dispose();
                }
            }
        }

        public void Dispose()
        {
            if (oConn != null)
            {
                oConn.Close();
                oConn = null;
            }
        }
    }
}
