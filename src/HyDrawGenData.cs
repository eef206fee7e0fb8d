/*
 * Opens one OleDb connection, to an Access .mdb file or to a SQL Server catalog depending on
 * settings copied into the shared FenvoRa.MComponent, and answers library, unit, property and
 * connection-type queries over it. Reads go through FillUsingAdapterAndReturnDataTable or the
 * ExecuteScalar helpers, which turn failures into null, empty text, 0 or false. Single writes go
 * through TransactedCommandExicuteNonQuery, one transaction per statement. Schema upgrade and
 * migration methods add tables and columns and reconcile unit data from XML files under the common
 * application data folder; units must be migrated before categories, links and conversions.
 * Dispose or CloseConnection releases the connection.
 */
using HyDrawLibraryManager_Utility;
using HyDrawSystem.Utilities;
using Microsoft.Office.Interop.Access.Dao;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace FenroVel
{
    /// <summary>
    /// Owns oConn for its whole life: the constructor opens it, every query method uses it without
    /// reopening it, and Dispose, the finalizer or CloseConnection close it and set it to null.
    /// After that, the scalar helpers return their empty defaults, while adapter-based methods can
    /// throw, because they catch only OleDbException.
    /// </summary>
    public class HyDrawGenData : IDisposable
    {
        /// <summary>
        /// Public so other code can reuse the same connection. It is a closed connection when Open
        /// failed in the constructor, and null after CloseConnection.
        /// </summary>
        public System.Data.OleDb.OleDbConnection oConn;
        /// <summary>
        /// Decrypted SQL password; set only on the SQL Server path and null for Access. It masks
        /// the password when the connection string is logged, and it is passed to the database
        /// existence check when opening fails.
        /// </summary>
        private string plainTextPwd;
        /// <summary>
        /// Built once in the constructor; on the SQL Server path it holds the decrypted user name
        /// and password.
        /// </summary>
        private string connectionString;
        /// <summary>
        /// Decrypted SQL user name, set only on the SQL Server path, for the same existence check.
        /// </summary>
        private string plainTextUserName;
        /// <summary>
        /// Static, so every instance shares it: it remembers the last catalog name for which a
        /// failed open with showMsg 0 turned out to be a missing database. The first such failure
        /// for a name returns quietly; a later failure for the same name falls through to logging
        /// and the message box.
        /// </summary>
        private static string PrevLibName = string.Empty;
        /// <summary>
        /// Full path of the .mdb file, set only on the Access path. The DAO upgrade steps open the
        /// file through it, so they depend on Access mode.
        /// </summary>
        public string datapath;
        /// <summary>
        /// Catalog name used in the SQL Server connection string. It starts as HyDrawData and is
        /// replaced by the utility's SQLHyDrawData value when that read succeeds.
        /// </summary>
        public string HyDrawData;
        /// <summary>
        /// Supplies localized texts for the error messages and for the line type names written
        /// during the schema upgrade.
        /// </summary>
        private VestLocalization.ResManager oResManager;

        /// <summary>
        /// Set only by an explicit Dispose; the finalizer path leaves it false.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Releases the connection whether called from Dispose or from the finalizer.
        /// CloseConnection sits outside the disposed check, so every call reaches it, and it does
        /// nothing once oConn is null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.disposed = true;
                }

            }
            this.CloseConnection();
        }
        /// <summary>
        /// Closes and clears oConn and ignores any exception. If Close throws, oConn keeps its old
        /// reference, because the assignment that clears it is skipped.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (oConn is object)
                {
                    oConn.Close();
                    oConn = null;
                    ComponentData.Log("HyDrawData Con Close");
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs CloseConnection through Dispose(false) when Dispose was never called.
        /// </summary>
        ~HyDrawGenData()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already closed the connection, so the finalizer has nothing left
            // to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Relative folder appended to the common application data folder to locate the Migration
        /// XML files that the migration methods read.
        /// </summary>
        string LibPath = @"\VEST\HyDraw Library Manager 2026";
        /// <summary>
        /// Chooses the backend, builds the connection string and opens oConn. DataFolder matters
        /// only for Access; HydrawUtility supplies the settings, or a new CUtility does when it is
        /// null; showMsg controls how a missing SQL database is reported. Open failures never
        /// escape the constructor: they are logged, and no message box appears once
        /// MComponent.ConnErrorMsgShown is set.
        /// </summary>
        public HyDrawGenData(string DataFolder = "", object HydrawUtility = null, short showMsg = 0)
        {
            oResManager = new VestLocalization.ResManager();
            HyDrawData = "HyDrawData";
            try
            {
                // With no utility object, a fresh CUtility is stored in the shared
                // MComponent.outility and its settings are copied, so later instances in the
                // process see these values too.
                if (HydrawUtility is null)
                {
                    FenvoRa.MComponent.outility = new CUtility();
                    FenvoRa.MComponent.UseSQLLibrary = FenvoRa.MComponent.outility.UseSQLLibrary;
                    FenvoRa.MComponent.SQLServerName = FenvoRa.MComponent.outility.SQLServerName;
                    FenvoRa.MComponent.SQLUserName = FenvoRa.MComponent.outility.SQLUserName;
                    FenvoRa.MComponent.SQLPassword = FenvoRa.MComponent.outility.SQLPassword;
                    HyDrawData = FenvoRa.MComponent.outility.SQLHyDrawData;
                }
                else
                {
                    // Late-bound reads, so any object exposing these five members is accepted; a
                    // missing member or a failed conversion throws into the catch below. The
                    // provider names used later still come from MComponent.outility, so on this
                    // path that field must already hold an object.
                    FenvoRa.MComponent.UseSQLLibrary = Conversions.ToBoolean(((dynamic)HydrawUtility).UseSQLLibrary);
                    FenvoRa.MComponent.SQLServerName = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(((dynamic)HydrawUtility).SQLServerName);
                    FenvoRa.MComponent.SQLUserName = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(((dynamic)HydrawUtility).SQLUserName);
                    FenvoRa.MComponent.SQLPassword = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(((dynamic)HydrawUtility).SQLPassword);
                    HyDrawData = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(((dynamic)HydrawUtility).SQLHyDrawData);
                }
            }
            catch
            {
                // Any failure above falls back to Access with empty credentials. HyDrawData keeps
                // its initial value here, because SQLHyDrawData is the last value read in both
                // branches.
                FenvoRa.MComponent.UseSQLLibrary = false;
                FenvoRa.MComponent.SQLServerName = string.Empty;
                FenvoRa.MComponent.SQLUserName = string.Empty;
                FenvoRa.MComponent.SQLPassword = string.Empty;
            }
            if (!FenvoRa.MComponent.UseSQLLibrary)
            {
                // Empty or whitespace-only text falls back to MComponent.DataFodlerPath. Example:
                // DataFolder given as two spaces trims to empty, so the file becomes
                // <DataFodlerPath>\HyDrawData.mdb.
                if (string.IsNullOrEmpty(DataFolder.Trim()))
                    DataFolder = FenvoRa.MComponent.DataFodlerPath;
                datapath = DataFolder + @"\HyDrawData.mdb";
                connectionString = @"Provider=" + FenvoRa.MComponent.outility.AccessProvider + ";Data Source=" + datapath;
            }
            else
            {
                // SetEncryptor must run before DecryptText, because the stored user name and
                // password are kept encrypted in MComponent.
                FenvoRa.MComponent.SetEncryptor();
                plainTextUserName = FenvoRa.MComponent.DecryptText(FenvoRa.MComponent.SQLUserName);
                plainTextPwd = FenvoRa.MComponent.DecryptText(FenvoRa.MComponent.SQLPassword);
                // Produces Provider=<SQLProvider>;Data Source=<server>;Initial
                // Catalog=<HyDrawData>;User id=<user>;Password=<password>; with the decrypted
                // values in place.
                connectionString = @"Provider=" + FenvoRa.MComponent.outility.SQLProvider + ";Data Source=" + FenvoRa.MComponent.SQLServerName + ";Initial Catalog=" + HyDrawData + ";User id=" + plainTextUserName + ";Password=" + plainTextPwd + ";";
            }
            // The connection object exists even if Open fails below, so oConn is never null after
            // construction; a failed open leaves it closed.
            oConn = new System.Data.OleDb.OleDbConnection(connectionString);
            try
            {
                oConn.Open();
                // Every occurrence of the decrypted password in the string is replaced by five
                // asterisks before logging. On the Access path plainTextPwd is null, so the string
                // is logged unchanged.
                ComponentData.Log("HyDrawData Con String = " + (string.IsNullOrEmpty(plainTextPwd) ? connectionString : connectionString.Replace(plainTextPwd, "*****")));
            }
            catch (System.InvalidOperationException opex)
            {
                // An InvalidOperationException from Open is reported as a missing Access database
                // engine, and the message names the engine build that matches the bitness of this
                // process.
                ComponentData.Log("HyDrawData Opex = " + opex.Message);
                // ConnErrorMsgShown is shared, so once any instance has shown a connection error,
                // later failures only log.
                if (!FenvoRa.MComponent.ConnErrorMsgShown)
                {
                    FenvoRa.MComponent.ConnErrorMsgShown = true;
                    if (FenvoRa.MComponent.is64BitProcess)
                    {
                        _ = Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201064BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                    else
                    {
                        _ = Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201032BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                }
            }
            catch (SEHException oex)
            {
                // An SEHException comes from native provider code. In a 64-bit process the text
                // depends on Is32BitAccess; in a 32-bit process the exception's own message is
                // shown. The exception is logged whether or not a box appears.
                if (!FenvoRa.MComponent.ConnErrorMsgShown)
                {
                    FenvoRa.MComponent.ConnErrorMsgShown = true;
                    if (FenvoRa.MComponent.is64BitProcess)
                    {
                        var strmsg = string.Empty;
                        if (FenvoRa.MComponent.Is32BitAccess())
                        {
                            strmsg = oResManager.GetString("YouAreUsing32BitMicrosoftAccessDriverIn64BitOperatingSystemPleaseReconfigure64BitMicrosoftAccessDriverAndTryAgain");
                        }
                        else
                        {
                            strmsg = oResManager.GetString("PleaseMakeSure32BitMicrosoftOfficeIsNotInstalledAsThisWillCauseConfigurationInconsistenciesWithThe64BitMicrosoftAccessDriverUsedInTheProgram");
                        }
                        _ = Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + strmsg, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                    else
                    {
                        _ = Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oex.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                }
                ComponentData.Log(oex.Message + " HyDrawData Con Open SEHException");
            }
            catch (Exception ex)
            {
                // For other exceptions on the SQL Server path, Public_Module.CheckDBExistence
                // first checks whether the catalog exists, and a missing catalog returns quietly
                // instead of being reported.
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    if (showMsg == 0)
                    {
                        // The single & evaluates both sides, so CheckDBExistence runs even when
                        // PrevLibName already equals HyDrawData. Example: the first failure for
                        // catalog X with X missing stores X and returns; a second failure for X
                        // finds PrevLibName equal and goes on to log and show the message.
                        if (!PrevLibName.Equals(HyDrawData) & !Public_Module.CheckDBExistence(HyDrawData, plainTextUserName, plainTextPwd))
                        {
                            PrevLibName = HyDrawData;
                            return;
                        }
                    }

                    else if (showMsg == 1 & !Public_Module.CheckDBExistence(HyDrawData, plainTextUserName, plainTextPwd))
                    {
                        // With showMsg 1 a missing catalog is always quiet, whatever PrevLibName
                        // holds; showMsg values other than 0 and 1 skip the existence check
                        // entirely.
                        PrevLibName = HyDrawData;
                        return;
                    }
                }
                // Reached for every Access failure, for SQL failures where the catalog exists, for
                // a repeated missing catalog under showMsg 0, and for showMsg values other than 0
                // and 1.
                Log(ex.StackTrace + " Exception Message :" + ex.Message + " HyDrawData Con Open");
                if (!FenvoRa.MComponent.ConnErrorMsgShown)
                {
                    FenvoRa.MComponent.ConnErrorMsgShown = true;
                    _ = Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + ex.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                }
            }
        }

        /// <summary>
        /// Every row of PropertyDataType; null when the query raises an OleDbException.
        /// </summary>
        public System.Data.DataTable GetPropertiesType()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT * From PropertyDataType";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "PropertyDataType");
        }

        /// <summary>
        /// Application names with their IDs in ID order; GetApplicationList reads the first column
        /// of this result.
        /// </summary>
        public System.Data.DataTable GetApplications()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select Application , ApplicationID From Applications order by ApplicationID";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ApplicationType");
        }

        /// <summary>
        /// All libraries sorted by name, in a table named LibraryData.
        /// </summary>
        public System.Data.DataTable GetLibraryDetailsList()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * from LibraryDetails order by LibraryName";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "LibraryData");
        }

        /// <summary>
        /// The numeric ID is concatenated as text; an unknown ID gives an empty table rather than
        /// null.
        /// </summary>
        public System.Data.DataTable GetLibraryDetail(int LibraryID)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * from LibraryDetails Where ID = " + Conversions.ToString(LibraryID);
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "LibraryData");
        }

        /// <summary>
        /// Only libraries whose IsSubSystem flag is false; the literal compared against comes from
        /// MComponent.GetBooleanValue. Rows whose flag is NULL match neither this query nor the
        /// subsystem one, only GetLibraryDetailsWithSubSystem.
        /// </summary>
        public System.Data.DataTable GetLibraryDetails()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * from LibraryDetails where IsSubSystem=" + FenvoRa.MComponent.GetBooleanValue(false);
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "HyDrawLibraries");
        }
        /// <summary>
        /// Counterpart of GetLibraryDetails for rows flagged true; both results use the table name
        /// HyDrawLibraries.
        /// </summary>
        public System.Data.DataTable GetLibraryDetailsForSubsystem()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * from LibraryDetails where IsSubSystem=" + FenvoRa.MComponent.GetBooleanValue(true);
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "HyDrawLibraries");
        }

        /// <summary>
        /// No filter, so regular libraries, subsystems and rows with a NULL flag all appear.
        /// </summary>
        public System.Data.DataTable GetLibraryDetailsWithSubSystem()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * from LibraryDetails";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "HyDrawLibraries");
        }

        /// <summary>
        /// Shared read path for most queries. The adapter opens oConn itself if it is closed and
        /// returns it to that state afterwards, so reads still work on a closed but non-null
        /// connection. An OleDbException gives null, and no matching rows give an empty table that
        /// still has the result's columns; callers that index rows must test for both cases.
        /// </summary>
        private System.Data.DataTable FillUsingAdapterAndReturnDataTable(string sqlselectCommand, string TableName)
        {
            var tempTable = new System.Data.DataTable(TableName);
            try
            {
                // The adapter is disposed after filling; the filled DataTable does not depend on
                // it.
                using (var adapter = new System.Data.OleDb.OleDbDataAdapter(sqlselectCommand, oConn))
                    _ = adapter.Fill(tempTable);
                return tempTable;
            }
            catch (System.Data.OleDb.OleDbException ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns an open reader on oConn, or null on any exception. The caller owns the reader
        /// and must Close it; UpdateConnectionLineAsperISO closes it in a finally block.
        /// </summary>
        private System.Data.OleDb.OleDbDataReader GetDataReaderReader(string sqlCommandText)
        {
            System.Data.OleDb.OleDbCommand oleDbCommand;
            try
            {
                oleDbCommand = new System.Data.OleDb.OleDbCommand(sqlCommandText, oConn);
                var DataReader = oleDbCommand.ExecuteReader();
                return DataReader;
            }
            catch (System.Exception ex)
            {
                return null;
            }
            finally
            {
                oleDbCommand = null;
            }
        }

        /// <summary>
        /// The inner query gathers the IDs of rows whose ParentLibraryID matches, and the outer
        /// query returns their names. Example: ParentLibraryID 4 with two children gives a Visual
        /// Basic Collection of the two names, read with a 1-based index. No children give an empty
        /// Collection; a failed query gives null.
        /// </summary>
        public Collection GetChildLibraryNames(int ParentLibraryID)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select LibraryName from LibraryDetails Where ID IN (Select ID from LibraryDetails Where ParentLibraryID = " + Conversions.ToString(ParentLibraryID) + ")";
            var tempTable = FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ChildLibrary");
            if (tempTable is object)
            {
                Collection ChildLibraryColl = new Collection();
                foreach (System.Data.DataRow dRow in tempTable.Rows)
                    ChildLibraryColl.Add(dRow[0]);
                return ChildLibraryColl;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Empty text when no row matches, when the column is NULL (DBNull prints as empty), or
        /// when the query fails.
        /// </summary>
        public string GetLibraryPath(int libraryID)
        {
            string sqlCommandText;
            sqlCommandText = "Select SymbolLibraryPath from LibraryDetails Where ID = " + Conversions.ToString(libraryID);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Same lookup by name; the quoted literal comes from MComponent.AddQuotes.
        /// </summary>
        public string GetLibraryPath(string libraryName)
        {
            string sqlCommandText;
            sqlCommandText = "Select SymbolLibraryPath from LibraryDetails Where LibraryName = " + FenvoRa.MComponent.AddQuotes(libraryName);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Zero stands for no parent, no such library, a NULL column and a failed query alike.
        /// </summary>
        public int GetParentLibraryID(int libraryID)
        {
            string sqlCommandText;
            sqlCommandText = "Select ParentLibraryID from LibraryDetails Where ID = " + Conversions.ToString(libraryID);
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Empty text for an unknown ID.
        /// </summary>
        public string GetLibraryName(int libraryID)
        {
            string sqlCommandText;
            sqlCommandText = "Select LibraryName from LibraryDetails Where ID = " + Conversions.ToString(libraryID);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// If several rows are flagged as default, ExecuteScalar returns the name from whichever
        /// row comes first, since the query has no ordering.
        /// </summary>
        public string GetDefaultLibrary()
        {
            string sqlCommandText;
            sqlCommandText = "Select LibraryName from LibraryDetails Where IsDefaultData = " + FenvoRa.MComponent.GetBooleanValue(true);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Maps a PropertyTypeID to its PropertyType text; GetPropDataTypeID performs the reverse
        /// lookup.
        /// </summary>
        public string GetPropertyTypeByID(int propDataType)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT PropertyType From PropertyDataType Where PropertyTypeID= " + Conversions.ToString(propDataType);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Same lookup returning DisplayName, the column filled by the upgrade in
        /// InsertColumnToTablePropertyDataType.
        /// </summary>
        public string GetPropertyTypeDisplayNameByID(int propDataType)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT DisplayName From PropertyDataType Where PropertyTypeID= " + Conversions.ToString(propDataType);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Unlike the ID overload, a top-level library yields its own ID. Example: library A with
        /// ParentLibraryID 0 or NULL returns A's ID; library B under parent 5 returns 5; an unknown
        /// name gives 0 from both lookups.
        /// </summary>
        public int GetParentLibraryID(string libraryName)
        {
            string sqlCommandText;
            int LibraryID = 0;
            sqlCommandText = "Select ParentLibraryID from LibraryDetails Where LibraryName = " + FenvoRa.MComponent.AddQuotes(libraryName);
            LibraryID = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            // No Parent Library. Return its Library ID itself.
            if ((LibraryID == 0))
            {
                return GetLibraryID(libraryName);
            }
            else
            {
                return LibraryID;
            }
        }

        /// <summary>
        /// NULL, zero, an unknown name and a failed query all read as 0 and so report false.
        /// </summary>
        public bool IsChildLibrary(string libraryName)
        {
            string sqlCommandText;
            int LibraryID = 0;
            sqlCommandText = "Select ParentLibraryID from LibraryDetails Where LibraryName = " + FenvoRa.MComponent.AddQuotes(libraryName);
            LibraryID = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);

            // No Parent Library.
            if ((LibraryID == 0))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Zero means not found; DeleteLibrary depends on that.
        /// </summary>
        public int GetLibraryID(string libraryName)
        {
            string sqlCommandText;
            sqlCommandText = "Select ID from LibraryDetails Where LibraryName = " + FenvoRa.MComponent.AddQuotes(libraryName);
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// EscapeSqlText doubles each single quote so the value stays one literal: it's becomes
        /// 'it''s'.
        /// </summary>
        public int GetPropDataTypeID(string propDataType)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT PropertyTypeID From PropertyDataType Where PropertyType = '" + EscapeSqlText(propDataType) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// No row, a failed query or a stored value of 0 or below all give 1, so the result is
        /// always a positive ID.
        /// </summary>
        public int GetApplicationID(string application)
        {
            string sqlCommandText;
            sqlCommandText = "Select ApplicationID From Applications where Application = '" + EscapeSqlText(application) + "'";
            var value = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (value > 0)
            {
                return value;
            }
            else // Default Application
            {
                return 1;
            }
        }

        public string GetApplicationName(int applicationId)
        {
            string sqlCommandText;
            sqlCommandText = "Select Application From Applications where ApplicationID = " + Conversions.ToString(applicationId);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// The boolean is converted with Visual Basic rules, so a true flag returns -1, not 1.
        /// False, NULL and an unknown name return 0, so callers need to test for nonzero rather
        /// than for 1.
        /// </summary>
        public int IsEvalLibrary(string libraryName)
        {
            string sqlCommandText;
            sqlCommandText = "Select IsEvalVersion from LibraryDetails Where LibraryName = " + FenvoRa.MComponent.AddQuotes(libraryName);
            return Conversions.ToInteger(GetBooleanValueUsingCommandExecuteScalar(sqlCommandText));
        }

        /// <summary>
        /// Counts rows with the name; any count above zero gives true, and a failed count reads as
        /// 0 and gives false.
        /// </summary>
        public bool isLibraryExist(string LibraryName)
        {
            string sqlCommandText;
            sqlCommandText = "Select Count(*) from LibraryDetails where LibraryName=" + FenvoRa.MComponent.AddQuotes(LibraryName);
            var LibVal = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (LibVal == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Doubles single quotes for text placed between quotes. Null passes through and adds
        /// nothing once concatenated, so a null argument is compared against an empty literal.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value is null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles closing brackets for names placed inside brackets: a]b becomes a]]b and is
        /// written as [a]]b].
        /// </summary>
        private static string EscapeSqlName(string value)
        {
            return value is null ? value : value.Replace("]", "]]");
        }

        /// <summary>
        /// Converts the first cell of the result. Null, from no row or a failed query, becomes 0;
        /// DBNull or non-numeric text throws inside the try and also becomes 0. A double is rounded
        /// to the nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4. Callers cannot
        /// tell a stored 0 from a miss.
        /// </summary>
        private int GetIntegerValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            var value = GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return Convert.ToInt32(value);
            }
            catch (System.Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Null becomes empty text and DBNull prints as empty text, so a missing row, a NULL column
        /// and a failed query all return empty.
        /// </summary>
        private string GetStringValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            var value = GetValueUsingCommandExecuteScalar(sqlCommandText);
            if (value is null)
            {
                return string.Empty;
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// Null gives false directly; DBNull throws and gives false. Numbers are true when nonzero,
        /// so a COUNT of 3 reads as true. Text must read True or False, in any letter case, or it
        /// also gives false.
        /// </summary>
        private bool GetBooleanValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            var value = GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return Convert.ToBoolean(value);
            }
            catch (System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null on any exception, so an error and an
        /// empty result look the same to every caller.
        /// </summary>
        private object GetValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            System.Data.OleDb.OleDbCommand oleDbCommand;
            try
            {
                oleDbCommand = new System.Data.OleDb.OleDbCommand(sqlCommandText, oConn);
                var value = oleDbCommand.ExecuteScalar();
                return value;
            }
            catch (System.Exception ex)
            {
                return null;
            }
            finally
            {
                oleDbCommand = null;
            }
        }

        /// <summary>
        /// Removes every link of the category from the Units link table. The boxed result is the
        /// bool from the transacted helper, which is true even when no row matched.
        /// </summary>
        public object DeleteLinkedUnints(int CategoryID)
        {
            string sqlCommandText;
            sqlCommandText = "Delete From Units where CategoryID=" + Conversions.ToString(CategoryID);
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// No duplicate check: calling twice with the same pair stores two link rows, unlike the
        /// migration methods, which count before inserting.
        /// </summary>
        public object LinkedUnints(int UnitID, int CategoryID)
        {
            string sqlCommandText;
            sqlCommandText = "Insert Into Units(UnitID,CategoryID) Values(" + Conversions.ToString(UnitID) + "," + Conversions.ToString(CategoryID) + ")";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Joins Unit to the Units link table, so only units linked to the category appear.
        /// </summary>
        public System.Data.DataTable GetUnitsByCategoryID(int CategoryID)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT U.unit,U.InternalName,U.UnitPrecision from Unit as U,Units as Us where Us.UnitID=U.UnitID and Us.CategoryID = " + Conversions.ToString(CategoryID);
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "Units");
        }

        /// <summary>
        /// Includes InternalName; GetUnitsCategories returns the same rows without it.
        /// </summary>
        public System.Data.DataTable GetUnitCategories()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT UnitCategoryID, UnitCategory, InternalName From UnitCategory order by UnitCategory";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitCategory");
        }

        public System.Data.DataTable GetUnitsCategories()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT UnitCategoryID, UnitCategory From UnitCategory order by UnitCategory";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitCategory");
        }

        /// <summary>
        /// Default unit per category for one system: Imperial reads UnitIDImperial, and every other
        /// value, Metric included, reads UnitIDMetric. Categories whose default ID matches no unit
        /// drop out of the join.
        /// </summary>
        public System.Data.DataTable GetUnitCategories(EnumUnitType UnitType)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT  UnitCategory, unit";
            sqlSelectCommand += " FROM Unit, Unitcategory ";
            if (UnitType == EnumUnitType.Imperial)
            {
                sqlSelectCommand += " Where Unit.UnitId = Unitcategory.UnitIDImperial ";
            }
            else
            {
                sqlSelectCommand += " Where Unit.UnitId = Unitcategory.UnitIDMetric ";
            }

            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitCategory");
        }

        /// <summary>
        /// Matches the category by its InternalName; the overload GetDefaultUnit(string, ...)
        /// matches the display name instead.
        /// </summary>
        public string GetDefaultUnitByCatInternalName(string categoryName, EnumUnitType UnitType)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT unit";
            sqlCommandText += " FROM Unit,  Unitcategory ";
            if (UnitType == EnumUnitType.Imperial)
            {
                sqlCommandText += " Where Unit.UnitId = Unitcategory.UnitIDImperial and  UnitCategory.InternalName = " + FenvoRa.MComponent.AddQuotes(categoryName);
            }
            else
            {
                sqlCommandText += " Where Unit.UnitId = Unitcategory.UnitIDMetric and  UnitCategory.InternalName = " + FenvoRa.MComponent.AddQuotes(categoryName);
            }

            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Same query keyed by the UnitCategory display text; empty when no category or no unit
        /// matches.
        /// </summary>
        public string GetDefaultUnit(string categoryName, EnumUnitType UnitType)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT unit";
            sqlCommandText += " FROM Unit,  Unitcategory ";
            if (UnitType == EnumUnitType.Imperial)
            {
                sqlCommandText += " Where Unit.UnitId = Unitcategory.UnitIDImperial and  UnitCategory.UnitCategory = " + FenvoRa.MComponent.AddQuotes(categoryName);
            }
            else
            {
                sqlCommandText += " Where Unit.UnitId = Unitcategory.UnitIDMetric and  UnitCategory.UnitCategory = " + FenvoRa.MComponent.AddQuotes(categoryName);
            }

            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Returns the default unit and the category name as a table: normally one row for an
        /// existing ID, and an empty table otherwise.
        /// </summary>
        public System.Data.DataTable GetDefaultUnitNew(EnumUnitType UnitType, int CategoryID)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT unit , UnitCategory";
            sqlSelectCommand += " FROM Unit,  Unitcategory ";
            if (UnitType == EnumUnitType.Imperial)
            {
                sqlSelectCommand += " Where Unit.UnitId = Unitcategory.UnitIDImperial and  UnitCategory.UnitCategoryID = " + Conversions.ToString(CategoryID);
            }
            else
            {
                sqlSelectCommand += " Where Unit.UnitId = Unitcategory.UnitIDMetric and  UnitCategory.UnitCategoryID = " + Conversions.ToString(CategoryID);
            }

            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "uni");
        }

        /// <summary>
        /// SetCurrentUnit stores 1 for Imperial and 0 otherwise. The stored value is compared with
        /// the numeric value of EnumUnitType.Imperial; a missing row, NULL or a failed query reads
        /// as 0, and any value that is not equal gives Metric.
        /// </summary>
        public EnumUnitType GetCurrentDataUnitType()
        {
            string sqlCommandText;
            sqlCommandText = "Select CurrentUnitType From UnitSetting";
            if (GetIntegerValueUsingCommandExecuteScalar(sqlCommandText) == (double)EnumUnitType.Imperial)
            {
                return EnumUnitType.Imperial;
            }
            else
            {
                return EnumUnitType.Metric;
            }
        }

        /// <summary>
        /// The unit name is passed to GetUnitCategoryID, which looks it up in the UnitCategory name
        /// column. So the result is true only when a category of that name exists with IsUserData
        /// true; with no such category, false is returned without a second query.
        /// </summary>
        public bool IsUserDefinedUnit(string UnitName)
        {
            string sqlCommandText;
            int CategoryID;
            CategoryID = GetUnitCategoryID(UnitName);
            if (CategoryID > 0)
            {
                sqlCommandText = "Select IsUserData from UnitCategory where UnitCategoryID = " + Conversions.ToString(CategoryID);
                return GetBooleanValueUsingCommandExecuteScalar(sqlCommandText);
            }

            return false;
        }

        /// <summary>
        /// Empty text for an unknown ID.
        /// </summary>
        public string GetUnitStr(int unitID)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT Unit From Unit Where UnitID = " + Conversions.ToString(unitID);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Maps an InternalName to its display text; empty when not found.
        /// </summary>
        public string GetUnitDisplayName(string InternalName)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT Unit From Unit Where InternalName = '" + EscapeSqlText(InternalName) + "' ";
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Looks up the stored factor for one direction only. No row or a failed query converts to
        /// 0, and a stored factor of 0 or below also falls back to 1, so the caller gets an
        /// identity conversion instead of zero. Example: a stored 25.4 returns 25.4; a missing
        /// reverse pair returns 1.
        /// </summary>
        public double GetUnitConversionFactor(int FromUnitID, int ToUnitID)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT MultiplicationFactor From UnitConversion Where FromUnitID = " + Conversions.ToString(FromUnitID) + " and ToUnitID = " + Conversions.ToString(ToUnitID);
            var value = Conversions.ToDouble(GetValueUsingCommandExecuteScalar(sqlCommandText));
            if (value > 0d)
            {
                return value;
            }
            else
            {
                return 1d;
            }
        }

        /// <summary>
        /// Gives the same result as GetDefaultUnit with a category ID.
        /// </summary>
        public string GetDatabaseUnitUsed(int categoryID, EnumUnitType UnitType)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT unit";
            sqlCommandText += " FROM Unit, UnitCategory ";
            if (UnitType == EnumUnitType.Imperial)
            {
                sqlCommandText += " Where Unit.UnitId = UnitCategory.UnitIDImperial and UnitCategory.UnitCategoryID = " + Conversions.ToString(categoryID);
            }
            else
            {
                sqlCommandText += " Where Unit.UnitId = UnitCategory.UnitIDMetric and UnitCategory.UnitCategoryID = " + Conversions.ToString(categoryID);
            }

            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Default unit text for the category ID under the chosen system; empty when the category
        /// or the referenced unit is missing.
        /// </summary>
        public string GetDefaultUnit(int categoryID, EnumUnitType UnitType)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT unit";
            sqlCommandText += " FROM Unit, UnitCategory ";
            if (UnitType == EnumUnitType.Imperial)
            {
                sqlCommandText += " Where Unit.UnitId = UnitCategory.UnitIDImperial and UnitCategory.UnitCategoryID = " + Conversions.ToString(categoryID);
            }
            else
            {
                sqlCommandText += " Where Unit.UnitId = UnitCategory.UnitIDMetric and UnitCategory.UnitCategoryID = " + Conversions.ToString(categoryID);
            }

            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Reads the stored default ID directly, without joining Unit, so it returns an ID even
        /// when that unit row is gone; 0 when the category is missing.
        /// </summary>
        public int GetDefaultUnitID(int categoryID, EnumUnitType UnitType)
        {
            string sqlCommandText;
            if (UnitType == EnumUnitType.Imperial)
            {
                sqlCommandText = "SELECT  UnitIDImperial FROM UnitCategory " + " Where UnitCategoryID = " + Conversions.ToString(categoryID);
            }
            else
            {
                sqlCommandText = "SELECT  UnitIDMetric FROM UnitCategory " + " Where UnitCategoryID = " + Conversions.ToString(categoryID);
            }

            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Cross join with UnitSetting, so each matching category row carries every UnitSetting
        /// column; with one settings row there is one result row per matching category.
        /// </summary>
        public System.Data.DataTable GetUnitCategoryWithDefaultUnit(int categoryID)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT  * FROM UnitCategory,UnitSetting " + " Where UnitCategoryID = " + Conversions.ToString(categoryID);
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UntiCategory");
        }

        /// <summary>
        /// Exact lookup by display name; 0 when the name is not found.
        /// </summary>
        public int GetUnitCategoryID(string CategoryName)
        {
            string sqlCommandText;
            sqlCommandText = "Select UnitCategoryID From UnitCategory " + "where UnitCategory = '" + EscapeSqlText(CategoryName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Same lookup by InternalName; InsertValuesInUnitsTableforDublicateCategory runs the
        /// equivalent query inline.
        /// </summary>
        public int GetUnitCategoryIDByInterName(string InternalName)
        {
            string sqlCommandText;
            sqlCommandText = "Select UnitCategoryID From UnitCategory " + "where InternalName = '" + EscapeSqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        public string GetUnitCategory(int CategoryID)
        {
            string sqlCommandText;
            sqlCommandText = "Select UnitCategory From UnitCategory " + "where UnitCategoryID = " + Conversions.ToString(CategoryID);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        public int GetUnitID(string unitStr)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT UnitID From Unit Where Unit = '" + EscapeSqlText(unitStr) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// A unit linked to several categories yields the CategoryID of whichever link row comes
        /// first.
        /// </summary>
        public int GetUnitCatIDByUnitID(int UnitID)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT CategoryID From Units Where UnitID = " + Conversions.ToString(UnitID);
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Display text to InternalName; empty when the unit is missing or the column is NULL, as
        /// it is for units added by InsertUnit, which writes no InternalName.
        /// </summary>
        public string GetUnitInternalName(string unitStr)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT InternalName From Unit Where Unit = '" + EscapeSqlText(unitStr) + "'";
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        public string GetUnitInternalName(int unitID)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT InternalName From Unit Where UnitID = " + Conversions.ToString(unitID);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        public int GetUnitIDByInternalName(string InternalName)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT UnitID From Unit Where InternalName = '" + EscapeSqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Precision by display text; 0 when the unit is missing, the value is NULL or the query
        /// fails.
        /// </summary>
        public int GetUnitPrecision(string Unit)
        {
            string sqlCommandText;
            sqlCommandText = "Select UnitPrecision From Unit where Unit = '" + EscapeSqlText(Unit) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Negative stored values are clamped: -2 becomes 0, and a missing unit also gives 0.
        /// </summary>
        public int GetUnitPrecision(int UnitID)
        {
            string sqlCommandText;
            var num = default(int);
            sqlCommandText = "Select UnitPrecision From Unit where UnitID = " + Conversions.ToString(UnitID);
            num = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (num < 0)
            {
                num = 0;
            }

            return num;
        }

        /// <summary>
        /// unitType is numeric text: 1 selects UnitIDImperial and any other number selects
        /// UnitIDMetric, while text that is not a number throws out of this method. The subquery
        /// picks the category's default unit ID, and the outer query reads that unit's precision.
        /// </summary>
        public int GetUnitPrecision(int categoryID, string unitType)
        {
            string sqlCommandText;
            sqlCommandText = "Select UnitPrecision From Unit";
            if (Conversions.ToDouble(unitType) == 1d)
            {
                sqlCommandText += " where UnitID = (SELECT UnitCategory.UnitIDImperial";
            }
            else
            {
                sqlCommandText += " where UnitID = (SELECT UnitCategory.UnitIDMetric";
            }

            sqlCommandText = sqlCommandText + " FROM UnitCategory Where UnitCategoryID = " + Conversions.ToString(categoryID) + ")";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Decides between update and insert in UpdateUnitConversionFactor; a failed count reads as
        /// 0, so the insert branch is taken.
        /// </summary>
        private bool isUnitConversioFactorExists(int FromUnitID, int ToUnitID)
        {
            string sqlCommandText;
            sqlCommandText = "Select Count(*) From UnitConversion where FromUnitID = " + Conversions.ToString(FromUnitID) + " and ToUnitID = " + Conversions.ToString(ToUnitID);
            var value = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (value == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Used by InsertUnit and UpdateUnit to keep unit names unique; a failed count reports that
        /// no unit exists.
        /// </summary>
        public bool isUnitExists(string unitName)
        {
            string sqlCommandText;
            sqlCommandText = "Select Count(*) From Unit where Unit = '" + EscapeSqlText(unitName) + "' ";
            var value = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (value == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Guards InsertUnitCategory and UpdateCategoryName against duplicate names; a failed count
        /// reports that no category exists.
        /// </summary>
        public bool isUnitCategoryExists(string categoryName)
        {
            string sqlCommandText;
            sqlCommandText = "Select Count(*) From UnitCategory where UnitCategory = '" + EscapeSqlText(categoryName) + "' ";
            var value = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (value == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public bool isUnitCategoryExists(int CategoryID)
        {
            string sqlCommandText;
            sqlCommandText = "Select Count(*) From UnitCategory where UnitCategoryID = " + Conversions.ToString(CategoryID);
            var value = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (value == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The boolean is written as the text True or False, as bool.ToString gives it, and the
        /// name is escaped with EscapeSqlText rather than quoted with AddQuotes.
        /// </summary>
        public bool SetEvalLibrary(string LibraryName, bool IsEvalLibrary)
        {
            string sqlCommandText;
            sqlCommandText = "Update LibraryDetails Set IsEvalVersion  = " + IsEvalLibrary.ToString() + " Where LibraryName = '" + EscapeSqlText(LibraryName) + "'";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Refuses when the new name already exists, including renaming a category to its own name,
        /// which returns false without writing. A true result does not mean a row matched
        /// oldCatName.
        /// </summary>
        public bool UpdateCategoryName(string oldCatName, string newCatName)
        {
            string sqlCommandText;
            if (isUnitCategoryExists(newCatName) == false)
            {
                sqlCommandText = "Update UnitCategory Set UnitCategory ='" + EscapeSqlText(newCatName) + "' Where UnitCategory ='" + EscapeSqlText(oldCatName) + "'";
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }

            return false;
        }

        /// <summary>
        /// Unlike UpdateCategoryName, the new name may equal the old one ignoring case, so a change
        /// from mm to MM, or keeping the name to change only the precision, passes the uniqueness
        /// check.
        /// </summary>
        public bool UpdateUnit(string oldUnitName, string newUnitName, int precisionValue)
        {
            string sqlCommandText;
            if (isUnitExists(newUnitName) == false || string.Equals(newUnitName, oldUnitName, StringComparison.OrdinalIgnoreCase))
            {
                sqlCommandText = "Update Unit Set Unit ='" + EscapeSqlText(newUnitName) + "',UnitPrecision = " + Conversions.ToString(precisionValue) + " Where Unit ='" + EscapeSqlText(oldUnitName) + "'";
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }

            return false;
        }

        /// <summary>
        /// Keyed by InternalName, with no uniqueness check on the new display text.
        /// </summary>
        public bool UpdateUnitNameAndPrecision(string UnitInternalName, string oUnitName, int precisionValue)
        {
            string sqlCommandText;
            sqlCommandText = "Update Unit Set Unit = '" + EscapeSqlText(oUnitName) + "' ,UnitPrecision = " + Conversions.ToString(precisionValue) + " Where internalname ='" + EscapeSqlText(UnitInternalName) + "'";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Writes 1 for Imperial and 0 for anything else to every UnitSetting row;
        /// GetCurrentDataUnitType reads the value back.
        /// </summary>
        public bool SetCurrentUnit(EnumUnitType unitType)
        {
            string sqlCommandText;
            if (unitType == EnumUnitType.Imperial)
            {
                sqlCommandText = "Update UnitSetting Set CurrentUnitType  = 1 ";
            }
            else
            {
                sqlCommandText = "Update UnitSetting Set CurrentUnitType  = 0 ";
            }

            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Updates the pair if it exists and inserts it otherwise, so each From/To pair has at most
        /// one row written through here. The factor is written as a number with a decimal point,
        /// whatever the current culture.
        /// </summary>
        public bool UpdateUnitConversionFactor(int FromUnitID, int ToUnitID, double ConversionFactor)
        {
            string sqlCommandText;
            // If the existence count fails it reads as 0, and the insert branch runs.
            if (isUnitConversioFactorExists(FromUnitID, ToUnitID))
            {
                sqlCommandText = "Update UnitConversion set MultiplicationFactor = " + ConversionFactor.ToString(System.Globalization.CultureInfo.InvariantCulture) + " Where FromUnitID = " + Conversions.ToString(FromUnitID) + " and ToUnitID = " + Conversions.ToString(ToUnitID);
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }
            else
            {
                sqlCommandText = "Insert Into UnitConversion(FromUnitID,ToUnitID,MultiplicationFactor) Values(" + Conversions.ToString(FromUnitID) + "," + Conversions.ToString(ToUnitID) + "," + ConversionFactor.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }
        }

        /// <summary>
        /// Sets the flag only on the named library and clears no earlier default, so
        /// GetDefaultLibrary can see several flagged rows unless the caller clears them.
        /// </summary>
        public bool SetDefaultLibrary(string defaultLib, int value)
        {
            string sqlCommandText;
            sqlCommandText = "Update LibraryDetails set isdefaultdata=" + Conversions.ToString(value) + " where LibraryName='" + EscapeSqlText(defaultLib) + "'";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Writes both default unit IDs in one statement; the IDs are not checked against Unit.
        /// </summary>
        public bool SetDefaultUnit(int categoryID, int ImpUnitID, int MetricUnitID)
        {
            string sqlCommandText;
            sqlCommandText = "Update UnitCategory Set UnitIdMetric = " + Conversions.ToString(MetricUnitID) + ", UnitIdImperial = " + Conversions.ToString(ImpUnitID) + " Where  UnitcategoryID =" + Conversions.ToString(categoryID);
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Deletes only the UnitCategory row; its links in Units remain until DeleteLinkedUnints
        /// removes them by category ID.
        /// </summary>
        public bool DeleteUnitCategory(string catgoryName)
        {
            string sqlCommandText;
            sqlCommandText = "Delete From UnitCategory Where UnitCategory ='" + EscapeSqlText(catgoryName) + "' ";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// IsUserData is converted with Visual Basic rules, so true is stored as -1 and false as 0.
        /// A name that already exists returns false without writing.
        /// </summary>
        public bool InsertUnitCategory(string catgoryName, string InternalName, int ImperialUnitID, int MetricUnitID, bool IsUserData)
        {
            string sqlCommandText;
            if (isUnitCategoryExists(catgoryName) == false)
            {
                sqlCommandText = "Insert Into UnitCategory(UnitCategory, InternalName,UnitIDMetric, UnitIDImperial,IsUserData) Values('" + EscapeSqlText(catgoryName) + "','" + EscapeSqlText(InternalName) + "'," + Conversions.ToString(MetricUnitID) + "," + Conversions.ToString(ImperialUnitID) + "," + Conversions.ToString(Conversions.ToInteger(IsUserData)) + ")";
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }

            return false;
        }

        /// <summary>
        /// False for an unknown name, a NULL flag or a failed query.
        /// </summary>
        public bool IsUerCategory(string catgoryName)
        {
            string sqlCommandText;
            sqlCommandText = "Select IsUserData From UnitCategory " + "where UnitCategory = '" + EscapeSqlText(catgoryName) + "' ";
            return GetBooleanValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Writes only the display text and the precision; InternalName and Description stay empty,
        /// so lookups by internal name do not find the new unit.
        /// </summary>
        public bool InsertUnit(string unitName, int precisionValue)
        {
            string sqlCommandText;
            if (isUnitExists(unitName) == false)
            {
                sqlCommandText = "Insert Into Unit(Unit,UnitPrecision) Values('" + EscapeSqlText(unitName) + "'," + Conversions.ToString(precisionValue) + ")";
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }

            return false;
        }

        /// <summary>
        /// Renames by the old name and rewrites DatabaseName and SymbolLibraryPath as well; nothing
        /// checks that NewLibraryName is unused.
        /// </summary>
        public bool UpdateLibrary(string LibraryName, string NewLibraryName, string LibraryDatabaseName, string SymbolLibraryPath)
        {
            string sqlCommandText;
            sqlCommandText = "Update LibraryDetails Set LibraryName ='" + EscapeSqlText(NewLibraryName) + "', " + "DatabaseName ='" + EscapeSqlText(LibraryDatabaseName) + "', " + "SymbolLibraryPath ='" + EscapeSqlText(SymbolLibraryPath) + "' " + "Where LibraryName ='" + EscapeSqlText(LibraryName) + "'";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// ParentLibraryID is written only when it is positive; otherwise the column is left out
        /// and keeps its default, which the parent lookups read as 0 when it is NULL or zero.
        /// </summary>
        public bool AddLibrary(string LibraryName, string LibraryDatabaseName, string SymbolLibraryPath, int IsUserData, int IsDefaultData, int ParentLibraryID)
        {
            string sqlCommandText;
            if (ParentLibraryID > 0)
            {
                sqlCommandText = "Insert Into LibraryDetails (LibraryName, DatabaseName, SymbolLibraryPath, IsUserData, IsDefaultData, ParentLibraryID) ";
                sqlCommandText += " Values (" + FenvoRa.MComponent.AddQuotes(LibraryName) + ", " + FenvoRa.MComponent.AddQuotes(LibraryDatabaseName) + ", " + FenvoRa.MComponent.AddQuotes(SymbolLibraryPath) + ", " + Conversions.ToString(IsUserData) + ", " + Conversions.ToString(IsDefaultData) + ", " + Conversions.ToString(ParentLibraryID) + " )";
            }
            else
            {
                sqlCommandText = "Insert Into LibraryDetails (LibraryName, DatabaseName, SymbolLibraryPath, IsUserData, IsDefaultData) ";
                sqlCommandText += " Values (" + FenvoRa.MComponent.AddQuotes(LibraryName) + ", " + FenvoRa.MComponent.AddQuotes(LibraryDatabaseName) + ", " + FenvoRa.MComponent.AddQuotes(SymbolLibraryPath) + ", " + Conversions.ToString(IsUserData) + ", " + Conversions.ToString(IsDefaultData) + " )";
            }

            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Looks the ID up first, so an unknown name returns false without issuing a delete. Rows
        /// that point at this ID through ParentLibraryID are left as they are.
        /// </summary>
        public bool DeleteLibrary(string LibraryName)
        {
            int LibraryID;
            string sqlCommandText;
            LibraryID = GetLibraryID(LibraryName);
            if (LibraryID != 0)
            {
                sqlCommandText = "delete from LibraryDetails where ID= " + Conversions.ToString(LibraryID);
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }

            return false;
        }

        /// <summary>
        /// LibraryId arrives as text and must parse as an integer: 12 updates row 12, while 12a
        /// returns false. Both LibraryName and SymbolLibraryPath receive the LibraryName argument.
        /// </summary>
        public bool EditLibrary(string LibraryId, string LibraryName)
        {
            string sqlCommandText;
            int libraryIdValue;
            if (!int.TryParse(LibraryId, out libraryIdValue))
            {
                return false;
            }

            sqlCommandText = "Update LibraryDetails Set ";
            sqlCommandText = sqlCommandText + " LibraryName=" + FenvoRa.MComponent.AddQuotes(LibraryName);
            sqlCommandText = sqlCommandText + ", SymbolLibraryPath=" + FenvoRa.MComponent.AddQuotes(LibraryName);
            sqlCommandText = sqlCommandText + " where ID=" + Conversions.ToString(libraryIdValue);
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Reorders one property within one connection type in LinkConnectionProperty.
        /// </summary>
        public bool UpdateSortKey(int connTypeID, int PropertyID, int sortKey)
        {
            string sqlCommandText;
            sqlCommandText = "Update LinkConnectionProperty " + "Set SortKey=" + Conversions.ToString(sortKey) + " Where ConnectionTypeId =" + Conversions.ToString(connTypeID) + " and PropertyID = " + Conversions.ToString(PropertyID);
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Runs without a transaction, because SQL Server refuses CREATE, DROP and ALTER DATABASE
        /// inside a user transaction. Returns a boxed bool that callers convert; only
        /// OleDbException becomes false, and other exceptions propagate.
        /// </summary>
        private object CommandExicuteNonQueryForCreate(string sqlCommandText)
        {
            try
            {
                var oleDbCommand = new System.Data.OleDb.OleDbCommand(sqlCommandText, oConn);
                _ = oleDbCommand.ExecuteNonQuery();
                return true;
            }
            catch (System.Data.OleDb.OleDbException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Wraps one statement in its own transaction and returns true once it commits, even if no
        /// row was affected, since the row count is discarded. Separate calls are separate
        /// transactions, so a sequence of calls is not atomic: statements that committed before a
        /// failure stay. BeginTransaction needs oConn to be open.
        /// </summary>
        private bool TransactedCommandExicuteNonQuery(string sqlCommandText)
        {
            System.Data.OleDb.OleDbCommand oleDbCommand;
            System.Data.OleDb.OleDbTransaction trans = null;
            try
            {
                trans = oConn.BeginTransaction();
                oleDbCommand = new System.Data.OleDb.OleDbCommand(sqlCommandText, oConn);
                oleDbCommand.Transaction = trans;
                _ = oleDbCommand.ExecuteNonQuery();
                trans.Commit();
                return true;
            }
            catch (System.Data.OleDb.OleDbException ex)
            {
                trans.Rollback();
                return false;
            }
            finally
            {
                trans.Dispose();
            }
        }

        /// <summary>
        /// Joins the caller's transaction; the caller commits or rolls back according to the
        /// result, as AddBaseLibraryField does.
        /// </summary>
        private bool CommandExicuteNonQuery(string sqlCommandText, System.Data.OleDb.OleDbTransaction oledbtrans)
        {
            try
            {
                var oleDbCommand = new System.Data.OleDb.OleDbCommand(sqlCommandText, oConn);
                oleDbCommand.Transaction = oledbtrans;
                _ = oleDbCommand.ExecuteNonQuery();
                return true;
            }
            catch (System.Data.OleDb.OleDbException ex)
            {
                return false;
            }
        }

        public static void Log(string str)
        {
        }

        /// <summary>
        /// Copies the first column, the Application name, into an array in ApplicationID order.
        /// Example: three rows give a three-element array; no rows or a failed query give null, not
        /// an empty array.
        /// </summary>
        public string[] GetApplicationList()
        {
            string[] appArray;
            System.Data.DataTable tempTable = null;
            try
            {
                tempTable = GetApplications();
            }
            catch (System.Exception ex)
            {
            }

            if (tempTable is object)
            {
                if (tempTable.Rows.Count > 0)
                {
                    appArray = new string[tempTable.Rows.Count];
                    {
                        var withBlock = tempTable;
                        int counter;
                        var loopTo = withBlock.Rows.Count - 1;
                        for (counter = 0; counter <= loopTo; counter++)
                            appArray[counter] = Conversions.ToString(withBlock.Rows[counter][0]);
                    }

                    return appArray;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Adds ParentLibraryID under a transaction. If the column already exists, the ALTER fails,
        /// the transaction rolls back and false is returned, so false can also mean the column is
        /// already there.
        /// </summary>
        public bool AddBaseLibraryField()
        {
            System.Data.OleDb.OleDbTransaction trans = null;
            try
            {
                trans = oConn.BeginTransaction();
            }
            catch (System.Exception ea)
            {
                return false;
            }

            string sqlcmd;
            // The column type text comes from MComponent.GetDataType.
            sqlcmd = "ALTER table LibraryDetails ADD ParentLibraryID " + FenvoRa.MComponent.GetDataType("long");
            if (CommandExicuteNonQuery(sqlcmd, trans) == false)
            {
                trans.Rollback();
                trans.Dispose();
                return false;
            }

            trans.Commit();
            trans.Dispose();
            return true;
        }

        /// <summary>
        /// The schema restrictions are catalog, schema, table name and table type, so only the
        /// table name filters. Units is created only when no such table is listed; the method
        /// returns true either way, and a failing CREATE throws to the caller.
        /// </summary>
        public bool CreateNewTableUnits()
        {
            string strsql;
            var cmd = new System.Data.OleDb.OleDbCommand();
            string[] restrictions = new string[] { null, null, "Units", null };
            System.Data.DataTable dt = oConn.GetSchema("Tables", restrictions);
            if (dt.Rows.Count == 0)
            {
                strsql = "CREATE TABLE Units(UnitID " + FenvoRa.MComponent.GetDataType("Number") + " , CategoryID " + FenvoRa.MComponent.GetDataType("Number") + ")";
                cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                _ = cmd.ExecuteNonQuery();
            }

            restrictions = null;
            cmd.Dispose();
            cmd = null;
            dt.Dispose();
            dt = null;
            return true;
        }

        /// <summary>
        /// TOP 1 reads the column list with at most one row, and Fill returns the columns even when
        /// the table is empty. Each column is added only when missing, so reruns change nothing.
        /// </summary>
        public bool AddColumnsToUnitCategory()
        {
            string strsql;
            strsql = "Select TOP 1 * from UnitCategory";
            var tmptable = new System.Data.DataTable();
            var adapter = new System.Data.OleDb.OleDbDataAdapter(strsql, oConn);
            _ = adapter.Fill(tmptable);
            int ColIndex = tmptable.Columns.IndexOf("InternalName");
            var cmd = new System.Data.OleDb.OleDbCommand();
            if (ColIndex == -1)
            {
                strsql = "ALTER TABLE UnitCategory ADD InternalName " + FenvoRa.MComponent.GetDataType("TEXT(100)");
                cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                _ = cmd.ExecuteNonQuery();
            }

            ColIndex = tmptable.Columns.IndexOf("IsUserData");
            cmd = new System.Data.OleDb.OleDbCommand();
            if (ColIndex == -1)
            {
                string[] restrictions = new string[] { null, null, "UnitCategory", null };
                tmptable = oConn.GetSchema("Tables", restrictions);
                strsql = "ALTER TABLE UnitCategory ADD IsUserData " + FenvoRa.MComponent.GetDataType("YESNO");
                cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                _ = cmd.ExecuteNonQuery();
                DBEngine dbEngine;
                Database dB;
                Field DBField;
                Property DBProperty;
                // After IsUserData is added through OleDb, DAO opens the same .mdb by datapath to
                // attach the DisplayControl field property; this needs Access mode, because
                // datapath is set only there.
                dbEngine = new DBEngineClass();
                dB = dbEngine.OpenDatabase(datapath);
                DBField = dB.TableDefs["UnitCategory"].Fields["IsUserData"];
                DBProperty = DBField.CreateProperty("DisplayControl", DataTypeEnum.dbInteger, 106);
                DBField.Properties.Append(DBProperty);
            }

            adapter.Dispose();
            adapter = null;
            tmptable.Dispose();
            tmptable = null;
            return true;
        }

        /// <summary>
        /// Reads categories from the second table of UnitCategory.xml; in the projection, column 1
        /// is InternalName and column 2 is the display name. For every XML row whose display name
        /// equals EquivalentUCategory, compared case-sensitively, its InternalName is written to
        /// the database category named UnitCategory. Example: database category MyFlow mapped to
        /// XML category Flow receives Flow's internal name.
        /// </summary>
        public bool InsertValuesInUnitCategory(string UnitCategory, string EquivalentUCategory)
        {
            var dset = new System.Data.DataSet();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\UnitCategory.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            var dtab = dview.ToTable(false, new[] { "UnitCategoryID", "InternalName", "UnitCategory", "UnitIDMetric", "UnitIDImperial" });
            string strSql;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            for (int counter = 0, loopTo = dtab.Rows.Count - 1; counter <= loopTo; counter++)
            {
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(dtab.Rows[counter][2], EquivalentUCategory, false)))
                {
                    strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Update UnitCategory Set InternalName = '", dtab.Rows[counter][1]), "' Where UnitCategory = '"), EscapeSqlText(UnitCategory)), "'"));
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
            }

            dset.Dispose();
            dset = null;
            dview.Dispose();
            dview = null;
            strSql = null;
            dtab.Dispose();
            dtab = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// For a user category with no XML twin: InternalName becomes the name without spaces, so
        /// Flow Rate gives FlowRate, and IsUserData is set. The update must come first, because
        /// InsertValuesInUnitsTableforDublicateCategory then finds the category by that same
        /// spaceless name; there, EquivalentUCategory is matched against XML internal names, not
        /// display names.
        /// </summary>
        public bool InsertValuesForDublicateUnitCategory(string UnitCategory, string EquivalentUCategory)
        {
            string strSql;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            strSql = "Update UnitCategory Set InternalName = '" + EscapeSqlText(UnitCategory.Replace(" ", "")) + "' , IsUserData = " + FenvoRa.MComponent.GetBooleanValue(true) + " Where UnitCategory = '" + EscapeSqlText(UnitCategory) + "'";
            cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
            _ = cmd.ExecuteNonQuery();
            InsertValuesInUnitsTableforDublicateCategory(UnitCategory.Replace(" ", ""), EquivalentUCategory);
            strSql = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Reconciles every XML category. Each one is counted in the database by its name in upper
        /// case, by its name in lower case, or by its InternalName. Its metric and imperial unit
        /// IDs from UnitCategory.xml are mapped to internal names through Unit.xml and then to this
        /// database's UnitIDs, since the IDs can differ. Units must be migrated first: an internal
        /// name not yet in Unit gives null, which converts to 0.
        /// </summary>
        public bool InsertValuesInUnitCategory()
        {
            var dset = new System.Data.DataSet();
            System.Data.DataSet dset1 = new System.Data.DataSet();
            string strSql;
            int EqMetricUnitId;
            int EqImperialUnitId;
            string EqMUnit = null;
            string EqIUnit = null;
            int count;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\UnitCategory.xml");
            dset1.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Unit.xml");
            var dviw1 = new System.Data.DataView(dset1.Tables[1]);
            var dviw = new System.Data.DataView(dset.Tables[1]);
            var dtab1 = dviw1.ToTable(false, new[] { "UnitID", "InternalName" });
            var dtab = dviw.ToTable(false, new[] { "UnitCategoryID", "InternalName", "UnitCategory", "UnitIDMetric", "UnitIDImperial" });
            for (int counter = 0, loopTo = dtab.Rows.Count - 1; counter <= loopTo; counter++)
            {
                strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("Select Count (*) From UnitCategory where UnitCategory = '" + dtab.Rows[counter][2].ToString().ToUpper() + "' OR UnitCategory= '" + dtab.Rows[counter][2].ToString().ToLower() + "' OR InternalName= '", dtab.Rows[counter][1]), "' "));
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                count = Conversions.ToInteger(cmd.ExecuteScalar());
                EqMetricUnitId = Conversions.ToInteger(dtab.Rows[counter][3]);
                EqImperialUnitId = Conversions.ToInteger(dtab.Rows[counter][4]);
                for (int counter1 = 0, loopTo1 = dtab1.Rows.Count - 1; counter1 <= loopTo1; counter1++)
                {
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(EqMetricUnitId, dtab1.Rows[counter1][0], false)))
                    {
                        EqMUnit = Conversions.ToString(dtab1.Rows[counter1][1]);
                    }

                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(EqImperialUnitId, dtab1.Rows[counter1][0], false)))
                    {
                        EqIUnit = Conversions.ToString(dtab1.Rows[counter1][1]);
                    }
                }

                strSql = "Select UnitID From Unit Where InternalName= '" + EqMUnit + "'";
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                EqMetricUnitId = Conversions.ToInteger(cmd.ExecuteScalar());
                strSql = "Select UnitID From Unit Where InternalName= '" + EqIUnit + "'";
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                EqImperialUnitId = Conversions.ToInteger(cmd.ExecuteScalar());
                // No match inserts a new category; otherwise every row matching the name or the
                // internal name receives the internal name and the mapped default unit IDs, which
                // are written as quoted text.
                if (count == 0)
                {
                    strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Insert into UnitCategory(InternalName,UnitCategory,UnitIDMetric,UnitIDImperial) Values('", dtab.Rows[counter][1]), "', '"), dtab.Rows[counter][2]), "', '"), EqMetricUnitId), "', '"), EqImperialUnitId), "') "));
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
                else
                {
                    strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Update UnitCategory Set InternalName = '", dtab.Rows[counter][1]), "', UnitIDMetric ='"), EqMetricUnitId), "', UnitIDImperial=  '"), EqImperialUnitId), "' Where UnitCategory = '"), dtab.Rows[counter][2]), "' OR InternalName= '"), dtab.Rows[counter][1]), "'"));
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
            }

            dset.Dispose();
            dset = null;
            dviw.Dispose();
            dviw = null;
            strSql = null;
            dtab.Dispose();
            dtab = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Whole second table of UnitCategory.xml, sorted by display name.
        /// </summary>
        public System.Data.DataTable GetAllUnitCategoryFromXML()
        {
            var dset = new System.Data.DataSet();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\UnitCategory.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            dview.Sort = "UnitCategory ASC";
            var dt = dview.ToTable();
            return dt;
        }

        /// <summary>
        /// Adds Description and InternalName to Unit when they are missing; the XML migrations
        /// write both columns, so this must run before them.
        /// </summary>
        public bool AddColumnToTableUnit()
        {
            string strsql;
            strsql = "Select TOP 1 * from Unit";
            var tmptable = new System.Data.DataTable();
            var adapter = new System.Data.OleDb.OleDbDataAdapter(strsql, oConn);
            _ = adapter.Fill(tmptable);
            var ColIndex = tmptable.Columns.IndexOf("Description");
            var cmd = new System.Data.OleDb.OleDbCommand();
            if (ColIndex == -1)
            {
                strsql = "ALTER TABLE Unit ADD Description " + FenvoRa.MComponent.GetDataType("TEXT(100)");
                cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                _ = cmd.ExecuteNonQuery();
            }

            ColIndex = tmptable.Columns.IndexOf("InternalName");
            if (ColIndex == -1)
            {
                strsql = "ALTER TABLE Unit ADD InternalName " + FenvoRa.MComponent.GetDataType("TEXT(100)");
                cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                _ = cmd.ExecuteNonQuery();
            }

            cmd.Dispose();
            cmd = null;
            adapter.Dispose();
            adapter = null;
            tmptable.Dispose();
            tmptable = null;
            return true;
        }

        /// <summary>
        /// For every XML unit whose display text equals EquivalentUnit, compared case-sensitively,
        /// copies its Description and InternalName onto the database unit named Unit.
        /// </summary>
        public bool InsertValuesInTableUnit(string Unit, string EquivalentUnit)
        {
            var dset = new System.Data.DataSet();
            string strSql;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Unit.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            var dtab = dview.ToTable(false, new[] { "UnitID", "Description", "InternalName", "Unit", "UnitPrecision" });
            for (int counter = 0, loopTo = dtab.Rows.Count - 1; counter <= loopTo; counter++)
            {
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(dtab.Rows[counter][3], EquivalentUnit, false)))
                {
                    strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Update Unit Set Description = '", dtab.Rows[counter][1]), "',  InternalName='"), dtab.Rows[counter][2]), "' Where Unit = '"), EscapeSqlText(Unit)), "'"));
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
            }

            dset.Dispose();
            dset = null;
            dview.Dispose();
            dview = null;
            strSql = null;
            dtab.Dispose();
            dtab = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Per XML unit: when no row matches the upper- or lower-case name or the internal name,
        /// the unit is inserted with all four values. Otherwise, if no row has its internal name
        /// yet, the rows matching the name receive Description and InternalName; if the internal
        /// name already exists, nothing changes. Example: a database unit mm without an internal
        /// name and an XML mm row give a first count of 1 and a second of 0, so mm is updated in
        /// place.
        /// </summary>
        public bool InsertValuesInTableUnit()
        {
            var dset = new System.Data.DataSet();
            string strSql;
            int count;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Unit.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            var dtab = dview.ToTable(false, new[] { "UnitID", "Description", "InternalName", "Unit", "UnitPrecision" });
            for (int counter = 0, loopTo = dtab.Rows.Count - 1; counter <= loopTo; counter++)
            {
                strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("Select Count (*) From Unit where Unit = '" + dtab.Rows[counter][3].ToString().ToUpper() + "' OR Unit= '" + dtab.Rows[counter][3].ToString().ToLower() + "' OR InternalName= '", dtab.Rows[counter][2]), "'"));
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                count = Conversions.ToInteger(cmd.ExecuteScalar());
                if (count == 0)
                {
                    strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Insert into Unit(Description,InternalName,Unit,UnitPrecision) Values('", dtab.Rows[counter][1]), "', '"), dtab.Rows[counter][2]), "',  '"), dtab.Rows[counter][3]), "', '"), dtab.Rows[counter][4]), "') "));
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
                else
                {
                    strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("Select Count (*) From Unit where InternalName= '", dtab.Rows[counter][2]), "'"));
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    count = Conversions.ToInteger(cmd.ExecuteScalar());
                    if (count == 0)
                    {
                        strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Update Unit Set Description = '", dtab.Rows[counter][1]), "',  InternalName='"), dtab.Rows[counter][2]), "' Where Unit = '"), dtab.Rows[counter][3]), "' OR InternalName= '"), dtab.Rows[counter][2]), "'"));
                        cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                        _ = cmd.ExecuteNonQuery();
                    }
                }
            }

            dset.Dispose();
            dset = null;
            dview.Dispose();
            dview = null;
            strSql = null;
            dtab.Dispose();
            dtab = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Display text and ID of every unit; no helper catches errors here, so a failed query
        /// throws.
        /// </summary>
        public System.Data.DataTable GetAllPreviousUnitsforMigration()
        {
            string strsql;
            strsql = "Select Unit, UnitID From Unit";
            var tmptable = new System.Data.DataTable();
            var adapter = new System.Data.OleDb.OleDbDataAdapter(strsql, oConn);
            _ = adapter.Fill(tmptable);
            return tmptable;
        }

        /// <summary>
        /// Same read with precision and InternalName added, in a table named Units.
        /// </summary>
        public System.Data.DataTable GetAllPreviousUnits()
        {
            string strsql;
            strsql = "Select Unit, UnitID,UnitPrecision,InternalName From Unit";
            Log(strsql);
            var tmptable = new System.Data.DataTable("Units");
            var adapter = new System.Data.OleDb.OleDbDataAdapter(strsql, oConn);
            _ = adapter.Fill(tmptable);
            Log(tmptable.Rows.Count.ToString());
            return (tmptable);
        }

        /// <summary>
        /// Runs no delete: it returns true when the unit ID is neither the metric nor the imperial
        /// default of any category. Example: ID 7 as the metric default of one category gives a
        /// first count of 1, skips the imperial count and returns false.
        /// </summary>
        public bool DeleteUnusedUnitsFromUserDatabase(int ID)
        {
            string strsql;
            int row;
            strsql = "Select Count (UnitIDMetric) From UnitCategory Where UnitIDMetric = " + Conversions.ToString(ID);
            var cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
            row = Conversions.ToInteger(cmd.ExecuteScalar());
            if (row == 0)
            {
                strsql = "Select Count (UnitIDImperial) From UnitCategory Where UnitIDImperial = " + Conversions.ToString(ID);
                cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                row = Conversions.ToInteger(cmd.ExecuteScalar());
            }

            if (row == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Adds DisplayName when it is missing; returns true in both cases.
        /// </summary>
        public bool AddColumnToTablePropertyDataType()
        {
            string strsql;
            strsql = "Select TOP 1 * from PropertyDataType";
            var tmptable = new System.Data.DataTable();
            var adapter = new System.Data.OleDb.OleDbDataAdapter(strsql, oConn);
            _ = adapter.Fill(tmptable);
            var ColIndex = tmptable.Columns.IndexOf("DisplayName");
            var cmd = new System.Data.OleDb.OleDbCommand();
            if (ColIndex == -1)
            {
                strsql = "ALTER TABLE PropertyDataType ADD DisplayName Text";
                cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                _ = cmd.ExecuteNonQuery();
                adapter.Dispose();
                adapter = null;
                tmptable.Dispose();
                tmptable = null;
            }

            return true;
        }

        /// <summary>
        /// Copies the second column of each row into DisplayName of the row whose PropertyTypeID is
        /// its position plus one. Example: the third row read updates PropertyTypeID 3. Rows match
        /// their own IDs only when the IDs run 1, 2, 3 and the rows come back in that order.
        /// </summary>
        public bool InsertColumnToTablePropertyDataType()
        {
            string strsql;
            strsql = "Select * from PropertyDataType";
            var tmptable = new System.Data.DataTable();
            var adapter = new System.Data.OleDb.OleDbDataAdapter(strsql, oConn);
            _ = adapter.Fill(tmptable);
            {
                var withBlock = tmptable;
                for (int counter = 0, loopTo = withBlock.Rows.Count - 1; counter <= loopTo; counter++)
                {
                    var cmd = new System.Data.OleDb.OleDbCommand();
                    strsql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("Update PropertyDataType set DisplayName = '", tmptable.Rows[counter][1]), "' Where PropertyTypeID= "), counter + 1));
                    cmd = new System.Data.OleDb.OleDbCommand(strsql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
            }

            adapter.Dispose();
            adapter = null;
            tmptable.Dispose();
            tmptable = null;
            return true;
        }

        /// <summary>
        /// Whole second table of Unit.xml sorted by display text.
        /// </summary>
        public System.Data.DataTable GetAllUnitFromXML()
        {
            var dset = new System.Data.DataSet();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Unit.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            dview.Sort = "Unit ASC";
            var dt = dview.ToTable();
            return dt;
        }

        /// <summary>
        /// Copies XML conversion factors. Each XML From and To ID is mapped to an internal name
        /// through Unit.xml and then to this database's UnitID. A pair that already has a row keeps
        /// its factor, so reruns add only missing pairs. Units must be migrated first, or the
        /// mapped IDs read as 0.
        /// </summary>
        public bool InsertValuesInUnitConversionTable()
        {
            System.Data.DataSet dset = new System.Data.DataSet();
            var dset1 = new System.Data.DataSet();
            string strSql;
            int FromUnitID;
            int ToUnitId;
            string FromUnit = null;
            string ToUnit = null;
            int count;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\UnitConversion.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            var dtab = dview.ToTable(false, new[] { "FromUnitID", "ToUnitID", "MultiplicationFactor" });
            dset1.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Unit.xml");
            var dview1 = new System.Data.DataView(dset1.Tables[1]);
            var dtab1 = dview1.ToTable(false, new[] { "UnitID", "InternalName" });
            for (int counter = 0, loopTo = dtab.Rows.Count - 1; counter <= loopTo; counter++)
            {
                FromUnitID = Conversions.ToInteger(dtab.Rows[counter][0]);
                ToUnitId = Conversions.ToInteger(dtab.Rows[counter][1]);
                for (int counter1 = 0, loopTo1 = dtab1.Rows.Count - 1; counter1 <= loopTo1; counter1++)
                {
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(FromUnitID, dtab1.Rows[counter1][0], false)))
                    {
                        FromUnit = Conversions.ToString(dtab1.Rows[counter1][1]);
                    }

                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(ToUnitId, dtab1.Rows[counter1][0], false)))
                    {
                        ToUnit = Conversions.ToString(dtab1.Rows[counter1][1]);
                    }
                }

                strSql = "Select UnitID From Unit Where InternalName= '" + FromUnit + "'";
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                FromUnitID = Conversions.ToInteger(cmd.ExecuteScalar());
                strSql = "Select UnitID From Unit Where InternalName= '" + ToUnit + "'";
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                ToUnitId = Conversions.ToInteger(cmd.ExecuteScalar());
                strSql = "Select Count (*) From UnitConversion where FromUnitID = " + Conversions.ToString(FromUnitID) + " AND ToUnitId = " + Conversions.ToString(ToUnitId);
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                count = Conversions.ToInteger(cmd.ExecuteScalar());
                if (count == 0)
                {
                    strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("Insert into UnitConversion(FromUnitID,ToUnitID,MultiplicationFactor) Values(" + Conversions.ToString(FromUnitID) + ", " + Conversions.ToString(ToUnitId) + ", ", dtab.Rows[counter][2]), ") "));
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
            }

            dset1.Dispose();
            dset1 = null;
            dset.Dispose();
            dset = null;
            dview.Dispose();
            dview = null;
            strSql = null;
            dtab.Dispose();
            dtab = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Links a database category to the units of an XML category. The XML category ID comes
        /// from the last row whose InternalName equals oEqUnitCat, or is 0 if none matches. Every
        /// Units.xml link with that ID is mapped through Unit.xml and the internal name to a
        /// database UnitID, paired with the category found by oCatInternalName, and inserted when
        /// the pair is absent.
        /// </summary>
        public bool InsertValuesInUnitsTableforDublicateCategory(string oCatInternalName, string oEqUnitCat)
        {
            var dset = new System.Data.DataSet();
            var dset1 = new System.Data.DataSet();
            var dset2 = new System.Data.DataSet();
            string strSql;
            int CatId = 0;
            int UnitId;
            int CategoryId;
            string Unit = null;
            int count;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Units.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            var dtab = dview.ToTable(false, new[] { "UnitID", "CategoryID" });
            dset1.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Unit.xml");
            var dview1 = new System.Data.DataView(dset1.Tables[1]);
            var dtab1 = dview1.ToTable(false, new[] { "UnitID", "InternalName" });
            dset2.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\UnitCategory.xml");
            var dview2 = new System.Data.DataView(dset2.Tables[1]);
            var dtab2 = dview2.ToTable(false, new[] { "UnitCategoryID", "InternalName" });
            for (int counter = 0, loopTo = dtab2.Rows.Count - 1; counter <= loopTo; counter++)
            {
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(dtab2.Rows[counter][1], oEqUnitCat, false)))
                {
                    CatId = Conversions.ToInteger(dtab2.Rows[counter][0]);
                }
            }

            for (int counter = 0, loopTo1 = dtab.Rows.Count - 1; counter <= loopTo1; counter++)
            {
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(CatId, dtab.Rows[counter][1], false)))
                {
                    UnitId = Conversions.ToInteger(dtab.Rows[counter][0]);
                    for (int counter1 = 0, loopTo2 = dtab1.Rows.Count - 1; counter1 <= loopTo2; counter1++)
                    {
                        if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(UnitId, dtab1.Rows[counter1][0], false)))
                        {
                            Unit = Conversions.ToString(dtab1.Rows[counter1][1]);
                        }
                    }

                    strSql = "Select UnitID From Unit Where InternalName= '" + Unit + "'";
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    UnitId = Conversions.ToInteger(cmd.ExecuteScalar());
                    strSql = "Select UnitCategoryID From UnitCategory Where InternalName= '" + EscapeSqlText(oCatInternalName) + "'";
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    CategoryId = Conversions.ToInteger(cmd.ExecuteScalar());
                    strSql = "Select Count (*) From Units where UnitID = " + Conversions.ToString(UnitId) + " AND CategoryID = " + Conversions.ToString(CategoryId);
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    count = Conversions.ToInteger(cmd.ExecuteScalar());
                    if (count == 0)
                    {
                        strSql = "Insert into Units(UnitID,CategoryID) Values(" + Conversions.ToString(UnitId) + ", " + Conversions.ToString(CategoryId) + ") ";
                        cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                        _ = cmd.ExecuteNonQuery();
                    }
                }
            }

            dset1.Dispose();
            dset1 = null;
            dset2.Dispose();
            dset2 = null;
            dset.Dispose();
            dset = null;
            dview.Dispose();
            dview = null;
            strSql = null;
            dtab.Dispose();
            dtab = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Applies the same mapping to every link in Units.xml: unit and category IDs go to
        /// internal names through the XML files and back to this database's IDs, and each pair is
        /// inserted only when missing. Units and categories must both be migrated first.
        /// </summary>
        public bool InsertValuesInUnitsTable()
        {
            var dset = new System.Data.DataSet();
            var dset1 = new System.Data.DataSet();
            var dset2 = new System.Data.DataSet();
            string strSql;
            int UnitId;
            int CategoryId;
            string Unit = null;
            string UCategory = null;
            int count;
            System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand();
            dset.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Units.xml");
            var dview = new System.Data.DataView(dset.Tables[1]);
            var dtab = dview.ToTable(false, new[] { "UnitID", "CategoryID" });
            dset1.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\Unit.xml");
            var dview1 = new System.Data.DataView(dset1.Tables[1]);
            var dtab1 = dview1.ToTable(false, new[] { "UnitID", "InternalName" });
            dset2.ReadXml(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + LibPath + @"\Migration\UnitCategory.xml");
            var dview2 = new System.Data.DataView(dset2.Tables[1]);
            var dtab2 = dview2.ToTable(false, new[] { "UnitCategoryID", "InternalName" });
            for (int counter = 0, loopTo = dtab.Rows.Count - 1; counter <= loopTo; counter++)
            {
                UnitId = Conversions.ToInteger(dtab.Rows[counter][0]);
                CategoryId = Conversions.ToInteger(dtab.Rows[counter][1]);
                for (int counter1 = 0, loopTo1 = dtab1.Rows.Count - 1; counter1 <= loopTo1; counter1++)
                {
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(UnitId, dtab1.Rows[counter1][0], false)))
                    {
                        Unit = Conversions.ToString(dtab1.Rows[counter1][1]);
                    }
                }

                for (int counter1 = 0, loopTo2 = dtab2.Rows.Count - 1; counter1 <= loopTo2; counter1++)
                {
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(CategoryId, dtab2.Rows[counter1][0], false)))
                    {
                        UCategory = Conversions.ToString(dtab2.Rows[counter1][1]);
                    }
                }

                strSql = "Select UnitID From Unit Where InternalName= '" + Unit + "'";
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                UnitId = Conversions.ToInteger(cmd.ExecuteScalar());
                strSql = "Select UnitCategoryID From UnitCategory Where InternalName= '" + UCategory + "'";
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                CategoryId = Conversions.ToInteger(cmd.ExecuteScalar());
                strSql = "Select Count (*) From Units where UnitID = " + Conversions.ToString(UnitId) + " AND CategoryID = " + Conversions.ToString(CategoryId);
                cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                count = Conversions.ToInteger(cmd.ExecuteScalar());
                if (count == 0)
                {
                    strSql = "Insert into Units(UnitID,CategoryID) Values(" + Conversions.ToString(UnitId) + ", " + Conversions.ToString(CategoryId) + ") ";
                    cmd = new System.Data.OleDb.OleDbCommand(strSql, oConn);
                    _ = cmd.ExecuteNonQuery();
                }
            }

            dset1.Dispose();
            dset1 = null;
            dset2.Dispose();
            dset2 = null;
            dset.Dispose();
            dset = null;
            dview.Dispose();
            dview = null;
            strSql = null;
            dtab.Dispose();
            dtab = null;
            cmd.Dispose();
            cmd = null;
            return true;
        }

        /// <summary>
        /// Maps a connection property's DisplayName to its InternalName; empty when not found.
        /// </summary>
        public string GetPropertyInternalName(string DisplayName)
        {
            string sqlCommandText;
            sqlCommandText = "Select InternalName From ConnectionProperty where DisplayName ='" + EscapeSqlText(DisplayName) + "'";
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Reads ConnectionProperty.UnitCategory as an integer category ID; 0 when the property is
        /// missing, the value is NULL or it is not numeric.
        /// </summary>
        public int GetPropertyUnitCategoryID(string InternalName)
        {
            string sqlCommandText;
            sqlCommandText = "Select UnitCategory From ConnectionProperty where InternalName ='" + EscapeSqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Joins the link table to reach the category; a unit in several categories gives whichever
        /// link comes first.
        /// </summary>
        public string GetUnitCatInternalNameByUnitID(int UnitID)
        {
            string sqlCommandText;
            sqlCommandText = "SELECT InternalName From UnitCategory, Units Where UnitCategory.UnitCategoryID = Units.CategoryID And Units.UnitID = " + Conversions.ToString(UnitID);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Adds the Working connection type once: the count is read as a boolean, so any existing
        /// row means the update has run, and nothing changes. Every property is then linked to it
        /// with its row index as the sort key, and the other types get their ISO layers and names.
        /// </summary>
        public bool UpdateConnectionLineAsperISO(string oDataPath)
        {
            try
            {
                string strsql;
                strsql = "select count(*) from ConnectionType where internalname='Working'";
                if (Conversions.ToInteger(GetBooleanValueUsingCommandExecuteScalar(strsql)) == 0)
                {
                    strsql = "Insert Into ConnectionType(ConnectionType,Layer,Color,LinePattern,LineWeight,ApplicationID,AllowEdit,InternalName) values('Working','ISO_LIN_WOR','BYLAYER','BYLAYER',0.008,1,0,'Working')";
                    // The insert's result is ignored; the later read of the Working row decides
                    // whether the ISO updates run.
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    try
                    {
                        // Linking goes through a separate ConnectionLineData opened on oDataPath;
                        // any failure there is swallowed and the update continues.
                        var oConnLineData = new ConnectionLineData(oDataPath);
                        int ConnectionTypeID = oConnLineData.GetConnectionTypeID("Working");
                        var Properties = oConnLineData.GetProperties();
                        {
                            var withBlock = Properties;
                            int I;
                            var loopTo = withBlock.Rows.Count - 1;
                            for (I = 0; I <= loopTo; I++)
                                oConnLineData.LinkPropertytoConnectionType(ConnectionTypeID, Conversions.ToInteger(withBlock.Rows[I][0]), I);
                        }

                        oConnLineData.Dispose();
                        oConnLineData = null;
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                    return true;
                }

                // Confirms that the Working row exists before the other types are changed; if it
                // is missing or the read fails, false is returned and none of the updates below
                // run.
                strsql = "select * from  ConnectionType where internalname='Working'";
                var Reader = GetDataReaderReader(strsql);
                try
                {
                    if (!Reader.Read())
                        return false;
                }
                catch (System.Exception ex)
                {
                    return false;
                }
                finally
                {
                    Reader.Close();
                }

                // Each update commits on its own, and its result is ignored. They key on internal
                // names, so Tank and Pilot keep their internal names while their display names
                // change.
                strsql = "update  ConnectionType set Layer='ISO_LIN_PRE',color='BYLAYER' where internalname='Pressure'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set connectiontype='Reservoir',Layer='ISO_LIN_RES',color='BYLAYER' where internalname='Tank'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set connectiontype='Control',Layer='ISO_LIN_CON',color='BYLAYER' where internalname='Pilot'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set Layer='ISO_LIN_DRA',color='BYLAYER' where internalname='Drain'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set Layer='ISO_LIN_PRE',color='BYLAYER' where internalname='Suction'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set Layer='Line1' where internalname='Line1'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set Layer='Line2' where internalname='Line2'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set Layer='Line3' where internalname='Line3'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set Layer='Line4' where internalname='Line4'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                strsql = "update  ConnectionType set Layer='Line5' where internalname='Line5'";
                _ = TransactedCommandExicuteNonQuery(strsql);
                return true;
            }
            catch (System.Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// Upgrades the schema in three independently gated steps, each skipped when its table
        /// already exists. Existence is checked by CheckIfTableExists on a separate connection to
        /// oDPath while the statements run on oConn, so oDPath must point at the same database.
        /// Every statement commits on its own and its result is ignored, so a failed step does not
        /// stop later ones.
        /// </summary>
        public void UpdateTablesToHyDrawDataForHyDrawCAD2018(string oDPath = "")
        {
            {
                string strsql;
                if (CheckIfTableExists("LinkedPhysicalConnectionModelProperties", oDPath) == false)
                {
                    // Add LinkedPhysicalConnectionModelProperties table and its properties for physical model properties of HyDra for HDCAD 2018
                    strsql = "CREATE TABLE LinkedPhysicalConnectionModelProperties(PropertyID " + FenvoRa.MComponent.GetDataType("Number") + ", LineTypeID " + FenvoRa.MComponent.GetDataType("Number") + ", SortKey " + FenvoRa.MComponent.GetDataType("Number") + ")";
                    _ = TransactedCommandExicuteNonQuery(strsql);

                    // Update ConnectionLineType with LineTypeInternalname
                    strsql = "Alter table ConnectionLineType ADD LineTypeInternalName VARCHAR(50)";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    // Display names are localized first; the next two updates then find the rows
                    // by those localized names to set the internal names, so this order must hold.
                    strsql = "Update ConnectionLineType set LineType='" + oResManager.GetString("Pipe") + "' where LineType='Pipe'";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    strsql = "Update ConnectionLineType set LineType='" + oResManager.GetString("Tube") + "' where LineType='Tube'";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    strsql = "Update ConnectionLineType set LineTypeInternalName='Pipe' where LineType='" + oResManager.GetString("Pipe") + "'";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    strsql = "Update ConnectionLineType set LineTypeInternalName='Tube' where LineType='" + oResManager.GetString("Tube") + "'";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    string LineTypeStr = oResManager.GetString("Hose");
                    // The values are positional: ID, localized name, internal name. This relies on
                    // ConnectionLineType having these three columns in this order once
                    // LineTypeInternalName has been added.
                    strsql = "Insert Into ConnectionLineType Values (3,'" + LineTypeStr + "','Hose')";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    LineTypeStr = oResManager.GetString("DrillHole");
                    strsql = "Insert Into ConnectionLineType Values (4,'" + LineTypeStr + "','DrillHole')";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    LineTypeStr = oResManager.GetString("Wire");
                    strsql = "Insert Into ConnectionLineType Values (5,'" + LineTypeStr + "','Wire')";
                    _ = TransactedCommandExicuteNonQuery(strsql);

                    // Add mandatory Design and Display properties to ConnectionLineType
                    strsql = "Select PropertyID from ConnectionProperty where InternalName in ('Material','NominalSize','RatedPressure','ID','OD','WallThickness')";
                    // Each of the six properties is linked to line types 1, 2 and 3 with its
                    // SortKey from LinkConnectionProperty, or 0 when there is none. Example:
                    // PropertyID 8 with SortKey 4 gives the rows 8,1,4 and 8,2,4 and 8,3,4.
                    var mandatoryProperties = FillUsingAdapterAndReturnDataTable(strsql, "MandatoryProperties");
                    foreach (System.Data.DataRow row in mandatoryProperties.Rows)
                    {
                        strsql = "Select SortKey from LinkConnectionProperty where PropertyID=" + Operators.ConcatenateObject(row["PropertyID"], "");
                        int SortKey = GetIntegerValueUsingCommandExecuteScalar(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionModelProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",1,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionModelProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",2,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionModelProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",3,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }

                    // Made Material, NominalSize and RatedPressure as mandatory properties
                    strsql = "Select PropertyID from ConnectionProperty where InternalName in ('Material','NominalSize','RatedPressure')";
                    mandatoryProperties = FillUsingAdapterAndReturnDataTable(strsql, "MandatoryProperties");
                    // Needs at least three rows, or the indexing throws out of the method. It
                    // builds NOT IN(a,b,c), so every other property gets MandatoryItem 0.
                    strsql = "Update ConnectionProperty Set MandatoryItem=0 where PropertyID Not In(" + Operators.ConcatenateObject(mandatoryProperties.Rows[0][0], Operators.ConcatenateObject(",", Operators.ConcatenateObject(mandatoryProperties.Rows[1][0], Operators.ConcatenateObject(",", Operators.ConcatenateObject(mandatoryProperties.Rows[2][0], ")"))))) + "";
                    _ = TransactedCommandExicuteNonQuery(strsql);

                    // Move the ID, OD And WallThickness from PipesNTubes Table to new seperate table for updates
                    if (CheckIfTableExists("TableNameID", oDPath) == false)
                    {
                        strsql = "CREATE TABLE TableNameID(LineID " + FenvoRa.MComponent.GetDataType("Number") + ", ID " + FenvoRa.MComponent.GetDataType("Number") + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }

                    if (CheckIfTableExists("TableNameOD", oDPath) == false)
                    {
                        strsql = "CREATE TABLE TableNameOD(LineID " + FenvoRa.MComponent.GetDataType("Number") + ", OD " + FenvoRa.MComponent.GetDataType("Number") + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }

                    if (CheckIfTableExists("TableNameWallThickness", oDPath) == false)
                    {
                        strsql = "CREATE TABLE TableNameWallThickness(LineID " + FenvoRa.MComponent.GetDataType("Number") + ", WallThickness " + FenvoRa.MComponent.GetDataType("Number") + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }

                    // Values are copied into the three tables before the columns are dropped
                    // below; reversing that order would lose them.
                    strsql = "Select LineID,ID,OD,WallThickness from PipesNTubes";
                    var PrevLineRecords = FillUsingAdapterAndReturnDataTable(strsql, "CopiedPipesNTubesValues");
                    foreach (System.Data.DataRow row in PrevLineRecords.Rows)
                    {
                        strsql = "Insert into TableNameID values(" + Operators.ConcatenateObject(row[0], Operators.ConcatenateObject(",", Operators.ConcatenateObject(row[1], ")"))) + "";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into TableNameOD values(" + Operators.ConcatenateObject(row[0], Operators.ConcatenateObject(",", Operators.ConcatenateObject(row[2], ")"))) + "";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into TableNameWallThickness values(" + Operators.ConcatenateObject(row[0], Operators.ConcatenateObject(",", Operators.ConcatenateObject(row[3], ")"))) + "";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }

                    strsql = "ALTER TABLE PipesNTubes DROP COLUMN ID";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    strsql = "ALTER TABLE PipesNTubes DROP COLUMN OD";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    strsql = "ALTER TABLE PipesNTubes DROP COLUMN WallThickness";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    if (CheckIfTableExists("ConnectionProperty", oDPath) == true)
                    {
                        // Deletes the ConnectionProperty row whose InternalName is LineType.
                        strsql = "DELETE ConnectionProperty.InternalName from ConnectionProperty where ConnectionProperty.InternalName='LineType'";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }
                }
                // End of Updates to HyDrawData.mdb

                // Add LinkedPhysicalConnectionDesignProperties table and its properties for physical design properties of HyDra for HDCAD 2018
                if (CheckIfTableExists("LinkedPhysicalConnectionDesignProperties", oDPath) == false)
                {
                    // Design properties are linked to line types 1 through 5, each with its
                    // SortKey from LinkConnectionDesignProperty, or 0 when there is none.
                    strsql = "CREATE TABLE LinkedPhysicalConnectionDesignProperties(PropertyID " + FenvoRa.MComponent.GetDataType("Number") + ", LineTypeID " + FenvoRa.MComponent.GetDataType("Number") + ", SortKey " + FenvoRa.MComponent.GetDataType("Number") + ")";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    strsql = "Select PropertyID from ConnectionDesignProperty where InternalName in ('DesignFlow','DesignPressure','DesignLineSize')";
                    var mandatoryDesignProperties = FillUsingAdapterAndReturnDataTable(strsql, "MandatoryDesignProperties");
                    foreach (System.Data.DataRow row in mandatoryDesignProperties.Rows)
                    {
                        strsql = "Select SortKey from LinkConnectionDesignProperty where PropertyID=" + Operators.ConcatenateObject(row["PropertyID"], "");
                        int SortKey = GetIntegerValueUsingCommandExecuteScalar(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionDesignProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",1,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionDesignProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",2,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionDesignProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",3,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionDesignProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",4,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionDesignProperties(PropertyID,LineTypeID,SortKey) values (" + Operators.ConcatenateObject(row["PropertyID"], Operators.ConcatenateObject(",5,", SortKey)) + ")";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }
                }

                // Add LinkedPhysicalConnectionDisplayProperties table and its properties for physical display properties of HyDra for HDCAD 2018
                if (CheckIfTableExists("LinkedPhysicalConnectionDisplayProperties", oDPath) == false)
                {
                    // Only line types 1 and 2 receive the LineSize display property, marked
                    // visible.
                    strsql = "CREATE TABLE LinkedPhysicalConnectionDisplayProperties(PropertyID " + FenvoRa.MComponent.GetDataType("Number") + ", LineTypeID " + FenvoRa.MComponent.GetDataType("Number") + ", isVisible " + FenvoRa.MComponent.GetDataType("YESNO") + ")";
                    _ = TransactedCommandExicuteNonQuery(strsql);
                    strsql = "Select PropertyID from ConnectionDisplayProperties where InternalName='LineSize'";
                    var mandatorDisplayProperties = FillUsingAdapterAndReturnDataTable(strsql, "MandatoryDisplayProperties");
                    foreach (System.Data.DataRow row in mandatorDisplayProperties.Rows)
                    {
                        strsql = "Insert into LinkedPhysicalConnectionDisplayProperties(PropertyID,LineTypeID,isVisible) values (" + Operators.ConcatenateObject(row["PropertyID"], ",1,1)") + "";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                        strsql = "Insert into LinkedPhysicalConnectionDisplayProperties(PropertyID,LineTypeID,isVisible) values (" + Operators.ConcatenateObject(row["PropertyID"], ",2,1)") + "";
                        _ = TransactedCommandExicuteNonQuery(strsql);
                    }
                }
            }
        }

        /// <summary>
        /// Opens a second connection through ConnectionLineData on oDataPath, or on
        /// CUtility.DataPath when that is empty, and asks its schema for the table. Any failure,
        /// including an unreachable path, returns false, which callers read as a missing table. The
        /// helper connection is disposed in every case.
        /// </summary>
        public bool CheckIfTableExists(string tableName, string oDataPath = "")
        {
            string[] restrictions = new string[] { null, null, tableName, null };
            ConnectionLineData lineData = null;
            try
            {
                System.Data.DataTable dt;
                if (string.IsNullOrEmpty(oDataPath))
                {
                    var utility = new CUtility();
                    oDataPath = utility.DataPath;
                    utility = null;
                }

                lineData = new ConnectionLineData(oDataPath);
                dt = lineData.oConn.GetSchema("Tables", restrictions);
                return dt.Rows.Count > 0;
            }
            catch (System.Exception ex)
            {
                return false;
            }
            finally
            {
                if (lineData is object)
                {
                    lineData.Dispose();
                    lineData = null;
                }
            }
        }

        /// <summary>
        /// TOP 1 fetches the column list, and an empty table still reports its columns. A missing
        /// table makes Fill throw out of this method.
        /// </summary>
        public bool CheckIfColumnExists(string TableName, string ColumnName)
        {
            string strsql;
            strsql = "Select TOP 1 * from " + TableName;
            var tmptable = new System.Data.DataTable();
            var adapter = new System.Data.OleDb.OleDbDataAdapter(strsql, oConn);
            _ = adapter.Fill(tmptable);
            int ColIndex = tmptable.Columns.IndexOf(ColumnName);
            if (ColIndex == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs only while IsSubSystem is missing. The column is added through oConn, the DAO
        /// handle opened on datapath sets its DisplayControl property, and the SubSystems row is
        /// inserted with the flag set. Needs Access mode, since datapath is set only there.
        /// </summary>
        public void UpdateLibraryDetailsForHyDrawCAD2018()
        {
            if (CheckIfColumnExists("LibraryDetails", "IsSubSystem") == false)
            {
                string strsql;
                Database dB;
                Field DBField;
                Property DBProperty;
                DBEngine dbEngine;
                dbEngine = new DBEngineClass();
                dB = dbEngine.OpenDatabase(datapath);
                strsql = "ALTER TABLE LibraryDetails ADD IsSubSystem YESNO";
                _ = TransactedCommandExicuteNonQuery(strsql);
                DBField = dB.TableDefs["LibraryDetails"].Fields["IsSubSystem"];
                DBProperty = DBField.CreateProperty("DisplayControl", DataTypeEnum.dbInteger, 106);
                DBField.Properties.Append(DBProperty);
                strsql = "Insert Into LibraryDetails (LibraryName, DatabaseName, SymbolLibraryPath, IsSubSystem) Values ('SubSystems','SubsystemData.mdb','Symbols',Yes)";
                _ = TransactedCommandExicuteNonQuery(strsql);
                dB = null;
                DBField = null;
                dbEngine = null;
            }
        }

        /// <summary>
        /// The name is bracket-quoted with EscapeSqlName and the statement runs outside a
        /// transaction; false on an OleDbException, for example when the database already exists.
        /// </summary>
        public bool CreateNewSQLDatabase(string LibraryName)
        {
            string strsql;
            strsql = "CREATE DATABASE [" + EscapeSqlName(LibraryName) + "]";
            return Conversions.ToBoolean(CommandExicuteNonQueryForCreate(strsql));
        }

        /// <summary>
        /// Lists databases from sys.databases and returns the first name other than master, in the
        /// order returned. A failed query leaves the table null, and that exception, like an empty
        /// selection, returns empty text.
        /// </summary>
        public object GetDataBaseName()
        {
            try
            {
                System.Data.DataTable tmptable;
                string query = "SELECT d.name DatabaseName FROM sys.databases d ";
                tmptable = FillUsingAdapterAndReturnDataTable(query, "Databases");
                string DBName = tmptable.Select("DatabaseName <> 'master'")[0][0].ToString();
                return DBName;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies five table structures from a source database into LibraryName. WHERE 1 = 2
        /// matches no rows, so SELECT INTO creates empty tables with the source columns. The target
        /// database must already exist, for example from CreateNewSQLDatabase, and must not already
        /// hold these tables.
        /// </summary>
        public void CopyParentSchema(string LibraryName, string dbName = null)
        {
            string strsql;
            string[] tables = null;
            Array.Resize(ref tables, 4 + 1);
            tables = new[] { "GN_PAGEDATA", "Last_Import_Info", "Last_Update_Info", "LibraryName", "MenuData" };
            // dbName null becomes HydraulicGenericData, Lib.mdb becomes Lib, and any other text is
            // used as given.
            if (dbName != null && dbName.Contains(".mdb"))
                dbName = (dbName ?? "HydraulicGenericData").Replace(".mdb", "");
            else
                dbName = dbName ?? "HydraulicGenericData";
            for (int ctr = 0, loopTo = tables.Length - 1; ctr <= loopTo; ctr++)
            {
                strsql = " Select * INTO [" + EscapeSqlName(LibraryName) + "].dbo." + tables[ctr] + " From [" + EscapeSqlName(dbName) + "].dbo." + tables[ctr] + " Where 1 = 2";
                _ = TransactedCommandExicuteNonQuery(strsql);
            }

            // Defaults of 0 are added after the copy, because SELECT INTO does not carry column
            // defaults over.
            strsql = "ALTER TABLE [" + EscapeSqlName(LibraryName) + "].dbo.GN_PAGEDATA ADD DEFAULT 0 FOR NodeID";
            _ = TransactedCommandExicuteNonQuery(strsql);
            strsql = "ALTER TABLE [" + EscapeSqlName(LibraryName) + "].dbo.GN_PAGEDATA ADD DEFAULT 0 FOR IsStackable";
            _ = TransactedCommandExicuteNonQuery(strsql);
            strsql = "ALTER TABLE [" + EscapeSqlName(LibraryName) + "].dbo.MenuData ADD DEFAULT 0 FOR SortOrder";
            _ = TransactedCommandExicuteNonQuery(strsql);
        }

        /// <summary>
        /// Runs outside a transaction, like CREATE DATABASE; false on an OleDbException.
        /// </summary>
        public bool DeleteDatabase(string LibraryName)
        {
            string strsql;
            strsql = "DROP DATABASE [" + EscapeSqlName(LibraryName) + "]";
            return Conversions.ToBoolean(CommandExicuteNonQueryForCreate(strsql));
        }

        /// <summary>
        /// The rename needs exclusive access. Single-user mode rolls back other sessions first, and
        /// multi-user mode is restored under the new name, or under the old one when the rename
        /// fails, so these steps must run in this order. Returns whether the rename was made.
        /// </summary>
        public bool RenameDatabase(string OldName, string NewName)
        {
            string strsql;
            strsql = "ALTER DATABASE [" + EscapeSqlName(OldName) + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
            _ = CommandExicuteNonQueryForCreate(strsql);
            strsql = "ALTER DATABASE [" + EscapeSqlName(OldName) + "] MODIFY NAME = [" + EscapeSqlName(NewName) + "]";
            bool renamed = Conversions.ToBoolean(CommandExicuteNonQueryForCreate(strsql));
            strsql = "ALTER DATABASE [" + EscapeSqlName(renamed ? NewName : OldName) + "] SET MULTI_USER WITH ROLLBACK IMMEDIATE";
            _ = CommandExicuteNonQueryForCreate(strsql);
            return renamed;
        }

        /// <summary>
        /// Unit is joined twice, the second time as Unit_1, so one row gives each category's metric
        /// and imperial names and precisions; the cross with UnitSetting adds CurrentUnitType. The
        /// inner joins drop categories whose default IDs match no unit.
        /// </summary>
        public System.Data.DataTable GetUnitDetails()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select UnitCategory.UnitCategoryID, UnitCategory.UnitCategory, UnitCategory.UnitIDMetric, UnitCategory.UnitIDImperial,";
            sqlSelectCommand += " Unit.Unit AS MetricUnit, Unit.UnitPrecision As MetricPrecision, Unit_1.Unit As ImperialUnit, Unit_1.UnitPrecision As ImperialPrecision, UnitSetting.CurrentUnitType ";
            sqlSelectCommand += " From UnitSetting, (UnitCategory INNER Join Unit On UnitCategory.UnitIDMetric = Unit.UnitID) ";
            sqlSelectCommand += " INNER Join Unit AS Unit_1 ON UnitCategory.UnitIDImperial = Unit_1.UnitID";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitDetails");
        }

        /// <summary>
        /// Builds the IN list from the second column of each input row. Example: rows holding 3 and
        /// 7 give In(3,7). One row with empty text, or no rows at all, gives In(), which fails and
        /// returns null; with several rows the values are not checked.
        /// </summary>
        public System.Data.DataTable GetUnitDetailsForProperties(System.Data.DataTable UntiCategory)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select  UnitCategory.UnitCategoryID, UnitCategory.UnitCategory, UnitCategory.UnitIDMetric, UnitCategory.UnitIDImperial,UnitCategory.InternalName,";
            sqlSelectCommand += " Unit.Unit AS MetricUnit, Unit.UnitPrecision As MetricPrecision, Unit_1.Unit As ImperialUnit, Unit_1.UnitPrecision As ImperialPrecision,";
            sqlSelectCommand += " UnitSetting.CurrentUnitType From UnitSetting, (UnitCategory INNER Join Unit On UnitCategory.UnitIDMetric = Unit.UnitID) ";
            sqlSelectCommand += " INNER Join Unit As Unit_1 On UnitCategory.UnitIDImperial = Unit_1.UnitID where UnitCategoryID In(";
            if (UntiCategory.Rows.Count == 1)
            {
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectNotEqual(UntiCategory.Rows[0][1], "", false)))
                {
                    sqlSelectCommand += UntiCategory.Rows[0][1].ToString();
                }
            }
            else if (UntiCategory.Rows.Count > 1)
            {
                sqlSelectCommand += UntiCategory.Rows[0][1].ToString();
                for (int recs = 1, loopTo = UntiCategory.Rows.Count - 1; recs <= loopTo; recs++)
                {
                    sqlSelectCommand += "," + UntiCategory.Rows[recs][1].ToString();
                }
            }

            sqlSelectCommand += ")";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitDetails");
        }

        public System.Data.DataTable Units()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select  * from Unit";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "Unit");
        }

        public System.Data.DataTable UnitConversion()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select  * from UnitConversion";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitConversion");
        }

        public System.Data.DataTable GetLibraryDetails(string libraryName)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * from LibraryDetails Where LibraryName = " + FenvoRa.MComponent.AddQuotes(libraryName);
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "LibraryDetails");
        }

        /// <summary>
        /// Excludes rows whose LineType text is one of the listed names.
        /// </summary>
        public object GetConnectionLineType()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select LineType From ConnectionLineType where LineType not in  ('Drill Hole','Wire','Foro', 'Filo', 'Filo Elettrico')";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "LineType");
        }

        /// <summary>
        /// To load all ConnectionModelProperty
        /// </summary>
        /// <returns></returns>
        public object GetConnectionModelProperties()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * From ConnectionProperty";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionModelProperty");
        }

        /// <summary>
        /// To load all ConnectionDesignProperty
        /// </summary>
        /// <returns></returns>
        public object GetConnectionDesignProperties()
        {
            string sqlSelectCommand;
            sqlSelectCommand = "Select * From ConnectionDesignProperty";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionDesignProperty");
        }

        /// <summary>
        /// Get Property that linked to a specified line type
        /// </summary>
        /// <param name="ConnectorType"></param>
        /// <returns></returns>
        public object GetLinkedModelPropertiesToConnectionType(string ConnectorType)
        {
            var dt = new System.Data.DataTable();
            string sqlSelectCommand;
            sqlSelectCommand = "  SELECT * FROM ConnectionProperty WHERE PropertyId IN ";
            sqlSelectCommand += "(SELECT PropertyId FROM LinkedPhysicalConnectionModelProperties WHERE LinkedPhysicalConnectionModelProperties.LineTypeId IN (SELECT LineTypeId ";
            sqlSelectCommand += "FROM ConnectionLineType WHERE LineTypeInternalName IN ('" + EscapeSqlText(ConnectorType) + "')))"; // HDCAD 2018
            dt = FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionModelProperty");
            // First matches ConnectorType against LineTypeInternalName; if that fails or finds
            // nothing, the same text is retried against LineType. So a database without that
            // column, or a display name passed in, still finds rows.
            if (dt is null || dt.Rows.Count == 0)
            {
                sqlSelectCommand = sqlSelectCommand.Replace("LineTypeInternalName", "LineType");
                dt = FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionModelProperty");
            }

            return dt;
        }

        /// <summary>
        /// Get Property that linked to a specified line type
        /// </summary>
        /// <param name="ConnectorType"></param>
        /// <returns></returns>
        public object GetLinkedDesignPropertiesToConnectionType(string ConnectorType)
        {
            var dt = new System.Data.DataTable();
            string sqlSelectCommand;
            sqlSelectCommand = "  SELECT * FROM ConnectionDesignProperty WHERE PropertyId IN";
            sqlSelectCommand += "(SELECT PropertyId FROM LinkedPhysicalConnectionDesignProperties WHERE LinkedPhysicalConnectionDesignProperties.LineTypeId IN (SELECT LineTypeId ";
            sqlSelectCommand += "FROM ConnectionLineType WHERE LineTypeInternalName IN ('" + EscapeSqlText(ConnectorType) + "')))"; // HDCAD 2018
            dt = FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionModelProperty");
            // Same fallback as the model version; the result table keeps the name
            // ConnectionModelProperty.
            if (dt is null || dt.Rows.Count == 0)
            {
                sqlSelectCommand = sqlSelectCommand.Replace("LineTypeInternalName", "LineType");
                dt = FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionModelProperty");
            }

            return dt;
        }

        /// <summary>
        /// Every category paired with every UnitSetting row.
        /// </summary>
        public System.Data.DataTable GetUnitCategoryWithUnitSetting()
        {
            string sqlSelectCommand;
            sqlSelectCommand = " SELECT * FROM UnitCategory , UnitSetting ";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitCategory");
        }

        /// <summary>
        /// One row per unit-category link, carrying the unit's precision and the category's
        /// InternalName as PropertyName, ordered by that name.
        /// </summary>
        public System.Data.DataTable GetUnitWithUnitPrecision()
        {
            string sqlSelectCommand;
            sqlSelectCommand = " SELECT unit.InternalName,UnitCategoryID,UnitCategory,UnitIDImperial,UnitIDMetric,UnitCategory.InternalName as PropertyName,UnitPrecision,IsUserData,Units.UnitID,CategoryID ";
            sqlSelectCommand += " From UnitCategory, Units , Unit ";
            sqlSelectCommand += " Where UnitCategory.UnitCategoryID = Units.CategoryID and unit.UnitID = Units.UnitID  ";
            sqlSelectCommand += " order by UnitCategory.InternalName  ";
            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitWithUnitPrecision");
        }

        /// <summary>
        /// To be used only in Updates
        /// </summary>
        /// <param name="TblName"></param>
        /// <returns></returns>
        public bool CheckIfTblExists(string TblName)
        {
            // The SQL Server path counts matches in INFORMATION_SCHEMA.TABLES within the dbo
            // schema. The Access path lists every table from the schema and compares the third
            // column, TABLE_NAME, ignoring case.
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                string strsql = "SELECT Count(*) From INFORMATION_SCHEMA.TABLES Where TABLE_SCHEMA = 'dbo'And TABLE_NAME = '" + EscapeSqlText(TblName) + "';";
                int result = GetIntegerValueUsingCommandExecuteScalar(strsql);
                return result >= 1;
            }
            else
            {
                return ((System.Collections.IEnumerable)oConn.GetSchema("Tables").Rows).OfType<System.Data.DataRow>().Any(dRow => dRow[2].ToString().ToLowerInvariant().Equals(TblName.ToLowerInvariant()));
            }
        }

        /// <summary>
        /// Default unit and its precision per category for the chosen system; values other than
        /// Imperial use the metric column.
        /// </summary>
        public System.Data.DataTable GetCategoriesWithDefaultUnits(EnumUnitType unitType)
        {
            string sqlSelectCommand;
            sqlSelectCommand = "SELECT Unitcategory.UnitCategoryID, Unitcategory.Unitcategory, Unit.unit, Unit.UnitPrecision";
            sqlSelectCommand += " FROM Unitcategory, Unit ";
            if (unitType == EnumUnitType.Imperial)
            {
                sqlSelectCommand += " WHERE Unit.UnitId = Unitcategory.UnitIDImperial";
            }
            else
            {
                sqlSelectCommand += " WHERE Unit.UnitId = Unitcategory.UnitIDMetric ";
            }

            return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "UnitCategory");
        }
    }
}
