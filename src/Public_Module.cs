/*
 * Static database helpers for a SQL Server back end. CheckDBExistence opens an OLE DB connection
 * with the supplied credentials and passes it to RunExecuteScalar, which runs one scalar query,
 * reads the result as a boolean and then closes and disposes that connection. CheckPKForDocNCAD
 * runs a key-column count query against the document and CAD component tables and saves a settings
 * flag from the CAD result.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using VestLocalization;

namespace FenroVel
{
    public static class Public_Module
    {
        public static bool RunExecuteScalar(string query, OleDbConnection oConn)
        {
            try
            {
                // A scalar of database_id 5 converts to true; no matching row yields null, which
                // converts to false.
                OleDbCommand cmd = new OleDbCommand(query, oConn);
                bool returnValue = Conversions.ToBoolean(cmd.ExecuteScalar());
                return returnValue;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The connection is closed and disposed on every path, so callers must not reuse
                // it after this call.
                oConn.Close();
                oConn.Dispose();
                oConn = null;
            }
        }

        public static bool CheckDBExistence(string dbName, string plainTextUserName, string plainTextPwd)
        {
            try
            {
                string oConnStr;
                oConnStr = "Provider= " + FenvoRa.MComponent.outility.SQLProvider + "; Data Source=" + FenvoRa.MComponent.SQLServerName + "; User id=" + plainTextUserName + "; Password=" + plainTextPwd + ";";
                OleDbConnection oConn;
                oConn = new OleDbConnection(oConnStr);
                oConn.Open();
                // Single quotes are doubled so the name stays inside the SQL literal; a null name
                // becomes an empty string.
                string query = "SELECT database_id FROM sys.databases WHERE Name = '" + (dbName ?? "").Replace("'", "''") + "'";
                // False covers both a missing database and any query error, and both show the
                // message.
                if (!RunExecuteScalar(query, oConn))
                {
                    Interaction.MsgBox(dbName + " " + resManager.GetString("DoesNotExist") + " " + resManager.GetString("PleaseChooseACorrectDatabase"), MsgBoxStyle.ApplicationModal, "HyDraw Library Manager " + FenvoRa.MComponent.outility.ReleaseYear);
                    return false;
                }
            }
            catch
            {
                // A failure to open the connection returns false without a message.
                return false;
            }
            return true;
        }

        public static bool CheckPKForDocNCAD()
        {
            FenvoRa.GeometryData geometryData = new FenvoRa.GeometryData("", null, 0);
            {
                var withBlock = mvarComponentData;
                string query = "SELECT COUNT(1)  FROM INFORMATION_SCHEMA.KEY_COLUMN_USAGE WHERE TABLE_NAME = 'DWGHeader' AND COLUMN_NAME = 'ID' AND CONSTRAINT_NAME = (SELECT name FROM sysobjects WHERE xtype = 'PK' AND parent_obj=(SELECT id FROM sysobjects WHERE NAME ='DWGHeader'))";
                withBlock.ModifyCompDocTable(query, null);
                // True from the CAD table query clears the flag; false sets it.
                if (geometryData.ModifyCompCADTable(query, null))
                {
                    My.MySettingsProperty.Settings.SortOrderCheckForDocNCAD = false;
                    My.MySettingsProperty.Settings.Save();
                }
                else
                {
                    My.MySettingsProperty.Settings.SortOrderCheckForDocNCAD = true;
                    My.MySettingsProperty.Settings.Save();
                }
            }
            // The outcome is carried only by the saved setting; the method returns false on every
            // path.
            return false;
        }

        private static VestLocalization.ResManager resManager = new VestLocalization.ResManager();
        public static bool IsLoginFailMsgShownSubSys = false;
        public static int SelApplicationID = 1;
        /// <summary>
        /// Shared component instance used for the document-table query.
        /// </summary>
        private static ComponentData mvarComponentData = new ComponentData("", null, 0);
    }
}
