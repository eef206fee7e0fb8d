/*
 * Reads and writes subsystem library data over one OleDb connection, which the constructor opens
 * to a local Access .mdb file or, when MComponent.UseSQLLibrary is set, to a catalog on a SQL
 * server. Mandatory properties (model code, description, category, manufacturer) are columns of
 * the Subsystems table. Optional properties live in separate linked tables keyed by SubsystemID,
 * named in the Properties table. Queries go through shared ExecuteScalar, data-adapter and
 * one-statement transaction helpers on that connection. Unit conversion goes to the HyDrawGenData
 * helper. Upgrade methods build MenuData and GN_PAGEDATA and migrate older subsystems, and
 * disposing closes the connection.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using HyDrawSystem;
using FenroVel.My;
using FenvoRa;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VestLocalization;

namespace FenroVel
{
    // Contains core utility functions and methods
    public class SubSystemsData : IDisposable
    {
        /// <summary>
        /// The one connection every query and command in this class runs on. The constructor
        /// creates and opens it; it stays unopened when opening failed, and CloseConnection sets it
        /// back to null.
        /// </summary>
        public OleDbConnection oConn;
        /// <summary>
        /// Helper for library-wide data such as application names, unit conversion and library IDs.
        /// SQL mode creates it before the connection opens; otherwise it is created only after a
        /// successful open, so in Access mode an early return from the constructor leaves it null.
        /// </summary>
        private HyDrawGenData mvarHyDrawGenData;
        /// <summary>
        /// Source of localized texts for error messages, the Application and Category property
        /// names, and the Yes/No words compared and returned by the optional-property methods.
        /// </summary>
        private ResManager oResManager = new ResManager();
        /// <summary>
        /// Static, so it is shared by every instance in the process: it holds the last SQL library
        /// name whose database was found missing, which decides in the constructor's catch block
        /// whether a failure is silent or reported.
        /// </summary>
        private static string PrevLibName = string.Empty;

        // Constructor
        public SubSystemsData(
            string SubSystemFolder = "",
            string DataFolder = "",
            object HydrawUtility = null,
            short showMsg = 0)
        {
            // The constructor resolves the connection settings, builds a connection string for
            // Access or SQL mode, and tries to open it once. Every open failure is caught and the
            // constructor simply returns, so callers get an object whose connection may not be
            // open. showMsg only affects the SQL-mode case where the target database does not
            // exist.
            string connectionString;
            // Settings come from a new utility object when none is given, or from the caller's
            // object through late binding. Any exception in either path, such as a member the
            // dynamic object lacks, drops back to Access mode with empty SQL settings.
            try
            {
                if (HydrawUtility == null)
                {
                    MComponent.GetUtility();
                    // This utility object is also the one that the later branches read
                    // AccessProvider and SQLProvider from.
                    MComponent.outility = new HyDrawLibraryManager_Utility.CUtility();
                    MComponent.UseSQLLibrary = MComponent.outility.UseSQLLibrary;
                    MComponent.SQLServerName = MComponent.outility.SQLServerName;
                    MComponent.SQLUserName = MComponent.outility.SQLUserName;
                    MComponent.SQLPassword = MComponent.outility.SQLPassword;
                }
                else
                {
                    // Dynamic binding accepts any object exposing these four members; Conversions
                    // applies the Visual Basic conversion rules, so for example the text "True"
                    // becomes true.
                    MComponent.UseSQLLibrary = Conversions.ToBoolean(((dynamic)HydrawUtility).UseSQLLibrary);
                    MComponent.SQLServerName = Conversions.ToString(((dynamic)HydrawUtility).SQLServerName);
                    MComponent.SQLUserName = Conversions.ToString(((dynamic)HydrawUtility).SQLUserName);
                    MComponent.SQLPassword = Conversions.ToString(((dynamic)HydrawUtility).SQLPassword);
                }
            }
            catch
            {
                // Fallback after any failure above: Access mode, with empty SQL server and
                // credential values.
                MComponent.UseSQLLibrary = false;
                MComponent.SQLServerName = string.Empty;
                MComponent.SQLUserName = string.Empty;
                MComponent.SQLPassword = string.Empty;
            }

            // Default catalog name. Library details from the helper replace it in SQL mode, and
            // the catch block below also uses it for the database existence check.
            string oLibName = "SubSystemData";
            string userName = string.Empty;
            string password = string.Empty;

            // Access mode: the .mdb file is found under the subsystem folder.
            if (!MComponent.UseSQLLibrary)
            {
                // A blank or whitespace-only folder falls back to MComponent.SubSystemFodlerPath.
                // The "" default keeps Trim from being called on null when the argument is left
                // out.
                if (string.IsNullOrEmpty(SubSystemFolder.Trim()))
                {
                    SubSystemFolder = MComponent.SubSystemFodlerPath;
                }
                // Example: folder "Lib" gives the data source "Lib\MenuData\SubSystemData.mdb".
                string AccessDBPath = SubSystemFolder + "\\MenuData\\SubSystemData.mdb";
                connectionString = "Provider=" + MComponent.outility.AccessProvider 
                    + ";Data Source=" + AccessDBPath;
            }
            else
            {
                // The stored user name and password are encrypted. SetEncryptor must run before
                // DecryptText, and the plain values are kept in locals because the catch block
                // passes them to the existence check.
                MComponent.SetEncryptor();
                userName = MComponent.DecryptText(MComponent.SQLUserName);
                password = MComponent.DecryptText(MComponent.SQLPassword);

                // Get FenroVel object to access to common 
                // data library functions
                mvarHyDrawGenData = new HyDrawGenData(DataFolder, HydrawUtility);

                // Only the first row's DatabaseName is used, and the .mdb suffix is stripped so a
                // file name becomes a catalog name, e.g. "Parts.mdb" gives "Parts". A null table
                // keeps the "SubSystemData" default.
                DataTable oGenDataTable = mvarHyDrawGenData.GetLibraryDetailsForSubsystem();
                if (oGenDataTable != null)
                {
                    oLibName = oGenDataTable.Rows[0]["DatabaseName"].ToString();
                    oLibName = oLibName.Replace(".mdb", "");
                }

                // The SQL connection string combines the provider, the server, the catalog from
                // above and the decrypted credentials.
                connectionString = "Provider=" + MComponent.outility.SQLProvider 
                    + "; Data Source=" + MComponent.SQLServerName 
                    + "; Initial Catalog=" + oLibName 
                    + "; User id=" + userName + ";Password=" + password + ";";
            }

            // Three kinds of open failure are told apart below. Each one logs and may show a
            // single message box, and each returns without throwing.
            try
            {
                // create connection
                oConn = new OleDbConnection(connectionString);

                // open connection
                oConn.Open();
                // Logs the numeric ConnectionState after opening; a successful open logs 1, the
                // value of ConnectionState.Open.
                ComponentData.Log("subsystem data Con Open = " + ((int)oConn.State).ToString());
            }
            catch (InvalidOperationException Opex)
            {
                // Every failure is logged. MComponent.ConnErrorMsgShown is shared state, so only
                // the first connection failure of any kind, from any instance, shows a message
                // box.
                ComponentData.Log("Opex" + Opex.Message);
                // if connection error occurs a error message 
                // will be shown only once
                if (MComponent.ConnErrorMsgShown == false)
                {
                    // The flag is set before the box appears, so any connection failure after this
                    // point only logs.
                    MComponent.ConnErrorMsgShown = true;

                    // In a 64-bit process, MComponent.Is32BitAccess chooses between two
                    // driver-configuration texts. In a 32-bit process a fixed text about the
                    // 32-bit database engine is shown instead.
                    if (MComponent.is64BitProcess)
                    {
                        string errMessage;
                        if (MComponent.Is32BitAccess())
                        {
                            // Chosen when MComponent.Is32BitAccess reports true for this 64-bit
                            // process.
                            errMessage = oResManager.GetString(
                                "YouAreUsing32BitMicrosoftAccessDriverIn64BitOperatingSystemPleaseReconfigure64BitMicrosoftAccessDriverAndTryAgain");
                        }
                        else
                        {
                            errMessage = oResManager.GetString(
                                "PleaseMakeSure32BitMicrosoftOfficeIsNotInstalledAsThisWillCauseConfigurationInconsistenciesWithThe64BitMicrosoftAccessDriverUsedInTheProgram");
                        }

                        // The heading and the chosen detail text are separated by a blank line.
                        // The box is application modal, so it blocks the whole application until
                        // closed.
                        Interaction.MsgBox(
                            oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") 
                            + Environment.NewLine + Environment.NewLine + 
                            errMessage,
                            MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                    else
                    {
                        // In a 32-bit process the detail is always the same resource text,
                        // whatever the exception message was.
                        Interaction.MsgBox(
                            oResManager.GetString( "FollowingErrorOccurredWhileCreatingDatabaseConnection") 
                            + Environment.NewLine + 
                            oResManager.GetString( "MicrosoftAccessDatabaseEngine201032BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"),
                            MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                }

                // Returns without throwing. oConn exists but is closed, and in Access mode
                // mvarHyDrawGenData is still null.
                return;
            }
            catch (System.Runtime.InteropServices.SEHException sehex)
            {
                // A native exception raised from the provider during open. It is handled like the
                // case above, except that the 32-bit message shows the exception text itself.
                ComponentData.Log("SHEex" + sehex.Message);
                if (MComponent.ConnErrorMsgShown == false)
                {
                    MComponent.ConnErrorMsgShown = true;

                    // In a 64-bit process the Office-configuration text is shown, without asking
                    // Is32BitAccess as the branch above does.
                    if (MComponent.is64BitProcess)
                    {
                        string errMessage;
                        errMessage = oResManager.GetString(
                            "PleaseMakeSure32BitMicrosoftOfficeIsNotInstalledAsThisWillCauseConfigurationInconsistenciesWithThe64BitMicrosoftAccessDriverUsedInTheProgram");
                        // Same blank-line layout and modal style as the InvalidOperationException
                        // message.
                        Interaction.MsgBox(
                            oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") 
                            + Environment.NewLine + Environment.NewLine + errMessage,
                            MsgBoxStyle.ApplicationModal,
                            "HyDraw Data Manager");
                    }
                    else
                    {
                        // The raw native message is appended here instead of a resource text.
                        Interaction.MsgBox(
                            oResManager.GetString(
                             "FollowingErrorOccurredWhileCreatingDatabaseConnection") 
                            + Environment.NewLine + sehex.Message, 
                            MsgBoxStyle.ApplicationModal, 
                            "HyDraw Data Manager");
                    }
                }
                // Same early exit as above: no exception reaches the caller and the connection
                // stays closed.
                return;
            }

            catch (Exception ex)
            {
                // Check if this is a fresh DB library
                if (MComponent.UseSQLLibrary == true)
                {
                    // ship the message only in case of startup and for the first time
                    // The fact is that the connection is done in every opertaions but message should come
                    //  only for one time
                    if (showMsg == 0)
                    {
                        // With showMsg 0, the first failure for a library whose database does not
                        // exist records the name and returns without logging. A later failure with
                        // the same name falls through to the log and the one-time message.
                        // Example: PrevLibName empty, oLibName "LibA", no database: silent return;
                        // the next instance for "LibA" fails and is reported.
                        if (!PrevLibName.Equals(oLibName) & !Public_Module.CheckDBExistence(
                                oLibName, userName, password) == true)
                        {
                            // The name is recorded so the next failure for the same library with
                            // showMsg 0 is no longer silent.
                            PrevLibName = oLibName;
                            return;
                        }
                    }
                    else if (showMsg == 1 & !(Public_Module.CheckDBExistence( oLibName, 
                        userName, password) == true))
                    {
                        // With showMsg 1 a missing database always returns silently, whatever
                        // PrevLibName holds. A database that exists but still fails to open goes
                        // on to be logged and reported.
                        PrevLibName = oLibName;
                        return;
                    }
                }

                // Reached for any other failure in Access mode, and in SQL mode when the existence
                // check did not lead to a silent return.
                ComponentData.Log("ex" + ex.Message);
                if (MComponent.ConnErrorMsgShown == false)
                {
                    MComponent.ConnErrorMsgShown = true;
                    // The exception text follows the localized heading on the next line.
                    Interaction.MsgBox(
                        oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") 
                        + Environment.NewLine + ex.Message, 
                        MsgBoxStyle.ApplicationModal, 
                        "HyDraw Data Manager");
                }
                // Returns without throwing, like the other failure paths.
                return;
            }
            
            // Reached only after a successful open. SQL mode already created the helper, so this
            // creates it only in Access mode.
            if (mvarHyDrawGenData == null)
            {
                mvarHyDrawGenData = new HyDrawGenData(DataFolder, HydrawUtility);
            }
        }
        
        /// <summary>
        /// Closes and drops the shared connection, then lets the OleDb pool release provider
        /// resources. All exceptions are swallowed so Dispose always completes. A second call finds
        /// oConn null and only releases the pool again.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (oConn != null)
                {
                    // Setting the field to null after closing makes a second call skip straight to
                    // the pool release.
                    oConn.Close();
                    oConn = null;
                }
                // Marks OleDb connection pooling to be cleared once the last underlying provider
                // is released; this runs even when oConn was already null.
                OleDbConnection.ReleaseObjectPool();
            }
            catch (Exception ex)
            {
                // Don't throw exception from close connection
            }
        }
        #region IDisposable Support
        /// <summary>
        /// Static and public. The table upgrade writes the GUID of each MenuData row it inserts, so
        /// afterwards it holds the last one (the pump motor node), and InsertExistingSubSystems
        /// reads it to find the parent node for migrated drawings.
        /// </summary>
        public static string SharedFolderID;


        // To prevent Garbage collection from calling Dispose method again
        private bool disposed;

        // This code added by Visual Basic to correctly implement the disposable pattern.

        /// <summary>
        /// This virtual method will contain the code or logic that 
        /// encapsulates the disposal process.
        /// Argument disposing: False if the object is being disposed 
        /// in its Finalize (destructor) method, otherwise true.
        /// Remarks Rules for Using the Disposable Pattern
        /// https://learn.microsoft.com/en-us/dotnet/standard/design-guidelines/implement-dispose
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set only on the Dispose() path. On the finalizer path it stays false.
            if (!disposed)
            {
                // The disposed flag changes only on this path; no managed objects are released
                // inside this block.
                if (disposing)
                {
                    // Dispose the managed objects here
                    disposed = true;
                }
            }
            
            // These two releases sit outside the flag check, so they run on every call, from
            // Dispose() or from the finalizer. The finalizer therefore also disposes the helper
            // and closes the connection.
            if (mvarHyDrawGenData != null)
            {
                mvarHyDrawGenData.Dispose();
            }
            // Closing last means the helper is released before the connection. CloseConnection
            // swallows its own errors.
            CloseConnection();
        }
        
        // This code added by Visual Basic to correctly implement the disposable pattern.
        ~SubSystemsData()
        {
            // Do not change this code.  Put cleanup code in Dispose(ByVal disposing As Boolean) above.
            Dispose(false);
        }

        // This code added by Visual Basic to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(ByVal disposing As Boolean) above.
            Dispose(true);
            // Keeps the finalizer from calling Dispose(false) again once the object has been
            // disposed explicitly.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Private Methods

        #region Update Tables for HyDrawCAD2018

        /// <summary>
        /// used to update tables for HyDrawCAD2018
        /// </summary>
        public void UpdateTablesToHyDrawDataForHyDrawCAD2018SubSystem(
            string oPath = "",
            string oSubSysPath = "")
        {
            // Each table is created only when the schema lookup cannot find it, so a second run
            // adds no rows. Any exception ends the upgrade silently, and statements already
            // committed stay in place.
            try
            {
                // Table 1: MenuData
                string sqlCommandText;
                // CheckIfTableExists opens its own connection from the two paths and treats any
                // lookup failure as a missing table.
                if (!CheckIfTableExists("MenuData", oPath, oSubSysPath))
                {
                    // Column types go through MComponent.GetDataType so the same logical names
                    // (COUNTER, YesNo, GUID and so on) suit either engine. NodeID is the
                    // auto-numbered key that GetNodeIdFromMenuData later returns for a FolderID.
                    sqlCommandText = "CREATE TABLE MenuData" +
                        "(NodeID " + 
                        MComponent.GetDataType("COUNTER") + 
                        " PRIMARY KEY, NodeName " +
                        MComponent.GetDataType("TEXT(50)") + 
                        ", ParentID " + 
                        MComponent.GetDataType("Number") + 
                        ", IsStackable " +
                        MComponent.GetDataType("YesNo") + 
                        ",SortOrder " + 
                        MComponent.GetDataType("Number")
                        + ",FolderID "
                        + MComponent.GetDataType("GUID") + ")";
                    // Each statement commits in its own transaction, so a failure partway leaves
                    // the table and any rows already inserted.
                    TransactedCommandExicuteNonQuery(sqlCommandText);

                    // Each of the five top-level nodes gets a fresh GUID as FolderID, ParentID "0"
                    // and a localized name. SharedFolderID is overwritten each time.
                    SharedFolderID = Guid.NewGuid().ToString();
                    sqlCommandText = "Insert into MenuData" 
                        + "(NodeName, ParentID, FolderID) values(" + MComponent.AddQuotes(oResManager.GetString("PowerUnit")) 
                        + ", " + MComponent.AddQuotes( "0") 
                        + ", " + MComponent.AddQuotes(SharedFolderID)
                        + " )";
                    // The first node row, holding the localized "PowerUnit" name.
                    TransactedCommandExicuteNonQuery(sqlCommandText);

                    SharedFolderID = Guid.NewGuid().ToString();
                    sqlCommandText = "Insert into MenuData" 
                        + "(NodeName, ParentID, FolderID) values(" 
                        + MComponent.AddQuotes(oResManager.GetString("ManifoldAssembly")) 
                        + ", " + MComponent.AddQuotes("0") 
                        + ", " + MComponent.AddQuotes(SharedFolderID) 
                        + " )";
                    // After this insert SharedFolderID holds the manifold node's GUID, until the
                    // next node overwrites it.
                    TransactedCommandExicuteNonQuery(sqlCommandText);

                    SharedFolderID = Guid.NewGuid().ToString();
                    sqlCommandText = "Insert into MenuData" + "(NodeName, ParentID, FolderID) values(" + MComponent.AddQuotes(oResManager.GetString("ValveStackAssembly")) + ", " + MComponent.AddQuotes("0") + ", " + MComponent.AddQuotes(SharedFolderID) + " )";
                    // The valve stack node follows the same pattern.
                    TransactedCommandExicuteNonQuery(sqlCommandText);

                    SharedFolderID = Guid.NewGuid().ToString();
                    sqlCommandText = "Insert into MenuData" + "(NodeName, ParentID, FolderID) values(" + MComponent.AddQuotes(oResManager.GetString("SectionalValveAssembly")) + ", " + MComponent.AddQuotes("0") + ", " + MComponent.AddQuotes(SharedFolderID) + " )";
                    // The sectional valve node follows the same pattern.
                    TransactedCommandExicuteNonQuery(sqlCommandText);

                    SharedFolderID = Guid.NewGuid().ToString();
                    sqlCommandText = "Insert into MenuData" + "(NodeName, ParentID, FolderID) values(" + MComponent.AddQuotes(oResManager.GetString("PumpMotorAssembly")) + ", " + MComponent.AddQuotes("0") + ", " + MComponent.AddQuotes(SharedFolderID) + " )";
                    // This last insert leaves SharedFolderID pointing at the pump motor node,
                    // which InsertExistingSubSystems uses as the parent.
                    TransactedCommandExicuteNonQuery(sqlCommandText);
                }

                // Page data is created once. Creating it is what triggers the migration of old
                // subsystems, so the migration runs only when this table was missing.
                if (!CheckIfTableExists("GN_PAGEDATA", oPath, oSubSysPath))
                {
                    sqlCommandText = "CREATE TABLE GN_PAGEDATA" + 
                        "(DrawingName " + 
                        MComponent.GetDataType("TEXT(50)") + ",NodeID " 
                        + MComponent.GetDataType("Number") + ",Path "
                        + MComponent.GetDataType("TEXT(100)") + ",IsStackable " 
                        + MComponent.GetDataType("YESNO") + ",ComponentTypeID "
                        + MComponent.GetDataType("Number") + ",ApplicationID " 
                        + MComponent.GetDataType("Number") + ",DateCreated " 
                        + MComponent.GetDataType("DATE") + ",DateModified " 
                        + MComponent.GetDataType("DATE") + ",DisplayOrder " 
                        + MComponent.GetDataType("Number") + ")";
                    // The table must exist before InsertExistingSubSystems writes rows into it.
                    TransactedCommandExicuteNonQuery(sqlCommandText);

                    // oPath is passed on both as the component data location and as the source for
                    // drawing files.
                    this.InsertExistingSubSystems(oPath);
                }
            }
            catch (Exception exp)
            {
            }
        }


        /// <summary>
        /// New subsystems should be displayed in existing icon menu while upgrading from earlier to current version
        /// </summary>

        public void InsertExistingSubSystems(string oPath)
        {
            // Component-side database opened on oPath. The old subsystem rows migrated below are
            // written there as component types, components, properties and symbol links.
            ComponentData oDataLog = new ComponentData(oPath);

            DataTable subSystem = null;
            // Any exception stops the loop at the failing row. Rows already processed are not
            // rolled back here.
            try
            {
                // Columns are read by position from SELECT *, so this loop depends on the
                // SubSystems column order: positions 0, 1 and 6 as integers and 2 to 5 as text.
                subSystem = FetchOldSubSystemTable();
                string dwgName;
                int oCategoryID;
                int ComponentTypeID;
                int NewComponentTypeID = 0;
                int SubsystemID;
                string CategoryName;

                // Move all subsystems of subsystem 00X to nodeId like 001
                string parentFolderId = SubSystemsData.SharedFolderID;

                // Declared outside the loop, so it keeps the dictionary from the last row that
                // created a component type. Rows whose type already exists reuse that earlier
                // dictionary.
                Dictionary<string, string> prop = null;

                for (int intRow = 0; intRow <= subSystem.Rows.Count - 1; intRow++)
                {
                    SubsystemID = Conversions.ToInteger(subSystem.Rows[intRow][0]);
                    oCategoryID = Conversions.ToInteger(subSystem.Rows[intRow][1]);
                    ComponentTypeID = Conversions.ToInteger(subSystem.Rows[intRow][6]);
                    // The category ID is turned into a name from this database's Category table.
                    // An unknown ID gives an empty name.
                    CategoryName = this.GetCategory(oCategoryID.ToString());

                    // Position 5 is the drawing name used for page data, file copies and the
                    // symbol link.
                    dwgName = Conversions.ToString(subSystem.Rows[intRow][5]);

                    // The same GUID is looked up on every row, so every migrated drawing lands
                    // under one MenuData node. The result is 0 when no node is found.
                    int NodeidForUpdate = this.GetNodeIdFromMenuData(parentFolderId);

                    // An existing component type only needs its new ID mapped from the category
                    // name and the old type ID before the page entry is written.
                    if (oDataLog.IsComponentTypeExist(CategoryName, ComponentTypeID.ToString()))
                    {
                        NewComponentTypeID = oDataLog.GetCompTypeIDFromCompType(
                            CategoryName, ComponentTypeID);
                        // Path is fixed to "001", matching the Symbols\001 folder that
                        // AddDWGandGIFofOldSubSystem copies files into.
                        this.UpdateSubSystemsInPageData(
                            dwgName, NodeidForUpdate, "001", NewComponentTypeID, ComponentTypeID);
                    }
                    else
                    {
                        // Insert Componenttype
                        string strComponentTypeGroupInternalName = Conversions.ToString( 
                            oDataLog.RemoveSpacesCharString(CategoryName));
                        // The group's internal name is the category with spaces removed; its
                        // display name is the category as stored.
                        string strDisplayName = CategoryName;
                        oDataLog.InsertValuesInComponentTypeGroupTableForOldSubSystem( 
                            strComponentTypeGroupInternalName, strDisplayName, true);
                        // Add ComponentType       
                        int intComponentTypeGroupID = oDataLog.GetComponentTypeGroupID( 
                            strComponentTypeGroupInternalName);
                        // The insert does not return the new type's ID, so it is read back by
                        // category name and old ID on the next statement.
                        oDataLog.InsertComponentType( CategoryName,
                            intComponentTypeGroupID, NewComponentTypeID.ToString(), true, ComponentTypeID, true);
                        NewComponentTypeID = oDataLog.GetCompTypeIDFromCompType(
                            CategoryName, ComponentTypeID);

                        // Creates or links the optional properties for the new type. The returned
                        // names drive the value updates further down.
                        prop = this.UpdateProperty(oDataLog, NewComponentTypeID, SubsystemID);

                        // Make GN_PageData entry
                        this.UpdateSubSystemsInPageData(dwgName, NodeidForUpdate, "001",
                            NewComponentTypeID, ComponentTypeID);
                    }

                    // Add dwg and gif file for this component
                    this.AddDWGandGIFofOldSubSystem(dwgName, oPath);

                    // Add Manufacturer
                    string oManufacturer = Conversions.ToString(subSystem.Rows[intRow][2]);
                    // The text at position 2 serves here both as the manufacturer argument and,
                    // below, as the model code that identifies the component.
                    string strManufacturer = oManufacturer;
                    string Value = Conversions.ToString(subSystem.Rows[intRow][3]);
                    string Category = Conversions.ToString(subSystem.Rows[intRow][4]);
                    // Position 4 holds an old manufacturer ID. It becomes a name from this
                    // database, that name is inserted on the component side, and the Category
                    // variable is reused for the component side's ID.
                    string strCategory = this.GetManufacturer(Category);
                    oDataLog.InsertManufacturer(strCategory);

                    Category = oDataLog.GetManufacturerID(strCategory);
                    // Update ComponentTable for subsystem
                    oDataLog.UpdateComponentsForSubSystem(oManufacturer,
                        Category, Value, NewComponentTypeID, strManufacturer, ComponentTypeID);

                    // The component row written just above is found again by its code text to get
                    // its ID.
                    int ComponentID = oDataLog.getModelCodeIDbyModelCode(oManufacturer);
                    // Update Property Values
                    if (prop != null)
                    {
                        // Only the dictionary's keys are used here. Each value is read again
                        // through GetCustPropDataBySubSystemID, which also turns Yes/No columns
                        // into localized text.
                        foreach (var item in prop)
                        {
                            oDataLog.UpdatePropertyValue(item.Key, ComponentID, this.GetCustPropDataBySubSystemID(SubsystemID.ToString(), item.Key));
                        }
                    }

                    // Link to Symbol
                    int intLibraryID = mvarHyDrawGenData.GetLibraryID("SubSystems");
                    // Every migrated component is linked to its drawing in the library whose ID is
                    // found under the name "SubSystems".
                    oDataLog.LinkComponentToSymbol(dwgName, ComponentID, intLibraryID);
                }
            }
            catch (Exception Ex)
            {
            }

            // Cleanup sits after the catch, so it also runs after a failed row.
            oDataLog.Dispose();
            oDataLog = null;
            subSystem.Dispose();
            subSystem = null;
        }


        /// <summary>
        /// Update Property
        /// </summary>

        private Dictionary<string, string> UpdateProperty(
            ComponentData oCompData,
            int ComponentID,
            int SubSysID)
        {
            // Returns each optional property's internal name with this subsystem's value, or empty
            // text when there is no row. Along the way it makes sure the property exists on the
            // component side and links it to the given type.
            Dictionary<string, string> arrayValues = new Dictionary<string, string>();
            DataTable Properties = this.GetProperties();
            for (int intRow = 0, loopTo = Properties.Rows.Count - 1; intRow <= loopTo; intRow++)
            {
                // Only non-mandatory properties are handled, because they are the ones kept in
                // linked tables; mandatory ones are Subsystems columns.
                if (Conversions.ToBoolean(
                    Operators.ConditionalCompareObjectEqual( 
                        Properties.Rows[intRow]["MandatoryItem"], false, false)))
                {
                    string strInternalName = Conversions.ToString(
                        Properties.Rows[intRow]["InternalName"]);
                    string strPropDisplayName = Conversions.ToString(
                        Properties.Rows[intRow]["DisplayName"]);
                    int sortOrder = Conversions.ToInteger(
                        Properties.Rows[intRow]["SortKey"]);
                    int unitcategory = Conversions.ToInteger(
                        Properties.Rows[intRow]["UnitCategory"]);
                    int propdatatype = Conversions.ToInteger(
                        Properties.Rows[intRow]["PropertyDataType"]);
                    string tTableName = Conversions.ToString(
                        Properties.Rows[intRow]["LinkedTableName"]);

                    // Example: InternalName "Flow", LinkedTableName "SubFlow", SubSysID 7 gives:
                    // Select SubsystemID,Flow From SubFlow Where SubFlow.SubsystemID IN (7).
                    string oSqlCommand = "Select  SubsystemID," + strInternalName;
                    oSqlCommand = oSqlCommand + " From " + tTableName;
                    oSqlCommand = oSqlCommand + " Where " + tTableName +
                         ".SubsystemID IN (" + SubSysID.ToString() + ")";
                    
                    DataTable tempTable = FillUsingAdapterAndReturnDataTable(
                        oSqlCommand, "TempTable");
                    // Only the first matching row's value column (position 1) is taken.
                    if (tempTable.Rows.Count > 0)
                    {
                        // Dictionary.Add throws on a repeated key, so each internal name may
                        // appear only once in Properties.
                        arrayValues.Add(strInternalName, 
                            Conversions.ToString(tempTable.Rows[0][1]));
                    }
                    else
                        arrayValues.Add(strInternalName, string.Empty);

                    int ModelPropertyID;
                    // An existing model property is reused by internal name. Otherwise it is
                    // inserted, its value tables are created, and its new ID is read back.
                    if (oCompData.IsModelPropertyExists(strInternalName))
                    {
                        ModelPropertyID = oCompData.GetPropertyIDByInternalName( 
                            strInternalName);
                    }
                    else
                    {
                        // The storage name is "Component" plus the internal name, and the last
                        // argument is the text "False".
                        oCompData.InsertModelProperty(strInternalName,
                            strPropDisplayName, propdatatype, unitcategory,
                            strInternalName, "Component" + strInternalName, Conversions.ToString(false));
                        // The type name for the value tables comes from the helper's lookup of the
                        // property data type ID.
                        oCompData.CreateModelPropTables(mvarHyDrawGenData.GetPropertyTypeByID(propdatatype), false, strInternalName);
                        ModelPropertyID = oCompData.GetPropertyIDByInternalName( 
                            strInternalName);
                    }
                    // Now link this new property with compontent type
                    oCompData.LinkPropertytoComponentType(
                        ComponentID, ModelPropertyID, sortOrder);
                }
            }

            // The keys are the internal names of every non-mandatory property processed, in
            // SortKey order.
            return arrayValues;
        }
        #endregion


        /// <summary>
        /// Return subsystem table
        /// </summary>

        public DataTable FetchOldSubSystemTable()
        {
            // Every row and column of SubSystems. Returns null after a message box if the query
            // raises an OleDbException.
            string sqlselectCommand;
            sqlselectCommand = "SELECT * FROM SubSystems";
            return FillUsingAdapterAndReturnDataTable(sqlselectCommand, "SubSystems");
        }

        /// <summary>
        /// Return category table
        /// </summary>

        public DataTable FetchOldCategoryTable()
        {
            // Every row of the Category table, with the same null-on-failure rule.
            string sqlselectCommand;
            sqlselectCommand = "SELECT * FROM Category";
            return FillUsingAdapterAndReturnDataTable(sqlselectCommand, "Category");
        }

        /// <summary>
        /// Return NodeID for passed element
        /// </summary>

        public int GetNodeIdFromMenuData(string FolderID)
        {
            // The GUID text is placed inside braces in the SQL. Example: "abc" becomes ...FolderID
            // = {abc}.
            string sqlCommandText;
            sqlCommandText = "Select NodeID from MenuData where FolderID = {" + FolderID + "}";
            OleDbCommand oCmd = null;

            try
            {
                oCmd = new OleDbCommand(sqlCommandText, oConn);
                // ExecuteScalar gives the first column of the first row. No match gives null,
                // which Conversions.ToInteger turns into 0, the same value the catch returns.
                return Conversions.ToInteger(oCmd.ExecuteScalar());
            }
            catch (Exception ex)
            {
                return 0;
            }
            finally
            {
                if (oCmd != null)
                {
                    // The command is disposed on both success and failure.
                    oCmd.Dispose();
                }
                oCmd = null;
                // Forces a full garbage collection after every lookup.
                GC.Collect();
            }
        }

        /// <summary>
        /// Update old property values
        /// </summary>

        public void UpdateSubSystemsInPageData(string DwgName,
            int NodeID,
            string path,
            int ComponentTypeId,
            int ApplicationId)
        {
            // The returned table is not read in this method.
            DataTable subSystem = this.FetchOldSubSystemTable();

            // DateCreated and DateModified both get today's date, quoted and formatted in the
            // current culture. InsertExistingSubSystems passes the old component type ID in the
            // ApplicationId slot.
            string sqlCommandText = "Insert Into GN_PAGEDATA (DrawingName, NodeID, Path, ComponentTypeID, ApplicationID, DateCreated,DateModified) Values(";
            sqlCommandText = sqlCommandText + MComponent.AddQuotes( DwgName) + "," 
                + NodeID.ToString() + "," 
                + MComponent.AddQuotes( path) + "," 
                + ComponentTypeId.ToString() + "," 
                + ApplicationId.ToString() + ",'" 
                + Conversions.ToString(System.DateTime.Today) + "','" 
                + Conversions.ToString(System.DateTime.Today) + "')";
            // Commits on its own; a failure returns false, which is ignored here.
            TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Add dwg and gif in respective folder under subsystem folder.
        /// </summary>
        public void AddDWGandGIFofOldSubSystem(string mvrDrawingName, string oSubPath = "")
        {
            // Copies a drawing's dwg and gif from Symbols\dwg and Symbols\gif into
            // Symbols\001\001dwg and Symbols\001\001gif under the subsystem data folder, creating
            // the target folders first.
            string sCreatePath, sDestPath, sSourcePath, sDestGifCreatePath;
            string subSysDataPath;

            // Old subsystem is in versio 4s, now we need to get it from Data folder
            if (string.IsNullOrEmpty(oSubPath))
            {
                // Without a path, the subsystem data folder comes from a new utility object.
                var oUtil = new HyDrawLibraryManager_Utility.CUtility();
                subSysDataPath = oUtil.SubSystemDataPath;
            }
            else
            {
                // A data path becomes a subsystems path by replacing every "\Data" with
                // "\Subsystems", e.g. "X\Data" gives "X\Subsystems".
                oSubPath = oSubPath.Replace("\\Data", "\\Subsystems");
                subSysDataPath = oSubPath;
            }

            // Both sources and targets sit under the Symbols folder.
            subSysDataPath = subSysDataPath + "\\Symbols";

            string dravovoDir = subSysDataPath;

            sSourcePath = subSysDataPath;
            sDestPath = subSysDataPath;

            sSourcePath += "\\dwg";
            sDestPath += "\\gif";

            // Target root is Symbols\001, matching the "001" path written into GN_PAGEDATA.
            dravovoDir = dravovoDir + "\\001";

            // CreateDirectory also creates any missing parent folders.
            if (!System.IO.Directory.Exists(dravovoDir))
            {
                System.IO.Directory.CreateDirectory(dravovoDir);
            }

            // The gif and dwg target folders are named after the "001" root folder.
            sDestGifCreatePath = dravovoDir + "\\001gif\\";
            sCreatePath = dravovoDir + "\\001dwg\\";

            if (!System.IO.Directory.Exists(sDestGifCreatePath ))
            {
                System.IO.Directory.CreateDirectory(sDestGifCreatePath);
            }

            if (!System.IO.Directory.Exists(sCreatePath))
            {
                System.IO.Directory.CreateDirectory(sCreatePath);
            }

            // With a blank drawing name the paths stay folder paths. File.Exists is false for a
            // folder, so nothing is copied.
            if (mvrDrawingName.Trim() != string.Empty)
            {
                string sjfilename = mvrDrawingName;

                // Targets become full file names: the drawing name plus .gif or .dwg.
                sDestGifCreatePath = sDestGifCreatePath + "\\" + sjfilename + ".gif";
                sCreatePath = sCreatePath + "\\" + sjfilename + ".dwg";

                sDestPath = sDestPath + "\\" + sjfilename + ".gif";
                sSourcePath = sSourcePath + "\\" + sjfilename + ".dwg";
            }

            try
            {
                // Only existing sources are copied. CopyFile without overwrite throws when the
                // target already exists; that exception is swallowed, and a failed gif copy also
                // skips the dwg copy.
                if (System.IO.File.Exists(sDestPath))  
                {
                    FenroVel.My.MyProject.Computer.FileSystem.CopyFile( 
                        sDestPath, sDestGifCreatePath);
                }

                if (System.IO.File.Exists(sSourcePath))
                {
                    // The dwg copy follows the same no-overwrite rule as the gif copy.
                    FenroVel.My.MyProject.Computer.FileSystem.CopyFile( 
                        sSourcePath, sCreatePath);
                }
            }
            catch (Exception ex)
            {
            }

        }


        /// <summary>
        /// Check if table exists
        /// </summary>

        public bool CheckIfTableExists(string tableName,
                                        string oPath = "",
                                        string oSubSysPath = "")
        {
            // The Tables schema takes four restrictions: catalog, schema, table name, table type.
            // Only the third is set, so the match is by table name alone.
            var j9 = new string[4];
            j9[2] = tableName;
            DataTable table;

            // Helper for the Schema() call
            HyDrawLibraryManager_Utility.CUtility oUt = null;
            SubSystemsData oSubsystemData = null;
            try
            {
                // Blank paths are filled from the utility's DataPath and SubSystemDataPath.
                oUt = new HyDrawLibraryManager_Utility.CUtility();
                if (string.IsNullOrEmpty(oPath))
                {
                    oPath = oUt.DataPath;
                }
                if (string.IsNullOrEmpty(oSubSysPath))
                {
                    oSubSysPath = oUt.SubSystemDataPath;
                }

                // Opens a second connection through a new instance instead of using oConn. If that
                // open fails, its constructor shows its own one-time message, and GetSchema on the
                // closed connection throws.
                oSubsystemData = new SubSystemsData(oSubSysPath, oPath);
                table = oSubsystemData.oConn.GetSchema("Tables", j9);
                // True when at least one schema row matches. Any exception gives false, which the
                // upgrade treats as a missing table to create.
                return table.Rows.Count > 0;
            }
            catch (Exception exptn)
            {
                return false;
            }
            finally
            {
                // Disposing the temporary instance closes its connection, whether the lookup
                // succeeded or not.
                if (oSubsystemData != null)
                {
                    oSubsystemData.Dispose();
                    oSubsystemData = null;
                }

                if (oUt != null)
                {
                    oUt = null;
                }
            }
        }

        /// <summary>
        /// Adds the given subsystem to the database
        /// </summary>
        public bool AddSubSystem(string DrawingName, string Category,
            string ModelCode, string Description, string Manufacturer,
            string Application)
        {

            // These lookups insert a missing manufacturer or category name first, so that row is
            // added even if the subsystem insert then fails.
            int ManufacturerID = GetMasterPropertyID("Manufacturer",
                "Manufacturer", Manufacturer);
            int CategoryID = GetMasterPropertyID("Category",
                "Category", Category);
            // The application ID comes from the helper's application list.
            int oAppID = mvarHyDrawGenData.GetApplicationID(Application);

            // Text values go through MComponent.AddQuotes; the IDs are written as plain numbers.
            // SubsystemID is not listed.
            string sqlCommandText = "Insert into Subsystems " + 
                "(DrawingName,CategoryID,ModelCode,Description," + 
                "ManufacturerID,ApplicationId) values(" + 
                MComponent.AddQuotes(DrawingName) 
                + "," + CategoryID.ToString() + "," + 
                MComponent.AddQuotes(ModelCode) 
                + "," + MComponent.AddQuotes(Description) 
                + "," + ManufacturerID.ToString()
                + "," + oAppID.ToString() + ")";
            // False only when the statement raises an OleDbException and is rolled back.
            return TransactedCommandExicuteNonQuery(sqlCommandText);

        }

        /// <summary>
        /// Checks whether given Masterproperty value is already available in table.
        /// If not available inserts the new value and 
        /// returns its ID
        /// </summary>
        public int GetMasterPropertyID(string PropertyTableName,
                                       string columnName,
                                       string propertyData)
        {
            string sqlCommandText;

            // The ID column is the table name plus "ID". Example: ("Category", "Category",
            // "Pumps") runs Select CategoryID From Category Where Category='Pumps'.
            sqlCommandText = "Select " + PropertyTableName + "ID From " + PropertyTableName + " Where " + columnName + "=";
            // SqlText doubles single quotes, so O'Neil is written as 'O''Neil'.
            sqlCommandText = sqlCommandText + "'" + SqlText(propertyData) + "'";
            int PropertyID = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);

            // if there is no property available in database with the given value then 
            // add the new property to the database
            if (PropertyID == 0)
            {
                // A result of 0 means not found, or a failed query. The value is inserted, and the
                // same select runs again to return the new ID, or 0 if the insert failed too.
                string insertCommandText = "Insert Into " + PropertyTableName + "(" + columnName + ") Values(";
                insertCommandText = insertCommandText + "'" + SqlText(propertyData) + "')";
                TransactedCommandExicuteNonQuery(insertCommandText);
                PropertyID = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            }
            // Callers such as GetManufacturerID and IsMasterPropValueUsed therefore add unknown
            // values as a side effect.
            return PropertyID;
        }
        /// <summary>
        /// Updates the Mandatory property
        /// </summary>
        /// <param name="PropertyInternalName"></param>
        /// <param name="subsystemID"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public bool UpdateMandatoryProperty(string PropertyInternalName, string subsystemID, string Value)
        {
            int PropertyID;
            string sqlCommandText = string.Empty;
            // Names are upper-cased with en-US rules, so the comparisons ignore case the same way
            // under any UI culture.
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("en-US");

            if (PropertyInternalName.ToUpper(cultureInfo) == "MODELCODE")
            {
                // A model code is written as quoted text. A subsystem ID that is not an integer
                // becomes NULL and matches no row.
                sqlCommandText = "Update Subsystems Set ModelCode ='" + SqlText(Value) + "' Where subsystemID=" + SqlInteger(subsystemID);
            }
            else if (PropertyInternalName.ToUpper(cultureInfo) == "MANUFACTURER")
            {
                // Manufacturer and category are stored as IDs. Unknown names are first added to
                // their master tables.
                PropertyID = GetManufacturerID(Value);
                sqlCommandText = "Update Subsystems Set ManufacturerID =" + PropertyID.ToString() + " Where subsystemID=" + SqlInteger(subsystemID);
            }
            else if (PropertyInternalName.ToUpper(cultureInfo) == "CATEGORY")
            {
                PropertyID = GetMasterPropertyID("Category", "Category", Value);
                sqlCommandText = "Update Subsystems Set CategoryID =" + PropertyID.ToString() + " Where subsystemID=" + SqlInteger(subsystemID);
            }
            else
            {
                // Any other name, such as Description, is used directly as a Subsystems column
                // name.
                sqlCommandText = "Update Subsystems Set " + PropertyInternalName + " ='" + SqlText(Value) + "' Where subsystemID=" + SqlInteger(subsystemID);
            }
            // Returns the commit result: false after a rolled-back OleDbException.
            return TransactedCommandExicuteNonQuery(sqlCommandText);

        }

        /// <summary>
        /// Writes one optional property value into the property's linked table, updating the
        /// subsystem's row when one exists and inserting one otherwise. An empty or null value
        /// returns false without touching the table; otherwise the result is the commit result.
        /// </summary>
        public bool UpdateOptionalProperty(
            string InternalName,
            string SubSystemID,
            string Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                return false;
            }

            string tableName;
            // The linked table name comes from Properties. An unknown internal name gives empty
            // text.
            tableName = GetLinkedTableName(InternalName);
            string oValue = InternalName;
            string sqlCommandText;
            // Count(*) converted to Boolean: any count above zero takes the update path. A failed
            // count query gives false and the insert path.
            if (IsPropertyLinkedToSubSystem(tableName, 
                Conversions.ToInteger(SubSystemID)))
            {
                if (IsYesNoProperty(InternalName))
                {
                    // Only the localized "Yes" text, compared after trimming the input, counts as
                    // Yes. Any other input becomes No. The words are written without quotes.
                    if ((oResManager.GetString("Yes") ?? "") == (Value.Trim() ?? ""))
                        Value = "Yes";
                    else
                        Value = "No";
                    // Example: table T, column C, ID 5, input matching the localized Yes gives:
                    // Update T Set C = Yes Where SubSystemID = 5.
                    sqlCommandText = "Update " + tableName + " Set " + oValue + " = " + Value + " Where SubSystemID = " + SqlInteger(SubSystemID);
                }
                else if (IsNumericProperty(InternalName))
                {
                    // When the culture's decimal separator is a comma and the value contains one,
                    // the value is written as quoted text. Otherwise SqlNumber parses it with
                    // invariant rules. Example: "2,5" goes in as '2,5'; "2.5" goes in as 2.5.
                    if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," & Value.Contains(","))
                    {
                        sqlCommandText = "Update " + tableName + " Set " + oValue + " = '" + SqlText(Value) + "' Where SubSystemID = " + SqlInteger(SubSystemID);
                    }
                    else
                    {
                        sqlCommandText = "Update " + tableName + " Set " + oValue + " = " + SqlNumber(Value) + " Where SubSystemID = " + SqlInteger(SubSystemID);
                    }
                }
                else
                {
                    // Any other data type is stored as a quoted text literal.
                    sqlCommandText = "Update " + tableName + " Set " + oValue + " = '" + SqlText(Value) + "' Where SubSystemID = " + SqlInteger(SubSystemID);
                }

                // Both paths return the commit result.
                if (TransactedCommandExicuteNonQuery(sqlCommandText))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The insert path uses the same value rules as the update path, with SubSystemID
                // as the first column.
                if (IsYesNoProperty(InternalName))
                {
                    if ((oResManager.GetString("Yes") ?? "") == (Value.Trim() ?? ""))
                        Value = "Yes";
                    else
                        Value = "No";
                    // Example: Insert into T(SubSystemID,C) Values(5,No).
                    sqlCommandText = "Insert into " + tableName + "(SubSystemID," + oValue + ") Values(" + SqlInteger(SubSystemID) + "," + Value + ")";
                }
                else if (IsNumericProperty(InternalName))
                {
                    if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," & Value.Contains(","))
                    {
                        // Comma-decimal text is kept quoted, as in the update path.
                        sqlCommandText = "Insert into " + tableName + "(SubSystemID," + oValue + ") Values(" + SqlInteger(SubSystemID) + ",'" + SqlText(Value) + "')";
                    }
                    else
                    {
                        // SqlNumber writes the invariant number, or a quoted literal when the
                        // value does not parse.
                        sqlCommandText = "Insert into " + tableName + "(SubSystemID," + oValue + ") Values(" + SqlInteger(SubSystemID) + "," + SqlNumber(Value) + ")";
                    }
                }
                else
                {
                    // Non-numeric, non-Yes/No values are inserted as quoted text.
                    sqlCommandText = "Insert into " + tableName + "(SubSystemID," + oValue + ") Values(" + SqlInteger(SubSystemID) + ",'" + SqlText(Value) + "')";
                }

                if (TransactedCommandExicuteNonQuery(sqlCommandText))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Deletes every row for the subsystem from the linked table of the named property. Returns
        /// false only when the statement fails.
        /// </summary>
        public bool DeleteOptionalProperty(string InternalName, string SubSystemID)
        {
            string tableName = GetLinkedTableName(InternalName);
            string oValue = InternalName;
            // A subsystem ID that is not an integer becomes NULL, so nothing is deleted.
            string sqlCommandText = "Delete From " + tableName + " Where SubSystemID  = " + SqlInteger(SubSystemID);
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Returns whether the given query returns any record
        /// </summary>
        public bool DataExist(string sqlCommandText)
        {
            // One Read tells whether any row exists. The reader is then closed before returning.
            OleDbDataReader oReader = GetDataReader(sqlCommandText);
            bool hasData = oReader.Read();
            oReader.Close();
            oReader = null;
            return hasData;
        }

        /// <summary>
        /// Returns a data reader for the given query
        /// </summary>
        public OleDbDataReader GetDataReader(string sqlCommandText)
        {
            // The caller owns the returned reader and must close it. Any failure returns null.
            OleDbCommand oCmd = null;
            try
            {
                oCmd = new OleDbCommand(sqlCommandText, oConn);
                OleDbDataReader oReader = oCmd.ExecuteReader();
                return oReader;
            }
            catch (Exception expt)
            {
                return null;
            }
            finally
            {
                oCmd = null;
            }
        }

        #endregion

        #region Bool Check methods
        /// <summary>
        /// Check whether subsystem property is exixt for the given display name
        /// </summary>
        public bool IsPropertyExist(string DisplayName)
        {
            // Counts Properties rows with this display name. Any count above zero is true; a
            // failed query counts as 0.
            string sqlCommandText = "Select Count(*) FROM properties" +
                                              " WHERE DisplayName =" + MComponent.AddQuotes(DisplayName);
            int propertyCount = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);

            if (propertyCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Check whether subsystem property is exixt for the given display name
        /// </summary>
        public bool IsSubSysPropertyExist(string InternalName)
        {
            // The same check by internal name. A failed query also yields 0 and so false.
            string sqlCommandText = "Select Count(*) FROM properties" +
                                              " WHERE internalName =" + MComponent.AddQuotes(InternalName);

            int propertyCount = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (propertyCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Does a category exists?
        /// </summary>

        public bool IsCategoryExist(string CategoryName)
        {
            // Checks by row presence through DataExist, not by a count.
            string sqlCommandText = "Select CategoryID FROM Category" +
                                              " WHERE Category =" + MComponent.AddQuotes( CategoryName);

            return DataExist(sqlCommandText);
        }

        /// <summary>
        /// Do a given model code already exists?
        /// </summary>
        public bool IsModelCodeExist(string modelcode)
        {
            // True when at least one subsystem already uses this exact model code.
            string sqlCommandText = "Select Count(*) FROM SubSystems" +
                                  " WHERE ModelCode =" + MComponent.AddQuotes( modelcode);

            int iCount = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (iCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Is a given Manufacturer already in use?
        /// </summary>

        public bool IsMasterPropValueUsed(string PropertyName, string Value)
        {
            // Getting the ID inserts the value into its master table when missing, so asking about
            // an unknown value adds it before counting.
            int ManfID = this.GetMasterPropertyID(PropertyName, PropertyName, Value);

            string sqlCommandText = string.Empty;

            // Only Category and Manufacturer build a query. For any other name the command text
            // stays empty, the scalar call fails, and the result is false.
            if (PropertyName == "Category")
            {
                sqlCommandText = "Select Count( *) from subsystems Where CategoryID = " + ManfID.ToString();
            }
            else if (PropertyName == "Manufacturer")
            {
                sqlCommandText = "Select Count( *) from subsystems Where ManufacturerID = " + ManfID.ToString();
            }

            int propertyCount = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (propertyCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        public bool IsCategoryUsed(string CategoryName)
        {
            // An unknown name gives ID 0. Unlike IsMasterPropValueUsed, nothing is inserted.
            int CatID = this.GetCategoryID(CategoryName);

            string sqlCommandText;

            // Counts subsystems pointing at the ID. Any count above zero means the category is in
            // use.
            sqlCommandText = "Select Count( *) from subsystems Where CategoryID = " + CatID.ToString();

            int propertyCount = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (propertyCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        #endregion

        #region Self utlility methods
        /// <summary>
        /// Doubles the single quotes of a value that is written into a SQL text literal
        /// </summary>
        private static string SqlText(string value)
        {
            // Null is returned unchanged. Example: O'Brien becomes O''Brien, which a quoted
            // literal reads back as O'Brien.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Formats an integer key value for a SQL statement; a value that is not an integer matches no record
        /// </summary>
        private static string SqlInteger(string value)
        {
            // Example: " 42 " gives 42. "4x", empty or null give NULL, so a comparison such as "=
            // NULL" or "IN (NULL)" matches no row.
            if (value != null && long.TryParse(value.Trim(), System.Globalization.NumberStyles.Integer,
                System.Globalization.CultureInfo.InvariantCulture, out long number))
            {
                return number.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        /// <summary>
        /// Formats a numeric value for a SQL statement; a value that is not a number is written as a text literal
        /// </summary>
        private static string SqlNumber(string value)
        {
            // Invariant parsing: "1.5" gives 1.5, and "R" keeps all significant digits. "1,5" does
            // not parse because Float styles exclude thousands separators, so it is written as the
            // quoted text '1,5'.
            if (value != null && double.TryParse(value.Trim(), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out double number))
            {
                return number.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
            }
            return "'" + SqlText(value) + "'";
        }

        /// <summary>
        /// Get an integer value using Command.ExecuteScalar function
        /// </summary>
        /// <returns></returns>
        private int GetIntegerValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            // A null result (no row or failed query) becomes 0, since Convert.ToInt32(null) is 0.
            // DBNull or non-numeric text throws and is caught, also giving 0. Every caller reads 0
            // as not found.
            object oValue;
            oValue = GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                // no need to check whether primary key is exists or not 
                // because from this call integr ID has to return
                return Convert.ToInt32(oValue);
            }
            catch (Exception expt)
            {
                // just return 0
                return 0;
            }
        }

        /// <summary>
        /// returns string value
        /// </summary>
        /// <returns></returns>
        private string GetStringValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            // Null becomes empty text. A DBNull value also prints as empty text.
            object oValue;
            oValue = GetValueUsingCommandExecuteScalar(sqlCommandText);
            if (oValue == null)
            {

                return string.Empty;
            }
            else
            {
                return oValue.ToString();
            }
        }

        /// <summary>
        /// Counts convert as non-zero to true. A null from a failed query gives false, and values
        /// that cannot convert are caught as false.
        /// </summary>
        private bool GetBooleanValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object oValue;
            oValue = GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return Convert.ToBoolean(oValue);
            }
            catch (Exception expt)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns value using Command.Execute scalar function
        /// </summary>
        private object GetValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            // Runs on the shared connection without a transaction. Any exception, including one
            // from a closed connection, gives null.
            OleDbCommand oCmd = null;
            try
            {
                oCmd = new OleDbCommand(sqlCommandText, oConn);
                return oCmd.ExecuteScalar();
            }
            catch (Exception expt)
            {
                return null;
            }
            finally
            {
                oCmd = null;
            }
        }
        /// <summary>
        /// Checks the passed property is linked to sybsystem
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="sybsytemID"></param>
        /// <returns></returns>
        private bool IsPropertyLinkedToSubSystem(string TableName, int sybsytemID)
        {
            // The table name comes straight from the caller, which uses GetLinkedTableName.
            string sqlCommandText;
            sqlCommandText = "Select Count( *) From " + TableName +
                                              " Where subsystemID =" + sybsytemID.ToString();
            return GetBooleanValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Get UnitCategoryID ofr the subsystem property
        /// </summary>
        public int GetPropertyUnitCategoryID(string InternalName)
        {
            // Returns 0 when the property is unknown or has no unit category. GetPropertyUnits
            // treats 0 as having no units.
            string sqlCommandText = "Select UnitCategory From Properties where InternalName ='" + SqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Getproperty datatype ID for the subsystem property
        /// </summary>
        public int GetPropertyDataTypeID(string InternalName)
        {
            // Returns 0 for an unknown property. FilterDataByPropertyValue treats ID 4 with
            // yes/true/no/false text and ID 1 as a prefix match.
            string sqlCommandText = "Select PropertyDataType From Properties where InternalName ='" + SqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);

        }


        /// <summary>
        /// Get the category if from the master table
        /// </summary>

        public int GetCategoryID(string CategoryName)
        {
            // The name is quoted by MComponent.AddQuotes. An unknown name gives 0.
            string sqlCommandText;
            sqlCommandText = "Select CategoryID FROM Category" +
                                              " WHERE Category =" + MComponent.AddQuotes( CategoryName);

            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        }
        /// <summary>
        /// Returns the name for an ID, or empty text when the ID is not an integer or not found.
        /// </summary>
        public string GetCategory(string CategoryID)
        {
            string sqlCommandText;
            sqlCommandText = "Select Category FROM Category" +
                " WHERE CategoryID =" + SqlInteger(CategoryID);

            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Return CurrentDataUnit type from the database
        /// </summary>
        /// <returns></returns>
        public HyDrawSystem.Utilities.EnumUnitType GetCurrentDataUnitType()
        {
            // Delegates to the helper, which holds the database's unit setting.
            HyDrawSystem.Utilities.EnumUnitType utype = mvarHyDrawGenData.GetCurrentDataUnitType();
            return utype;

        }

        /// <summary>
        /// Set the Current Unit type in the database
        /// </summary>
        /// <param name="unitType"></param>
        /// <returns></returns>
        public bool SetCurrentUnit(HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            // The helper stores the new unit type.
            return mvarHyDrawGenData.SetCurrentUnit(unitType);
        }


        /// <summary>
        /// Returns whether the masterpropety is already used
        /// </summary>
        public bool IsMasterPropertyValueExists(string TableName, string FiledName, string Value)
        {
            string sqlCommandText;
            int icount;
            // Example: ("Manufacturer", "Manufacturer", "M1") counts rows whose Manufacturer
            // equals 'M1'.
            sqlCommandText = "Select Count( *) from " + TableName + " Where " +
                                             FiledName + " = '" + SqlText(Value) + "'";
            icount = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (icount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Returns Application name using ApplicationID
        /// </summary>
        /// <returns></returns>
        public string GetApplicationName(int ApplicationID)
        {
            // Delegates to the helper. InsertExistingSubSystems and IsPropertyUsed depend on its
            // result for application IDs.
            return mvarHyDrawGenData.GetApplicationName(ApplicationID);
        }


        /// <summary>
        /// Returns manufacturer ID 
        /// </summary>
        /// <param name="Manufacturer"></param>
        /// <returns></returns>
        public int GetManufacturerID(string Manufacturer)
        {
            // Inserts the manufacturer when it is missing, as GetMasterPropertyID does.
            return GetMasterPropertyID("Manufacturer", "Manufacturer", Manufacturer);
        }

        /// <summary>
        /// Return the manufacturer from the master list
        /// </summary>
        /// <param name="ManufacturerID"></param>
        /// <returns></returns>

        public string GetManufacturer(string ManufacturerID)
        {
            string sqlCommandText;
            // Empty text for an unknown or non-integer ID; GetCustPropDataBySubSystemID passes "0"
            // when a subsystem has no manufacturer.
            sqlCommandText = "Select Manufacturer FROM Manufacturer" +
                                              " WHERE ManufacturerID =" + SqlInteger(ManufacturerID);
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }


        /// <summary>
        /// Returns the internal name for the given propertyID
        /// </summary>
        /// <returns></returns>
        public string GetInternalName(int propertyID)
        {
            string sqlCommandText;
            // Empty text when no property has this ID.
            sqlCommandText = "Select InternalName From Properties Where PropertyID =" + propertyID.ToString();
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }


        /// <summary>
        /// Returns the internal name for the display name
        /// </summary>
        /// <returns></returns>
        public string GetInternalName(string DisplayName)
        {
            string sqlCommandText;
            // Looks the internal name up by display name. Empty text when nothing matches.
            sqlCommandText = "Select InternalName From Properties Where DisplayName ='" + SqlText(DisplayName) + "'";
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Returns the display name of the saved property
        /// </summary>
        public string GetPropertyDisplayName(int propertyID, HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            string sqlCommandText;
            // Two lookups: ID to internal name, then internal name to display name. An unknown ID
            // gives empty text, and the second query then looks for an empty internal name.
            sqlCommandText = "Select InternalName From Properties where PropertyID =" + propertyID.ToString();
            string internalName = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
            sqlCommandText = "Select DisplayName From Properties where InternalName ='" + SqlText(internalName) + "'";
            string displayName = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
            return displayName;
        }

        /// <summary>
        /// Returns the displayname for the given internal name
        /// </summary>
        public string GetPropertyDisplayName(string internalname, HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            // Looks the display name up by internal name; empty text when no row matches.
            string sqlCommandText = "Select DisplayName From Properties where InternalName ='" + SqlText(internalname) + "'";
            string displayName = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
            return displayName;
        }

        /// <summary>
        /// Returns the display name for the given internal property name
        /// </summary>
        public string GetPropertyDisplayName(string internalname)
        {
            // Same lookup as the overload above, without the unit type argument.
            string sqlCommandText = "Select DisplayName From Properties where InternalName ='" + SqlText(internalname) + "'";
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Returns the dwg name of the given subsystem
        /// </summary>
        public string GetDrawingName(int SubsystemID)
        {
            string sqlCommandText;
            // Read by DeleteSubSystem before the row is deleted, to find the files to remove.
            sqlCommandText = "Select DrawingName From Subsystems where SubsystemID =" + SubsystemID.ToString();
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }

        /// <summary>
        /// Returns the ID as text, "0" when the model code is not found. When several rows share a
        /// model code, ExecuteScalar returns the first one's ID.
        /// </summary>
        public string GetSubsystemID(string ModelCode)
        {
            string sqlCommandText;
            sqlCommandText = "Select SubsystemID From Subsystems where ModelCode =" + MComponent.AddQuotes(ModelCode);
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText).ToString();
        }

        /// <summary>
        /// Also returns text: "0" when the subsystem is not found.
        /// </summary>
        public string GetApplicationID(int SubsystemID)
        {
            string sqlCommandText;
            sqlCommandText = "Select ApplicationID From Subsystems where SubsystemID =" + SubsystemID.ToString();
            return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText).ToString();
        }
        /// <summary>
        /// Returns the filename to whoch the given property records are pointing
        /// </summary>

        private string GetLinkedTableName(string internalName)
        {
            string sqlCommandText;
            // Empty text for an unknown internal name. Callers then build SQL with an empty table
            // name, which fails and falls back to defaults.
            sqlCommandText = "Select LinkedTableName From Properties Where InternalName ='" + SqlText(internalName) + "'";
            return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
        }
        /// <summary>
        /// Returns the optional value 
        /// </summary>
        public string GetCustPropDataBySubSystemID(string subsystemID, string PropName)
        {
            string sqlCommandText;
            int ManufacturerID;
            // Manufacturer, Category and Description are Subsystems columns. Any other name is
            // read from its linked table.
            if (PropName == "Manufacturer")
            {
                sqlCommandText = "Select ManufacturerID from Subsystems ";
                sqlCommandText = sqlCommandText + " Where subsystemID = " + SqlInteger(subsystemID);
                ManufacturerID = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
                // A missing subsystem gives ID 0, and the name lookup then returns empty text.
                return GetManufacturer(ManufacturerID.ToString());
            }
            else if (PropName == "Category")
            {
                int oCategoryID;
                sqlCommandText = "Select CategoryID from Subsystems ";
                sqlCommandText = sqlCommandText + " Where subsystemID = " + SqlInteger(subsystemID);
                oCategoryID = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
                // The category ID is turned back into its name in the same way.
                return GetCategory(oCategoryID.ToString());
            }
            else if (PropName == "Description")
            {
                sqlCommandText = "Select Description from Subsystems ";
                sqlCommandText = sqlCommandText + " Where subsystemID = " + SqlInteger(subsystemID);
                // Description is returned as stored, or empty text when the subsystem is not
                // found.
                return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
            }
            else
            {
                string tableName = GetLinkedTableName(PropName);
                sqlCommandText = "Select " + PropName;
                sqlCommandText = sqlCommandText + " From " + tableName;
                sqlCommandText = sqlCommandText + " Where " + tableName + ".subsystemID = " + SqlInteger(subsystemID);
                string ret = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
                // Yes/No columns come back as "True" or "False". "True" maps to the localized Yes,
                // any other non-empty value to No, and empty text stays empty.
                return IsYesNoProperty(PropName) && ret != "" ? oResManager.GetString(ret == "True" ? "Yes" : "No") : ret;
            }
        }


        #endregion

        /// <summary>
        /// Fills the given sqlselectCommand using adapter and returns all its tables
        /// </summary>
        /// <param name="sqlselectCommand"></param>
        /// <returns></returns>
        private DataTable FillUsingAdapterAndReturnDataTable(string sqlselectCommand, string TableName)
        {
            // The table takes the given name. Only OleDbException is caught; it shows a modal box
            // with the error and the failing SQL and returns null, while other exceptions reach
            // the caller.
            DataTable oDataSet = new DataTable(TableName);
            try
            {
                // The using block disposes the adapter once Fill has loaded the rows.
                using (OleDbDataAdapter oAdapter = new OleDbDataAdapter(sqlselectCommand, oConn))
                    oAdapter.Fill(oDataSet);
                return oDataSet;
            }
            catch (OleDbException OleDbEx)
            {
                // The message is followed by the localized word "in" and the SQL text that failed.
                Interaction.MsgBox(OleDbEx.Message + " " + oResManager.GetString("in") + " " + sqlselectCommand, MsgBoxStyle.ApplicationModal, null);
                return null;
            }
        }

        /// <summary>
        /// Returns the list of values for the given property 
        /// </summary>
        /// <param name="PropInternalName"></param>
        /// <returns></returns>
        public DataTable GetModelPropertyValues(string PropInternalName)
        {
            // Values for pick lists: the master tables for Category and Manufacturer, distinct
            // descriptions, and otherwise every value of the linked column, repeats included.
            string sqlCommandText;
            if (PropInternalName == "Category")
            {
                sqlCommandText = "Select Category from Category ";
            }
            else if (PropInternalName == "Manufacturer")
            {
                sqlCommandText = "Select Manufacturer from Manufacturer ";
            }
            else if (PropInternalName == "Description")
            {
                sqlCommandText = "Select distinct Description from Subsystems ";
            }
            else
            {
                string tablName = GetLinkedTableName(PropInternalName);
                sqlCommandText = "Select " + PropInternalName;
                sqlCommandText = sqlCommandText + " From " + tablName;
            }
            // The result table is named after the property. Null if the query fails.
            return FillUsingAdapterAndReturnDataTable(sqlCommandText, PropInternalName);
        }

        /// <summary>
        /// Returns Category List
        /// </summary>
        public DataTable GetCategory()
        {
            // Names only, sorted alphabetically.
            string sqlCommandText;
            sqlCommandText = "SELECT  Category FROM Category order by Category";
            return FillUsingAdapterAndReturnDataTable(sqlCommandText, "Category");
        }

        /// <summary>
        /// Returns the list of properties
        /// </summary>
        /// <returns></returns>
        public DataTable GetProperties()
        {
            string sqlCommandText;
            // Every property, sorted by SortKey; UpdateProperty, PopulateOptionalProperties and
            // DeleteSubSystem rely on this list.
            sqlCommandText = "Select * From Properties order by SortKey";
            return FillUsingAdapterAndReturnDataTable(sqlCommandText, "Properties");
        }

        /// <summary>
        /// Returns property list using the application
        /// </summary>
        /// <param name="Apllication">Application</param>
        /// <returns></returns>
        public DataTable GetProperties(string Apllication)
        {
            string whereCondition = string.Empty;
            // Example: "Hydraulic" gives where UsedWithHydraulic = the value of
            // MComponent.GetBooleanValue(true). A blank application returns every property.
            if (!string.IsNullOrEmpty(Apllication.Trim()))
            {
                whereCondition = "where UsedWith" + Apllication + " = " + MComponent.GetBooleanValue(true).ToString();
            }
            string sqlCommandText = "Select * From Properties " + whereCondition + " order by SortKey";
            return FillUsingAdapterAndReturnDataTable(sqlCommandText, "Properties");
        }
        /// <summary>
        /// Returns the manufacturer list
        /// </summary>
        /// <returns></returns>
        public DataTable GetManufacturers()
        {
            string sqlCommandText;
            // The ID and the name, in table order.
            sqlCommandText = "Select ManufacturerID,Manufacturer From Manufacturer";
            return FillUsingAdapterAndReturnDataTable(sqlCommandText, "Manufacturer");
        }

        /// <summary>
        /// Return whether the property used if is the application.
        /// UsedWithhydraulic/Electrical/Pneumatic
        /// </summary>

        public bool IsPropertyUsed(string PropInternalName, int AppID)
        {
            // The column name is built from the application name. An empty name leaves the select
            // list empty, the query fails, and the result is false.
            string ApplicationName = this.GetApplicationName(AppID);
            string sqlCommandText = string.Empty;
            if (!string.IsNullOrEmpty(ApplicationName.Trim()))
            {
                sqlCommandText = "UsedWith" + ApplicationName;
            }
            // A flag column converts to 0 or 1 in the integer helper, so a set flag counts as
            // used.
            string sqlCommandText1 = "Select " + sqlCommandText + " From Properties where internalName= '" + SqlText(PropInternalName) + "'";
            int ispropUsed = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText1);
            if (ispropUsed == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Check whether the property is Mandatory
        /// Mandatory properties are stored in "Subsystems" table
        /// Non Mandatory properties are stored in separate tables
        /// </summary>
        public bool IsMandatoryProperty(string PropInternalName)
        {
            // A boolean MandatoryItem converts to 1 or 0. A missing property or failed query gives
            // 0 and so false.
            string sqlCommandText = "Select MandatoryItem From Properties where internalName= '" + SqlText(PropInternalName) + "'";
            int isMandatory = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
            if (isMandatory == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Returns Columns from SubSystems.
        ///  The subsystems are filtered along with the 
        ///  give category, manufacturer, partial modelcode 
        ///  and the application
        /// </summary>
        public DataTable GetSubSystemsforCAD(string Category, string manufacturer, 
            string modelCode, int ApplicationID, 
            HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Inner join of Subsystems with Category and Manufacturer by ID, limited to one
            // application, so a subsystem with a missing category or manufacturer row is left out.
            string whereCondition = string.Empty;
            string sqlCommandText = "SELECT Subsystems.SubsystemID, ModelCode, Description, Category, Manufacturer";
            sqlCommandText += " FROM Subsystems, Category, manufacturer";
            sqlCommandText += " Where  Subsystems.CategoryID = Category.CategoryID ";
            sqlCommandText += " and  Subsystems.ManufacturerID = Manufacturer.ManufacturerID ";
            sqlCommandText = sqlCommandText + " and  Subsystems.ApplicationID =  " + ApplicationID.ToString();
            // An empty or unknown category gives ID 0 and no category filter.
            int CategoryID = GetCategoryID(Category);
            if (CategoryID > 0)
            {
                whereCondition = " and Subsystems.CategoryID = " + CategoryID.ToString();
            }
            if (!string.IsNullOrEmpty(manufacturer))
            {
                // The manufacturer matches by exact name, quoted by MComponent.AddQuotes.
                whereCondition = whereCondition + " and Manufacturer.Manufacturer = " + MComponent.AddQuotes( manufacturer);
            }
            if (!string.IsNullOrEmpty(modelCode))
            {
                // A prefix search: "AB" gives ModelCode Like 'AB%'.
                whereCondition = whereCondition + " and ModelCode Like '" + SqlText(modelCode) + "%'";
            }
            if (!string.IsNullOrEmpty(whereCondition))
            {
                sqlCommandText += whereCondition;
            }
            // Optional columns are merged in before unit conversion, so numeric optional values
            // are converted too.
            DataTable Result = FillUsingAdapterAndReturnDataTable(sqlCommandText, "SubSystems");
            if (Result != null)
            {
                PopulateOptionalProperties(ref Result);
                ChangeTableValuesToCurntUnit(ref Result, UnitType);
            }
            return Result;

        }

        /// <summary>
        /// Each filter narrows the previous result in turn. A parameter whose first value is empty
        /// leaves the table as it is.
        /// </summary>
        public DataTable SearchSubSystemsForCAD(
            string Category, string manufacturer,
            string modelCode, int ApplicationID,
            HyDrawSystem.Utilities.EnumUnitType UnitType,
            string param1, string param1value1, string param1value2,
            string param2, string param2value1, string param2value2,
            string param3, string param3value1, string param3value2)
        {
            // The base query, merge and unit conversion come from GetSubSystemsforCAD.
            DataTable Result = GetSubSystemsforCAD(Category, manufacturer, 
                modelCode, ApplicationID, UnitType);
            FilterDataByPropertyValue(ref Result, param1, param1value1, param1value2);
            FilterDataByPropertyValue(ref Result, param2, param2value1, param2value2);
            FilterDataByPropertyValue(ref Result, param3, param3value1, param3value2);
            return Result;
        }


        /// <summary>
        /// Builds the same query and post-processing as GetSubSystemsforCAD, so a change to one
        /// belongs in the other.
        /// </summary>
        public DataTable GetSubSystems(string Category, string manufacturer, 
            string modelCode, int ApplicationID, 
            HyDrawSystem.Utilities.EnumUnitType UnitType)
        {

            // Filter parts are collected here and appended to the base query only when some are
            // set.
            string whereCondition = string.Empty;
            string sqlCommandText = "SELECT Subsystems.SubsystemID, ModelCode, Description, Category, Manufacturer";
            sqlCommandText += " FROM Subsystems, Category, manufacturer";
            sqlCommandText += " Where  Subsystems.CategoryID = Category.CategoryID ";
            sqlCommandText += " and  Subsystems.ManufacturerID = Manufacturer.ManufacturerID ";
            sqlCommandText = sqlCommandText + " and  Subsystems.ApplicationID =  " + ApplicationID.ToString();
            // Category 0 (unknown or empty) adds no filter, as in the CAD variant.
            int CategoryID = GetCategoryID(Category);
            if (CategoryID > 0)
            {
                whereCondition = " and Subsystems.CategoryID = " + CategoryID.ToString();
            }
            if (!string.IsNullOrEmpty(manufacturer))
            {
                whereCondition = whereCondition + " and Manufacturer.Manufacturer = " + MComponent.AddQuotes( manufacturer);
            }
            if (!string.IsNullOrEmpty(modelCode))
            {
                whereCondition = whereCondition + " and ModelCode Like '" + SqlText(modelCode) + "%'";
            }
            if (!string.IsNullOrEmpty(whereCondition))
            {
                sqlCommandText += whereCondition;
            }
            // Null on a query failure, in which case the merge and the conversion are skipped.
            DataTable Result = FillUsingAdapterAndReturnDataTable(sqlCommandText, "SubSystems");
            if (Result != null)
            {
                PopulateOptionalProperties(ref Result);
                ChangeTableValuesToCurntUnit(ref Result, UnitType);
            }
            return Result;

        }

        /// <summary>
        /// Applies the same three in-memory filters to GetSubSystems.
        /// </summary>
        public DataTable SearchSubSystems(
            string Category, string manufacturer,
            string modelCode, int ApplicationID,
            HyDrawSystem.Utilities.EnumUnitType UnitType,
            string param1, string param1value1, string param1value2,
            string param2, string param2value1, string param2value2,
            string param3, string param3value1, string param3value2)
        {

            // Category, manufacturer and model-code prefix filters run in SQL; the property
            // filters below run in memory.
            DataTable Result = GetSubSystems(Category, manufacturer, modelCode, ApplicationID, UnitType);
            FilterDataByPropertyValue(ref Result, param1, param1value1, param1value2);
            FilterDataByPropertyValue(ref Result, param2, param2value1, param2value2);
            FilterDataByPropertyValue(ref Result, param3, param3value1, param3value2);
            return Result;
        }



        /// <summary>
        /// Returns null for an empty ID. Otherwise it returns one subsystem with its mandatory and
        /// optional columns, without unit conversion.
        /// </summary>
        public DataTable GetSubSystemProperties(string SubsystemID)
        {
            if (string.IsNullOrEmpty(SubsystemID))
            {
                return null;
            }
            string oSql = "SELECT Subsystems.SubsystemID, ModelCode, Description, Category, Manufacturer";
            oSql += " FROM Subsystems, Category, manufacturer";
            oSql += " Where  Subsystems.CategoryID = Category.CategoryID ";
            oSql += " and  Subsystems.ManufacturerID = Manufacturer.ManufacturerID ";
            // A non-integer ID becomes NULL and matches nothing. The empty table then skips the
            // optional queries.
            oSql = oSql + "  and SubsystemID = " + SqlInteger(SubsystemID);
            DataTable mtempTable = FillUsingAdapterAndReturnDataTable(oSql, "SubSystems");
            PopulateOptionalProperties(ref mtempTable);
            return mtempTable;
        }

        /// <summary>
        ///  Will add the optional values to the given table
        /// </summary>
        public void PopulateOptionalProperties(ref System.Data.DataTable tempTable)
        {
            // we need to set primarykey on the table
            System.Data.DataColumn[] primarykeyCols = new System.Data.DataColumn[2];
            // The column lookup ignores case when there is no exact match, so the query's
            // SubsystemID column is found and renamed to this spelling. The Int32 key lets Merge
            // match rows by ID.
            System.Data.DataColumn oCol = tempTable.Columns["SubSystemID"];
            oCol.ColumnName = "SubSystemID";
            oCol.DataType = System.Type.GetType("System.Int32");
            primarykeyCols[0] = oCol;
            // With a primary key set, Merge updates existing rows instead of appending duplicates.
            tempTable.PrimaryKey = primarykeyCols;
            int intRow;
            string SubsystemIDs = string.Empty;

            // Example: rows with IDs 3, 8 and 12 build "3,8,12" for the IN lists below.
            for (intRow = 0; intRow <= tempTable.Rows.Count - 1; intRow++)
            {
                if (intRow == 0)
                {
                    SubsystemIDs = Conversions.ToString(tempTable.Rows[intRow][0]);
                }
                else
                {
                    SubsystemIDs = Conversions.ToString(SubsystemIDs + Operators.ConcatenateObject(",", tempTable.Rows[intRow][0])?.ToString());
                }
            }
            // An empty table runs no property queries.
            if (string.IsNullOrEmpty(SubsystemIDs))
            {
                return;
            }
            DataTable oProperties = GetProperties();
            for (intRow = 0; intRow <= oProperties.Rows.Count - 1; intRow++)
            {
                // One query per optional property, each adding one column.
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(oProperties.Rows[intRow]["MandatoryItem"], false, false)))
                {
                    string tableName = oProperties.Rows[intRow]["LinkedTableName"].ToString();
                    string InternalName = oProperties.Rows[intRow]["InternalName"].ToString();
                    string oSqlCommand = "Select  SubsystemID," + InternalName;
                    oSqlCommand = oSqlCommand + " From " + tableName;
                    // Example: table T, column C: Select SubsystemID,C From T Where T.SubsystemID
                    // IN (3,8,12).
                    oSqlCommand = oSqlCommand + " Where " + tableName + ".SubsystemID IN (" + SubsystemIDs + ")";
                    System.Data.DataTable oTempTable = FillUsingAdapterAndReturnDataTable(oSqlCommand, "TempTable");
                    if (oTempTable != null)
                    {
                        // Merge adds the property column through its default missing-schema action
                        // and fills it on rows with the same key. A null result from a failed
                        // query is skipped.
                        tempTable.Merge(oTempTable);
                    }
                    // Marks the merged values as unchanged.
                    tempTable.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Two modes. With both values, rows whose parsed value falls outside the inclusive range
        /// are removed. With only the first, a DataTable.Select expression chosen by data type is
        /// applied. Without a first value nothing is filtered.
        /// </summary>
        public void FilterDataByPropertyValue(
            ref System.Data.DataTable DataToFilter, 
            string param1, 
            string param1value1,
            string param1value2)
        {
            // Commits pending changes first so row removal acts on a clean table.
            DataToFilter.AcceptChanges();
            double SubSystemID = 0;
            if (!string.IsNullOrEmpty(param1value1) & !string.IsNullOrEmpty(param1value2))
            {
                // Loops backwards so RemoveAt does not shift rows still to be visited.
                for (int intRow = DataToFilter.Rows.Count - 1; intRow >= 0; intRow += -1)
                {
                    SubSystemID = 0;
                    // A DBNull cell counts as 0. Example: bounds "10" and "20" keep 15 and drop 25
                    // and empty cells.
                    if (!(DataToFilter.Rows[intRow][param1] is System.DBNull))
                    {
                        SubSystemID = double.Parse(DataToFilter.Rows[intRow][param1].ToString());
                    }
                    if (!(SubSystemID >= Conversions.ToDouble(param1value1) & SubSystemID <= Conversions.ToDouble(param1value2)))
                    {
                        try
                        {
                            DataToFilter.Rows.RemoveAt(intRow);
                        }
                        catch (Exception expt)
                        {
                            // do not worry abt excpetion
                        };
                        // Each removal is committed at once.
                        DataToFilter.AcceptChanges();
                    }
                }
            }
            else if (!string.IsNullOrEmpty(param1value1))
            {
                string filterstring;
                // For type ID 4: yes or true gives "= true", no or false gives "= false", any
                // other text "= -1".
                if (GetPropertyDataTypeID(param1) == 4)
                {
                    if (param1value1.Trim().ToUpper() == "YES" | param1value1.Trim().ToUpper() == "TRUE")
                    {
                        filterstring = param1 + " = true";
                    }
                    else if (param1value1.Trim().ToUpper() == "NO" | param1value1.Trim().ToUpper() == "FALSE")
                    {
                        filterstring = param1 + " = false";
                    }
                    else
                    {
                        filterstring = param1 + " = -1";
                    }
                }
                else if (GetPropertyDataTypeID(param1) == 1)
                {
                    // Type ID 1 uses a prefix match: "ab" gives C LIKE 'ab%'.
                    filterstring = param1 + " LIKE '" + param1value1.Trim() + "%'";
                }
                else
                {
                    // Any other type keeps values greater than or equal to the given text.
                    filterstring = param1 + " >= '" + param1value1.Trim() + "'";
                }
                System.Data.DataRow[] DatarowArray = DataToFilter.Select(filterstring);
                if (DatarowArray.GetUpperBound(0) >= 0)
                {
                    // Matches are copied into a clone of the schema, and the ref parameter is
                    // replaced by a copy, so the caller's variable now refers to a new table.
                    System.Data.DataTable odtset = DataToFilter.Clone();
                    System.Data.DataRow off = null;
                    for (int kint = 0, loopTo = DatarowArray.GetUpperBound(0); kint <= loopTo; kint++)
                    {
                        off = odtset.NewRow();
                        for (int jint = 0, loopTo1 = DataToFilter.Columns.Count - 1; jint <= loopTo1; jint++)
                        {
                            off[jint] = DatarowArray[kint][jint];
                        }
                        odtset.Rows.Add(off);
                    }
                    DataToFilter = odtset.Copy();
                }
                else
                {
                    // No matches empties the original table in place.
                    DataToFilter.Clear();
                }
            }
            DataToFilter.AcceptChanges();
        }


        /// <summary>
        /// Get Complete subsystem properties
        /// </summary>
        public HyDrawSystem.Properties GetSubSystemProperties(string CompleteModelcode, HyDrawSystem.Utilities.EnumUnitType unitType, [Optional] ref HyDrawSystem.Properties SubsystemTypeProp)
        {
            // Builds the editable property list for one subsystem found by full model code, with
            // values converted to the given unit system. It also returns the read-only type
            // properties through the ref argument.
            HyDrawSystem.Properties oProp = new HyDrawSystem.Properties();

            // A blank code returns an empty list and leaves SubsystemTypeProp as passed.
            if (string.IsNullOrEmpty(CompleteModelcode.Trim()))
            {
                return oProp;
            }
            // Chain: model code to ID, ID to application ID, application ID to name. The category
            // comes back as a name.
            int SubsytemID = Conversions.ToInteger(GetSubsystemID(CompleteModelcode));
            string oApplication = GetApplicationName(Conversions.ToInteger(GetApplicationID(SubsytemID)));
            object oCategory = GetCustPropDataBySubSystemID(SubsytemID.ToString(), "Category");
            SubsystemTypeProp = PopulateTypeProps(oApplication, Conversions.ToString(oCategory));
            // Only properties used with this subsystem's application are listed.
            System.Data.DataTable oProperties = GetProperties(oApplication);
            System.Globalization.CultureInfo oculture = new System.Globalization.CultureInfo("en-US");


            for (int introw = 0, loopTo = oProperties.Rows.Count - 1; introw <= loopTo; introw++)
            {
                var oHyDrawProperties = new HyDrawSystem.PropertySpec();
                oHyDrawProperties.InternalName = Conversions.ToString(oProperties.Rows[introw]["InternalName"]);
                // The display name is read again by internal name. The row's own DisplayName is
                // the fallback when that gives empty text.
                string PropName = this.GetPropertyDisplayName(oHyDrawProperties.InternalName, unitType);
                if (!string.IsNullOrEmpty(PropName))
                {
                    oHyDrawProperties.Name = Conversions.ToString(PropName);
                }
                else
                {
                    oHyDrawProperties.Name = Conversions.ToString(oProperties.Rows[introw]["DisplayName"]);
                }

                oHyDrawProperties.SortKey = Conversions.ToInteger(oProperties.Rows[introw]["SortKey"]);
                oHyDrawProperties.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(oProperties.Rows[introw]["PropertyDataType"]);
                // The model code takes the given text. The manufacturer is a master-list value.
                // Any other property gets a selection list and a value converted to the requested
                // unit.
                if (oHyDrawProperties.InternalName.ToUpper(oculture) == "MODELCODE")
                {
                    oHyDrawProperties.Value = CompleteModelcode;
                }
                else if ((oHyDrawProperties.InternalName.ToUpper( oculture) ?? "") == ("Manufacturer".ToUpper( oculture) ?? ""))
                {
                    // For Manufacturer
                    oHyDrawProperties.ValueFromMasterList = true;
                    // A stored manufacturer ID comes back as its name.
                    string oValue = GetCustPropDataBySubSystemID(SubsytemID.ToString(), 
                        oHyDrawProperties.InternalName);
                    oHyDrawProperties.Value = Conversions.ToString(
                        ConvertValueFromDBUnitToCurrentUnit(
                            oHyDrawProperties.InternalName, oValue, unitType));

                }
                else
                {
                    oHyDrawProperties.ShowList = true;
                    // Pick-list values come from GetPropertySelectionList: Yes/No, the whole
                    // master list, or the last five stored values.
                    oHyDrawProperties.SelectionList = this.GetPropertySelectionList(oHyDrawProperties.InternalName);
                    string oValue = GetCustPropDataBySubSystemID(SubsytemID.ToString(), oHyDrawProperties.InternalName);
                    oHyDrawProperties.Value = Conversions.ToString(
                        ConvertValueFromDBUnitToCurrentUnit(
                            oHyDrawProperties.InternalName, oValue, unitType));
                }
                // The starting value is kept alongside Value.
                oHyDrawProperties.InitalValue = oHyDrawProperties.Value;
                oProp.AddProperty(oHyDrawProperties);
                oHyDrawProperties = null;
            }
            return oProp;
        }
        /// <summary>
        /// Populate type properties like application ,category , noncontrollable
        /// </summary>

        private HyDrawSystem.Properties PopulateTypeProps(string Application, string Category)
        {
            // Two fixed entries: Application, read-only with the helper's application list, and
            // Category, marked as coming from a master list.
            HyDrawSystem.Properties oProp = new HyDrawSystem.Properties();
            var oHydrawProp = new HyDrawSystem.PropertySpec();
            oHydrawProp.InternalName = "Application";
            oHydrawProp.Name = oResManager.GetString("Application");
            oHydrawProp.Value = Application;
            oHydrawProp.InitalValue = oHydrawProp.Value;
            oHydrawProp.IsReadonly = true;
            // The selection list offers every application name the helper knows.
            oHydrawProp.SelectionList = mvarHyDrawGenData.GetApplicationList();
            oProp.AddProperty(oHydrawProp);
            oHydrawProp = null;
            oHydrawProp = new HyDrawSystem.PropertySpec();
            oHydrawProp.InternalName = "Category";
            oHydrawProp.Name = oResManager.GetString("Category");
            oHydrawProp.Value = Category;
            oHydrawProp.InitalValue = oHydrawProp.Value;
            // Category values come from the Category master list.
            oHydrawProp.ValueFromMasterList = true;
            oProp.AddProperty(oHydrawProp);
            oHydrawProp = null;
            return oProp;
        }
        /// <summary>
        /// Fills the subsystem properties along with their property value
        /// </summary>

        public HyDrawSystem.Properties GetHyDrawSubSystemProperties(string Application, ref HyDrawSystem.Properties SubsystemTypeProp, HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            // The same list as GetSubSystemProperties, but with no values, for a new subsystem.
            // The category entry is left empty.
            HyDrawSystem.Properties oProp = new HyDrawSystem.Properties();
            string oCategory = string.Empty;
            SubsystemTypeProp = this.PopulateTypeProps(Application, oCategory);
            System.Data.DataTable oProperties = GetProperties(Application);
            // Null when the property query fails. SubsystemTypeProp is already filled by then.
            if (oProperties == null)
            {
                return null;
            }
            System.Globalization.CultureInfo oculture = new System.Globalization.CultureInfo("en-US");
            for (int introw = 0, loopTo = oProperties.Rows.Count - 1; introw <= loopTo; introw++)
            {
                var oHyDrawProperties = new HyDrawSystem.PropertySpec();
                oHyDrawProperties.InternalName = Conversions.ToString(oProperties.Rows[introw]["InternalName"]);
                oHyDrawProperties.Name = Conversions.ToString(oProperties.Rows[introw]["DisplayName"]);
                oHyDrawProperties.SortKey = Conversions.ToInteger(oProperties.Rows[introw]["SortKey"]);
                oHyDrawProperties.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(oProperties.Rows[introw]["PropertyDataType"]);
                oHyDrawProperties.Name = Conversions.ToString(oProperties.Rows[introw]["DisplayName"]);
                // The unit category is set here, unlike in the per-subsystem version.
                oHyDrawProperties.UnitCategory = Conversions.ToInteger(oProperties.Rows[introw]["UnitCategory"]);
                if (oHyDrawProperties.InternalName.ToUpper(oculture) == ("ModelCode").ToUpper( oculture))
                {
                    // Model code is left without value
                }
                else if ((oHyDrawProperties.InternalName.ToUpper( oculture) ?? "") == ("Manufacturer".ToUpper( oculture) ?? ""))
                {
                    // For Manufacturer
                    oHyDrawProperties.ValueFromMasterList = true;
                }
                else
                {
                    // Other properties get the same pick list as when editing.
                    oHyDrawProperties.ShowList = true;
                    oHyDrawProperties.SelectionList = this.GetPropertySelectionList(oHyDrawProperties.InternalName);
                }
                oProp.AddProperty(oHyDrawProperties);
                oHyDrawProperties = null;
            }
            return oProp;
        }
        /// <summary>
        /// Returns the applicable values for the properties
        /// </summary>
        /// <param name="oTempTable"></param>
        /// <param name="UnitType"></param>
        /// <remarks></remarks>
        private void ChangeTableValuesToCurntUnit(ref System.Data.DataTable oTempTable, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Each column name is looked up as a property internal name. Only names that
            // MComponent.IsNumericDataType accepts are converted, so ID and text columns are
            // skipped.
            int intCol;
            int ConFactor = 0;
            double ConFactor1;
            int Precision = 0;
            for (intCol = 0; intCol <= oTempTable.Columns.Count - 1; intCol++)
            {
                string PropertyName = oTempTable.Columns[intCol].ColumnName;
                if (this.IsNumericProperty(PropertyName))
                {
                    // Factor and precision go from the database unit to the requested unit. A
                    // factor of 0 leaves the column unchanged.
                    ConFactor1 = this.GetDBUnitToCurntUnitConFactor(ref Precision, PropertyName, UnitType);
                    if (ConFactor1 != 0)
                    {
                        for (int intRow = 0, loopTo = oTempTable.Rows.Count - 1; intRow <= loopTo; intRow++)
                        {
                            if (!string.IsNullOrEmpty(oTempTable.Rows[intRow][intCol].ToString()))
                            {
                                if (double.TryParse(oTempTable.Rows[intRow][intCol].ToString(), out double result))
                                {
                                    // Example: factor 0.5, precision 2, stored "12.345" gives
                                    // 6.17. Values that do not parse are left as they are.
                                    oTempTable.Rows[intRow][intCol] = Math.Round(result * ConFactor1, Precision);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Convert the value from current Unit type to Database / default unit type 
        /// </summary>
        /// <returns></returns>

        private object ConvertValueFromCurntUnitToDataBaseUnit(string PropertyName, string Value, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // The reverse of ConvertValueFromDBUnitToCurrentUnit, used before values are written
            // to the database.
            if (this.IsNumericProperty(PropertyName) == true)
            {
                int Precision = 0;
                // Precision and factor come from GetCurntUnitToDBUnitConFactor.
                double ConFactor = this.GetCurntUnitToDBUnitConFactor(ref Precision, PropertyName, UnitType);
                if (double.TryParse( Value, out double result))
                {
                    // Example: "10" with factor 2.5 and precision 1 gives 25.
                    return Math.Round(result * ConFactor, Precision);
                }
                else
                {
                    // Non-numeric text is returned unchanged and stored as it is.
                    return Value;
                }

            }
            else
            {
                return Value;
            }
        }
        /// <summary>
        /// Returns the Conversion factor from Database/current to DefaultUnitType
        /// </summary>
        /// <param name="Precision"></param>
        /// <param name="PropertyName"></param>
        /// <returns></returns>

        private double GetCurntUnitToDBUnitConFactor(ref int Precision, string PropertyName, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Both unit IDs belong to the property's unit category. DefaultUnitID is that
            // category's unit in the requested system, and CurntUnitID is its unit in the
            // database's current system.
            HyDrawSystem.Utilities.EnumUnitType CurUnitType;
            int UnitCatID;
            int DefaultUnitID;
            int CurntUnitID;

            CurUnitType = mvarHyDrawGenData.GetCurrentDataUnitType();
            UnitCatID = this.GetPropertyUnitCategoryID(PropertyName);
            DefaultUnitID = mvarHyDrawGenData.GetDefaultUnitID(UnitCatID, UnitType);
            CurntUnitID = mvarHyDrawGenData.GetDefaultUnitID(UnitCatID, CurUnitType);
            // Precision is that of the database-side unit, the direction values are written in.
            Precision = mvarHyDrawGenData.GetUnitPrecision(CurntUnitID);
            // The arguments go in (requested unit, database unit) order, the reverse of
            // GetDBUnitToCurntUnitConFactor.
            return mvarHyDrawGenData.GetUnitConversionFactor(DefaultUnitID, CurntUnitID);
        }


        /// <summary>
        /// Returns the Conversion factor from Database/default unit type to current unit type
        /// </summary>
        /// <param name="Precision"></param>
        /// <param name="PropertyName"></param>
        /// <returns></returns>

        private double GetDBUnitToCurntUnitConFactor(ref int Precision, string PropertyName, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Mirrors GetCurntUnitToDBUnitConFactor with the direction reversed.
            HyDrawSystem.Utilities.EnumUnitType CurUnitType;
            int UnitCatID;
            int DefaultUnitID;
            int CurntUnitID;
            CurUnitType = mvarHyDrawGenData.GetCurrentDataUnitType();
            UnitCatID = this.GetPropertyUnitCategoryID(PropertyName);
            DefaultUnitID = mvarHyDrawGenData.GetDefaultUnitID(UnitCatID, UnitType);
            CurntUnitID = mvarHyDrawGenData.GetDefaultUnitID(UnitCatID, CurUnitType);
            // Precision is that of the requested unit, the direction values are shown in.
            Precision = mvarHyDrawGenData.GetUnitPrecision(DefaultUnitID);
            // The arguments go in (database unit, requested unit) order.
            return mvarHyDrawGenData.GetUnitConversionFactor(CurntUnitID, DefaultUnitID);
        }


        /// <summary>
        /// Convert value from the database unit to current unit type
        /// </summary>
        /// <returns></returns>

        private object ConvertValueFromDBUnitToCurrentUnit(string PropertyName, string Value, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Numeric text is scaled and rounded. Anything else, including text that does not
            // parse, is returned unchanged.
            if (this.IsNumericProperty(PropertyName))
            {
                int Precision = 0;
                double ConFactor = this.GetDBUnitToCurntUnitConFactor(ref Precision, PropertyName, UnitType);
                if (double.TryParse( Value, out double result))
                {
                    // Example: "4" with factor 0.25 and precision 3 gives 1.
                    return Math.Round(Conversions.ToDouble(Value) * ConFactor, Precision);
                }
                else
                {
                    return Value;
                }
            }
            else
            {
                return Value;
            }
        }

        /// <summary>
        /// Check whether the passed value is a numeric or not
        /// </summary>
        public bool IsNumericProperty(string InternalName)
        {
            // Costs one Properties query per call. ChangeTableValuesToCurntUnit calls it once per
            // column.
            return MComponent.IsNumericDataType(this.GetPropertyDataTypeID(InternalName));
        }

        /// <summary>
        /// Check whether the passed value is a numeric or not
        /// </summary>
        public bool IsNumericProperty(int PropertyDataTypeID)
        {
            // The ID overload skips the Properties query.
            return MComponent.IsNumericDataType(PropertyDataTypeID);
        }

        /// <summary>
        /// Check whether the passed property data type is YESNO or not
        /// </summary>
        public bool IsYesNoProperty(int PropertyDataTypeID)
        {
            // Like the numeric check, this overload takes a data type ID and needs no query.
            return MComponent.IsYesNoDataType(PropertyDataTypeID);
        }

        /// <summary>
        /// check whether the passed subsystem property is yesno or not
        /// </summary>
        public bool IsYesNoProperty(string InternalName)
        {
            // An unknown property gives data type 0, which is passed on unchecked.
            int PropertyDataTypeID = this.GetPropertyDataTypeID(InternalName);
            return MComponent.IsYesNoDataType(PropertyDataTypeID);
        }
        /// <summary>
        /// Updates the given subsystem properties to database
        /// </summary>

        public bool UpdatesubSystem(HyDrawSystem.Properties subsystemData, int IDModelCode, string Category, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Category first, then every property: ModelCode, Manufacturer and Description as
            // Subsystems columns, the rest converted to the database unit and written to their
            // linked tables. Failures of single statements are not checked; true means no
            // exception was thrown.
            try
            {
                // Insert/Update property values 
                UpdateMandatoryProperty("Category", IDModelCode.ToString(), Category);

                HyDrawSystem.PropertySpec oProp;
                int intRow = 0;
                for (intRow = 0; intRow <= subsystemData.PropertyCount - 1; intRow++)
                {
                    oProp = subsystemData.Item(intRow);
                    if (oProp.InternalName == "ModelCode" | oProp.InternalName == "Manufacturer" | oProp.InternalName == "Description")
                    {
                        // Manufacturer names are turned into IDs, and added when missing, inside
                        // UpdateMandatoryProperty.
                        UpdateMandatoryProperty(oProp.InternalName, IDModelCode.ToString(), oProp.Value);
                    }
                    else
                    {
                        // Empty values are skipped by UpdateOptionalProperty, so clearing a field
                        // leaves the stored value.
                        string oValue = Conversions.ToString(this.ConvertValueFromCurntUnitToDataBaseUnit(oProp.InternalName, oProp.Value, UnitType));
                        UpdateOptionalProperty(oProp.InternalName, IDModelCode.ToString(), oValue);
                    }
                }
                return true;
            }
            catch (Exception Ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Adds the given subsystem properties to database
        /// </summary>
        public bool AddSubSystem(HyDrawSystem.Properties subsystemData,string DrawingName, string Application, string Category, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Inserts the mandatory data through the six-argument overload, then writes the
            // optional values for the new row.
            HyDrawSystem.PropertySpec oProp;
            // The three mandatory values are read from the collection by internal name.
            string ModelCode = subsystemData.Item("ModelCode").Value;
            string Description = subsystemData.Item("Description").Value;
            string Manufacturer = subsystemData.Item("Manufacturer").Value;
            int intRow;
            int ID;

            // Check whether Insertion is successful 
            if (AddSubSystem(DrawingName, Category, ModelCode, Description, Manufacturer, Application))
            {
                // Get ID to insert additional values
                ID = Conversions.ToInteger(GetSubsystemID(ModelCode));
                // The new row's ID is read back by model code, since the insert does not return
                // it.
                try
                {
                    // Insert/Update property values
                    for (intRow = 0; intRow <= subsystemData.PropertyCount - 1; intRow++)
                    {
                        oProp = subsystemData.Item(intRow);
                        // Mandatory names and Category are skipped because the insert above
                        // already stored them.
                        if (!(oProp.InternalName == "ModelCode" | oProp.InternalName == 
                            "Manufacturer" | oProp.InternalName == "Description" | oProp.InternalName == "Category"))
                        {
                            // Values are converted to the database unit before writing. Empty
                            // values are skipped.
                            UpdateOptionalProperty(oProp.InternalName, ID.ToString(), Conversions.ToString(this.ConvertValueFromCurntUnitToDataBaseUnit(oProp.InternalName, oProp.Value, UnitType)));
                        }
                    }
                    return true;
                }
                catch (Exception Ex)
                {
                    // An exception here leaves the Subsystems row already inserted.
                    return false;
                }
            }
            else
            {
                // False when the main insert fails; no optional values are written.
                return false;
            }
        }

        /// <summary>
        /// Returns the property selection list for the selection property
        /// </summary>
        public string[] GetPropertySelectionList(string PropInternalName)
        {
            // Yes/No properties get the fixed English words "Yes" and "No".
            string[] arrStr;
            if (MComponent.IsYesNoDataType(this.GetPropertyDataTypeID(PropInternalName)) == true)
            {
                arrStr = new string[]{"Yes", "No"};
                return arrStr;
            }
            else
            {
                DataTable dSet = this.GetModelPropertyValues(PropInternalName);
                // fetch last few records if required
                if (dSet != null)
                {
                    int LowerPosition = 0;
                    // Properties without a master list that have more than five values return only
                    // the last five rows; Manufacturer and Category return all. Example: 8 rows
                    // give LowerPosition 3 and an array of 5 holding rows 3 to 7.
                    int UpperPosition = dSet.Rows.Count;
                    // if there are more than 5 sytsem property values 
                    // then display only lasdt 5 records 
                    // that's why UpperPosition - 5
                    if (UpperPosition > 5)
                    {
                        // The boxed flag from IsPRopertyHasMasterList is compared with false using
                        // Visual Basic rules.
                        if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual( IsPRopertyHasMasterList(PropInternalName), false, false)))
                        {
                            LowerPosition = UpperPosition - 5;
                        }
                    }
                    if (dSet.Rows.Count > 0)
                    {
                        // The length works out to UpperPosition minus LowerPosition.
                        arrStr = new string[UpperPosition - (LowerPosition + 1) + 1];
                        int ArrayPos = 0;
                        for (int intRow = LowerPosition, loopTo = UpperPosition - 1; intRow <= loopTo; intRow++)
                        {
                            arrStr[ArrayPos] = Conversions.ToString(dSet.Rows[intRow][0]);
                            ArrayPos++;
                        }
                        return arrStr;
                    }
                    else
                    {
                        // No rows, or a failed query, gives null rather than an empty array.
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
        }
        /// <summary>
        /// Check whether the list for the given property exists or not
        /// </summary>
        /// <returns></returns>
        private object IsPRopertyHasMasterList(string PropInternalName)
        {
            // Only Manufacturer and Category count as having master lists.
            if (PropInternalName == "Manufacturer")
            {
                return true;
            }
            else if (PropInternalName == "Category")
            {
                return true;
            }
            else
            {
                // has only list in properties and hence need not to check with 5 items
                return false;
            }
        }
        /// <summary>
        /// Validate the subsystem Data 
        /// </summary>
        /// <param name="oCompData"></param>
        /// <param name="MissingDataNames"></param>
        /// <returns></returns>
        public bool ValidateForRequiredData(HyDrawSystem.Properties oCompData, ref string MissingDataNames)
        {
            // Lists the missing mandatory fields among model code, description and manufacturer as
            // readable text. Example with all three missing: "<model code>, <description>
            // <AndManufacturer>", built from resource texts.
            MissingDataNames = string.Empty;
            string LastFieldName = string.Empty;

            if (string.IsNullOrEmpty(oCompData.Item("ModelCode").Value))
            {
                MissingDataNames = oResManager.GetString("ModelCode").ToLower();
                LastFieldName = MissingDataNames;
            }

            if (string.IsNullOrEmpty(oCompData.Item("Description").Value))
            {
                if (string.IsNullOrEmpty(MissingDataNames))
                {
                    MissingDataNames = oResManager.GetString("Description").ToLower();
                    LastFieldName = MissingDataNames;
                }
                else
                {
                    // When a second field is missing, the readable form ends with the
                    // "AndDescription" text, while the comma list grows for any later field.
                    LastFieldName = MissingDataNames + " " + oResManager.GetString("AndDescription");
                    MissingDataNames = MissingDataNames + ", " + oResManager.GetString("Description").ToLower();
                }
            }

            if (string.IsNullOrEmpty(oCompData.Item("Manufacturer").Value))
            {
                if (string.IsNullOrEmpty(MissingDataNames))
                {
                    MissingDataNames = oResManager.GetString("Manufacturer").ToLower();
                    LastFieldName = MissingDataNames;
                }
                else
                {
                    // The manufacturer is joined the same way, after whatever is already listed.
                    LastFieldName = MissingDataNames + " " + oResManager.GetString("AndManufacturer");
                    MissingDataNames = MissingDataNames + ", " + oResManager.GetString("Manufacturer").ToLower();
                }
            }

            // The readable form, ending with the localized "and" phrase, replaces the comma list.
            MissingDataNames = LastFieldName;
            if (string.IsNullOrEmpty(MissingDataNames))
            {
                return true;
                // everything is OK
            }
            else
            {
                return false;
                // something is missing 
            }
        }

        /// <summary>
        /// Returns the associated units text for the given unit category
        /// </summary>

        public string GetPropertyUnits(string InternalName, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // A unit category of 0 means no units. Otherwise the helper gives the unit text for
            // the requested system.
            int PropertyUnitCatID = GetPropertyUnitCategoryID(InternalName);
            if (PropertyUnitCatID != 0)
            {
                string unitText = mvarHyDrawGenData.GetDefaultUnit(PropertyUnitCatID, UnitType);
                return unitText;
            }
            else
            {
                return string.Empty;
            }
        }

        #region DataBase support methods

        /// <summary>
        /// To ensure either both database access is fine or 
        /// anything happens execute the query in Transaction mode
        /// </summary>
        private bool TransactedCommandExicuteNonQuery(string sqlCommandText)
        {
            // Each statement runs in its own transaction on the shared connection and commits at
            // once, so a series of calls is not atomic as a whole. Only OleDbException is rolled
            // back and reported as false.
            OleDbTransaction oTransaction = null;
            OleDbCommand oCmd = null;
            try
            {
                // create transaction for dataAdapter1
                oTransaction =  oConn.BeginTransaction();

                // create command
                oCmd = new OleDbCommand(sqlCommandText, oConn);
                // set transaction
                oCmd.Transaction = oTransaction;

                // The number of affected rows is not checked, so an update that matches nothing
                // still commits and returns true.
                oCmd.ExecuteNonQuery();
                oTransaction.Commit();
                return true;
            }
            catch (OleDbException oleDbException)
            {
                // Rolls back the failed statement before returning false.
                oTransaction.Rollback();
                return false;
            }
            finally
            {
                // be sure to dispose the transaction at final
                oTransaction.Dispose();
            }
        }


        /// <summary>
        ///     Inserts the unique value to the given master property 
        /// </summary>
        public bool InsertMasterPropertyValue(string internalName, string PropertyValue)
        {
            // The internal name serves as both table and column. Example: ("Manufacturer", "M1")
            // checks for and inserts into Manufacturer(Manufacturer). A value already present
            // returns true without writing.
            bool IsExist = IsMasterPropertyValueExists(internalName, internalName, PropertyValue);
            if (IsExist == false)
            {
                string sqlCommandText = string.Empty;
                sqlCommandText = "Insert Into " + internalName + "(" + internalName + ") Values(";
                sqlCommandText = sqlCommandText + "'" + SqlText(PropertyValue) + "')";
                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Deletes by value, not by ID, so every row with that text is removed. Subsystems pointing
        /// at the removed ID are not changed here.
        /// </summary>
        public bool DeletePropertyValueFromMaster(string internalName, string valueData)
        {
            string sqlCommandText = "Delete From " + internalName + " Where " + internalName + " = ";
            sqlCommandText = sqlCommandText + "'" + SqlText(valueData) + "'";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Renames the value in place, so subsystems keep referring to the same ID. When the old
        /// value is missing, the new value is inserted instead.
        /// </summary>
        public bool UpdateMasterPropertyValue(
            string internalName,
            string oldPropertyValue, string newPropertyValue)
        {
            bool IsExist = IsMasterPropertyValueExists(internalName, 
                internalName, oldPropertyValue);
            if (IsExist == true)
            {
                string sqlCommandText = "Update " + internalName + " Set " + internalName +
                               " = '" + SqlText(newPropertyValue) + "' Where " + internalName + " = '"+
                               SqlText(oldPropertyValue)+"'";

                return TransactedCommandExicuteNonQuery(sqlCommandText);
            }
            else
            {
                return InsertMasterPropertyValue(internalName, newPropertyValue);
            }
        }

        /// <summary>
        /// No duplicate check here, unlike InsertMasterPropertyValue.
        /// </summary>
        public bool AddCategory(string CategoryName)
        {
            var sqlCommandText = "Insert into Category (Category) values(" + MComponent.AddQuotes( CategoryName) + ")";
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Renames by ID. The name is quoted by MComponent.AddQuotes.
        /// </summary>
        public bool UpdateCategory(int CategoryID, string CategoryName)
        {
            string sqlcommandText = "UPDATE Category SET " +
                                              " Category=" + MComponent.AddQuotes(CategoryName) +
                                              " where CategoryID =" + CategoryID.ToString();
            return TransactedCommandExicuteNonQuery(sqlcommandText);

        }

        /// <summary>
        /// An unknown old name gives ID 0, so the update matches only a row with CategoryID 0.
        /// </summary>
        public bool UpdateCategory(string OldName, string NewName)
        {
            int CatId = GetCategoryID(OldName);
            string sqlcommandText = "UPDATE Category SET " +
                                              " Category=" + MComponent.AddQuotes(NewName) + 
                                              " where CategoryID =" + CatId.ToString();
            return TransactedCommandExicuteNonQuery(sqlcommandText);
        }


        /// <summary>
        /// To update the existing Model property of component / subsystem
        /// </summary>
        public bool UpdateProperty(
            string InternalName, string DisplayName, int dataType,
            int UnitCategoryId, bool UsedWithHydraulic,
            bool UsedWithPneumatic, bool UsedWithElectrical)
        {
            // The three application flags are written through MComponent.GetBooleanValue so they
            // suit the database engine in use.
            var sqlCommandText = "Update Properties Set " +
                                              "DisplayName = " + MComponent.AddQuotes( DisplayName) +
                                              ", PropertydataType = " + dataType.ToString() +
                                              ",UnitCategory = " + UnitCategoryId.ToString() +
                                              ",UsedWithHydraulic = " + MComponent.GetBooleanValue(UsedWithHydraulic) +
                                              ",UsedWithPneumatic = " + MComponent.GetBooleanValue(UsedWithPneumatic) +
                                              ",UsedWithElectrical = " + MComponent.GetBooleanValue(UsedWithElectrical) +
                                              " Where InternalName = " + MComponent.AddQuotes( InternalName);
            var abc = TransactedCommandExicuteNonQuery(sqlCommandText);
            return abc;
        }

        /// <summary>
        /// To update the existing Model property of component / subsystem
        /// </summary>
        public bool UpdateSortKey(string InternalName, int sortKey)
        {
            // Only the sort key of the named property changes.
            var sqlCommandText = "Update Properties Set " +
                                            "sortKey = " + sortKey.ToString() +
                                            " Where InternalName = " + MComponent.AddQuotes( InternalName);
            return TransactedCommandExicuteNonQuery(sqlCommandText);
        }

        /// <summary>
        /// Delete the given category from Category table
        /// </summary>
        public bool DeleteCategory(int CategoryID)
        {
            // Returns the commit result. Subsystems that use the category are not checked here.
            var CommandText = "DELETE FROM Category WHERE CategoryID =" + CategoryID.ToString();
            if (TransactedCommandExicuteNonQuery(CommandText))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Delete the subsystem from the database
        /// </summary>
        public bool DeleteSubSystem(int subsystemID)
        {
            // The drawing name is read before the delete, since it cannot be found once the row is
            // gone.
            string DwgName = this.GetDrawingName(subsystemID);
            string sqlCommand = "DELETE FROM Subsystems WHERE SubsystemID =" + subsystemID.ToString();
            if (TransactedCommandExicuteNonQuery(sqlCommand))
            {
                // need to remove the avaialble extraproperties if any
                DataTable odtset = this.GetProperties();
                // Every optional linked table is cleared for this ID after the main row is
                // removed. Failures there are ignored.
                for (int intRow = 0, loopTo = odtset.Rows.Count - 1; intRow <= loopTo; intRow++)
                {
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(odtset.Rows[intRow]["MandatoryItem"], false, false)))
                    {
                        string strInternalName = odtset.Rows[intRow]["InternalName"].ToString();
                        DeleteOptionalProperty(strInternalName, subsystemID.ToString());
                    }
                }

                // When HyDrawCAD subsystem is deleted, we should remove its DWG, VSS and GIF files
                if (!string.IsNullOrEmpty(DwgName))
                {
                    try
                    {
                        // Files live under MComponent.SubSystemFodlerPath\Symbols\vss, dwg and
                        // gif. File.Delete does not throw for a missing file but does for a
                        // missing folder, and that is swallowed.
                        if (System.IO.File.Exists(MComponent.SubSystemFodlerPath + "\\Symbols\\vss\\" + DwgName + ".vss"))
                            System.IO.File.Delete(MComponent.SubSystemFodlerPath + "\\Symbols\\vss\\" + DwgName + ".vss");
                        if (System.IO.File.Exists(MComponent.SubSystemFodlerPath + "\\Symbols\\dwg\\" + DwgName + ".dwg"))
                            System.IO.File.Delete(MComponent.SubSystemFodlerPath + "\\Symbols\\dwg\\" + DwgName + ".dwg");
                        // delete image file 
                        System.IO.File.Delete(MComponent.SubSystemFodlerPath + "\\Symbols\\gif\\" + DwgName + ".gif");
                    }
                    catch (Exception ex)
                    {
                    }
                }
                // True once the row is deleted, even if file removal failed.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes a MenuData node by NodeID, then removes the files of the drawings listed under
        /// it in GN_PAGEDATA unless the library is a child library.
        /// </summary>
        public bool DeleteSubSystemFolder(int subsystemID, string SymbolLibraryPath, string SymbolLibrary)
        {
            // Here subsystemID is a MenuData NodeID, not a SubsystemID.
            string sqlCommand = "DELETE FROM MenuData WHERE NodeID =" + subsystemID.ToString();
            if (TransactedCommandExicuteNonQuery(sqlCommand))
            {
                // A child library keeps its dwg, vss and gif files.
                bool isChild = this.IsChildLibrary(SymbolLibrary);
                // If we delete subsystem under HyDRaw file system, we need to remove all subsystem_V and subsystem_dwg files
                DataTable dataTable = this.GetSubSysListForNodeID(subsystemID);
                // Null when the page-data query fails, in which case no files are touched.
                if (dataTable != null)
                {
                    string strFolderPath = string.Empty;
                    for (int intRow = 0, loopTo = dataTable.Rows.Count - 1; intRow <= loopTo; intRow++)
                    {
                        string DwgName = dataTable.Rows[intRow]["DrawingName"].ToString();
                        // Example: library path L, Path "P", drawing "D" gives L\P\Pvss\D.vss,
                        // L\P\Pdwg\D.dwg and L\P\Pgif\D.gif.
                        strFolderPath = dataTable.Rows[intRow]["Path"].ToString();
                        // When HyDrawCAD subsystem is deleted, we should remove its DWG, VSS and GIF files
                        // If part of masterlib don't delete the dwg,vss,gif file
                        if (!isChild)
                        {
                            try
                            {
                                if (System.IO.File.Exists(SymbolLibraryPath + "\\" + strFolderPath + "\\" + strFolderPath + "vss\\" + DwgName + ".vss"))
                                    System.IO.File.Delete(SymbolLibraryPath + "\\" + strFolderPath + "\\" + strFolderPath + "vss\\" + DwgName + ".vss");
                                if (System.IO.File.Exists(SymbolLibraryPath + "\\" + strFolderPath + "\\" + strFolderPath + "dwg\\" + DwgName + ".dwg"))
                                    System.IO.File.Delete(SymbolLibraryPath + "\\" + strFolderPath + "\\" + strFolderPath + "dwg\\" + DwgName + ".dwg");
                                // delete image file 
                                System.IO.File.Delete(SymbolLibraryPath + "\\" + strFolderPath + "\\" + strFolderPath + "gif\\" + DwgName + ".gif");
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }

                    // after deleting all gif,vss,dwg file delete the respective folder
                    if (!isChild && !string.IsNullOrEmpty(strFolderPath) && 
                        System.IO.Directory.Exists(SymbolLibraryPath + "\\" + strFolderPath) && 
                        System.IO.Directory.Exists(SymbolLibraryPath + "\\" + strFolderPath + "\\" + strFolderPath + "vss") ==true  && 
                        System.IO.Directory.GetFiles(SymbolLibraryPath + "\\" + strFolderPath + "\\" + strFolderPath + "vss").GetLength(0) == 0)
                    {
                        // Only the last row's folder is checked. It is deleted with all contents
                        // only when its vss subfolder exists and is empty.
                        System.IO.Directory.Delete(SymbolLibraryPath + "\\" + strFolderPath, true);
                    }
                }
                // True once the node row is deleted, whatever happened to the files.
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool IsChildLibrary(string libraryName)
        {
            // Delegates to the helper, which decides whether the named library is a child library.
            return mvarHyDrawGenData.IsChildLibrary(libraryName);
        }

        public DataTable GetSubSysListForNodeID(int NodeID)
        {
            string sqlCommandText;
            // Page rows under the node, ordered by DisplayOrder, in a table named "SymbolName".
            // Null if the query fails.
            sqlCommandText = "SELECT * FROM GN_PAGEDATA where NodeID=" + NodeID.ToString() + " order by DisplayOrder";
            return FillUsingAdapterAndReturnDataTable(sqlCommandText, "SymbolName");
        }

        #endregion
    }
}
