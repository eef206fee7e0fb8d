/*
 * Wraps one symbol-library database opened over OleDb, either an .mdb file or a server catalog
 * named after that file, and reads and writes its MenuData folder tree, its GN_PAGEDATA symbol
 * rows and the Last_Update_Info and Last_Import_Info timestamp tables. The constructor picks the
 * mode and credentials from a utility object and opens oConn; only when that open succeeds does it
 * create the HyDrawGenData helper that several write methods need. Queries are mostly built as SQL
 * text and handed to a few private helpers: FillUsingAdapterAndReturnDataTable for tables,
 * TransactedCommandExicuteNonQuery for one-statement transactions, and ExecuteScalar wrappers for
 * single values, which report failure as null, false or 0. Some methods add missing columns on
 * first use, and the Import methods swap oConn to another .mdb file and restore it afterwards.
 * PrevLibName, IsDisplayOrderChecked and the statically imported settings are shared by every
 * instance in the process.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using FenroVel;
using static FenvoRa.MComponent;

namespace FenroVel
{
    /// <summary>
    /// Owns oConn from construction until Dispose or the finalizer closes it. The connection stays
    /// open between method calls, so each instance ties up one connection to one library until it
    /// is disposed.
    /// </summary>
    public class LibrariesData : IDisposable
    {
        /// <summary>
        /// Library names where a failed open was followed by a CheckDBExistence result of false.
        /// Because it is static, it lasts for the whole process: once a name is in it, a later
        /// construction with showMsg 0 skips the existence check for that name. Entries are only
        /// ever added, and the same name can be added more than once.
        /// </summary>
        private static List<string> PrevLibName = new List<string>();
        /// <summary>
        /// The one connection that every query helper uses. The Import methods replace it for a
        /// moment and then put the original back, and CloseConnection sets it to null.
        /// </summary>
        public OleDbConnection oConn;
        /// <summary>
        /// Created only after oConn opens, so it stays null when the constructor returns early.
        /// AddNewSymbolData, UpdateSymbolPropery and the three-argument DeleteFolderAndSymbol all
        /// call through it.
        /// </summary>
        private HyDrawGenData? mvarHyDrawGenData;
        private ComponentData? mvarComponentData;
        private VestLocalization.ResManager? oResManager;

        #region Dispose Method

        private bool disposed;

        /// <summary>
        /// Shared by Dispose() and the finalizer. The disposed flag is set only on the explicit
        /// path, and the cleanup below does not check it, so a second call disposes the helper and
        /// closes the connection again.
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

            if (mvarHyDrawGenData is not null)
            {
                mvarHyDrawGenData.Dispose();
            }

            CloseConnection();
        }

        /// <summary>
        /// Closes oConn, sets it to null, then asks OleDb to release its pooled resources.
        /// Exceptions from either step are swallowed, so the caller gets no sign of a failure.
        /// After this runs, oConn is null for the rest of the instance's life.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (oConn is not null)
                {
                    oConn.Close();
                    ComponentData.Log("After Lirbary Con Close");
                    oConn = null;
                }

                // Runs even when oConn was already null, so a repeated call still asks the
                // provider to release its pool.
                OleDbConnection.ReleaseObjectPool();
            }
            catch (Exception)
            {
            }
        }

        ~LibrariesData()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running the same cleanup again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Set by CheckDisplayOrder after its first run. Because it is static, only the first
        /// library checked in the process gets the DisplayOrder column added; later instances and
        /// other files skip the check.
        /// </summary>
        public static bool IsDisplayOrderChecked;
        private string mvrDataFolder;
        /// <summary>
        /// Kept so that GetDate and the ComponentData instances read the same settings object.
        /// GetDate creates a CUtility here on first use when the constructor was given null.
        /// </summary>
        private object mvrHyDrawUtility;
        /// <summary>
        /// Settles the storage mode and credentials, builds a connection string and opens oConn.
        /// showMsg chooses how a failed open is reported: 1 first checks whether the named database
        /// exists; 0 does so only in SQL mode and only for names not already in PrevLibName; any
        /// other value goes straight to the generic message. Every failure path returns without
        /// creating mvarHyDrawGenData, and when Open itself failed, oConn keeps the unopened
        /// connection.
        /// </summary>
        public LibrariesData(string libraryDataPath, string DataFolder, object HydrawUtility = null, short showMsg = 0)
        {
            oResManager = new VestLocalization.ResManager();

            mvrDataFolder = DataFolder;
            mvrHyDrawUtility = HydrawUtility;
            string userName = null;
            string password = null;

            try
            {
                // Without a caller-supplied utility, a new CUtility is stored in outility and its
                // four settings are copied. With one, the same four settings are read late-bound
                // through dynamic, so any object with those properties is accepted.
                if (HydrawUtility == null)
                {
                    outility = new HyDrawLibraryManager_Utility.CUtility();
                    UseSQLLibrary = outility.UseSQLLibrary;
                    SQLServerName = outility.SQLServerName;
                    SQLUserName = outility.SQLUserName;
                    SQLPassword = outility.SQLPassword;
                }
                else
                {
                    // usesqllibrary setuping in pkg and in exe too. should have done in pkg only for the sake of reducing object creation
                    UseSQLLibrary = Conversions.ToBoolean(((dynamic)HydrawUtility).UseSQLLibrary);
                    SQLServerName = Conversions.ToString(((dynamic)HydrawUtility).SQLServerName);
                    SQLUserName = Conversions.ToString(((dynamic)HydrawUtility).SQLUserName);
                    SQLPassword = Conversions.ToString(((dynamic)HydrawUtility).SQLPassword);
                }
            }
            catch
            {
                // Any failure while reading the settings falls back to file mode with blank server
                // settings, so the .mdb branch below is taken.
                UseSQLLibrary = false;
                SQLServerName = string.Empty;
                SQLUserName = string.Empty;
                SQLPassword = string.Empty;
            }

            string strConnection = string.Empty;
            // The catalog name for SQL mode comes from the file name: a path ending in Pump
            // Library.mdb gives Pump Library. Replace is case-sensitive, so a name ending in .MDB
            // keeps its extension.
            string libraryName = Path.GetFileName(libraryDataPath).Replace(".mdb", "");

            if (UseSQLLibrary == false)
            {
                // DataFodlerPath is set only in file mode and only when DataFolder is not empty;
                // otherwise it keeps whatever value it already had.
                if (!string.IsNullOrEmpty(DataFolder))
                    DataFodlerPath = DataFolder;

                // Reads outility, which this constructor assigns only when no HydrawUtility is
                // passed; when one is passed, the value outility already holds is used.
                strConnection = "Provider=" + outility.AccessProvider + ";Data Source=" + libraryDataPath;
            }
            else
            {
                // SQLUserName and SQLPassword go through DecryptText after SetEncryptor. The
                // results go into the connection string together with SQLServerName and the
                // catalog name derived above.
                SetEncryptor();
                userName = DecryptText(SQLUserName);
                password = DecryptText(SQLPassword);
                strConnection = "Provider= " + outility.SQLProvider + "; Data Source=" + SQLServerName + "; Initial Catalog=" + libraryName + "; User id=" + userName + "; Password=" + password + ";";
            }

            try
            {
                // A malformed connection string can make this constructor call throw before Open.
                // That case lands in the general catch below with oConn unchanged.
                oConn = new OleDbConnection(strConnection);
                oConn.Open();
                // In SQL mode only the data source and catalog are logged, which keeps the user id
                // and password in strConnection out of the log. In file mode the whole string is
                // logged.
                ComponentData.Log("LibrariesData Connection Stirng = " + (UseSQLLibrary ? "Data Source=" + SQLServerName + "; Initial Catalog=" + libraryName : strConnection));
            }
            catch (InvalidOperationException exMissingProvider)
            {
                // Handles the case where the configured provider cannot be used; the text shown
                // depends on whether the process is 64-bit. ConnErrorMsgShown is shared with the
                // other catch blocks, so a box appears only while it is false, and showing one
                // sets it.
                ComponentData.Log("Library Opex " + exMissingProvider.Message);
                if (!ConnErrorMsgShown)
                {
                    ConnErrorMsgShown = true;
                    if (is64BitProcess)
                    {
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201064BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                    else
                    {
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201032BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                }
                return;
            }
            catch (SEHException exODBCCreate)
            {
                // For a 64-bit process the message text depends on Is32BitAccess. A 32-bit process
                // shows the raw exception message instead.
                ComponentData.Log("SHEex" + exODBCCreate.Message);
                if (!ConnErrorMsgShown)
                {
                    ConnErrorMsgShown = true;
                    if (is64BitProcess)
                    {
                        string strMsg;
                        if (Is32BitAccess())
                        {
                            strMsg = oResManager.GetString("YouAreUsing32BitMicrosoftAccessDriverIn64BitOperatingSystemPleaseReconfigure64BitMicrosoftAccessDriverAndTryAgain");
                        }
                        else
                        {
                            strMsg = oResManager.GetString("PleaseMakeSure32BitMicrosoftOfficeIsNotInstalledAsThisWillCauseConfigurationInconsistenciesWithThe64BitMicrosoftAccessDriverUsedInTheProgram");
                        }
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + Environment.NewLine + strMsg, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                    else
                    {
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + exODBCCreate.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                }
                return;

            }
            catch (Exception exOpen)
            {
                // Example with showMsg 1: the open fails and CheckDBExistence returns false, so
                // the name is added to PrevLibName and the constructor returns with no message. If
                // CheckDBExistence returns true, control falls through to the generic message
                // below.
                if (showMsg == 1)
                {

                    if (!Public_Module.CheckDBExistence(libraryName, userName, password))
                    {
                        PrevLibName.Add(libraryName);
                        return;
                    }
                }
                else if (showMsg == 0 && PrevLibName.Contains(libraryName) == false && UseSQLLibrary == true)
                {
                    // Reached only with showMsg 0, in SQL mode, for a name not seen before. Names
                    // containing subsystem, in any letter case, are checked only while
                    // IsLoginFailMsgShownSubSys is false. Once that flag is true, they skip the
                    // check and fall through to the generic message.
                    if (libraryName.ToLowerInvariant().Contains("subsystem"))
                    {
                        if (!Public_Module.IsLoginFailMsgShownSubSys)
                        {
                            if (!Public_Module.CheckDBExistence(libraryName, userName, password))
                            {
                                PrevLibName.Add(libraryName);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (!Public_Module.CheckDBExistence(libraryName, userName, password))
                        {
                            PrevLibName.Add(libraryName);
                            return;
                        }
                    }
                }

                // Reached when the existence check passed, was skipped, or showMsg was neither 0
                // nor 1. The box still appears only while ConnErrorMsgShown is false.
                if (!ConnErrorMsgShown)
                {
                    ConnErrorMsgShown = true;
                    Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + exOpen.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                }
                ComponentData.Log("ex" + exOpen.Message);
                return;
            }

            // Only reached after a successful open, and this is the only place mvarHyDrawGenData
            // becomes non-null.
            mvarHyDrawGenData = new HyDrawGenData(DataFolder, HydrawUtility);
        }

        /// <summary>
        /// isNodeLinkedSymbol checks if a Node in the database is used as a link to a symbol :for deletion purpose
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public bool isNodeLinkedSymbol(int NodeID)
        {
            // Runs the one-time DisplayOrder retrofit, then counts GN_PAGEDATA rows with this
            // NodeID. A failed count comes back as 0 from GetIntegerValueUsingCommandExecuteScalar
            // and is read as not linked, which lets DeleteNodeRecursively delete the node.
            CheckDisplayOrder();
            string sqlCommandText;
            // Check if there is a Symbol with the node id if so do not delete
            sqlCommandText = "SELECT Count(*) FROM GN_PAGEDATA where NodeID=" + NodeID;
            int CommandExecuteScalarReturnValue = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (CommandExecuteScalarReturnValue == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Counts rows with exactly this DrawingName; quotes are doubled first, so O'Neil becomes
        /// O''Neil inside the literal. Any error, including a closed connection, returns 0, and
        /// IsSymbolExist reads 0 as absent.
        /// </summary>
        public int GetCountByDrawingName(string DrawingName)
        {
            string sqlCommandText = "Select count(*) from GN_PAGEDATA where DrawingName='" + EscapeQuotes(DrawingName) + "'";
            OleDbCommand oledbCommand = null;
            try
            {
                oledbCommand = new OleDbCommand(sqlCommandText, oConn);
                return Conversions.ToInteger(oledbCommand.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            finally
            {
                if (oledbCommand is not null)
                {
                    oledbCommand.Dispose();
                }

                oledbCommand = null;
            }
            return 0;
        }
        /// <summary>
        /// GetDrawingNames function gets the Drawing Names from GN Page Data
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public DataTable GetDrawingNames()
        {
            // No DISTINCT and no ORDER BY, so names come back in provider order, with repeats if
            // the table holds any. Returns null when the query fails.
            string strQuery = "Select DrawingName from GN_PAGEDATA";
            return FillUsingAdapterAndReturnDataTable(strQuery, "DrawingNames");
        }

        /// <summary>
        /// Search Symbols
        /// </summary>
        /// <param name="StartDate"></param>
        /// <param name="EndDate"></param>
        /// <param name="ComponentTypeID"></param>
        /// <param name="SearchInSymbols"></param>
        /// <returns></returns>
        public DataTable SearchForSymbols(DateTime StartDate, DateTime EndDate, int ComponentTypeID, DataTable SearchInSymbols)
        {

            // Builds the WHERE clause from up to three optional filters. Condition records whether
            // a filter has already been written, so later filters know whether to start with and.
            string strQuery = "Select * from GN_PAGEDATA where ";
            bool Condition = false;
            var dateTimeFmt = new DateTimeFormatInfo();
            // The date filter applies only when StartDate's year is after 2008 and not after the
            // current year. A default DateTime (year 1) or a date in 2007 skips it, and EndDate is
            // not range-checked.
            if (StartDate.Year <= DateTime.Today.Year & StartDate.Year > 2008)
            {
                // This branch reads outility.UseSQLLibrary, while GetDate picks its format from
                // mvrHyDrawUtility. In file mode, the culture-independent DateTimeFormatInfo turns
                // 5 March 2021 14:07:09 into 03/05/2021 14:07:09 inside # delimiters.
                if (outility.UseSQLLibrary)
                {
                    strQuery = strQuery + " DateModified >= '" + GetDate(StartDate) + "' and DateModified <= '" + GetDate(EndDate) + "'";
                }
                else
                {
                    strQuery = strQuery + " DateModified >= #" + StartDate.ToString(dateTimeFmt) + "# and DateModified <= #" + EndDate.ToString(dateTimeFmt) + "#";
                }
                Condition = true;
            }
            // A negative ID means no component filter; 0 is treated as a real filter value.
            if (ComponentTypeID >= 0)
            {
                if (Condition)
                {
                    strQuery = strQuery + " and ComponentTypeID = " + ComponentTypeID.ToString();
                }
                else
                {
                    strQuery = strQuery + " ComponentTypeID = " + ComponentTypeID.ToString();
                }
                Condition = true;
            }
            // Each row's SymbolName becomes one IN item through AddQuotes. The first item is
            // written before the loop and each later one is prefixed with a comma, so rows A and B
            // give an IN list of the two quoted names.
            if (SearchInSymbols is not null && SearchInSymbols.Rows.Count > 0)
            {
                if (Condition)
                {
                    strQuery = strQuery + " and DrawingName IN (" + AddQuotes(Conversions.ToString(SearchInSymbols.Rows[0]["SymbolName"]));

                }
                else
                {
                    strQuery = strQuery + " DrawingName IN (" + AddQuotes(Conversions.ToString(SearchInSymbols.Rows[0]["SymbolName"]));
                }

                if (SearchInSymbols.Rows.Count > 1)
                {
                    for (int i = 1, loopTo = SearchInSymbols.Rows.Count - 1; i <= loopTo; i++)
                        strQuery = strQuery + "," + AddQuotes(Conversions.ToString(SearchInSymbols.Rows[i]["SymbolName"]));
                }
                strQuery = strQuery + ")";
            }

            // Results are sorted by DateModified, oldest first.
            strQuery = strQuery + " order by DateModified";

            return FillUsingAdapterAndReturnDataTable(strQuery, "Symbols");
        }

        public DataTable SearchSymbols(int[] ComponentTypeID)
        {
            string strQuery = "Select * from GN_PAGEDATA where ";
            bool Condition = false;
            var dateTimeFmt = new DateTimeFormatInfo();
            // IDs 3, 7 and 9 give ComponentTypeId in ( 3,7,9), and a single ID gives an equality
            // test. Dates are not filtered here.
            if (ComponentTypeID.Length > 1)
            {
                string CommponentTypes = ComponentTypeID[0].ToString();
                for (int i = 1, loopTo = ComponentTypeID.Length - 1; i <= loopTo; i++)
                    CommponentTypes = CommponentTypes + "," + ComponentTypeID[i].ToString();
                strQuery = strQuery + " ComponentTypeId in ( " + CommponentTypes + ")";
            }
            else if (ComponentTypeID.Length == 1)
            {
                strQuery = strQuery + " ComponentTypeId = " + ComponentTypeID[0].ToString();
            }

            return FillUsingAdapterAndReturnDataTable(strQuery, "Symbols");
        }

        public DataTable FetchModifiedSymbolsTable(DateTime LastModifiedDate)
        {
            var dateTimeFmt = new DateTimeFormatInfo();
            string strQuery;
            // Returns rows modified after LastModifiedDate that were created before it. A symbol
            // both created and edited after that moment is left out; FetchNewSymbolsTable returns
            // those rows.
            if (outility.UseSQLLibrary)
                strQuery = "Select * from GN_PAGEDATA where DateModified > '" + GetDate(LastModifiedDate) + "' and DateCreated < '" + GetDate(LastModifiedDate) + "'";
            else
                strQuery = "Select * from GN_PAGEDATA where DateModified > #" + LastModifiedDate.ToString(dateTimeFmt) + "# and DateCreated < #" + LastModifiedDate.ToString(dateTimeFmt) + "#";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageDataMod");
        }

        public DataTable FetchOnlyModifiedSymbolsTable(DateTime LastModifiedDate)
        {
            var dateTimeFmt = new DateTimeFormatInfo();
            string strQuery;
            // Unlike FetchModifiedSymbolsTable, this has no DateCreated test, so rows created
            // after the date also appear when their DateModified is later.
            if (outility.UseSQLLibrary)
                strQuery = "Select * from GN_PAGEDATA where DateModified > '" + GetDate(LastModifiedDate) + "'";
            else
                strQuery = "Select * from GN_PAGEDATA where DateModified > #" + LastModifiedDate.ToString(dateTimeFmt) + "#";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageDataMod");
        }

        public DataTable FetchNewSymbolsTable(DateTime CreatedDate)
        {
            var dateTimeFmt = new DateTimeFormatInfo();
            string strQuery;
            // Only rows created strictly after CreatedDate; a row created at exactly that instant
            // fails the > test.
            if (outility.UseSQLLibrary)
                strQuery = "Select * from GN_PAGEDATA where DateCreated > '" + GetDate(CreatedDate) + "'";
            else
                strQuery = "Select * from GN_PAGEDATA where DateCreated > #" + CreatedDate.ToString(dateTimeFmt) + "#";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageDataNew");
        }

        public DateTime GetLastImportServerDate(bool ForVisioSymbols)
        {
            string sqlCommandText;
            // ForVisioSymbols chooses between the Server_Time and Server_Time_DWG rows of
            // Last_Import_Info. No matching row, a NULL Update_Date, a missing table or any other
            // error all give default(DateTime).
            if (ForVisioSymbols)
                sqlCommandText = "Select Update_Date from Last_Import_Info where Item_Name='Server_Time'";
            else
                sqlCommandText = "Select Update_Date from Last_Import_Info where Item_Name='Server_Time_DWG'";

            try
            {
                var dtmd = new OleDbCommand(sqlCommandText, oConn);
                return Conversions.ToDate(dtmd.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            return default;
        }

        public DateTime GetLastImportDate(bool ForVisioSymbols)
        {
            string sqlCommandText;
            // Same pattern for the Update_Client_Time keys. UpdateDateInLastImportInfoForDWG
            // writes the DWG pair of this table.
            if (ForVisioSymbols)
                sqlCommandText = "Select Update_Date from Last_Import_Info where Item_Name='Update_Client_Time'";
            else
                sqlCommandText = "Select Update_Date from Last_Import_Info where Item_Name='Update_Client_Time_DWG'";
            try
            {
                var dtmd = new OleDbCommand(sqlCommandText, oConn);
                return Conversions.ToDate(dtmd.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            return default;
        }

        public DateTime GetLastUpdateServerDate(bool ForVisioSymbols)
        {
            string sqlCommandText;
            // Reads Last_Update_Info, which UpdateDateInLastUpdateInfo writes for Server_Time and
            // UpdateDateInLastUpdateInfoForDWG writes for Server_Time_DWG. These rows hold the
            // caller's date, not the local clock.
            if (ForVisioSymbols)
                sqlCommandText = "Select Update_Date from Last_Update_Info where Item_Name='Server_Time'";
            else
                sqlCommandText = "Select Update_Date from Last_Update_Info where Item_Name='Server_Time_DWG'";

            try
            {
                var dtmd = new OleDbCommand(sqlCommandText, oConn);
                return Conversions.ToDate(dtmd.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            return default;
        }

        public DateTime GetLastUpdateDate(bool ForVisioSymbols)
        {
            string sqlCommandText;
            // The client-side counterpart: the update methods set these rows to DateTime.Now.
            // Unlike the three getters above, this one disposes its command in finally.
            if (ForVisioSymbols)
                sqlCommandText = "Select Update_Date from Last_Update_Info where Item_Name='Update_Client_Time'";
            else
                sqlCommandText = "Select Update_Date from Last_Update_Info where Item_Name='Update_Client_Time_DWG'";

            OleDbCommand oledbCommand = null;
            try
            {
                oledbCommand = new OleDbCommand(sqlCommandText, oConn);
                return Conversions.ToDate(oledbCommand.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            finally
            {
                if (oledbCommand is not null)
                {
                    oledbCommand.Dispose();
                }

                oledbCommand = null;
            }
            return default;
        }

        public DataTable FetchDataTablebyDrawingNames(Microsoft.VisualBasic.Collection DrawingNames)
        {
            string strQuery = "Select * FROM GN_PAGEDATA WHERE DrawingName IN (";
            // Microsoft.VisualBasic.Collection is 1-based, so the loop runs from 1 to Count. Names
            // A and B'C give IN ('A','B''C').
            for (int indv = 1, loopTo = DrawingNames.Count; indv <= loopTo; indv++)
            {
                if (indv != 1)
                    strQuery += ",";
                strQuery = strQuery + "'" + EscapeQuotes(Conversions.ToString(DrawingNames[indv])) + "'";
            }

            strQuery += ")";
            return FillUsingAdapterAndReturnDataTable(strQuery, "tempTable");
        }

        public int GetRowCountInMenuData(string folderID)
        {
            // Counts folders with this FolderID and returns 0 on error. The finally block forces a
            // full garbage collection on every call, whether or not the query succeeded.
            var Query = "Select count(*) from MenuData where FolderID = '" + EscapeQuotes(folderID) + "'";
            OleDbCommand oDbCmd = null;
            try
            {
                oDbCmd = new OleDbCommand(Query, oConn);
                return Conversions.ToInteger(oDbCmd.ExecuteScalar());
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (oDbCmd is not null)
                {
                    oDbCmd.Dispose();
                }

                oDbCmd = null;
                GC.Collect();
            }
        }

        public int GetNodeIdFromMenuData(string FolderID)
        {
            string sqlCommandText = "Select NodeID from MenuData where FolderID = '" + EscapeQuotes(FolderID) + "'";

            int nodeID;
            try
            {
                // Reopens oConn if it was closed. A missing row makes ExecuteScalar return null,
                // which converts to 0 — the same value returned on error — so 0 means either not
                // found or failed.
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                using (var oleDbCommand = new OleDbCommand(sqlCommandText, oConn))
                {
                    nodeID = Conversions.ToInteger(oleDbCommand.ExecuteScalar());
                }
                return nodeID;
            }
            catch (Exception)
            {
            }
            return 0;
        }
        public int GetNodeIdFromPageData()
        {
            // With no WHERE or ORDER BY, this returns the NodeID of whichever row the provider
            // yields first. An empty table gives 0.
            string sqlCommandText = "Select NodeID from GN_PAGEDATA ";
            try
            {
                var oledbCommand = new OleDbCommand(sqlCommandText, oConn);
                return Conversions.ToInteger(oledbCommand.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            return 0;
        }
        /// <summary>
        /// AddMenuItem adds a item to the MenuData table (CW Shape Library Data.mdb)
        /// </summary>
        /// <param name="ParentNodeID">Parents NodeId for the item added</param>
        /// <param name="NodeName">NodeName</param>
        /// <param name="IsStackable">Stackable Property</param>
        /// <param name="SortOrder">SortOrder for the Node</param>
        /// <param name="FolderID">Unique Identifier for the Nodename</param>
        /// <returns>True if added successfully else false</returns>
        /// 
        public bool AddMenuItem(int ParentNodeID, string NodeName, bool IsStackable, int SortOrder, string FolderID)
        {
            // Makes sure MenuData has a FolderID column before inserting into it. In SQL mode, the
            // name literal gets an N prefix so it is sent as Unicode. FolderID is stored as given,
            // with its quotes doubled. Returns false on any failure of the insert.
            ChangeFolderIDDataType();
            string stCommand;
            if (UseSQLLibrary)
            {
                stCommand = "Insert into MenuData (NodeName,ParentID, IsStackable,SortOrder,FolderID) values(N" + AddQuotes(NodeName) + ", " + ParentNodeID.ToString() + "," + GetBooleanValue(IsStackable).ToString() + "," + SortOrder.ToString() + ", '" + EscapeQuotes(FolderID) + "')";
            }
            else
            {
                stCommand = "Insert into MenuData (NodeName,ParentID, IsStackable,SortOrder,FolderID) values(" + AddQuotes(NodeName) + ", " + ParentNodeID.ToString() + "," + GetBooleanValue(IsStackable).ToString() + "," + SortOrder.ToString() + ", '" + EscapeQuotes(FolderID) + "')";
            }
            if (TransactedCommandExicuteNonQuery(stCommand))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void ChangeFolderIDDataType()
        {
            OleDbCommand oConn1;
            string strQuery;
            DataTable mDataTable;
            Type fuid1 = null;
            // Falls where we need to retrofit the library
            strQuery = "Select * from MenuData";
            oConn1 = new OleDbCommand(strQuery, oConn);
            mDataTable = FillUsingAdapterAndReturnDataTable(strQuery, "tempMenuData");
            if (mDataTable is null)
            {
                return;
            }

            // When FolderID is missing, Columns["FolderID"] is null and reading DataType throws,
            // so the catch adds the column with the type GetDataType returns for GUID. An
            // exception from that ALTER is not caught here; it reaches the caller after finally
            // runs.
            try
            {
                fuid1 = mDataTable.Columns["FolderID"].DataType;
            }
            catch (Exception exnotexist)
            {
                // The column itself does not exists so has to be added      ' (Rev 4 refresh)
                string ConfigQuery = "Alter Table MenuData add Column FolderID " + GetDataType("GUID");
                oConn1 = new OleDbCommand(ConfigQuery, oConn);
                oConn1.ExecuteNonQuery();
            }
            finally
            {
                if (oConn1 is not null)
                {
                    oConn1.Dispose();
                }

                oConn1 = null;
            }

            // fuid1 is still null only when the column was just added, so the schema is read again
            // to learn the new column's type.
            if ((fuid1 is null))
            {
                // Case where a Folder Library for the first time has been created - by Review - Review May 20 2008
                strQuery = "Select * from MenuData";
                oConn1 = new OleDbCommand(strQuery, oConn);
                mDataTable = FillUsingAdapterAndReturnDataTable(strQuery, "tempMenuData");
                fuid1 = mDataTable.Columns["FolderID"].DataType;
            }

            // Type.ToString gives System.Guid, which becomes SYSTEM.GUID when upper-cased with
            // en-US rules. A column read as Guid is altered to the GetDataType GUID type; any
            // other type, such as String, is left alone. Failures of this ALTER are ignored.
            if (fuid1.ToString().ToUpper(new System.Globalization.CultureInfo("en-US")) == "SYSTEM.GUID")
                try
                {
                    string ConfigQuery = "Alter Table MenuData Alter Column FolderID " + GetDataType("GUID");
                    oConn1 = new OleDbCommand(ConfigQuery, oConn);
                    oConn1.ExecuteNonQuery();
                }
                catch (Exception exoccur)
                {
                }
                finally
                {
                    if (oConn1 is not null)
                    {
                        oConn1.Dispose();
                    }

                    oConn1 = null;
                }
        }
        /// <summary>
        /// ChangeParentFolder changes the ParentFolder for a Library item - not used by External Module
        /// </summary>
        /// <param name="NewParentID"></param>
        /// <param name="NodeID"></param>
        /// <remarks></remarks>
        public void ChangeParentFolder(string NewParentID, string NodeID)
        {
            // OleDb binds ? placeholders by position, not by the @ names, so the array must list
            // ParentID before NodeID. The helper's result is discarded, so the caller cannot see a
            // failure.
            string CommandString = "Update MenuData set ParentID= ? where NodeID= ?";
            TransactedCommandExicuteNonQuery(CommandString, new[] { new OleDbParameter("@ParentID", NewParentID), new OleDbParameter("@NodeID", NodeID) });
        }

        /// <summary>
        /// UpdatePageData updates a record(for symbol) in the Pagedata table not used by External Modulw
        /// </summary>
        /// <param name="DrawingName">Drawing Name for page data</param>
        /// <param name="NodeID">NodeId for the symbol</param>
        /// <param name="Path">SVG and Gif Path for the symbol</param>
        /// <param name="IsStackable">Stackable property </param>
        /// <param name="ComponentTypeID">ComponentType Id</param>
        /// <param name="ApplicationID">ApplicationID for the Symbol</param>
        /// <param name="DateCreated">Date of Creation</param>
        /// <param name="DateModified">Date of Modification</param>
        /// <remarks></remarks>
        public void UpdatePageData(string DrawingName, int NodeID, string Path, bool IsStackable, int ComponentTypeID, int ApplicationID, DateTime DateCreated, DateTime DateModified)
        {
            // Overwrites every column except DrawingName on the row with this DrawingName; dates
            // go through GetDate and are quoted. This runs outside the transaction helper, so an
            // exception reaches the caller instead of becoming false.
            string sqlCommandText = "Update GN_PAGEDATA set NodeID=" + NodeID.ToString() + ", Path='" + EscapeQuotes(Path) + "',IsStackable=" + GetBooleanValue(IsStackable).ToString() + ",ComponentTypeID=" + ComponentTypeID.ToString() + ",ApplicationID=" + ApplicationID.ToString() + ",DateCreated ='" + GetDate(DateCreated) + "' ,DateModified= '" + GetDate(DateModified) + "'  where DrawingName='" + EscapeQuotes(DrawingName) + "'";
            var oConn1 = new OleDbCommand(sqlCommandText, oConn);
            oConn1.ExecuteNonQuery();
        }
        /// <summary>
        /// AddNewSymbolData adds a new record for a symbol in the PageData table
        /// </summary>
        /// <param name="DrawingName"></param>
        /// <param name="NodeID"></param>
        /// <param name="path"></param>
        /// <param name="ComponentType"></param>
        /// <param name="Application"></param>
        /// <param name="IsStackable"></param>
        /// <returns>True if addition is successful else false</returns>
        /// <remarks></remarks>
        /// 
        public bool AddNewSymbolData(string DrawingName, int NodeID, string path, string ComponentType, string Application, bool IsStackable)
        {
            // Turns the application name into an ID through mvarHyDrawGenData, then the component
            // type name into an ID for that application through a short-lived ComponentData, which
            // is disposed before the insert. The insert stores IDs, not names, so both lookups
            // must come first.
            var CD = new ComponentData(mvrDataFolder, mvrHyDrawUtility);
            int AppID = mvarHyDrawGenData.GetApplicationID(Application);
            int ComponetTypeID = CD.GetCompTypeIDFromCompType(ComponentType, AppID);
            CD.Dispose();
            CD = null;
            // One captured timestamp fills both DateCreated and DateModified, so a new row starts
            // with equal values.
            DateTime Datee = DateTime.Now;
            string strCmd = "Insert Into GN_PAGEDATA (DrawingName, NodeID, Path, ComponentTypeID, ApplicationID, isStackable, DateCreated, DateModified) Values(";
            strCmd = strCmd + AddQuotes(DrawingName) + "," + NodeID.ToString() + "," + AddQuotes(path) + "," + ComponetTypeID.ToString() + "," + AppID.ToString() + "," + GetBooleanValue(IsStackable).ToString() + ",'" + GetDate(Datee) + "','" + GetDate(Datee) + "')";
            return TransactedCommandExicuteNonQuery(strCmd);
        }

        /// <summary>
        /// Overload that takes the IDs and dates directly and needs no mvarHyDrawGenData. SortOrder
        /// is stored in the DisplayOrder column.
        /// </summary>
        public bool AddNewSymbolData(string DrawingName, int NodeID, string path, int ApplicationID, int ComponentTypeId, bool IsStackable, DateTime dateCreated, DateTime dateModified, int SortOrder)
        {
            string strCmd = "Insert Into GN_PAGEDATA (DrawingName, NodeID, Path, ComponentTypeID, ApplicationID, isStackable, DateCreated, DateModified, DisplayOrder) Values(";
            strCmd = strCmd + AddQuotes(DrawingName) + "," + NodeID.ToString() + "," + AddQuotes(path) + "," + ComponentTypeId.ToString() + "," + ApplicationID.ToString() + "," + GetBooleanValue(IsStackable).ToString() + ",'" + GetDate(dateCreated) + "',' " + GetDate(dateModified) + " '," + SortOrder.ToString() + ")";
            return TransactedCommandExicuteNonQuery(strCmd);
        }

        // Rev 5.0 New Search and Filter
        public bool AddNewSymbolDataNew(string DrawingName, int NodeID, string path, int ApplicationID, int ComponentTypeId, bool IsStackable, DateTime dateCreated, DateTime dateModified, int SortOrder, DateTime VESTModified, string ModifiedBy)
        {
            // Also writes VESTModified and ModifiedBy, the columns CheckMissingColumnAndInsertNew
            // adds, so those columns must exist before this is called.
            string strCmd = "Insert Into GN_PAGEDATA (DrawingName, NodeID, Path, ComponentTypeID, ApplicationID, isStackable, DateCreated, DateModified,  DisplayOrder,VESTModified,ModifiedBy) Values(";
            strCmd = strCmd + AddQuotes(DrawingName) + "," + NodeID.ToString() + "," + AddQuotes(path) + "," + ComponentTypeId.ToString() + "," + ApplicationID.ToString() + "," + GetBooleanValue(IsStackable).ToString() + ",'" + GetDate(dateCreated) + "',' " + GetDate(dateModified) + " '," + SortOrder.ToString() + " , '" + GetDate(VESTModified) + "' , " + AddQuotes(ModifiedBy) + ")";
            return TransactedCommandExicuteNonQuery(strCmd);
        }
        public bool AddNewSymbolDataNewImport(string DrawingName, int NodeID, string path, int ApplicationID, int ComponentTypeId, bool IsStackable, DateTime dateCreated, DateTime dateModified, int SortOrder, DateTime VESTModified, string ModifiedBy, string StrPath)
        {
            // Inserts into another .mdb file. oConn is swapped for a connection to StrPath because
            // TransactedCommandExicuteNonQuery only works on oConn; the temporary connection is
            // then closed and the original restored. It always uses outility.AccessProvider,
            // whatever mode this instance is in.
            string strConnection = "Provider=" + outility.AccessProvider + ";Data Source=" + StrPath;
            OleDbConnection ownConnection = oConn;
            oConn = new OleDbConnection(strConnection);
            oConn.Open();
            string strCmd = "Insert Into GN_PAGEDATA (DrawingName, NodeID, Path, ComponentTypeID, ApplicationID, isStackable,DateCreated,DateModified, DisplayOrder,VESTModified,ModifiedBy) Values(";
            strCmd = strCmd + AddQuotes(DrawingName) + "," + NodeID.ToString() + "," + AddQuotes(path) + "," + ComponentTypeId.ToString() + "," + ApplicationID.ToString() + "," + GetBooleanValue(IsStackable).ToString() + ",'" + GetDate(dateCreated) + "','" + GetDate(dateModified) + "'," + SortOrder.ToString() + " , '" + GetDate(VESTModified) + "' , " + AddQuotes(ModifiedBy) + ")";
            var BOTRes = TransactedCommandExicuteNonQuery(strCmd);
            oConn.Close();
            oConn = ownConnection;
            return BOTRes;
        }

        public bool UpdateDateInLastUpdateInfo(DateTime updateDate)
        {
            string sqlCommand;
            var dateTimeFmt = new DateTimeFormatInfo();
            OleDbCommand oledbCommand;
            try
            {
                // Stores the caller's date as Server_Time and the local clock as
                // Update_Client_Time. SQL mode writes quoted GetDate text; file mode writes
                // culture-independent text between # delimiters.
                if (UseSQLLibrary)
                    sqlCommand = "Update Last_Update_Info set Update_Date='" + GetDate(updateDate) + "' where Item_Name='Server_Time'";
                else
                    sqlCommand = "Update Last_Update_Info set Update_Date=#" + updateDate.ToString(dateTimeFmt) + "# where Item_Name='Server_Time'";
                oledbCommand = new OleDbCommand(sqlCommand, oConn);
                oledbCommand.ExecuteNonQuery();

                if (UseSQLLibrary)
                    sqlCommand = "Update Last_Update_Info set Update_Date='" + GetDate(DateTime.Now) + "' where Item_Name='Update_Client_Time'";
                else
                    sqlCommand = "Update Last_Update_Info set Update_Date=#" + DateTime.Now.ToString(dateTimeFmt) + "# where Item_Name='Update_Client_Time'";
                oledbCommand = new OleDbCommand(sqlCommand, oConn);
                oledbCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                // An UPDATE that matches no row does not throw, so this path runs only when a
                // statement fails, such as when Last_Update_Info does not exist. It then creates
                // the table and adds all four keys, including the DWG pair. If the table already
                // exists, the CREATE throws and false is returned.
                try
                {
                    sqlCommand = "Create table Last_Update_Info(Item_Name char(25),Update_Date Date)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time','" + GetDate(updateDate) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time',#" + updateDate.ToString(dateTimeFmt) + "#)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time','" + GetDate(DateTime.Now) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time',#" + DateTime.Now.ToString(dateTimeFmt) + "#)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time_DWG','" + GetDate(updateDate) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time_DWG',#" + updateDate.ToString(dateTimeFmt) + "#)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time_DWG','" + GetDate(DateTime.Now) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time_DWG',#" + DateTime.Now.ToString(dateTimeFmt) + "#)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        public bool UpdateDateInLastImportInfoForDWG()
        {
            string sqlCommand;
            var dteFormat = new DateTimeFormatInfo();
            OleDbCommand oleDbCommand;
            DateTime Datee = DateTime.Now;
            // Takes no date: both DWG rows of Last_Import_Info get the local time. Datee is
            // captured once, and the client row reads the clock again a moment later. When a
            // statement throws, the fallback below adds all four keys with current times.
            try
            {
                if (UseSQLLibrary)
                    sqlCommand = "Update Last_Import_Info set Update_Date='" + GetDate(Datee) + "' where Item_Name='Server_Time_DWG'";
                else
                    sqlCommand = "Update Last_Import_Info set Update_Date=#" + Datee.ToString(dteFormat) + "# where Item_Name='Server_Time_DWG'";
                oleDbCommand = new OleDbCommand(sqlCommand, oConn);
                oleDbCommand.ExecuteNonQuery();

                if (UseSQLLibrary)
                    sqlCommand = "Update Last_Import_Info set Update_Date='" + GetDate(DateTime.Now) + "' where Item_Name='Update_Client_Time_DWG'";
                else
                    sqlCommand = "Update Last_Import_Info set Update_Date=#" + DateTime.Now.ToString(dteFormat) + "# where Item_Name='Update_Client_Time_DWG'";
                oleDbCommand = new OleDbCommand(sqlCommand, oConn);
                oleDbCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                try
                {
                    sqlCommand = "Create table Last_Import_Info(Item_Name char(25),Update_Date Date)";
                    oleDbCommand = new OleDbCommand(sqlCommand, oConn);
                    oleDbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Server_Time','" + GetDate(Datee) + "')";
                    else
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Server_Time',#" + Datee.ToString(dteFormat) + "#)";
                    oleDbCommand = new OleDbCommand(sqlCommand, oConn);
                    oleDbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Update_Client_Time','" + GetDate(DateTime.Now) + "')";
                    else
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Update_Client_Time',#" + DateTime.Now.ToString(dteFormat) + "#)";
                    oleDbCommand = new OleDbCommand(sqlCommand, oConn);
                    oleDbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Server_Time_DWG','" + GetDate(Datee) + "')";
                    else
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Server_Time_DWG',#" + Datee.ToString(dteFormat) + "#)";
                    oleDbCommand = new OleDbCommand(sqlCommand, oConn);
                    oleDbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Update_Client_Time_DWG','" + GetDate(DateTime.Now) + "')";
                    else
                        sqlCommand = "Insert into Last_Import_Info  (Item_Name, Update_Date) values('Update_Client_Time_DWG',#" + DateTime.Now.ToString(dteFormat) + "#)";
                    oleDbCommand = new OleDbCommand(sqlCommand, oConn);
                    oleDbCommand.ExecuteNonQuery();
                    return true;
                }
                catch (Exception)
                {
                }
            }
            return false;
        }
        public bool UpdateDateInLastUpdateInfoForDWG(DateTime updateDate)
        {
            string sqlCommand;
            var dateTimeFmt = new DateTimeFormatInfo();
            OleDbCommand oledbCommand = null;
            try
            {
                // The DWG counterpart of UpdateDateInLastUpdateInfo: Server_Time_DWG gets the
                // caller's date and Update_Client_Time_DWG gets the local clock. When a statement
                // throws, the fallback creates the table and adds all four keys.
                if (UseSQLLibrary)
                    sqlCommand = "Update Last_Update_Info set Update_Date='" + GetDate(updateDate) + "' where Item_Name='Server_Time_DWG'";
                else
                    sqlCommand = "Update Last_Update_Info set Update_Date=#" + updateDate.ToString(dateTimeFmt) + "# where Item_Name='Server_Time_DWG'";
                oledbCommand = new OleDbCommand(sqlCommand, oConn);
                oledbCommand.ExecuteNonQuery();

                if (UseSQLLibrary)
                    sqlCommand = "Update Last_Update_Info set Update_Date='" + GetDate(DateTime.Now) + "' where Item_Name='Update_Client_Time_DWG'";
                else
                    sqlCommand = "Update Last_Update_Info set Update_Date=#" + DateTime.Now.ToString(dateTimeFmt) + "# where Item_Name='Update_Client_Time_DWG'";
                oledbCommand = new OleDbCommand(sqlCommand, oConn);
                oledbCommand.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                try
                {
                    sqlCommand = "Create table Last_Update_Info(Item_Name char(25),Update_Date Date)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time','" + GetDate(updateDate) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time','" + updateDate.ToString(dateTimeFmt) + "')";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time','" + GetDate(DateTime.Now) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time',#" + DateTime.Now.ToString(dateTimeFmt) + "#)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time_DWG','" + GetDate(updateDate) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Server_Time_DWG',#" + updateDate.ToString(dateTimeFmt) + "#)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();

                    if (UseSQLLibrary)
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time_DWG','" + GetDate(DateTime.Now) + "')";
                    else
                        sqlCommand = "Insert into Last_Update_Info  (Item_Name, Update_Date) values('Update_Client_Time_DWG',#" + DateTime.Now.ToString(dateTimeFmt) + "#)";
                    oledbCommand = new OleDbCommand(sqlCommand, oConn);
                    oledbCommand.ExecuteNonQuery();
                    return true;
                }
                catch (Exception)
                {
                }
            }
            finally
            {
                if (oledbCommand is not null)
                {
                    oledbCommand.Dispose();
                }

                oledbCommand = null;
            }
            return false;
        }
        /// <summary>
        /// GetChildNodes gets data rows where the parents node is said Node not used by external module
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private DataTable GetChildNodes(int NodeID)
        {
            // Returns only direct children, in SortOrder. DeleteNodeRecursively and
            // ChangeComponentType recurse over this to reach deeper levels.
            string strQuery = "Select NodeID from MenuData where ParentID = " + NodeID.ToString() + " order by SortOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
        }
        /// <summary>
        /// GetParentNodes get the parent menu data
        /// </summary>
        /// <returns></returns>
        public DataTable GetParentNodes()
        {
            // ParentID 0 marks a top-level folder; GetParent also stops climbing when it reaches
            // 0.
            string strQuery = "Select NodeID from MenuData where ParentID = 0";
            return FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
        }
        /// <summary>
        /// FetchMenuData gets the complete Menu Data ordered by SortOrder
        /// </summary>
        /// <returns></returns>
        public DataTable FetchMenuData()
        {
            string strQuery = "Select * from MenuData order by SortOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
        }
        public DataTable GetMenuData()
        {
            string strQuery = "Select NodeID, NodeName,ParentID,IsStackable from MenuData order by SortOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
        }
        /// <summary>
        /// GetMenuDataAsComponentType Gets all the menu data with the Parentid where atleast one symbol of the componenttype exists
        /// </summary>
        /// <param name="ComponentTypeID"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public DataTable GetMenuDataAsComponentType(object ComponentTypeID)
        {
            // The inner join keeps only folders that hold at least one symbol of the type, and
            // Distinct turns a folder with several such symbols into one row. The ID is appended
            // with VB object concatenation, so 5 gives ComponentTypeID =5 followed by a space.
            string strQuery = "Select Distinct M.NodeID, M.NodeName,M.ParentID,M.IsStackable from MenuData M,GN_PAGEDATA PD where M.NodeID=PD.NodeID and PD.ComponentTypeID =";
            strQuery = Conversions.ToString(strQuery + Operators.ConcatenateObject(ComponentTypeID, " "));
            return FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
        }

        public DataTable GetMenuDataNodeIDANDNAME()
        {
            string strQuery = "Select NodeID,NodeName,ParentID,SortOrder from MenuData";
            return FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
        }
        /// <summary>
        /// GetComponentTypeIDsUsed - not used by external module
        /// </summary>
        /// <param name="ApplicationID"></param>
        /// <returns></returns>
        public DataTable GetComponentTypeIDsUsed(int ApplicationID)
        {
            // Distinct component type IDs among the symbols of one application; the overload below
            // drops the application filter.
            string strQuery = "SELECT distinct ComponentTypeID FROM GN_PAGEDATA where ApplicationID = " + ApplicationID.ToString();
            return FillUsingAdapterAndReturnDataTable(strQuery, "ComponentTypeIDs");
        }
        public DataTable GetComponentTypeIDsUsed()
        {
            string strQuery = "SELECT distinct ComponentTypeID FROM GN_PAGEDATA ";
            return FillUsingAdapterAndReturnDataTable(strQuery, "ComponentTypeIDs");
        }
        /// <summary>
        /// gets the Data in GN_PAGEDATA table where the symboltype and the componenttypeid matches also used for shifting the drwaings
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public DataTable GetPageData(int NodeID)
        {
            // Makes sure DisplayOrder exists before ordering by it, since the query fails on a
            // library without that column.
            if (!IsDisplayOrderChecked)
                CheckDisplayOrder();
            string strQuery = "SELECT DrawingName, Path,DisplayOrder FROM GN_PAGEDATA where NodeID=" + NodeID.ToString() + " order by DisplayOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }

        public DataTable GetPageDataNew(int NodeID)
        {
            if (!IsDisplayOrderChecked)
                CheckDisplayOrder();
            string strQuery = "SELECT DrawingName, Path,DisplayOrder,ComponentTypeID,ApplicationID FROM GN_PAGEDATA where NodeID=" + NodeID.ToString() + " order by DisplayOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }

        private void CheckDisplayOrder()
        {
            if (!IsDisplayOrderChecked)
            {
                // Loads all of GN_PAGEDATA just to read its columns. Passing the ALTER to Fill
                // executes it and yields an empty table. The flag is set even when the read or the
                // ALTER failed, so the check is not tried again in this process.
                string strQuery = "SELECT * FROM GN_PAGEDATA ";
                var ucol = FillUsingAdapterAndReturnDataTable(strQuery, "Check");
                if (ucol is not null && ucol.Columns.Count > 0)
                {
                    if (!ucol.Columns.Contains("DisplayOrder"))
                    {
                        strQuery = "ALTER TABLE GN_PAGEDATA ADD DisplayOrder integer";
                        FillUsingAdapterAndReturnDataTable(strQuery, "CheckOrder");
                    }
                }
                IsDisplayOrderChecked = true;
            }
        }

        private DataTable GetCompletePageData(int NodeID)
        {
            string strQuery = "SELECT * FROM GN_PAGEDATA where NodeID=" + NodeID.ToString();
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }

        public bool UpdateDisplayOrder(int DispalyOrder, string DrawingName)
        {
            // Runs the UPDATE through the Fill helper and ignores what it returns, so true comes
            // back even when no row changed or the statement failed.
            string Query = "Update GN_PAGEDATA set DisplayOrder = " + DispalyOrder.ToString() + " where DrawingName= '" + EscapeQuotes(DrawingName) + "'";
            FillUsingAdapterAndReturnDataTable(Query, "Update");
            return true;
        }

        public DataTable GetPageDataTable()
        {
            string strQuery = "SELECT * FROM GN_PAGEDATA ";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }
        public DataTable GetSymbolDetailsByDrawingName(string oDrawingName)
        {
            string strQuery = "Select Path,ComponentTypeID,ApplicationID, IsStackable FROM GN_PAGEDATA WHERE DrawingName ='" + EscapeQuotes(oDrawingName) + "'";
            return FillUsingAdapterAndReturnDataTable(strQuery, "SymbolDetails");
        }

        public int GetSymbolNodeID(string oDrawingName)
        {
            // Returns 0 when no row matches, when NodeID is NULL, or when the query fails.
            string strQuery = "Select NodeID from GN_PAGEDATA Where DrawingName ='" + EscapeQuotes(oDrawingName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(strQuery);
        }

        public DataTable GetSymbolNodeDetails(int NodeID)
        {
            string strQuery = "Select * from MenuData Where NodeID =" + NodeID.ToString();
            return FillUsingAdapterAndReturnDataTable(strQuery, "NodeDetails");
        }

        public DataTable GetSymbolListForNodeID(int NodeID)
        {
            CheckDisplayOrder();
            string strQuery = "SELECT * FROM GN_PAGEDATA where NodeID=" + NodeID.ToString() + " order by DisplayOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "SymbolName");
        }

        /// <summary>
        /// Searches symbols based on nodeids
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public DataTable GetSymbolListForNodeID(int[] NodeID)
        {
            string strQuery = "SELECT * FROM GN_PAGEDATA where NodeID IN (";
            // NodeIDs 4 and 9 give NodeID IN (4,9): each ID is followed by a comma except the
            // last, which is followed by the closing bracket.
            for (int m = 0, loopTo = NodeID.Length - 1; m <= loopTo; m++)
            {
                strQuery += NodeID[m].ToString();
                if (m != NodeID.Length - 1)
                    strQuery += ",";
                else
                    strQuery += ")";
            }

            return FillUsingAdapterAndReturnDataTable(strQuery, "SymbolName");
        }

        private DataTable GetUserModifiedSymbols()
        {
            string strQuery = "SELECT * FROM GN_PAGEDATA where ModifiedBy <> 'VEST' or ModifiedBy IS NULL";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }

        private DataTable GetVESTModifiedSymbols()
        {
            string strQuery = "SELECT * FROM GN_PAGEDATA where ModifiedBy = 'VEST'";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }

        public DataTable GetSymbolListForNodeID(int NodeID, bool UserModified)
        {
            CheckDisplayOrder();
            string strQuery;
            // With UserModified true, rows whose ModifiedBy is NULL are excluded, because <> is
            // never true for NULL. GetManuDataforUserModified adds an explicit IS NULL test
            // instead.
            if (UserModified)
            {
                strQuery = "SELECT * FROM GN_PAGEDATA where NodeID=" + NodeID.ToString() + " and ModifiedBy <> 'VEST'  order by DisplayOrder";
            }
            else
            {
                strQuery = "SELECT * FROM GN_PAGEDATA where NodeID=" + NodeID.ToString() + " order by DisplayOrder";
            }

            return FillUsingAdapterAndReturnDataTable(strQuery, "SymbolName");
        }
        public DataTable GetSymbolListForNodeIDAndCompID(int NodeID, int ComponentID)
        {
            CheckDisplayOrder();
            string strQuery = "SELECT * FROM GN_PAGEDATA where NodeID=" + NodeID.ToString() + " and ComponentTypeID=" + ComponentID.ToString() + " order by DisplayOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "SymbolName");
        }
        /// <summary>
        /// Implementation - Log the error for a test program
        /// </summary>
        /// <param name="str"></param>
        /// <remarks></remarks>
        public static void Log(string str)
        {
        }

        private static string EscapeQuotes(string value)
        {
            // Doubles single quotes so a value can sit inside a '...' literal: O'Neil becomes
            // O''Neil. A null stays null, and concatenating null into a query adds nothing, which
            // leaves an empty '' literal.
            return value?.Replace("'", "''");
        }

        private DataTable FillUsingAdapterAndReturnDataTable(string sqlselectCommand, string TableName)
        {
            // The central read helper, also used to execute ALTER and UPDATE statements. The
            // adapter opens oConn if it is closed and closes it again afterwards. Any failure
            // returns null: silently for OleDbException, with a message box for other exceptions.
            // Any caller that uses the result directly depends on the query succeeding.
            var tb = new DataTable(TableName);
            try
            {
                {
                    using (var md = new OleDbDataAdapter(sqlselectCommand, oConn))
                        md.Fill(tb);
                    // Log has an empty body, so this only formats the row count.
                    Log(tb.Rows.Count.ToString());
                }
                return tb;
            }
            catch (OleDbException)
            {
                return null;
            }
            catch (AccessViolationException e)
            {
                Interaction.MsgBox(e.Message);
                return null;
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message);
                return null;
            }
        }

        // This Function executes non query in the oledb and prompts a arbit error message in case of errors
        private bool TransactedCommandExicuteNonQuery(string sqlCommandText)
        {
            return TransactedCommandExicuteNonQuery(sqlCommandText, null);
        }

        private bool TransactedCommandExicuteNonQuery(string sqlCommandText, OleDbParameter[] parameters)
        {
            // Wraps one statement in its own transaction: it opens oConn if closed, begins,
            // executes and commits. OleDb errors are rolled back and shown in an application-modal
            // box; other exceptions are rolled back silently. Both cases return false, so callers
            // get a boolean, not an exception. The command and transaction are disposed in finally
            // on every path.
            OleDbCommand oConn1 = null;
            OleDbTransaction trans = null;
            try
            {
                if (oConn.State == ConnectionState.Closed)
                    oConn.Open();
                trans = oConn.BeginTransaction();
                oConn1 = new OleDbCommand(sqlCommandText, oConn);
                oConn1.Transaction = trans;
                // Parameters must follow the order of the ? placeholders in the text, because
                // OleDb binds them by position.
                if (parameters is not null)
                    oConn1.Parameters.AddRange(parameters);
                oConn1.ExecuteNonQuery();
                trans.Commit();
                return true;
            }
            catch (OleDbException ex)
            {
                if (trans is not null)
                    trans.Rollback();
                Interaction.MsgBox(ex.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                return false;
            }
            catch
            {
                if (trans is not null)
                    trans.Rollback();
                return false;
            }
            finally
            {
                if (oConn1 is not null)
                {
                    oConn1.Dispose();
                }

                if (trans is not null)
                {
                    trans.Dispose();
                }

                oConn1 = null;
                trans = null;
            }
        }

        private bool CommandExicuteNonQuery(string sqlCommandText, OleDbTransaction oledbtrans)
        {
            OleDbCommand oConn1 = null;

            try
            {
                oConn1 = new OleDbCommand(sqlCommandText, oConn);
                oConn1.Transaction = oledbtrans;
                oConn1.ExecuteNonQuery();
                return true;
            }
            catch (OleDbException)
            {
                return false;
            }
            finally
            {
                if (oConn1 is not null)
                {
                    oConn1.Dispose();
                }

                oConn1 = null;
            }
        }

        /// <summary>
        /// MakeSpaceForMenuBelow - not used by external module
        /// </summary>
        /// <param name="SortOderIndex"></param>
        /// <param name="ParentID"></param>
        /// <remarks></remarks>
        public void MakeSpaceForMenuBelow(int SortOderIndex, int ParentID)
        {
            // Renumbers the siblings under ParentID that come after SortOderIndex, leaving slot
            // SortOderIndex+1 free. With index 3 and siblings at 4, 6 and 9, they become 5, 6 and
            // 7. Each update commits on its own.
            string strQuery = "Select * from MenuData where SortOrder > " + SortOderIndex.ToString() + " AND ParentID = " + ParentID.ToString() + " order by SortOrder";
            var mData = FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
            if (mData.Rows.Count > 0)
            {
                for (int p = 0, loopTo = mData.Rows.Count - 1; p <= loopTo; p++)
                    UpdateMenuSortOrder(Conversions.ToInteger(mData.Rows[p]["NodeID"]), SortOderIndex + p + 2);
            }
        }

        /// <summary>
        /// AddItemToMenu adds a item to the menu table is not used by external module
        /// </summary>
        /// <param name="ParentNodeID"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool AddMenuItem(int ParentNodeID, string NodeName)
        {
            ChangeFolderIDDataType();
            // A fresh GUID string becomes the FolderID, so each folder added through this overload
            // gets its own identifier.
            string FUID = Guid.NewGuid().ToString();
            string stCommand;
            if (UseSQLLibrary)
            {
                stCommand = "Insert into MenuData (NodeName, ParentID, FolderID) values(N" + AddQuotes(NodeName) + ", " + ParentNodeID.ToString() + ", " + AddQuotes(FUID) + " )";
            }
            else
            {
                stCommand = "Insert into MenuData (NodeName, ParentID, FolderID) values(" + AddQuotes(NodeName) + ", " + ParentNodeID.ToString() + ", " + AddQuotes(FUID) + " )";
            }
            if (TransactedCommandExicuteNonQuery(stCommand))
            {
                // The new NodeID is looked up by parent and name, so with duplicate names the
                // first match is used. SortOrder is then set to that NodeID, which puts the folder
                // after older siblings: node 57 gets SortOrder 57. ChangeNodeOrder uses the same
                // NodeID default when a sort order is 0.
                int NID = GetMenuItemID(ParentNodeID, NodeName);
                UpdateMenuSortOrder(NID, NID);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// UpdateSymbolPropery updates the symbol data table not used and also not functional
        /// </summary>
        /// <param name="SymbolName"></param>
        /// <param name="ComponentType"></param>
        /// <param name="Application"></param>
        /// <param name="IsStackable"></param>
        /// <returns></returns>
        public bool UpdateSymbolPropery(string SymbolName, string ComponentType, string Application, bool IsStackable)
        {
            // Same name-to-ID lookup as AddNewSymbolData, except the ComponentData is built with
            // an empty data folder. DateModified is set to now along with the new IDs and the
            // stackable flag.
            var CD = new ComponentData("", mvrHyDrawUtility);
            int AppID = mvarHyDrawGenData.GetApplicationID(Application);
            int ComponetTypeID = CD.GetCompTypeIDFromCompType(ComponentType, AppID);
            CD.Dispose();
            CD = null;
            string strCommand = "UPDATE GN_PAGEDATA SET ";
            strCommand = strCommand + " ComponentTypeID=" + ComponetTypeID.ToString();
            strCommand = strCommand + ", ApplicationID=" + AppID.ToString();
            strCommand = strCommand + ", IsStackable=" + GetBooleanValue(IsStackable).ToString();
            strCommand = strCommand + ", DateModified='" + GetDate(DateTime.Now) + "'";
            strCommand = strCommand + " WHERE DrawingName =" + AddQuotes(SymbolName);
            return TransactedCommandExicuteNonQuery(strCommand);
        }

        public bool UpdateSymbolComponentType(string SymbolName, int ComponentTypeID)
        {
            // Also sets DateModified to now, so every symbol touched by ChangeSymbolComponentType
            // shows as modified.
            string strCommand = "UPDATE GN_PAGEDATA SET ";
            strCommand = strCommand + " ComponentTypeID=" + ComponentTypeID.ToString();
            strCommand = strCommand + ", DateModified='" + GetDate(DateTime.Now) + "'";
            strCommand = strCommand + " WHERE DrawingName =" + AddQuotes(SymbolName);
            return TransactedCommandExicuteNonQuery(strCommand);
        }

        public bool UpdateSymbolFolder(string SymbolName, string Node)
        {
            string strCommand = "UPDATE GN_PAGEDATA SET ";
            // The node is written into NodeID as a quoted text literal, and the database does any
            // type conversion. DateModified is not changed.
            strCommand = strCommand + " NodeID='" + EscapeQuotes(Node) + "'";
            strCommand = strCommand + " WHERE DrawingName =" + AddQuotes(SymbolName);
            return TransactedCommandExicuteNonQuery(strCommand);
        }
        /// <summary>
        /// EditMenuItem updates the editing in the menus - not used
        /// </summary>
        /// <param name="NodeID"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool EditMenuItem(int NodeID, string NodeName)
        {
            string strCommand = "UPDATE MenuData SET ";
            if (UseSQLLibrary)
            {
                strCommand = strCommand + " NodeName=N" + AddQuotes(NodeName);
            }
            else
            {
                strCommand = strCommand + " NodeName=" + AddQuotes(NodeName);
            }
            strCommand = strCommand + " WHERE NodeID =" + NodeID.ToString();
            return TransactedCommandExicuteNonQuery(strCommand);
        }

        public void DeleteNodeRecursively(int NodeID)
        {
            // Deletes bottom-up: children are handled first, then the children are listed again,
            // and the node is removed only if none remain and no GN_PAGEDATA row points at it.
            // Example: folder 4 has child 7, which holds a symbol. Folder 7 is kept, so 4 still
            // has a child and is kept too. An empty leaf with no symbols is deleted directly.
            var dataTable = GetChildNodes(NodeID);
            if (dataTable.Rows.Count > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                    DeleteNodeRecursively(Conversions.ToInteger(row[0]));
                dataTable = GetChildNodes(NodeID);
                if (dataTable.Rows.Count == 0)
                {
                    if (isNodeLinkedSymbol(NodeID) == false)
                        DeleteMenuItem(NodeID);
                }
            }
            else
            {
                if (isNodeLinkedSymbol(NodeID) == false)
                    DeleteMenuItem(NodeID);
            }
        }

        public bool DeleteUnusedMenuItem()
        {
            // Sweeps every top-level folder tree and removes folders that hold no symbols anywhere
            // below them. The return value is false in every case.
            var dataTable = GetParentNodes();
            foreach (DataRow row in dataTable.Rows)
                DeleteNodeRecursively(Conversions.ToInteger(row[0]));
            return false;
        }
        /// <summary>
        /// DeleteMenuItem delete the Menu Item from the MenuData table not used by hydraw module
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public bool DeleteMenuItem(int NodeID)
        {
            // Deletes only the MenuData row; child folders and this node's GN_PAGEDATA rows are
            // left untouched.
            string strCommand = "DELETE FROM MenuData ";
            strCommand = strCommand + " WHERE NodeID =" + NodeID.ToString();
            return TransactedCommandExicuteNonQuery(strCommand);
        }
        /// <summary>
        /// DeleteSymbolNames delete the symbol data with the NodeID not used by hydraw module
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public bool DeleteSymbolNames(int NodeID)
        {
            string strCommand = "DELETE FROM GN_PAGEDATA ";
            strCommand = strCommand + " WHERE NodeID =" + NodeID.ToString();
            return TransactedCommandExicuteNonQuery(strCommand);
        }

        public bool DeleteSymbolNamesExcept(DataTable SymbolsToRetain)
        {
            // Keeps the drawing names in the first column of SymbolsToRetain and deletes every
            // other GN_PAGEDATA row; names A and B give NOT IN( 'A','B'). The table needs at least
            // one row, because Rows[0] is read before the loop.
            string SymbolNamesCond = "'" + EscapeQuotes(SymbolsToRetain.Rows[0][0].ToString()) + "'";
            for (int i = 1, loopTo = SymbolsToRetain.Rows.Count - 1; i <= loopTo; i++)
                SymbolNamesCond = SymbolNamesCond + ",'" + EscapeQuotes(SymbolsToRetain.Rows[i][0].ToString()) + "'";
            string strCommand = "DELETE FROM GN_PAGEDATA ";
            strCommand = strCommand + " WHERE DrawingName NOT IN( " + SymbolNamesCond + ")";
            return TransactedCommandExicuteNonQuery(strCommand);
        }
        /// <summary>
        /// DeleteSymbolDrawingName not used by hydraw
        /// </summary>
        /// <param name="strDrawingName"></param>
        /// <returns></returns>
        public bool DeleteSymbolDrawingName(string strDrawingName)
        {
            string strCommand = "Delete FROM GN_PAGEDATA WHERE DrawingName =" + AddQuotes(strDrawingName);
            return TransactedCommandExicuteNonQuery(strCommand);
        }
        /// <summary>
        /// GetDrawingNames..  public function so need to add a gettablename function and gettable IDValue if its different from table name or else wont
        ///
        ///  work  - or should create a new function for getting the table ID value  
        /// </summary>
        /// <param name="NodeIDStr"></param>
        /// <param name="DrawingIDStr"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool GetDrawingNameCondStr(string NodeIDStr, ref string DrawingIDStr)
        {
            try
            {
                OleDbDataReader oReader;
                string strQuery = "Select Distinct DrawingName FROM GN_PAGEDATA ";
                // Splits a comma list of node IDs into trimmed text parameters, one ? each: "3, 8"
                // gives parameters 3 and 8 and IN (?,?). The output joins each distinct drawing
                // name, passed through AddQuotes, with ", " for use in another IN clause; it is
                // empty when nothing matches.
                string[] nodeIds = NodeIDStr.Split(',');
                var parameters = new OleDbParameter[nodeIds.Length];
                string placeholders = string.Empty;
                for (int i = 0; i < nodeIds.Length; i++)
                {
                    parameters[i] = new OleDbParameter("@NodeID" + i.ToString(), nodeIds[i].Trim());
                    placeholders += i == 0 ? "?" : ",?";
                }
                strQuery = strQuery + " WHERE NodeID IN (" + placeholders + ")";
                oReader = GetDataReader(strQuery, parameters);
                DrawingIDStr = "";
                while (oReader.Read())
                {
                    if (string.IsNullOrEmpty(DrawingIDStr))
                    {
                        DrawingIDStr = AddQuotes(Conversions.ToString(oReader["DrawingName"]));
                    }
                    else
                    {
                        DrawingIDStr = DrawingIDStr + ", " + AddQuotes(Conversions.ToString(oReader["DrawingName"]));
                    }
                }
                // Closing the reader frees oConn for other commands.
                oReader.Close();
                oReader = null;
                return true;
            }
            catch (OleDbException)
            {
                return false;
            }
        }

        private OleDbDataReader GetDataReader(string sqlCommandText)
        {
            return GetDataReader(sqlCommandText, null);
        }

        /// <summary>
        /// Returns an open reader that the caller must close. Any failure returns null instead.
        /// </summary>
        private OleDbDataReader GetDataReader(string sqlCommandText, OleDbParameter[] parameters)
        {
            OleDbCommand oConn1;
            try
            {
                oConn1 = new OleDbCommand(sqlCommandText, oConn);
                if (parameters is not null)
                    oConn1.Parameters.AddRange(parameters);
                OleDbDataReader oReader = oConn1.ExecuteReader();
                return oReader;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
              
                oConn1 = null;
            }
        }

        /// <summary>
        /// GetMenuSortOrder get the menu sorting order
        /// </summary>
        /// <param name="NodeID"></param>
        /// <returns></returns>
        public int GetMenuSortOrder(int NodeID)
        {
            // Returns 0 for a missing node, a NULL SortOrder or a failed query; ChangeNodeOrder
            // treats 0 as not set.
            string strQuery = "Select SortOrder from MenuData Where NodeID = " + NodeID.ToString();
            return GetIntegerValueUsingCommandExecuteScalar(strQuery);
        }
        /// <summary>
        /// IsMenuItemExist - not used by external module . check if a menu item exists
        /// </summary>
        /// <param name="ParentNodeID"></param>
        /// <param name="NodeID"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        /// 

        public bool IsMenuItemExist(int ParentNodeID, int NodeID, string NodeName)
        {
            string sqlCommandText;
            // Counts other folders under the same parent with the same name, leaving out NodeID
            // itself. A folder renamed to its current name is therefore not reported as a clash.
            sqlCommandText = "Select Count(*) FROM MenuData ";
            sqlCommandText = sqlCommandText + " WHERE ";
            sqlCommandText = sqlCommandText + " NodeID <> " + NodeID.ToString();
            if (UseSQLLibrary)
            {
                sqlCommandText = sqlCommandText + " AND NodeName= N" + AddQuotes(NodeName);
            }
            else
            {
                sqlCommandText = sqlCommandText + " AND NodeName= " + AddQuotes(NodeName);
            }
            sqlCommandText = sqlCommandText + " AND ParentID= " + ParentNodeID.ToString();
            int CommandExecuteScalarReturnValue = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (CommandExecuteScalarReturnValue == 0)
            {
                return false;
            }
            return true;
        }

        private int GetIntegerValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            // Convert.ToInt32 turns null (from a failed query or no row) into 0, and throws for
            // DBNull, which is also turned into 0. Callers cannot tell these cases from a real 0.
            object oValue = GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return Convert.ToInt32(oValue);
            }
            catch (Exception)
            {
            }
            return 0;
        }

        private string GetStringValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object oValue = GetValueUsingCommandExecuteScalar(sqlCommandText);

            // Null from a failed query or no row gives an empty string; a DBNull value also gives
            // an empty string through ToString.
            if (oValue == null)
            {
                return string.Empty;
            }

            return oValue.ToString();
        }

        private bool GetBooleanValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object oValue = GetValueUsingCommandExecuteScalar(sqlCommandText);

            try
            {
                return Convert.ToBoolean(oValue);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query throws or returns no
        /// rows.
        /// </summary>
        private object GetValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            OleDbCommand oConn1;
            try
            {
                oConn1 = new OleDbCommand(sqlCommandText, oConn);
                object oValue = oConn1.ExecuteScalar();
                return oValue;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
              
                oConn1 = null;
            }
        }
        /// <summary>
        /// IsSymbolExist to check if a symbol exsits in the library - not used by external module
        /// </summary>
        /// <param name="SymbolName"></param>
        /// <returns></returns>
        /// 
        public bool IsSymbolExist(string SymbolName)
        {
            // Implementation - Change to get the count of the drawing names -by review
            int CommandExecuteScalarReturnValue = GetCountByDrawingName(SymbolName);
            if (CommandExecuteScalarReturnValue == 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// IsMenuItemExist - not used by external module . check if a menu item exists
        /// </summary>
        /// <param name="ParentNodeID"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        /// 
        public bool IsMenuItemExist(int ParentNodeID, string NodeName)
        {
            string sqlCommandText;
            sqlCommandText = "Select Count(*)FROM MenuData  ";
            sqlCommandText = sqlCommandText + " WHERE ";
            if (UseSQLLibrary)
            {
                sqlCommandText = sqlCommandText + " NodeName= N" + AddQuotes(NodeName);
            }
            else
            {
                sqlCommandText = sqlCommandText + " NodeName= " + AddQuotes(NodeName);
            }
            sqlCommandText = sqlCommandText + " AND ParentID= " + ParentNodeID.ToString();
            int CommandExecuteScalarReturnValue = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (CommandExecuteScalarReturnValue == 0)
            {
                // Symbol name does not exist
                return false;
            }
            // Symbol name exist
            return true;
        }
        /// <summary>
        /// GetMenuItemID gets the menuitem id
        /// </summary>
        /// <param name="ParentNodeID"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        /// 

        public int GetMenuItemID(int ParentNodeID, string NodeName)
        {
            string sqlCommandText;
            sqlCommandText = "Select NodeID FROM MenuData ";
            sqlCommandText = sqlCommandText + " WHERE ";
            if (UseSQLLibrary)
            {
                sqlCommandText = sqlCommandText + " NodeName= N" + AddQuotes(NodeName);
            }
            else
            {
                sqlCommandText = sqlCommandText + " NodeName= " + AddQuotes(NodeName);
            }
            sqlCommandText = sqlCommandText + " AND ParentID= " + ParentNodeID.ToString();
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }
        /// <summary>
        /// GetDataLibraryByDataBase gets the data library
        /// </summary>
        /// <param name="strDataLibrary"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        /// 
        public bool GetDataLibraryByDatabaseV1(ref string strDataLibrary)
        {
            try
            {
                // Reads Library from the first row of LibraryName. With no rows, strDataLibrary
                // keeps the caller's value and true is still returned; if reading the column
                // fails, it is set to empty.
                string strQuery = "Select Library FROM LibraryName";
                var oReader = GetDataReader(strQuery);
                if (oReader.Read())
                {
                    try
                    {
                        strDataLibrary = Conversions.ToString(oReader["Library"]);
                    }
                    catch (Exception)
                    {
                        strDataLibrary = "";
                    }
                }
                oReader.Close();
                oReader = null;
                return true;
            }
            catch (OleDbException)
            {
                return false;
            }
        }
        /// <summary>
        /// DeleteFolderAndSymbol 
        /// </summary>
        /// <param name="FolderID"></param>
        /// <param name="SymbolLibraryPath"></param>
        /// <remarks></remarks>
        /// 
        public void DeleteFolderAndSymbol(int FolderID, string SymbolLibraryPath)
        {
            // The Menu Item is Successfully Deleted 
            if (DeleteMenuItem(FolderID))
            {
                // When Deleting all the symbol Present in the Node must be there in the Symbol Searches
                var SymbolsListDataTable = GetSymbolListForNodeID(FolderID);
                // The MenuData row is removed first. The symbol list is read afterwards from
                // GN_PAGEDATA, where this node's rows are still present, and each row is deleted
                // in turn. Files live in a folder named Path, with subfolders named Path followed
                // by vss, dwg or gif: SymbolLibraryPath D:\Lib, Path Pumps and drawing P1 give
                // D:\Lib\Pumps\Pumpsvss\P1.vss.
                if (SymbolsListDataTable is not null)
                {
                    string Path = string.Empty;
                    for (int i = 0, loopTo = SymbolsListDataTable.Rows.Count - 1; i <= loopTo; i++)
                    {
                        string DrawingName = SymbolsListDataTable.Rows[i]["DrawingName"].ToString();
                        DeleteSymbolDrawingName(DrawingName);
                        Path = SymbolsListDataTable.Rows[i]["Path"].ToString();
                        try
                        {
                            if (File.Exists(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss\\" + DrawingName + ".vss"))
                            {
                                File.Delete(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss\\" + DrawingName + ".vss");
                            }

                            if (File.Exists(SymbolLibraryPath + "\\" + Path + "\\" + Path + "dwg\\" + DrawingName + ".dwg"))
                            {
                                File.Delete(SymbolLibraryPath + "\\" + Path + "\\" + Path + "dwg\\" + DrawingName + ".dwg");
                            }

                            // The gif is deleted without an existence check. File.Delete on a
                            // missing file does not throw, but a missing folder does, and the
                            // catch absorbs that.
                            File.Delete(SymbolLibraryPath + "\\" + Path + "\\" + Path + "gif\\" + DrawingName + ".gif");
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // For Symbols yet to be imported with 0 entries in the Vss Folder and Node is in the Node is deleted in the menu and Drawing Directory has to be Deleted 
                    if (!string.IsNullOrEmpty(Path))
                    {
                        // Path holds the last row's value, so only that folder is considered. When
                        // its vss subfolder is empty, the whole Path folder is deleted
                        // recursively, along with any dwg and gif subfolders.
                        if (Directory.Exists(SymbolLibraryPath + "\\" + Path))
                        {
                            if (Directory.Exists(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss"))
                            {
                                if (Directory.GetFiles(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss").GetLength(0) == 0)
                                {
                                    Directory.Delete(SymbolLibraryPath + "\\" + Path, true);
                                }
                            }
                        }// if sympath Exists
                    }
                }
            }
        }

        /// <summary>
        /// Works like the two-argument overload, but when IsChildLibrary reports SymbolLibrary as a
        /// child library, only database rows are deleted and files and folders stay in place.
        /// </summary>
        public void DeleteFolderAndSymbol(int FolderID, string SymbolLibraryPath, string SymbolLibrary)
        {
            // The Menu Item is Successfully Deleted 
            if (DeleteMenuItem(FolderID))
            {
                // When Deleting all the symbol Present in the Node must be there in the Symbol Searches
                bool IsLnkLibrary = mvarHyDrawGenData.IsChildLibrary(SymbolLibrary);
                var SymbolsListDataTable = GetSymbolListForNodeID(FolderID);
                if (SymbolsListDataTable is not null)
                {
                    string Path = string.Empty;
                    for (int i = 0, loopTo = SymbolsListDataTable.Rows.Count - 1; i <= loopTo; i++)
                    {
                        string DrawingName = SymbolsListDataTable.Rows[i]["DrawingName"].ToString();
                        DeleteSymbolDrawingName(DrawingName);
                        Path = SymbolsListDataTable.Rows[i]["Path"].ToString();
                        if (!IsLnkLibrary)
                        {
                            try
                            {
                                if (File.Exists(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss\\" + DrawingName + ".vss"))
                                {
                                    File.Delete(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss\\" + DrawingName + ".vss");
                                }

                                if (File.Exists(SymbolLibraryPath + "\\" + Path + "\\" + Path + "dwg\\" + DrawingName + ".dwg"))
                                {
                                    File.Delete(SymbolLibraryPath + "\\" + Path + "\\" + Path + "dwg\\" + DrawingName + ".dwg");
                                }

                                File.Delete(SymbolLibraryPath + "\\" + Path + "\\" + Path + "gif\\" + DrawingName + ".gif");
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // For Symbols yet to be imported with 0 entries in the Vss Folder and Node is in the Node is deleted in the menu and Drawing Directory has to be Deleted 
                    if (!IsLnkLibrary && !string.IsNullOrEmpty(Path))
                    {
                        if (Directory.Exists(SymbolLibraryPath + "\\" + Path))
                        {
                            if (Directory.Exists(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss"))
                            {
                                if (Directory.GetFiles(SymbolLibraryPath + "\\" + Path + "\\" + Path + "vss").GetLength(0) == 0)
                                {
                                    Directory.Delete(SymbolLibraryPath + "\\" + Path, true);
                                }
                            }
                        }// if sympath Exists
                    }
                }
            }
        }

        public void ChangeComponentType(int NodeID, string NewComponentType)
        {
            // A blank or whitespace-only name ends the call, and a null name throws at Trim.
            // Otherwise the symbols in this folder are changed first, then the same change is
            // applied depth-first to every descendant folder.
            if (string.IsNullOrEmpty(NewComponentType.Trim()))
            {
                return;
            }

            // Change the Symbols in the Node
            ChangeSymbolComponentType(NodeID, NewComponentType);
            var ChildNodesDataTable = GetChildNodes(NodeID);
            // Change the Symbols in the Child Node
            if (ChildNodesDataTable is not null)
            {
                if (ChildNodesDataTable.Rows.Count > 0)
                {
                    for (int i = 0, loopTo = ChildNodesDataTable.Rows.Count - 1; i <= loopTo; i++)
                    {
                        int ChildNode = Conversions.ToInteger(ChildNodesDataTable.Rows[i]["NodeID"]);
                        ChangeComponentType(ChildNode, NewComponentType);
                    }
                }
            }
        }
        /// <summary>
        /// ChangeSymbolComponentType update the symbol node component type in the GN_PAGEDATA table
        /// </summary>
        /// <param name="NodeID"></param>
        /// <param name="NewComponentType"></param>
        /// <remarks></remarks>
        /// 
        private void ChangeSymbolComponentType(int NodeID, string NewComponentType)
        {
            // Get Symbols in NodeId with APplicationID and Old component type
            var dtblPageData = GetCompletePageData(NodeID);
            // The ID is looked up per row using that row's ApplicationID, so one component type
            // name can map to different IDs for symbols of different applications. One
            // ComponentData instance serves the whole loop and is disposed afterwards.
            if (dtblPageData is not null)
            {
                if (dtblPageData.Rows.Count > 0)
                {
                    var CD = new ComponentData("", null);
                    for (int i = 0, loopTo = dtblPageData.Rows.Count - 1; i <= loopTo; i++)
                    {
                        string DwgName = Conversions.ToString(dtblPageData.Rows[i]["DrawingName"]);
                        int ComponentTypeID = CD.GetCompTypeIDFromCompType(NewComponentType, Conversions.ToInteger(dtblPageData.Rows[i]["ApplicationID"]));
                        UpdateSymbolComponentType(DwgName, ComponentTypeID);
                    }
                    CD.Dispose();
                    CD = null;
                }
            }
        }
        /// <summary>
        /// GetPath gets the svg and gif path from the gn pagedata
        /// </summary>
        /// <param name="drawingName"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        /// 
        public string GetPath(string drawingName)
        {
            string strQuery = "Select Path FROM GN_PAGEDATA WHERE DrawingName ='" + EscapeQuotes(drawingName) + "'";
            return GetStringValueUsingCommandExecuteScalar(strQuery);

        }

        /// <summary>
        /// UpdateDataBase - updates database to a higher version
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public bool UpdateDataBase()
        {
            // Migrates GN_PAGEDATA from the older name-based columns to ID columns. Order matters:
            // ComponentTypeID and ApplicationID are added, filled from the old ComponentType and
            // SymbolType text, and only then are the old columns dropped. Each step commits on its
            // own; a failing step shows a message and sets updated to false, but the remaining
            // steps still run.
            string strTitle = oResManager.GetString("UpdateDatabase");
            string strQuery = string.Empty;
            bool updated = true;

            // Change Componentname to Componenttypeid and Symboltype to ApplicationID in GNPAGEDATA
            // In the Previous Versions of the Library , ComponentName is used to hold ComponentType. So it has to be renamed Properly
            strQuery = "ALTER table GN_PageData drop MenuItems ";
            // A failure to drop MenuItems is neither reported nor counted in the result.
            TransactedCommandExicuteNonQuery(strQuery);

            strQuery = "ALTER table GN_PageData drop ComponentName ";
            if (!TransactedCommandExicuteNonQuery(strQuery))
            {
                Interaction.MsgBox(oResManager.GetString("FailedToDeleteComponentnameColumn"), MsgBoxStyle.ApplicationModal, strTitle);
                updated = false;
            }

            strQuery = "ALTER table GN_PageData drop Description ";
            if (!TransactedCommandExicuteNonQuery(strQuery))
            {
                Interaction.MsgBox(oResManager.GetString("FailedToDeleteDescriptionColumn"), MsgBoxStyle.ApplicationModal, strTitle);
                updated = false;
            }

            strQuery = "ALTER table GN_PageData ADD ComponentTypeID " + GetDataType("long") + " ";
            if (!TransactedCommandExicuteNonQuery(strQuery))
            {
                Interaction.MsgBox(oResManager.GetString("FailedToAddComponenttypeidColumn"), MsgBoxStyle.ApplicationModal, strTitle);
                updated = false;
            }

            strQuery = "ALTER table GN_PageData ADD ApplicationID " + GetDataType("long") + " ";
            if (!TransactedCommandExicuteNonQuery(strQuery))
            {
                Interaction.MsgBox(oResManager.GetString("FailedToDeleteComponentnameColumn"), MsgBoxStyle.ApplicationModal, strTitle);
                updated = false;
            }

            var dtbl = GetPageDataTable();
            if (dtbl is not null)
            {
                if (dtbl.Rows.Count > 0)
                {
                    // The helpers are built with empty folders and no utility. An application name
                    // that resolves to 0 is stored as ApplicationID 1, so a SymbolType value
                    // GetApplicationID does not know is filed under application 1.
                    var GD = new HyDrawGenData("", null);
                    var CD = new ComponentData("", null);
                    for (int i = 0, loopTo = dtbl.Rows.Count - 1; i <= loopTo; i++)
                    {
                        int AppicationID = GD.GetApplicationID(dtbl.Rows[i]["SymbolType"].ToString());
                        if (AppicationID == 0)
                            AppicationID = 1;
                        int ComponentTypeID = (int)CD.GetCompTypeIDFromCompType(Conversions.ToString(dtbl.Rows[i]["ComponentType"]), AppicationID);
                        UpdateOldComTypeAndSymbolType(Conversions.ToString(dtbl.Rows[i]["DrawingName"]), ComponentTypeID, AppicationID);
                    }
                    GD.Dispose();
                    GD = null;
                    CD.Dispose();
                    CD = null;
                }
            }

            strQuery = "ALTER table GN_PageData drop ComponentType ";
            if (!TransactedCommandExicuteNonQuery(strQuery))
            {
                Interaction.MsgBox(oResManager.GetString("FailedToDeleteComponenttypeColumn"), MsgBoxStyle.ApplicationModal, strTitle);
                updated = false;
            }

            strQuery = "ALTER table GN_PageData drop SymbolType ";
            if (!TransactedCommandExicuteNonQuery(strQuery))
            {
                Interaction.MsgBox(oResManager.GetString("FailedToDeleteSymboltypeColumn"), MsgBoxStyle.ApplicationModal, strTitle);
                updated = false;
            }

            return updated;
        }
        /// <summary>
        /// UpdateOldComTypeAndSymbolType - updates the componenttypeid and symboltype
        /// </summary>
        /// <param name="SymbolName"></param>
        /// <param name="ComponentTypeID"></param>
        /// <param name="ApplicationID"></param>
        /// <remarks></remarks>
        /// 
        private void UpdateOldComTypeAndSymbolType(string SymbolName, int ComponentTypeID, int ApplicationID)
        {
            // Each row is matched by DrawingName, and the helper's result is discarded.
            string strCommand = "UPDATE GN_PAGEDATA SET ";
            strCommand = strCommand + " ComponentTypeID=" + ComponentTypeID.ToString();
            strCommand = strCommand + ", ApplicationID=" + ApplicationID.ToString();
            strCommand = strCommand + " WHERE DrawingName =" + AddQuotes(SymbolName);
            TransactedCommandExicuteNonQuery(strCommand);
        }
        #region "Importing Menu"

        public void UpdateNodeId()
        {
            // Renumbers folders, using each row's Node column as the new ID for its NodeID. Each
            // folder, its children's ParentID and its symbols' NodeID are updated. Each statement
            // commits in its own transaction, and failures are not reported to the caller.
            string strQuery = "Select * from MenuData";
            var dtbl = FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
            if (dtbl is not null)
            {
                if (dtbl.Rows.Count > 0)
                {
                    for (int i = 0, loopTo = dtbl.Rows.Count - 1; i <= loopTo; i++)
                    {
                        int NewNodeID = Conversions.ToInteger(dtbl.Rows[i]["Node"]);
                        int OldNodeID = Conversions.ToInteger(dtbl.Rows[i]["NodeID"]);
                        strQuery = "UPDATE MenuData SET NodeID = " + NewNodeID.ToString() + " Where NodeID = " + OldNodeID.ToString();
                        TransactedCommandExicuteNonQuery(strQuery);
                        strQuery = "UPDATE MenuData SET ParentID = " + NewNodeID.ToString() + " Where ParentID = " + OldNodeID.ToString();
                        TransactedCommandExicuteNonQuery(strQuery);
                        strQuery = "UPDATE GN_PAGEDATA SET NodeID = " + NewNodeID.ToString() + " Where NodeID = " + OldNodeID.ToString();
                        TransactedCommandExicuteNonQuery(strQuery);
                    }
                }
            }
        }

        public void ChangeNodeOrder(int FirstNodeID, int SecondNodeID)
        {
            // Swaps the two folders' sort orders. A sort order of 0, from a missing row or NULL,
            // is replaced by the node's own ID, the same default AddMenuItem assigns: node 10 with
            // SortOrder 3 and node 12 with 0 end up with 12 and 3.
            int FirstNid = GetMenuSortOrder(FirstNodeID);
            int SecondNid = GetMenuSortOrder(SecondNodeID);
            if (FirstNid == 0)
                FirstNid = FirstNodeID;
            if (SecondNid == 0)
                SecondNid = SecondNodeID;
            UpdateMenuSortOrder(FirstNodeID, SecondNid);
            UpdateMenuSortOrder(SecondNodeID, FirstNid);
        }

        public bool UpdateMenuSortOrder(int NodeID, int SortOrder)
        {
            string strCommand = "UPDATE MenuData SET SortOrder = " + SortOrder.ToString() + " Where NodeID = " + NodeID.ToString();
            return TransactedCommandExicuteNonQuery(strCommand);
        }
        #endregion

        #region "Migrating Library"

        /// <summary>
        /// GetSymbolsNames()
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        /// 
        public Microsoft.VisualBasic.Collection GetSymbolsNames()
        {
            // Returns a VB Collection keyed by drawing name, with the name as each item. DISTINCT
            // keeps the keys unique, which Collection.Add requires, and a failed query gives an
            // empty collection.
            var SymNames = new Microsoft.VisualBasic.Collection();
            string strQuery = "Select distinct DrawingName from GN_PAGEDATA ";
            var dtbl = FillUsingAdapterAndReturnDataTable(strQuery, "SymbolNames");
            if (dtbl is not null)
            {
                foreach (DataRow row in dtbl.Rows)
                    SymNames.Add(row["DrawingName"], Conversions.ToString(row["DrawingName"]), null, null);
            }
            return SymNames;
        }
        public DataTable GetManuDataWithComponentType(int[] ComponentTypeId)
        {
            // One row per folder that holds symbols of the given component types. IDs 2 and 5 give
            // GN_PAGEDATA.ComponentTypeID IN (2,5), and a single ID gives an equality test.
            // GetCompleteManuDataWithComponentType reads these columns by position: NodeID,
            // NodeName, ParentID, SortOrder.
            string strQuery = "Select distinct MenuData.NodeID,MenuData.NodeName,MenuData.ParentID,MenuData.SortOrder from MenuData,GN_PAGEDATA where MenuData.NodeID=GN_PAGEDATA.NodeID and";
            string ComponentCondition = "";

            if (ComponentTypeId.Length == 1)
            {
                ComponentCondition = ComponentCondition + " GN_PAGEDATA.ComponentTypeID = " + ComponentTypeId[0].ToString();
            }
            else if (ComponentTypeId.Length > 1)
            {
                ComponentCondition = " GN_PAGEDATA.ComponentTypeID IN (" + ComponentTypeId[0].ToString();
                for (int i = 1, loopTo = ComponentTypeId.Length - 1; i <= loopTo; i++)
                    ComponentCondition = ComponentCondition + "," + ComponentTypeId[i].ToString();
                ComponentCondition = ComponentCondition + ")";
            }

            if (!string.IsNullOrEmpty(ComponentCondition))
            {
                strQuery = strQuery + ComponentCondition;
            }

            strQuery = strQuery + " order by MenuData.SortOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }


        /// <summary>
        /// GetCompleteManuDataWithComponentType gets all the menu data with the Parentid where atleast one symbol of the componenttype exists
        /// </summary>
        /// <param name="ComponentTypeId"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public DataTable GetCompleteManuDataWithComponentType(int[] ComponentTypeId)
        {
            // Get Menu of Folder data
            var menuData = GetManuDataWithComponentType(ComponentTypeId);
            // Adds the ancestor folders of every matching folder, so the result holds complete
            // paths up to the root. allmenData has the same column order, which GetParent reads by
            // index: 0 is NodeID and 2 is ParentID.
            var allmenData = GetMenuDataNodeIDANDNAME();
            if (menuData is not null)
            {
                // Adding Parent Items into the Menu Data
                var PrimaryKey = new DataColumn[2];
                // NodeID becomes the primary key so Rows.Contains can test membership by ID; Copy
                // carries the key over to FinalTable.
                var col0 = menuData.Columns["NodeID"];
                col0.ColumnName = "NodeID";
                col0.DataType = Type.GetType("System.Int32");
                PrimaryKey[0] = col0;
                menuData.PrimaryKey = PrimaryKey;
                var FinalTable = new DataTable("MenuData");
                FinalTable = menuData.Copy();
                // Example: folder 30 matches; its parent is 12, and 12's parent is 4, which sits
                // under the root. GetParent imports 12 and then 4 from allmenData into FinalTable.
                for (int i = 0, loopTo = menuData.Rows.Count - 1; i <= loopTo; i++)
                    GetParent(Conversions.ToInteger(menuData.Rows[i][2]), menuData, ref FinalTable, allmenData);
                return FinalTable;
            }
            return null;
        }

        private void GetParent(int ParentID, DataTable oMenudata, ref DataTable otable, DataTable oMaintable)
        {
            // Climbs from ParentID toward the root. It stops at 0, at a parent that is already one
            // of the original matches (that match's own pass handles its ancestors), and at a
            // parent already imported. The parent must exist in oMaintable, because rows1[0] is
            // read without a check.
            if (!(ParentID == 0))
            {
                if (!oMenudata.Rows.Contains(ParentID))
                {
                    var rows1 = oMaintable.Select("NodeID='" + ParentID.ToString() + "'");
                    if (otable.Rows.Contains(rows1[0][0]) == false)
                    {
                        otable.ImportRow(rows1[0]);
                        if (!(Conversions.ToInteger(rows1[0][2]) == 0))
                            GetParent(Conversions.ToInteger(rows1[0][2]), oMenudata, ref otable, oMaintable);
                    }
                }
            }
        }

        public DataTable GetSymbolNodeIDDetails(int NodeID)
        {
            string strQuery = "Select NodeID,NodeName,ParentID,SortOrder from MenuData Where NodeID =" + NodeID.ToString();
            return FillUsingAdapterAndReturnDataTable(strQuery, "NodeIDDetails");
        }

        /// <summary>
        /// UpdatePageDataNew updates a record(for symbol) in the Pagedata table not used by External Modulw for Rev 5.0
        /// </summary>
        /// <param name="DrawingName">Drawing Name for page data</param>
        /// <param name="NodeID">NodeId for the symbol</param>
        /// <param name="Path">SVG and Gif Path for the symbol</param>
        /// <param name="IsStackable">Stackable property </param>
        /// <param name="ComponentTypeID">ComponentType Id</param>
        /// <param name="ApplicationID">ApplicationID for the Symbol</param>
        /// <param name="DateCreated">Date of Creation</param>
        /// <param name="DateModified">Date of Modification</param>
        /// <remarks></remarks>
        public object UpdatePageDataNew(string DrawingName, int NodeID, string Path, bool IsStackable, int ComponentTypeID, int ApplicationID, DateTime DateCreated, DateTime DateModified, DateTime VESTModified, string ModifiedBy)
        {
            // Like UpdatePageData, but also writes VESTModified and ModifiedBy, and runs through
            // the transaction helper, returning its bool boxed as object.
            string sqlCommandText = "Update GN_PAGEDATA set NodeID=" + NodeID.ToString() + ", Path='" + EscapeQuotes(Path) + "',IsStackable=" + GetBooleanValue(IsStackable).ToString() + ",ComponentTypeID=" + ComponentTypeID.ToString() + ",ApplicationID=" + ApplicationID.ToString() + ",DateCreated ='" + GetDate(DateCreated) + "' ,DateModified= '" + GetDate(DateModified) + "' ,VESTModified= '" + GetDate(VESTModified) + "' ,ModifiedBy= '" + EscapeQuotes(ModifiedBy) + "'   where DrawingName='" + EscapeQuotes(DrawingName) + "'";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        public void UpdatePageDataNewImport(string DrawingName, int NodeID, string Path, bool IsStackable, int ComponentTypeID, int ApplicationID, DateTime DateCreated, DateTime DateModified, DateTime VESTModified, string ModifiedBy, string StrPath)
        {
            // Runs the same update against the .mdb at StrPath by swapping oConn and restoring it
            // in finally. Errors are swallowed, so the method gives no sign of failure.
            string strConnection = "Provider=" + outility.AccessProvider + ";Data Source=" + StrPath;
            OleDbCommand oledbCommand = null;
            OleDbConnection ownConnection = oConn;
            try
            {
                oConn = new OleDbConnection(strConnection);
                oConn.Open();
                string sqlCommandText = "Update GN_PAGEDATA set NodeID=" + NodeID.ToString() + ", Path='" + EscapeQuotes(Path) + "',IsStackable=" + GetBooleanValue(IsStackable).ToString() + ",ComponentTypeID=" + ComponentTypeID.ToString() + ",ApplicationID=" + ApplicationID.ToString() + ",DateCreated ='" + GetDate(DateCreated) + "' ,DateModified= '" + GetDate(DateModified) + "' ,VESTModified= '" + GetDate(VESTModified) + "' ,ModifiedBy= '" + EscapeQuotes(ModifiedBy) + "'   where DrawingName='" + EscapeQuotes(DrawingName) + "'";
                oledbCommand = new OleDbCommand(sqlCommandText, oConn);
                oledbCommand.ExecuteNonQuery();
            }
            catch
            {

            }
            finally
            {
                oConn.Close();
                oConn = ownConnection;

                if (oledbCommand is not null)
                {
                    oledbCommand.Dispose();
                }

                oledbCommand = null;
            }



        }

        /// <summary>
        /// AlterLocalTable alters the table to have two additional columns SymolName and VESTModified
        /// </summary>
        /// <returns></returns>
        public DataTable AlterLocalTable()
        {
            // Adds ModifiedBy and VESTModified by running the ALTER through the Fill helper. The
            // returned table is empty on success and null on failure.
            string strQuery = "ALTER TABLE GN_PAGEDATA add ModifiedBy string , VESTModified Date";
            return FillUsingAdapterAndReturnDataTable(strQuery, "LocalTableAfterModified");
        }


        /// <summary>
        /// UpdateDateModified updates the datemodified whenever any addition or updation is made 
        /// </summary>
        /// <param name="SymbolName"></param>
        /// <returns></returns>
        public bool UpdateDateModified(string SymbolName, bool IsSubsystem)
        {
            // Makes sure ModifiedBy and VESTModified exist before writing ModifiedBy. Every call
            // sets DateModified to now. When IsSubsystem is false, ModifiedBy becomes the current
            // Windows user name; otherwise it keeps its value.
            CheckMissingColumnAndInsertNew();
            string strCommand = "UPDATE GN_PAGEDATA SET ";
            strCommand = strCommand + " DateModified='" + GetDate(DateTime.Now) + "'";
            if (!IsSubsystem)
                strCommand = strCommand + ", ModifiedBy= '" + EscapeQuotes(Environment.UserName) + "'";
            strCommand = strCommand + " WHERE DrawingName =" + AddQuotes(SymbolName);
            return TransactedCommandExicuteNonQuery(strCommand);
        }

        //function to dertemine column exists
        private bool CheckIfColumnExists(string TableName, string ColumnName)
        {
            try
            {
                // TOP 1 limits the read to one row; Fill still creates every column from the
                // result schema even when the table is empty. Any failure, including a missing
                // table, reports false.
                string strQuery = "Select TOP 1 * from " + TableName;
                var mDataTable = new DataTable();
                var mDataAdap = new OleDbDataAdapter(strQuery, oConn);
                mDataAdap.Fill(mDataTable);
                int ColIndex = mDataTable.Columns.IndexOf(ColumnName);
                if (ColIndex == -1)
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        public void CheckMissingColumnAndInsert()
        {
            try
            {
                // A false from CheckIfColumnExists, whether from a missing column or a failed
                // read, triggers the ALTER. A failing ALTER becomes false in the helper, and that
                // result is ignored.
                if (!CheckIfColumnExists("GN_PAGEDATA", "ModifiedBy"))
                {
                    string strQuery = "ALTER TABLE GN_PAGEDATA ADD ModifiedBy Text;";
                    TransactedCommandExicuteNonQuery(strQuery);
                }

                if (!CheckIfColumnExists("GN_PAGEDATA", "VESTModified"))
                {
                    string strQuery = "ALTER TABLE GN_PAGEDATA ADD VESTModified Date;";
                    TransactedCommandExicuteNonQuery(strQuery);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// CheckMissingColumnAndInsertNew function checks if any new column was addedd or as to be added , and adds them to the table GN_PAGEDATA
        /// </summary>
        public void CheckMissingColumnAndInsertNew()
        {
            try
            {
                // Reads the schema through GetPageDataColumns. If that returns null, the IndexOf
                // call throws and the catch ends the method with no change.
                var dtbl = GetPageDataColumns();
                if (dtbl.Columns.IndexOf("ModifiedBy") == -1)
                {
                    string strQuery = "ALTER TABLE GN_PAGEDATA ADD ModifiedBy Text;";
                    TransactedCommandExicuteNonQuery(strQuery);
                }

                if (dtbl.Columns.IndexOf("VESTModified") == -1)
                {
                    string strQuery = "ALTER TABLE GN_PAGEDATA ADD VESTModified Date;";
                    TransactedCommandExicuteNonQuery(strQuery);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// GetPageDataColumns gets the first row of GN_PAGEDATA to read its columns
        /// </summary>
        /// <returns></returns>
        public DataTable GetPageDataColumns()
        {
            string strQuery = "Select TOP 1 * from GN_PAGEDATA";
            return FillUsingAdapterAndReturnDataTable(strQuery, "PagedataColumns");
        }

        public DataTable FetchSearchData(string SearchString)
        {
            // Matches folder names containing SearchString. Percent and underscore characters in
            // SearchString act as LIKE wildcards, because only quotes are escaped.
            string strQuery = "Select * from MenuData where NodeName Like '%" + EscapeQuotes(SearchString) + "%'";
            return FillUsingAdapterAndReturnDataTable(strQuery, "SearchHLE");
        }

        public DateTime GetDateModifiedOfSelectedItem(string Dname)
        {
            try
            {
                // Reopens oConn if it was closed. No row, a NULL value or a failing query all give
                // default(DateTime).
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                string strQuery = "Select DateModified from GN_PAGEDATA where DrawingName='" + EscapeQuotes(Dname) + "'";
                var oCommand = new OleDbCommand(strQuery, oConn);
                return Conversions.ToDate(oCommand.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            return default;
        }

        public string GetModifiedByOfSelectedItem(string Dname)
        {

            OleDbCommand oConn1 = null;
            try
            {
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                string query = "Select ModifiedBy from GN_PAGEDATA where DrawingName='" + EscapeQuotes(Dname) + "'";
                oConn1 = new OleDbCommand(query, oConn);
                // No matching row gives null. A NULL ModifiedBy makes the VB string conversion
                // throw, so NONE is returned, as for any other error.
                return Conversions.ToString(oConn1.ExecuteScalar());
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (oConn1 is not null)
                {
                    oConn1.Dispose();
                }

                oConn1 = null;
            }

            return "NONE";
        }

        public int getNodeIdFromMenuDataLocal(string CName)
        {
            // There is no try block, so failures reach the caller. No match gives 0, and duplicate
            // names give the first row's NodeID.
            string query = "Select NodeId from MenuData where NodeName='" + EscapeQuotes(CName) + "'";
            OleDbCommand oConn1 = new OleDbCommand(query, oConn);
            return Conversions.ToInteger(oConn1.ExecuteScalar());
        }

        public DataTable getNodeNFolderIdsFromMenuDataLocal()
        {
            string query = "Select NodeId, FolderId from MenuData";
            return FillUsingAdapterAndReturnDataTable(query, "MenuDataFolders");
        }
        public int getNodeIdFromMenuDataLocalByFolderID(Guid CName)
        {
            try
            {
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                // Guid.ToString writes 32 lowercase hex digits in hyphenated groups, without
                // braces. A FolderID stored in another form does not match, and 0 is returned, as
                // on any error.
                string strQuery = "Select NodeID from MenuData where FolderID='" + CName.ToString() + "'";
                var oCommand = new OleDbCommand(strQuery, oConn);
                return Conversions.ToInteger(oCommand.ExecuteScalar());
            }
            catch (Exception ex)
            {
            }
            return 0;
        }

        public DataTable GetNodeNameTableFromNodeIdMenuDataLocal(string NodeName)
        {
            string query = "Select * from MenuData where NodeName='" + EscapeQuotes(NodeName) + "'";
            return FillUsingAdapterAndReturnDataTable(query, "NodeNameTable");
        }

        public DataTable GetNodeIdFromParentIdTableMenuDataLocal(int NodeId)
        {
            string query = "Select * from MenuData where ParentID=" + NodeId.ToString();
            return FillUsingAdapterAndReturnDataTable(query, "ParentIdTable");
        }

        public DataTable GetNodeDataTable(int NodeId)
        {
            string query = "Select * from GN_PAGEDATA where NodeId=" + NodeId.ToString();
            return FillUsingAdapterAndReturnDataTable(query, "NodeDataTable");
        }

        public void SETMODIFIEDBY(string Dname)
        {
            try
            {
                // Sets ModifiedBy to NULL for one drawing, which makes the row count as
                // user-modified in GetManuDataforUserModified because that query includes NULL.
                // The single ? is bound by position, and errors are ignored.
                string query = "Update GN_PAGEDATA SET ModifiedBy=NULL where DrawingName=?";
                var oCommand = new OleDbCommand(query, oConn);
                oCommand.Parameters.AddWithValue("@DrawingName", Dname);
                oCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
            }
        }

        public DateTime GetDateCreatedOfSelectedItem(string Dname)
        {
            try
            {
                // Unlike the getters around it, this one does not reopen a closed connection. Any
                // failure gives default(DateTime).
                string strQuery = "Select DateCreated from GN_PAGEDATA where DrawingName='" + EscapeQuotes(Dname) + "'";
                var oCommand = new OleDbCommand(strQuery, oConn);
                return Conversions.ToDate(oCommand.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            return default;
        }

        public DateTime GetVESTModifiedOfSelectedItem(string Dname)
        {
            try
            {
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                string strQuery = "Select VESTModified from GN_PAGEDATA where DrawingName='" + EscapeQuotes(Dname) + "'";
                var oCommand = new OleDbCommand(strQuery, oConn);
                return Conversions.ToDate(oCommand.ExecuteScalar());
            }
            catch (Exception)
            {
            }
            return default;
        }

        public string GetComponentTypeID(string Dname)
        {
            // Returns the ID as text, or null when no row matches. There is no try block, so query
            // errors reach the caller.
            if (oConn.State == ConnectionState.Closed)
            {
                oConn.Open();
            }

            string strQuery = "Select ComponentTypeID from GN_PAGEDATA where DrawingName='" + EscapeQuotes(Dname) + "'";
            var oCommand = new OleDbCommand(strQuery, oConn);
            return Conversions.ToString(oCommand.ExecuteScalar());
        }

        public string GetSymbolName(string Dname)
        {
            // Reads a SymbolName column from GN_PAGEDATA. Errors, including a missing column, are
            // not caught here.
            string strQuery = "Select SymbolName from GN_PAGEDATA where DrawingName='" + EscapeQuotes(Dname) + "'";
            var oCommand = new OleDbCommand(strQuery, oConn);
            return Conversions.ToString(oCommand.ExecuteScalar());
        }

        public DataTable FetchDataTablebyDrawingNamesMod(Microsoft.VisualBasic.Collection DrawingNames)
        {
            // Uses only the first item of the 1-based collection; an empty collection throws.
            string strQuery = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("Select * FROM GN_PAGEDATA WHERE DrawingName='", EscapeQuotes(Conversions.ToString(DrawingNames[1]))), "'"));
            return FillUsingAdapterAndReturnDataTable(strQuery, "tempTable");
        }

        public DataTable FetchDataTablebyDrawingNamesImport(Microsoft.VisualBasic.Collection DrawingNames, string Path)
        {
            // Opens its own connection to the file at Path instead of swapping oConn, so this
            // instance's connection is untouched. Exceptions are not caught, and the returned
            // table has no name.
            string strConnection = "Provider=" + outility.AccessProvider + "; Data Source=" + Path;
            var oConn1 = new OleDbConnection(strConnection);
            oConn1.Open();
            string strQuery = "Select * FROM GN_PAGEDATA WHERE DrawingName IN (";
            for (int indv = 1, loopTo = DrawingNames.Count; indv <= loopTo; indv++)
            {
                if (indv != 1)
                    strQuery += ",";
                strQuery = strQuery + "'" + EscapeQuotes(Conversions.ToString(DrawingNames[indv])) + "'";
            }

            strQuery += ")";
            var tb = new DataTable();
            {
                using var md = new OleDbDataAdapter(strQuery, oConn1);
                md.Fill(tb);
            }
            oConn1.Close();
            return tb;
        }

        public DataTable GetDrawingData(string dwgName)
        {
            string strQuery = "Select * FROM GN_PAGEDATA WHERE DrawingName = '" + EscapeQuotes(dwgName) + "'";
            return FillUsingAdapterAndReturnDataTable(strQuery, "Drawing Info Table");
        }

        public bool AddMenuItemImport(int ParentNodeID, string NodeName, bool IsStackable, int SortOrder, string FolderID, string Path)
        {
            // Swaps oConn to the file at Path so that ChangeFolderIDDataType and the transaction
            // helper both act on that file. It then closes the file connection and restores the
            // original whether the insert succeeds or fails. No N prefix is used because the
            // target is always opened with the file provider.
            string strConnection = "Provider=" + outility.AccessProvider + ";Data Source=" + Path;
            OleDbConnection ownConnection = oConn;
            oConn = new OleDbConnection(strConnection);
            oConn.Open();
            ChangeFolderIDDataType();
            string stCommand;
            stCommand = "Insert into MenuData (NodeName,ParentID, IsStackable,SortOrder,FolderID) values(" + AddQuotes(NodeName) + ", " + ParentNodeID.ToString() + "," + GetBooleanValue(IsStackable).ToString() + "," + SortOrder.ToString() + ", '" + EscapeQuotes(FolderID) + "')";

            if (TransactedCommandExicuteNonQuery(stCommand))
            {
                oConn.Close();
                oConn = ownConnection;
                return true;
            }
            else
            {
                oConn.Close();
                oConn = ownConnection;
                return false;
            }
        }

        public DataTable GetNumberOfUpdatesForImportLibrary(string Path)
        {
            try
            {
                // Reads every GN_PAGEDATA row from the file at Path. OleDb failures come back as
                // an empty table, and so does any exception that escapes the helper.
                string strQuery = "Select * FROM GN_PAGEDATA";
                return FillUsingAdapterAndReturnDataTableForImportLibrary(strQuery, "tempTable", Path);
            }
            catch
            {
                return new DataTable();
            }
        }

        private DataTable FillUsingAdapterAndReturnDataTableForImportLibrary(string sqlselectCommand, string TableName, string Path)
        {
            var tb = new DataTable(TableName);
            string strConnection = "Provider=" + outility.AccessProvider + ";Data Source=" + Path;
            // Same swap-and-restore pattern as the Import writers: finally closes the temporary
            // connection and puts the original oConn back on every path. On success Close is
            // called twice, which is harmless because Close on a closed connection does nothing.
            OleDbConnection ownConnection = oConn;
            oConn = new OleDbConnection(strConnection);
            try
            {
                oConn.Open();
                {
                    using (var md = new OleDbDataAdapter(sqlselectCommand, oConn))
                        md.Fill(tb);
                }
                oConn.Close();
                return tb;
            }
            catch (OleDbException)
            {
                return new DataTable();
            }
            finally
            {
                oConn.Close();
                oConn = ownConnection;
            }
        }

        public DataTable GetNumberOfUpdates()
        {
            try
            {
                string strQuery = "Select * FROM GN_PAGEDATA";
                // The Fill helper reports failure as null instead of throwing, so this method can
                // return null; the catch only covers exceptions that escape the helper.
                var tb = FillUsingAdapterAndReturnDataTable(strQuery, "tempTable");
                return tb;
            }
            catch
            {
                return new DataTable();
            }
        }
        /// <summary>
        /// Function created as a part of Symbol Library Update - Newly added
        /// This function fills the data table as per the component id that user has selected 
        /// </summary>
        /// <param name="oCompID">Collection containing the component id that user has selected</param>
        /// <remarks></remarks>
        public DataTable GetDwgNameAndPathbyCompID(Microsoft.VisualBasic.Collection oCompID)
        {
            try
            {
                // Items are appended with VB object concatenation, so numeric and string items
                // both work: items 3 and 7 give ComponentTypeID IN (3,7). Items are neither quoted
                // nor escaped.
                string strQuery = "Select DrawingName, Path FROM GN_PAGEDATA where ComponentTypeID IN (";
                for (int indv = 1, loopTo = oCompID.Count; indv <= loopTo; indv++)
                {
                    if (indv != 1)
                        strQuery += ",";
                    strQuery = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(strQuery ?? "", oCompID[indv]), ""));
                }
                strQuery += ")";
                var tb = FillUsingAdapterAndReturnDataTable(strQuery, "tempTable");
                return tb;
            }
            catch
            {
                return new DataTable();
            }
        }

        public DataTable GetDwgNameAndPathbyCompID(int oCompID)
        {
            try
            {
                string strQuery = "Select DrawingName, Path FROM GN_PAGEDATA where ComponentTypeID =" + oCompID.ToString();
                return FillUsingAdapterAndReturnDataTable(strQuery, "tempTable");
            }
            catch
            {
                return new DataTable();
            }
        }

        public DataTable GetComponentTypeIDFromNode(int NodeID)
        {
            // Returns one row per symbol in the folder, so the same pair repeats when several
            // symbols share a type.
            string strQuery = "SELECT ComponentTypeID,ApplicationID FROM GN_PAGEDATA where NodeID=" + NodeID.ToString();
            return FillUsingAdapterAndReturnDataTable(strQuery, "PageData");
        }

        #endregion

        #region "MEMS Updates Database"

        public DataTable GetManuDataforUserModified()
        {
            // Folders holding at least one symbol whose ModifiedBy is not VEST, including NULL
            // values that <> alone would miss.
            string strQuery = "Select distinct MenuData.NodeID,MenuData.NodeName,MenuData.ParentID,MenuData.SortOrder from MenuData,GN_PAGEDATA where MenuData.NodeID=GN_PAGEDATA.NodeID and ";
            strQuery = strQuery + " (GN_PAGEDATA.ModifiedBy <> 'VEST' or GN_PAGEDATA.ModifiedBy is null) order by MenuData.SortOrder";
            return FillUsingAdapterAndReturnDataTable(strQuery, "MenuData");
        }

        /// <summary>
        /// GetSymbolNodeDetailsNew gets the symbol node details
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public DataTable GetSymbolNodeDetailsNew()
        {
            string strQuery = "Select * from MenuData ";
            return FillUsingAdapterAndReturnDataTable(strQuery, "SymbolNodeDetails");
        }

        public bool UpdateNodeID(int NewNodeID, int OldNodeID)
        {
            // Moves symbols only; MenuData rows keep their IDs.
            string strCommand = "UPDATE GN_PAGEDATA SET NodeID=" + NewNodeID.ToString() + " WHERE NodeID=" + OldNodeID.ToString();
            return TransactedCommandExicuteNonQuery(strCommand);
        }
        #endregion
        /// <summary>
        /// Function to get date in a format suitable for sql database
        /// </summary>
        /// <param name="oDate"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public string GetDate(DateTime oDate)
        {
            // Creates a CUtility on first use when no utility was supplied, then reads
            // UseSQLLibrary from it late-bound on every call. This check is separate from the
            // UseSQLLibrary and outility settings used elsewhere in the class, so they can
            // disagree.
            if (mvrHyDrawUtility is null)
            {
                mvrHyDrawUtility = new HyDrawLibraryManager_Utility.CUtility();
            }

            if (Conversions.ToBoolean(((dynamic)mvrHyDrawUtility).UseSQLLibrary))
            {
                // Culture-independent yyyy-MM-dd HH:mm:ss followed by a literal .000, because 0 is
                // not a date format specifier: 5 March 2021 14:07:09.450 becomes 2021-03-05
                // 14:07:09.000. File mode uses the current culture's default pattern instead.
                return oDate.ToString("yyyy-MM-dd HH:mm:ss.000", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                return oDate.ToString();
            }
        }
    }
}
