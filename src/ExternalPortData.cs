/*
 * Reads and writes the port library: port types, port sizes with their pressure and flow ratings,
 * cavity names, the PortProperty and PortDesignProperty definitions, and display-property formats.
 * The data lives either in an Access file or in a SQL Server catalog, reached over one
 * OleDbConnection. The constructor picks the backend from the utility settings, opens that
 * connection once and keeps it in oConn for every later call until Dispose or CloseConnection.
 * Reads go through FillUsingAdapterAndReturnDataTable or the scalar helpers, which turn failures
 * into null, an empty string, 0 or false; single writes go through
 * TransactedCommandExicuteNonQuery, which gives each statement its own transaction. Pressure and
 * flow values are stored in the database's data unit system and converted through HyDrawGenData on
 * the way in and out, while AddNewMandatoryProperties, UpdateDatabaseForDisplayProperties and
 * RemoveZeroLengthConstraints change the schema itself.
 */
using VestLocalization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using FenvoRa;

namespace FenroVel
{
    /// <summary>
    /// One instance owns one connection: construct it, call the queries and updates, then Dispose
    /// it so the connection is closed. When the open in the constructor fails, the object still
    /// exists, but oConn stays closed and mvarHyDrawGenData stays null.
    /// </summary>
    public class ExternalPortData : IDisposable
    {

        #region variables
        /// <summary>
        /// Opened once in the constructor and shared by every query, command and transaction in the
        /// class; CloseConnection closes it and sets the field to null.
        /// </summary>
        private OleDbConnection oConn;
        /// <summary>
        /// Built in the constructor for either backend; on the SQL path it holds the decrypted user
        /// name and password in plain form.
        /// </summary>
        private string connectionString;
        /// <summary>
        /// Full path of ComponentData.mdb in the chosen data folder. It is set only on the Access
        /// path and stays null when the SQL library is used.
        /// </summary>
        public string datapath;
        #endregion

        #region "IDisposable"
        private bool disposed;

        /// <summary>
        /// The explicit Dispose and the finalizer both end up here; on each call it disposes the
        /// HyDrawGenData helper when one was created and then closes the connection.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                    disposed = true;
            }
            if (mvarHyDrawGenData != null)
                mvarHyDrawGenData.Dispose();
            CloseConnection();
        }

        /// <summary>
        /// Closes and drops oConn when it is present, then asks OLE DB to release its connection
        /// pool once the last pooled connection is closed. Every exception is swallowed, so callers
        /// never see a close failure.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (oConn != null)
                {
                    oConn.Close();
                    ComponentData.Log("After ExternalPortData Con Close");
                    // Clearing the field makes a later CloseConnection or Dispose skip the close
                    // step and go straight to releasing the pool.
                    oConn = null;
                }
                // ReleaseObjectPool is static, so it affects the OLE DB pool for the whole process
                // and not just this instance's connection.
                OleDbConnection.ReleaseObjectPool();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The finalizer runs the same cleanup path with disposing set to false.
        /// </summary>
        ~ExternalPortData()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            // Calling SuppressFinalize after Dispose(true) keeps the finalizer from running the
            // same cleanup a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Probes for the PortDisplayProperties table that UpdateDatabaseForDisplayProperties
        /// creates. The select succeeds even on an empty table, so true only means the table
        /// exists; an OleDbException, such as a missing table, gives false, and other exception
        /// types are not caught here.
        /// </summary>
        public bool isDataAlreadyMigrated
        {
            get
            {
                string cmdText = "select * from PortDisplayProperties";
                try
                {
                    OleDbCommand myCommand = new OleDbCommand(cmdText, oConn);
                    // ExecuteScalar is used only to run the statement; its result is thrown away.
                    myCommand.ExecuteScalar();
                    myCommand = null;
                    return true;
                }
                catch (OleDbException ex)
                {
                    return false;
                }
            }
        }
        #endregion

        #region  Constructor
        /// <summary>
        /// Unit and property-type lookups. It is created only after the connection opens, and every
        /// unit conversion and default-unit method in this class relies on it.
        /// </summary>
        private HyDrawGenData mvarHyDrawGenData;
        /// <summary>
        /// Provides localized message texts and default property names. It also supplies the
        /// localized "Pressure" and "Flow" strings that are passed to HyDrawGenData as unit
        /// category names.
        /// </summary>
        private ResManager oResManager;
        /// <summary>
        /// SQL catalog name. It starts as "ComponentData" and is replaced by the utility's
        /// SQLComponentData, so it only matters on the SQL path.
        /// </summary>
        private string ExtPortData = string.Empty;

        /// <summary>
        /// Writes process-wide settings into MComponent before opening, so the backend chosen here
        /// also applies to every other user of MComponent. DataFolder is used only by the Access
        /// path and HyDrawGenData. HydrawUtility, when given, is read late-bound for the same five
        /// settings that a new CUtility would supply.
        /// </summary>
        public ExternalPortData(string DataFolder = "", object HydrawUtility = null)
        {
            ExtPortData = "ComponentData";
            oResManager = new ResManager();
            try
            {
                if (HydrawUtility == null)
                {
                    // Without a utility object, a new CUtility is stored in MComponent.outility;
                    // the connection string code below also reads its provider names from there.
                    MComponent.outility = new HyDrawLibraryManager_Utility.CUtility();
                    MComponent.UseSQLLibrary = MComponent.outility.UseSQLLibrary;
                    MComponent.SQLServerName = MComponent.outility.SQLServerName;
                    MComponent.SQLUserName = MComponent.outility.SQLUserName;
                    MComponent.SQLPassword = MComponent.outility.SQLPassword;
                    ExtPortData = MComponent.outility.SQLComponentData;
                }
                else
                {
                    // The dynamic casts let any object with these property names serve as the
                    // utility. A missing member throws at run time and ends up in the catch below.
                    MComponent.UseSQLLibrary = Conversions.ToBoolean(((dynamic)HydrawUtility).UseSQLLibrary);
                    MComponent.SQLServerName = Conversions.ToString(((dynamic)HydrawUtility).SQLServerName);
                    MComponent.SQLUserName = Conversions.ToString(((dynamic)HydrawUtility).SQLUserName);
                    MComponent.SQLPassword = Conversions.ToString(((dynamic)HydrawUtility).SQLPassword);
                    ExtPortData = Conversions.ToString(((dynamic)HydrawUtility).SQLComponentData);
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the settings falls back to the Access database with
                // the SQL fields blanked; ExtPortData keeps whatever value it had reached by then.
                MComponent.UseSQLLibrary = false;
                MComponent.SQLServerName = string.Empty;
                MComponent.SQLUserName = string.Empty;
                MComponent.SQLPassword = string.Empty;
            }

            if (!MComponent.UseSQLLibrary)
            {
                // A blank or all-space folder is replaced by MComponent.DataFodlerPath. For
                // example, DataFolder "Lib" gives datapath "Lib\ComponentData.mdb".
                if (string.IsNullOrEmpty(DataFolder.Trim()))
                    DataFolder = MComponent.DataFodlerPath;
                datapath = DataFolder + @"\" + "ComponentData.mdb";
                connectionString = "Provider=" + MComponent.outility.AccessProvider + ";Data Source=" + datapath + "";
            }
            else
            {
                // The stored SQL user name and password pass through DecryptText after
                // SetEncryptor has run, and the decrypted text goes straight into the connection
                // string.
                MComponent.SetEncryptor();
                string Username = MComponent.DecryptText(MComponent.SQLUserName);
                string Password = MComponent.DecryptText(MComponent.SQLPassword);
                // SQL DB connection string
                connectionString = "Provider=" + MComponent.outility.SQLProvider + ";Data Source=" + MComponent.SQLServerName + ";Initial Catalog=" + ExtPortData + ";User id=" + Username + ";Password=" + Password + ";";
            }

            // Built here for either backend and opened only once; every method after this assumes
            // the connection is open.
            oConn = new OleDbConnection(connectionString);
            try
            {
                ComponentData.Log("Before ExternalPortData Con Open");
                oConn.Open();
                // The state is logged as its integer value, so a successful open logs 1, the value
                // of ConnectionState.Open.
                ComponentData.Log("External port data Con Open = " + ((int)oConn.State).ToString());
            }
            catch (InvalidOperationException ex)
            {
                ComponentData.Log("Opex" + ex.Message);
                // ConnErrorMsgShown is process-wide, so only the first instance that fails to open
                // shows a message box; later failures are only logged.
                if (!MComponent.ConnErrorMsgShown)
                {
                    MComponent.ConnErrorMsgShown = true;
                    // An InvalidOperationException on open is reported as a missing Access
                    // database engine, with the 64-bit or 32-bit wording chosen from the process
                    // bitness.
                    if (MComponent.is64BitProcess)
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201064BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    else
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201032BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                }
                // Returning here skips creating HyDrawGenData and checking the PortType column, so
                // methods that need units or property types cannot work on this instance.
                return;
            }
            catch (System.Runtime.InteropServices.SEHException ex)
            {
                ComponentData.Log("SHEex" + ex.Message);
                if (!MComponent.ConnErrorMsgShown)
                {
                    MComponent.ConnErrorMsgShown = true;
                    // For a native fault on open, a 64-bit process gets a driver hint chosen by
                    // Is32BitAccess, while a 32-bit process shows the exception text instead.
                    if (MComponent.is64BitProcess)
                    {
                        string strMsg = (MComponent.Is32BitAccess() ? oResManager.GetString("YouAreUsing32BitMicrosoftAccessDriverIn64BitOperatingSystemPleaseReconfigure64BitMicrosoftAccessDriverAndTryAgain") : oResManager.GetString("PleaseMakeSure32BitMicrosoftOfficeIsNotInstalledAsThisWillCauseConfigurationInconsistenciesWithThe64BitMicrosoftAccessDriverUsedInTheProgram"));
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + Environment.NewLine + strMsg, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                    }
                    else
                        Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + ex.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                }
                return;
            }
            catch (Exception ex)
            {
                ComponentData.Log("ex" + ex.Message);
                if (!MComponent.ConnErrorMsgShown)
                {
                    MComponent.ConnErrorMsgShown = true;
                    // Any other open failure shows the exception message after the common heading,
                    // again only once per process.
                    Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + ex.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                }
                return;
            }
            // Created only after a successful open, and given the same data folder and utility
            // object that this constructor received.
            mvarHyDrawGenData = new HyDrawGenData(DataFolder, HydrawUtility, 0);
            // Widens PortType.PortType to 50 characters when the existing column is shorter; this
            // check runs on every successful construction.
            UpdatePortTypeFieldSize();
        }
        #endregion

        #region "Function"
        /// <summary>
        /// Distinct RatedPressure values across all port sizes, as stored in the database unit with
        /// no conversion applied.
        /// </summary>
        public DataTable GetPortPrRating()
        {
            string strCommand = "Select Distinct RatedPressure From PortSize ";
            return this.FillUsingAdapterAndReturnDataTable(strCommand, "PressureRating");
        }
        public DataTable GetProperties()
        {
            // Ordered by sortkey, which UpdatePortPropertySortKey and AddNewMandatoryProperties
            // set.
            string filter = "Select * From PortProperty order by sortkey";
            return this.FillUsingAdapterAndReturnDataTable(filter, "PortProperty");
        }

        public DataTable GetDesignProperties()
        {
            string filter = "Select * From PortDesignProperty order by sortkey";
            return this.FillUsingAdapterAndReturnDataTable(filter, "PortDesignProperty");
        }

        public DataTable GetPortType()
        {
            // Returns one column of distinct type names; GetPortTypeTable below returns whole
            // rows.
            string strCommand = "Select Distinct PortType from PortType order by PortType ";
            return this.FillUsingAdapterAndReturnDataTable(strCommand, "PortType");
        }
        public DataTable GetPortTypeTable()
        {
            string strCommand = "Select * from PortType order by PortType ";
            return this.FillUsingAdapterAndReturnDataTable(strCommand, "PortTypetable");
        }

        /// <summary>
        /// The filters run in memory on the table for the type, in the asked unit system, first on pressure and then on flow.
        /// When nothing matches, the table is cleared but not replaced, so callers get an empty
        /// table with the same columns rather than null. Any exception returns null.
        /// </summary>
        public DataTable GetPortSizeData(bool pressureLine, string PortType, string maxPressure, string maxFlow, EnumUnitType UnitType)
        {
            // Null limits become empty strings, so the IsNullOrEmpty checks below skip that filter
            // instead of building an expression around null.
            if ((maxPressure == null))
                maxPressure = string.Empty;
            if ((maxFlow == null))
                maxFlow = string.Empty;
            // Loads every size of the type, joined to its cavity name, before any filtering
            // happens; both filters then work on this in-memory table.
            DataTable oTempTable = this.GetPortSizeData(PortType);
            try
            {
                // Ratings are converted into the requested unit system first, so maxPressure and
                // maxFlow are compared in the caller's units and not the database's.
                ChangeTableValuesToCurntUnit(ref oTempTable, UnitType);
                //maxpressure check
                if (!string.IsNullOrEmpty(maxPressure))
                {
                    // DataTable.Select evaluates the built expression; for example, maxPressure
                    // "210" gives the filter RatedPressure >='210'.
                    DataRow[] oRows = (oTempTable.Select("RatedPressure >='" + maxPressure + "'"));
                    if (oRows.GetUpperBound(0) >= 0)
                    {
                        // Clone copies only the schema. Each matching row is then copied value by
                        // value, because a DataRow that belongs to one table cannot be added to
                        // another.
                        DataTable oDatatable = oTempTable.Clone();
                        DataRow oRow = null;
                        int j;
                        for (j = 0; j <= oRows.GetUpperBound(0); j++)
                        {
                            oRow = oDatatable.NewRow();
                            for (int k = 0; k <= oTempTable.Columns.Count - 1; k++)
                            {
                                oRow[k] = oRows[j][k];
                            }
                            oDatatable.Rows.Add(oRow);
                        }
                        // Copy gives a fresh table, so the flow filter below only sees the rows
                        // that passed the pressure filter.
                        oTempTable = oDatatable.Copy();
                    }
                    else
                    {
                        oTempTable.Clear();
                    }
                }
                // The column depends on pressureLine: true filters on PressureLineMaxFlow and
                // false on ReturnLineMaxFlow. For example, false with maxFlow "40" gives
                // ReturnLineMaxFlow >='40'.
                var flowSelect = pressureLine ? "PressureLineMaxFlow >='" + maxFlow + "'" : "ReturnLineMaxFlow >='" + maxFlow + "'";

                if (!string.IsNullOrEmpty(maxFlow))
                {
                    // Uses the same copy pattern as the pressure step, so when both limits are set
                    // a row must pass both to remain.
                    DataRow[] oRows = (oTempTable.Select(flowSelect));
                    if (oRows.GetUpperBound(0) >= 0)
                    {
                        DataTable oDatatable = oTempTable.Clone();
                        DataRow oRow = null;
                        int j;
                        for (j = 0; j <= oRows.GetUpperBound(0); j++)
                        {
                            oRow = oDatatable.NewRow();
                            for (int k = 0; k <= oTempTable.Columns.Count - 1; k++)
                            {
                                oRow[k] = oRows[j][k];
                            }
                            oDatatable.Rows.Add(oRow);

                        }
                        oTempTable = oDatatable.Copy();
                    }
                    else
                    {
                        oTempTable.Clear();
                    }
                }

                return oTempTable;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the same table as the one-argument overload, including null for an empty type or
        /// a failed query.
        /// </summary>
        public DataTable GetPortSizeForPortType(string PortType, EnumUnitType UnitType)
        {
            DataTable oTempTable = this.GetPortSizeForPortType(PortType);

            try
            {
                return oTempTable;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Selects only ids and size names. CavityName is joined in the WHERE clause, so a size
        /// whose CavityFootprintName has no matching CavityName row is left out. The type name is
        /// escaped and matched through an IN subquery, so every type row with that name counts.
        /// </summary>
        public DataTable GetPortSizeForPortType(string PortType)
        {
            if (!string.IsNullOrEmpty(PortType))
            {
                string filter = "Select  PortSizeId, PortSize";
                filter += " From PortSize, PortType, CavityName";
                filter += " Where PortSize.PortTypeID = PortType.PortTypeId  and PortSize.CavityFootprintName = CavityName.CavityNameID And PortType.PortTypeID IN(Select PortTypeID From PortType Where PortType = '" + EscapeQuotes(PortType) + "')";
                return this.FillUsingAdapterAndReturnDataTable(filter, "PortSizeData");
            }
            // An empty or null type gives null here, not an empty table.
            return null;
        }

        /// <summary>
        /// With a type, PortType is the fourth column. Without one, sizes of every type are
        /// returned and PortType.PortType comes near the end, so callers should find columns by
        /// name. The cavity join drops sizes that have no matching cavity row.
        /// </summary>
        public DataTable GetPortSizeData(string PortType, string portsize = "")
        {
            string filter;
            if (!string.IsNullOrEmpty(PortType))
            {
                filter = "Select  PortSizeId,PortSize,Description,PortType,RatedPressure, PressureLineMaxFlow,ReturnLineMaxFlow,NominalID,Mounting,WithOring,withThroughBoltHoles, CavityName.CavityName";
                filter += " From PortSize, PortType, CavityName";
                filter += " Where PortSize.PortTypeID = PortType.PortTypeId   and PortSize.CavityFootprintName = CavityName.CavityNameID And PortType.PortTypeID IN(Select PortTypeID From PortType Where PortType = '" + EscapeQuotes(PortType) + "')";
            }
            else
            {
                filter = "Select  PortSizeId,PortSize,Description,RatedPressure,PressureLineMaxFlow,ReturnLineMaxFlow,NominalID,Mounting,WithOring,withThroughBoltHoles, PortType.PortType, CavityName.CavityName";
                filter += " From PortSize, PortType, CavityName";
                filter += " Where   PortSize.PortTypeID = PortType.PortTypeId  and  PortSize.CavityFootprintName = CavityName.CavityNameID";
            }
            // portsize works as a prefix: "1/2" also returns sizes such as "1/2-20", because the
            // LIKE pattern ends in %. portsize must not be null, since Trim is called on it.
            if (!string.IsNullOrEmpty(portsize.Trim()))
                filter = filter + " and PortSize Like '" + EscapeQuotes(portsize) + "%'";
            return this.FillUsingAdapterAndReturnDataTable(filter, "PortSizeData");
        }

        /// <summary>
        /// Runs the same query as GetPortSizeData(string, string), except that a non-blank portsize
        /// must match exactly instead of as a prefix.
        /// </summary>
        public DataTable GetPortDataFromPortSizeNType(string PortType, string portsize)
        {
            string filter;
            if (!string.IsNullOrEmpty(PortType))
            {
                filter = "Select  PortSizeId,PortSize,Description,PortType,RatedPressure, PressureLineMaxFlow,ReturnLineMaxFlow,NominalID,Mounting,WithOring,withThroughBoltHoles, CavityName.CavityName";
                filter += " From PortSize, PortType, CavityName";
                filter += " Where PortSize.PortTypeID = PortType.PortTypeId   and PortSize.CavityFootprintName = CavityName.CavityNameID And PortType.PortTypeID IN(Select PortTypeID From PortType Where PortType = '" + EscapeQuotes(PortType) + "')";
            }
            else
            {
                filter = "Select  PortSizeId,PortSize,Description,RatedPressure,PressureLineMaxFlow,ReturnLineMaxFlow,NominalID,Mounting,WithOring,withThroughBoltHoles, PortType.PortType, CavityName.CavityName";
                filter += " From PortSize, PortType, CavityName";
                filter += " Where   PortSize.PortTypeID = PortType.PortTypeId  and  PortSize.CavityFootprintName = CavityName.CavityNameID";
            }
            if (!string.IsNullOrEmpty(portsize.Trim()))
            {
                filter = filter + " and PortSize = '" + EscapeQuotes(portsize) + "'";
            }
            return this.FillUsingAdapterAndReturnDataTable(filter, "PortSizeData");
        }



        /// <summary>
        /// Uses a fixed column set for all types, without NominalID, Mounting or the two flag
        /// columns. The cavity name is returned under the CavityFootprintName alias in place of the
        /// stored id.
        /// </summary>
        public DataTable GetPortSizeData()
        {
            string fltr = "Select PortSizeId,PortSize,Description,PortType,RatedPressure, PressureLineMaxFlow,ReturnLineMaxFlow, CavityName.CavityName as CavityFootprintName";
            fltr += " From PortSize, PortType, CavityName";
            fltr += " Where PortSize.PortTypeID = PortType.PortTypeId and PortSize.CavityFootprintName = CavityName.CavityNameID";
            return this.FillUsingAdapterAndReturnDataTable(fltr, "PortSizeData");
        }

        /// <summary>
        /// The central read path: fills a new table named TableName from the query on the shared
        /// connection. An OleDbException gives null instead of a table, which most callers pass on
        /// unchanged; other exception types propagate.
        /// </summary>
        private DataTable FillUsingAdapterAndReturnDataTable(string sqlselectCommand, string TableName)
        {
            DataTable returnData = new DataTable(TableName);
            try
            {
                // Fill leaves an already open connection open; the using block disposes only the
                // adapter.
                using (OleDbDataAdapter OADA = new OleDbDataAdapter(sqlselectCommand, oConn))
                {
                    OADA.Fill(returnData);
                }
                return returnData;
            }
            catch (OleDbException ex)
            {
                return null;
            }
        }

        private OleDbDataReader GetDataReaderReader(string sqlCommandText)
        {
            OleDbCommand myCommand;
            {
                try
                {
                    myCommand = new OleDbCommand(sqlCommandText, oConn);
                    OleDbDataReader oreader = myCommand.ExecuteReader();
                    return oreader;
                }
                catch (Exception ex)
                {
                    return null;
                }
                finally
                {
                    myCommand = null;
                }
            }
        }

        /// <summary>
        /// Returns 0 for an unknown name or a null category, which GetPropertyUnits treats as a
        /// property without a unit.
        /// </summary>
        public int GetPropertyUnitCategoryID(string InternalName)
        {
            var cmdText = "Select UnitCategory From PortProperty where InternalName ='" + EscapeQuotes(InternalName) + "'";
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }

        public int GetDesignPropertyUnitCategoryID(string InternalName)
        {
            var cmdText = "Select UnitCategory From PortDesignProperty where InternalName ='" + EscapeQuotes(InternalName) + "'";
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }

        /// <summary>
        /// Resolves the property's unit category, then asks HyDrawGenData for that category's
        /// default unit in the given system. Category 0 gives an empty string without any lookup.
        /// </summary>
        public string GetPropertyUnits(string InternalName, EnumUnitType UnitType)
        {
            var iCatID = this.GetPropertyUnitCategoryID(InternalName);
            if (iCatID != 0)
            {
                string tempGetPropertyUnits = mvarHyDrawGenData.GetDefaultUnit(iCatID, UnitType);
                return tempGetPropertyUnits;
            }
            return string.Empty;
        }
        /// <summary>
        /// Looks up the PropertyDataType id, asks HyDrawGenData for that type's name and compares
        /// it with "Currency", ignoring case.
        /// </summary>
        public bool IsPropertyCurencyType(string InternalName)
        {
            var expected = "Currency";
            int dataTypeId = GetPropertyDataTypeID(InternalName);
            if ((mvarHyDrawGenData.GetPropertyTypeByID(dataTypeId).ToLower() ?? "") == (expected.ToLower() ?? ""))
                return true;
            return false;
        }


        public string GetDesignPropertyUnits(string InternalName, EnumUnitType UnitType)
        {
            var iCatID = this.GetDesignPropertyUnitCategoryID(InternalName);
            if (iCatID != 0)
            {
                string tempGetDesignPropertyUnits = mvarHyDrawGenData.GetDefaultUnit(iCatID, UnitType);
                return tempGetDesignPropertyUnits;
            }
            return string.Empty;

        }

        public string GetDesignPropertyDisplayName(int PropertyID)
        {
            // The numeric id goes straight into the statement; the string overload below escapes
            // its text instead.
            var cmdText = "Select DisplayName from PortDesignProperty Where PropertyID = " + PropertyID;
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetDesignPropertyDisplayName(string OInternalName)
        {
            var cmdText = "Select DisplayName from PortDesignProperty Where InternalName = '" + EscapeQuotes(OInternalName) + "'";
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetPropertyDisplayName(int PropertyID)
        {
            var cmdText = "Select DisplayName from PortProperty Where PropertyID = " + PropertyID;
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetPropertyDisplayName(string internalName)
        {
            // Quoting here is left to MComponent.AddQuotes, unlike the overloads above, which call
            // EscapeQuotes.
            var cmdText = "Select DisplayName from PortProperty Where InternalName = " + MComponent.AddQuotes(internalName);
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetPortPropertyDisplayName(string internalName)
        {
            var cmdText = "Select DisplayName from PortProperty Where InternalName = " + MComponent.AddQuotes(internalName);
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        /// <summary>
        /// PortSize alone may match sizes under several types. The first row returned wins, and the
        /// text "0" means no match.
        /// </summary>
        public string GetPortID(string PortSize)
        {
            var cmdText = "Select PortSizeID from PortSize Where PortSize = " + MComponent.AddQuotes(PortSize);
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText).ToString();
        }

        /// <summary>
        /// Narrows the lookup by type id; the result is still "0" when no row matches.
        /// </summary>
        public string GetPortIDBySizeNTypeId(string PortSize, int portTipeID)
        {
            var cmdText = "Select PortSizeID from PortSize Where PortSize = " + MComponent.AddQuotes(PortSize);
            cmdText = cmdText + " And portTypeID = " + portTipeID;
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText).ToString();
        }

        public string GetPortIDFromSizeNType(string portSize, string portTipe)
        {
            var cmdText = "Select PortSizeID from PortSize Where PortSize = " + MComponent.AddQuotes(portSize);
            // Matches the type by name through a scalar subquery on PortType.
            cmdText = cmdText + " And PortTypeID = (Select PortTypeID From PortType Where PortType = " + MComponent.AddQuotes(portTipe) + ")";
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText).ToString();
        }

        public string GetPropertyID(string DisplayName)
        {
            // Returned as text; "0" means no property has that display name.
            var cmdText = "Select PropertyID from PortProperty Where DisplayName = " + MComponent.AddQuotes(DisplayName);
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText).ToString();
        }

        public string GetDesignPropertyID(string DisplayName)
        {
            var cmdText = "Select PropertyID from PortDesignProperty Where DisplayName = " + MComponent.AddQuotes(DisplayName);
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText).ToString();
        }
        /// <summary>
        /// Creates the cavity on demand: Insertcavity adds it under Category when it is missing and
        /// does nothing when it exists, then the id is read back by name. A blank or all-space name
        /// gives 0 with no insert; cavity must not be null, since Trim is called on it.
        /// </summary>
        public int GetCavityID(string cavity, string Category)
        {
            if (!string.IsNullOrEmpty(cavity.Trim()))
            {
                this.Insertcavity(cavity, Category);
                var cmdText = "Select CavityNameID From CavityName Where CavityName = " + MComponent.AddQuotes(cavity);
                return GetIntegerValueUsingCommandExecuteScalar(cmdText);
            }
            return 0;
        }
        private int GetNumberofDesignProperties()
        {
            var cmdText = "Select Count(*) From PortDesignProperty ";
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }
        private int GetNumberOfProperties()
        {
            // Used by AddNewMandatoryProperties as the first sort key for properties it appends.
            var cmdText = "Select Count(*) From PortProperty ";
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }
        /// <summary>
        /// Highest PropertyID, narrowed to short. An empty table gives 0, so the first generated
        /// internal name ends in 1.
        /// </summary>
        private short GetPortMaxPropertyID()
        {
            var cmdText = "Select Max(PropertyID) from PortProperty";
            return (short)this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }
        private short GetPortMaxDesignPropertyID()
        {
            var cmdText = "Select Max(PropertyID) from PortDesignProperty";
            return (short)this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }
        /// <summary>
        /// 0 means the type is missing; UpdatePortData and InsertPortData use that to decide
        /// whether to create it.
        /// </summary>
        public int GetPortTypeID(string portType)
        {
            var cmdText = "Select PortTypeID From PortType Where PortType = " + MComponent.AddQuotes(portType);
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }
        public string GetPortTypeIDFromSize(string PortSize)
        {
            var cmdText = "Select PortTypeID from PortSize Where PortSize = " + MComponent.AddQuotes(PortSize);
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText).ToString();
        }
        public string GetPortTypeFromSize(string PortSize)
        {
            // Finds the type name of a size through its PortTypeID. The result is an empty string
            // when the size is unknown or the query fails.
            var cmdText = "Select PortType from PortType Where PortTypeID = (Select PortTypeID from PortSize Where PortSize = " + MComponent.AddQuotes(PortSize) + ")";
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetPortType(string PortTypeID)
        {
            int iPortTypeId;
            // A non-numeric PortTypeID parses to 0 before it is put into the query, so the
            // caller's text never becomes part of the statement.
            int.TryParse(PortTypeID, out iPortTypeId);
            var cmdText = "Select PortType From PortType Where PortTypeID = " + iPortTypeId;
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public bool IsPortPropManadatory(string propertyDisplayName)
        {
            var cmdText = "Select MandatoryItem from PortProperty where displayName='" + EscapeQuotes(propertyDisplayName) + "'";
            // Returns false when the property is missing, its flag is null or the query fails,
            // because the boolean helper maps all of these to false.
            return this.GetBooleanValueUsingCommandExecuteScalar(cmdText);
        }

        public bool isPortPropertyExists(string displayName)
        {
            // Any count above zero means the display name is already taken; InsertPortProperty
            // relies on this to reject duplicates.
            var cmdText = "Select Count(*) From PortProperty Where DisplayName = '" + EscapeQuotes(displayName) + "'";
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
                return false;
            else
                return true;
        }

        public bool isPortPropertyExistsByInternalName(string InternalName)
        {
            // Matches on InternalName; AddNewMandatoryProperties uses it to find out which fixed
            // properties are still missing.
            var cmdText = "Select Count(*) From PortProperty Where InternalName = '" + EscapeQuotes(InternalName) + "'";
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// The three isPortExists overloads differ only in how the type narrows the count: not at
        /// all, by id, or by name through a subquery. Any count above zero gives true.
        /// </summary>
        public bool isPortExists(string PortSize)
        {
            var cmdText = "Select Count(*) From PortSize Where PortSize = '" + EscapeQuotes(PortSize) + "'";
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
            {   // as first PortSize 
                return false;
            }
            else  // as update Porsize
            {
                return true;
            }
        }

        /// <summary>
        /// The id overload is the one InsertPortData calls to skip a size that already exists under
        /// that type.
        /// </summary>
        public bool isPortExists(string PortSize, int portTipeId)
        {
            var cmdText = "Select Count(*) From PortSize Where PortSize = '" + EscapeQuotes(PortSize) + "'";
            cmdText = cmdText + " And PortTypeId = " + portTipeId;
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
            {   // as first PortSize 
                return false;
            }
            else  // as update Porsize
            {
                return true;
            }
        }

        public bool isPortExists(string PortSize, string portTipe)
        {
            var cmdText = "Select Count(*) From PortSize Where PortSize = " + MComponent.AddQuotes(PortSize);
            cmdText = cmdText + " And PortTypeID = (Select PortTypeID From PortType Where PortType = " + MComponent.AddQuotes(portTipe) + ")";
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
            {   // as first PortSize 
                return false;
            }
            else  // as update Porsize
            {
                return true;
            }
        }

        public bool isPortDesignPropertyExists(string displayName)
        {
            // Used by InsertPortDesignProperty to reject a display name that is already present.
            var cmdText = "Select Count(*) From PortDesignProperty Where DisplayName = '" + EscapeQuotes(displayName) + "'";
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
                return false;
            else
                return true;

        }

        public string GetCavityByID(int cavityID)
        {
            var cmdText = "Select CavityName from CavityName Where CavityNameID = " + cavityID;
            // Returns an empty string for an unknown id, through the string helper.
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetPropertyInternalName(string DisplayName)
        {
            // Display names are matched exactly after escaping; the result is empty when nothing
            // matches.
            var cmdText = "Select InternalName From PortProperty Where DisplayName = '" + EscapeQuotes(DisplayName) + "'";
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetPropertyInternalName(int PropertyID)
        {
            var cmdText = "Select InternalName From PortProperty where PropertyID =" + PropertyID;
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetDesignPropertyInternalName(string DisplayName)
        {
            var cmdText = "Select InternalName From PortDesignProperty Where DisplayName = '" + EscapeQuotes(DisplayName) + "'";
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        public string GetDesignPropertyInternalName(int PropID)
        {
            var cmdText = "Select InternalName From PortDesignProperty where PropertyID =" + PropID;
            return this.GetStringValueUsingCommandExecuteScalar(cmdText);
        }

        internal bool IsPortTypeExists(string portType)
        {
            // Existence check used by InsertPortType before it inserts.
            var cmdText = "Select Count(*) from PortType Where PortType = " + MComponent.AddQuotes(portType);
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
                return false;
            else
                return true;
        }
        public bool IsCavityExists(string cavityName)
        {
            // Existence check that keeps Insertcavity from adding a second row with the same name.
            var cmdText = "Select Count(*) from CavityName Where CavityName = " + MComponent.AddQuotes(cavityName);
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
                return false;
            else
                return true;
        }
        private bool IsPortSizeExists(string portSize)
        {
            var cmdText = "Select Count(*) from PortSize Where PortSize = " + MComponent.AddQuotes(portSize);
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
                return false;
            else
                return true;
        }

        internal bool IsPortTypeIsUsed(string portType)
        {
            // A type that does not exist resolves to id 0, so the count is then taken over sizes
            // stored with PortTypeID 0.
            var iPortTypeId = GetPortTypeID(portType);
            var cmdText = "Select Count(*) from PortSize Where PortTypeID = " + iPortTypeId;
            int intValue = GetIntegerValueUsingCommandExecuteScalar(cmdText);
            if (intValue == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Integer form of a scalar. Null (no row or a failed query) converts to 0, and a DBNull or
        /// non-numeric value throws inside and is also turned into 0, so 0 stands for missing,
        /// empty and failed alike.
        /// </summary>
        private int GetIntegerValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object oValue = this.GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return Convert.ToInt32(oValue);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// No row or a failed query gives an empty string. A database null also becomes empty,
        /// because DBNull.ToString returns an empty string.
        /// </summary>
        private string GetStringValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object oValue = this.GetValueUsingCommandExecuteScalar(sqlCommandText);
            if (oValue == null)
                return string.Empty;
            return oValue.ToString();
        }

        /// <summary>
        /// Convert.ToBoolean maps null to false, and a DBNull or unconvertible value throws and is
        /// caught, so every doubtful case reads as false.
        /// </summary>
        private bool GetBooleanValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object value = this.GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return Convert.ToBoolean(value);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Every scalar read passes through here. ExecuteScalar gives the first column of the first
        /// row, or null when there are no rows, and any exception is turned into null.
        /// </summary>
        private object GetValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            OleDbCommand myCommand;
            {
                try
                {
                    myCommand = new OleDbCommand(sqlCommandText, oConn);
                    return myCommand.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    return null;
                }
                finally
                {
                    myCommand = null;
                }
            }
        }

        /// <summary>
        /// Doubles single quotes for SQL string literals, so O'Ring becomes O''Ring. Null stays
        /// null, and concatenating null into the command text adds nothing.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Checks the name first and inserts only when it is missing. False covers both an existing
        /// type and a failed insert, so callers that need the id read it back with GetPortTypeID.
        /// </summary>
        public bool InsertPortType(string portType)
        {
            var cmdText = "Insert Into PortType(PortType) values(" + MComponent.AddQuotes(portType) + ")";
            if (!this.IsPortTypeExists(portType))
            {
                if (this.TransactedCommandExicuteNonQuery(cmdText))
                    return true;
                return false;
            }
            return false;
        }
        public bool Insertcavity(string cavityName, string Category)
        {
            // The category is stored in DefinedBy; only the first insert of a name sets it.
            var cmdText = "Insert Into CavityName(CavityName,DefinedBy) Values(" + MComponent.AddQuotes(cavityName) + "," + MComponent.AddQuotes(Category) + ")";
            if (!this.IsCavityExists(cavityName))
            {
                if (this.TransactedCommandExicuteNonQuery(cmdText))
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Finds the row by size and type, falling back to the first row that matches the size
        /// alone. Optional fields get defaults: Mounting "Threaded", NominalID "0.0" and both flags
        /// false. CavityFootprintName takes precedence over CavityName, and when no row is found it
        /// returns false without writing.
        /// </summary>
        public bool UpdatePortData(ModelData PortProperties, EnumUnitType unitType)
        {
            string PortSize = PortProperties.Item("PortSize").Value;
            string description = PortProperties.Item("Description").Value;
            string pressureRating;
            string pressureLineFlow;
            string returnLineFlow;
            string Mounting;
            var withOring = false;
            var withThroughBoltHoles = false;
            string NominalID = "0.0";
            var portTipe = PortProperties.Item("PortType").Value;
            // Conversions.ToInteger turns the "0" returned for a missing pair into 0, which
            // triggers the size-only lookup below.
            int PortIndex = Conversions.ToInteger(this.GetPortIDFromSizeNType(PortSize, portTipe));
            if (PortIndex == 0)
                PortIndex = Conversions.ToInteger(this.GetPortID(PortSize));
            pressureRating = PortProperties.Item("RatedPressure").Value;
            pressureLineFlow = PortProperties.Item("PressureLineMaxFlow").Value;
            returnLineFlow = PortProperties.Item("ReturnLineMaxFlow").Value;
            Mounting = "Threaded";
            if (PortProperties.PropertyExists("Mounting"))
                Mounting = PortProperties.Item("Mounting").Value;
            if (PortProperties.PropertyExists("WithOring"))
                withOring = PortProperties.Item("WithOring").ValueToBoolean();
            if (PortProperties.PropertyExists("withThroughBoltHoles"))
                withThroughBoltHoles = PortProperties.Item("withThroughBoltHoles").ValueToBoolean();

            if (PortProperties.PropertyExists("NominalID"))
                NominalID = PortProperties.Item("NominalID").Value;
            string CavityName = string.Empty;
            if (PortProperties.PropertyExists("CavityFootprintName"))
                CavityName = PortProperties.Item("CavityFootprintName").Value;
            else if (PortProperties.PropertyExists("CavityName"))
                CavityName = PortProperties.Item("CavityName").Value;

            if (PortIndex > 0)
                return this.UpdatePortData(PortIndex, PortSize, description, portTipe, pressureRating, pressureLineFlow, returnLineFlow, Mounting, NominalID, withOring, withThroughBoltHoles, unitType, CavityName);

            return false;
        }

        /// <summary>
        /// Resolves or creates the port type, resolves or creates the cavity and converts the
        /// ratings into the database unit. It then builds one UPDATE whose number formatting
        /// depends on the culture's decimal separator and the backend.
        /// </summary>
        public bool UpdatePortData(int PortIndex, string portSize, string description, string portType, string pressureRating, string pressureLineFlow, string returnLineFlow, string Mounting, string NominalID, bool withOring, bool withThroughBoltHoles, EnumUnitType units, string cavityname = "", string Category = "")
        {
            var iPortTypeId = GetPortTypeID(portType);
            if (iPortTypeId == 0)
            {
                this.InsertPortType(portType);
                iPortTypeId = this.GetPortTypeID(portType);
            }
            int cavityId;
            if (!string.IsNullOrEmpty(cavityname))
            {
                // Category defaults to the port type name, so a new cavity created here is
                // recorded as defined by that type.
                if (string.IsNullOrEmpty(Category))
                    Category = portType;
                cavityId = this.GetCavityID(cavityname, Category);
            
            }
            else
                cavityId = 0;
            // Conversion runs before formatting, so the culture branches below work on the
            // converted text.
            ConvertPortSizeToDataBaseUnit(ref pressureRating, ref pressureLineFlow, ref returnLineFlow, units);
            string cmdText = string.Empty;
            // With a comma decimal separator on SQL Server, the numbers are turned into
            // dot-decimal text and quoted; for example, "1.234,5" is written as '1234.5'.
            if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," & MComponent.UseSQLLibrary)
            {
                this.ReplaceCommaWithDot(ref pressureRating, ref pressureLineFlow, ref NominalID, ref returnLineFlow);
                cmdText = "Update PortSize Set PortSize =" + MComponent.AddQuotes(portSize) + ",Description =" + MComponent.AddQuotes(description) + ",Mounting =" + MComponent.AddQuotes(Mounting) + ",NominalID =" + MComponent.AddQuotes(NominalID) + ",WithOring =" + MComponent.GetBooleanValue(withOring).ToString() + ",withThroughBoltHoles =" + MComponent.GetBooleanValue(withThroughBoltHoles).ToString() + ", ";
                cmdText = cmdText + " PortTypeID = " + iPortTypeId + ",RatedPressure = " + MComponent.AddQuotes(pressureRating) + ",PressureLineMaxFlow = " + MComponent.AddQuotes(pressureLineFlow) + ",ReturnLineMaxFlow = " + MComponent.AddQuotes(returnLineFlow) + "";
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                // With a comma decimal separator on Access, the numbers are quoted exactly as
                // typed, with no separator change.
                cmdText = "Update PortSize Set PortSize =" + MComponent.AddQuotes(portSize) + ",Description =" + MComponent.AddQuotes(description) + ",Mounting =" + MComponent.AddQuotes(Mounting) + ",NominalID =" + MComponent.AddQuotes(NominalID) + ",WithOring =" + MComponent.GetBooleanValue(withOring).ToString() + ",withThroughBoltHoles =" + MComponent.GetBooleanValue(withThroughBoltHoles).ToString() + ", ";
                cmdText = cmdText + " PortTypeID = " + iPortTypeId + ",RatedPressure = " + MComponent.AddQuotes(pressureRating) + ",PressureLineMaxFlow = " + MComponent.AddQuotes(pressureLineFlow) + ",ReturnLineMaxFlow = " + MComponent.AddQuotes(returnLineFlow) + "";
            }
            else
            {
                // In any other culture, each number must parse as a finite invariant value, or the
                // method returns false with nothing written. The parsed text then goes into the
                // statement unquoted.
                if (!TryFormatNumber(pressureRating, out pressureRating) || !TryFormatNumber(pressureLineFlow, out pressureLineFlow) || !TryFormatNumber(returnLineFlow, out returnLineFlow) || !TryFormatNumber(NominalID, out NominalID))
                    return false;
                cmdText = "Update PortSize Set PortSize =" + MComponent.AddQuotes(portSize) + ",Description =" + MComponent.AddQuotes(description) + ",Mounting =" + MComponent.AddQuotes(Mounting) + ",NominalID =" + NominalID + ",WithOring =" + MComponent.GetBooleanValue(withOring).ToString() + ",withThroughBoltHoles =" + MComponent.GetBooleanValue(withThroughBoltHoles).ToString() + ", ";
                cmdText += " PortTypeID = " + iPortTypeId + ",RatedPressure = " + pressureRating + ",PressureLineMaxFlow = " + pressureLineFlow + ",ReturnLineMaxFlow = " + returnLineFlow + "";
            }
            // The cavity column is set only when a cavity name was given, so an empty name leaves
            // the stored cavity as it was.
            if (!string.IsNullOrEmpty(cavityname))
                cmdText += ",CavityFootprintName = " + cavityId;
            cmdText += " where PortSizeId =" + PortIndex;

            // Runs in its own transaction; true means the statement executed, and the affected row
            // count is not checked.
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Float, which allows white space, a
        /// sign, a dot decimal and an exponent but no thousands separator, then writes the number
        /// back in round-trip "R" form. For example, " 1e3" gives "1000", while "1,5" and "NaN"
        /// give false with a null literal.
        /// </summary>
        private static bool TryFormatNumber(string value, out string literal)
        {
            double number;
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) && !(double.IsNaN(number) || double.IsInfinity(number)))
            {
                literal = number.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            literal = null;
            return false;
        }

        /// <summary>
        /// Dots are removed before commas become dots, so dots act as thousands separators:
        /// "1.234,5" becomes "1234,5" and then "1234.5". In the other order, the new decimal dot
        /// would be removed as well, giving "12345".
        /// </summary>
        private void ReplaceCommaWithDot(ref string pressureRating, ref string pressureLineFlow, ref string NominalId, ref string returnLineFlow)
        {
            pressureRating = pressureRating.Replace(".", "");
            pressureRating = pressureRating.Replace(",", ".");
            pressureLineFlow = pressureLineFlow.Replace(".", "");
            pressureLineFlow = pressureLineFlow.Replace(",", ".");
            NominalId = NominalId.Replace(".", "");
            NominalId = NominalId.Replace(",", ".");
            returnLineFlow = returnLineFlow.Replace(".", "");
            returnLineFlow = returnLineFlow.Replace(",", ".");
        }

        public bool SavePortDataToLibrary(ModelData portData, EnumUnitType units)
        {
            // Without a PortType item the method shows a localized message and returns false
            // before reading anything else.
            if (!portData.PropertyExists("PortType"))
            {
                Interaction.MsgBox(oResManager.GetString("PortTypeDoesnotExistsInTheLibrary"), MsgBoxStyle.ApplicationModal, oResManager.GetString("SaveToLibrary"));
                return false;
            }
            string portType = portData.Item("PortType").Value;
            string portSize = portData.Item("PortSize").Value;
            string description = portData.Item("Description").Value;
            string pressureRating = portData.Item("RatedPressure").Value;
            string pressureLineFlow = portData.Item("PressureLineMaxFlow").Value;
            string returnLineFlow = portData.Item("ReturnLineMaxFlow").Value;
            // Unlike UpdatePortData, the cavity here comes only from the CavityName item.
            string CavityName = portData.Item("CavityName").Value;
            string Mounting;
            var withOring = false;
            var withThruBoltHoles = false;
            string NominalID = "0.0";
            Mounting = "Threaded";
            if (portData.PropertyExists("Mounting"))
                Mounting = portData.Item("Mounting").Value;
            if (portData.PropertyExists("WithOring"))
                withOring = portData.Item("WithOring").ValueToBoolean();
            if (portData.PropertyExists("withThroughBoltHoles"))
                withThruBoltHoles = portData.Item("withThroughBoltHoles").ValueToBoolean();
            if (portData.PropertyExists("NominalID"))
                NominalID = portData.Item("NominalID").Value;
            // The optional items get the same defaults as in UpdatePortData; InsertPortData does
            // the actual write.
            return this.InsertPortData(portSize, description, portType, pressureRating, pressureLineFlow, returnLineFlow, Mounting, NominalID, withOring, withThruBoltHoles, units, CavityName);
        }

        /// <summary>
        /// Never overwrites an existing size. A new type is inserted and its id read back; for an
        /// existing type, a size already stored under it is left untouched and reported as success.
        /// </summary>
        public bool InsertPortData(string portSize, string description, string portType, string pressureRating, string pressureLineFlow, string returnLineFlow, string Mounting, string NominalID, bool WithOring, bool withThroughBoltHoles, EnumUnitType units, string cavityname = "")
        {
            var iPortTypeId = GetPortTypeID(portType);
            if (iPortTypeId == 0)
            {
                this.InsertPortType(portType);
                iPortTypeId = this.GetPortTypeID(portType);
            }
            else if (this.isPortExists(portSize, iPortTypeId))
            {
                //Already exists, nothing to do
                return true;
            }

            // The port type name is passed as the cavity category. An empty cavity name gives id
            // 0, and the cavity column is then left out of both the column list and the value
            // list, so their counts stay equal.
            var cavityId = this.GetCavityID(cavityname, portType);
            string cmdText = string.Empty;
            cmdText = " Insert into PortSize ( PortSize, Description, PortTypeID, RatedPressure, PressureLineMaxFlow, ReturnLineMaxFlow, Mounting, NominalID, WithOring, withThroughBoltHoles";
            if (!string.IsNullOrEmpty(cavityname))
                cmdText = cmdText + ",CavityFootprintName)";
            else
                cmdText = cmdText + ")";
            // Blank numbers become "0", so the unit conversion and the invariant parse below both
            // receive a number.
            if (string.IsNullOrEmpty(pressureRating))
                pressureRating = 0.ToString();
            if (string.IsNullOrEmpty(pressureLineFlow))
                pressureLineFlow = 0.ToString();
            if (string.IsNullOrEmpty(returnLineFlow))
                returnLineFlow = 0.ToString();
            if (string.IsNullOrEmpty(NominalID))
                NominalID = 0.ToString();
            ConvertPortSizeToDataBaseUnit(ref pressureRating, ref pressureLineFlow, ref returnLineFlow, units);
            // Uses the same three formatting branches as UpdatePortData, chosen by decimal
            // separator and backend.
            if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," & MComponent.UseSQLLibrary)
            {
                ReplaceCommaWithDot(ref pressureRating, ref pressureLineFlow, ref NominalID, ref returnLineFlow);
                cmdText = cmdText + " Values(" + MComponent.AddQuotes(portSize) + "," + MComponent.AddQuotes(description) + "," + iPortTypeId + "," + MComponent.AddQuotes(pressureRating) + "," + MComponent.AddQuotes(pressureLineFlow) + "," + MComponent.AddQuotes(returnLineFlow) + "," + MComponent.AddQuotes(Mounting) + "," + MComponent.AddQuotes(NominalID) + "," + MComponent.GetBooleanValue(WithOring).ToString() + "," + MComponent.GetBooleanValue(withThroughBoltHoles).ToString();
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                cmdText = cmdText + " Values(" + MComponent.AddQuotes(portSize) + "," + MComponent.AddQuotes(description) + "," + iPortTypeId + "," + MComponent.AddQuotes(pressureRating) + "," + MComponent.AddQuotes(pressureLineFlow) + "," + MComponent.AddQuotes(returnLineFlow) + "," + MComponent.AddQuotes(Mounting) + "," + MComponent.AddQuotes(NominalID) + "," + MComponent.GetBooleanValue(WithOring).ToString() + "," + MComponent.GetBooleanValue(withThroughBoltHoles).ToString();
            }
            else
            {
                // Outside comma cultures, one non-numeric value stops the insert and returns
                // false.
                if (!TryFormatNumber(pressureRating, out pressureRating) || !TryFormatNumber(pressureLineFlow, out pressureLineFlow) || !TryFormatNumber(returnLineFlow, out returnLineFlow) || !TryFormatNumber(NominalID, out NominalID))
                    return false;
                cmdText = cmdText + " Values(" + MComponent.AddQuotes(portSize) + "," + MComponent.AddQuotes(description) + "," + iPortTypeId + "," + pressureRating + "," + pressureLineFlow + "," + returnLineFlow + "," + MComponent.AddQuotes(Mounting) + "," + NominalID + "," + MComponent.GetBooleanValue(WithOring).ToString() + "," + MComponent.GetBooleanValue(withThroughBoltHoles).ToString();
            }
            if (!string.IsNullOrEmpty(cavityname))
                cmdText = cmdText + "," + cavityId;
            // The closing parenthesis is added last because the optional cavity value may come
            // before it.
            cmdText += ")";
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        public bool DeletePortSize(int portSizeID)
        {
            // Deletes by id; true only means the statement ran, even when no row had that id.
            var cmdText = "Delete From PortSize Where PortSizeID =" + portSizeID;
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }
        public bool InsertPortDesignProperty(string DisplayName, int dataType, int UnitId, bool isDisplay)
        {
            //Check Weather it is already there
            if (this.isPortDesignPropertyExists(DisplayName))
                return false;
            // The internal name is the current highest PropertyID plus one; for example, a highest
            // id of 7 gives "DesignProperty8".
            var internalName = "DesignProperty" + (this.GetPortMaxDesignPropertyID() + 1);
            var cmdText = "Insert Into PortDesignProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + dataType + "," + UnitId + "," + MComponent.GetBooleanValue(isDisplay).ToString() + ")";
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        public string InsertPortDesignProperty()
        {
            // Adds a placeholder design property with data type 1, unit category 0 and no display.
            // It returns the display name, or an empty string on failure.
            var internalName = "DesignProperty" + (this.GetPortMaxDesignPropertyID() + 1);
            // The highest id is read again with no write in between, so the internal name and the
            // localized display name carry the same number.
            string displayName = oResManager.GetString("DesignProperty") + " " + (this.GetPortMaxDesignPropertyID() + 1);
            var cmdText = "Insert Into PortDesignProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(displayName) + "," + 1 + "," + 0 + "," + MComponent.GetBooleanValue(false).ToString() + ")";
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return displayName;
            return string.Empty;
        }
        public bool InsertPortProperty(string DisplayName, int dataType, int UnitId, bool isDisplay)
        {
            //Check weather it is already there
            if (this.isPortPropertyExists(DisplayName))
                return false;
            // Uses the same numbering as design properties, with the prefix "PortProperty";
            // duplicate display names are rejected first.
            var internalName = "PortProperty" + (this.GetPortMaxPropertyID() + 1);
            var cmdText = "Insert Into PortProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + dataType + "," + UnitId + "," + MComponent.GetBooleanValue(isDisplay).ToString() + ")";
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }
        public string InsertPortProperty()
        {
            // Placeholder port property, built the same way as the placeholder design property
            // above.
            var internalName = "PortProperty" + (this.GetPortMaxPropertyID() + 1);
            string DisplayName = oResManager.GetString("PortProperty") + " " + (this.GetPortMaxPropertyID() + 1);
            var cmdText = "Insert Into PortProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + 1 + "," + 0 + "," + MComponent.GetBooleanValue(false).ToString() + ")";
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return DisplayName;
            return string.Empty;
        }
        public bool DeletePortProperty(string DisplayName)
        {
            // Removes the PortProperty row by display name only.
            var cmdText = "Delete From PortProperty Where DisplayName = " + MComponent.AddQuotes(DisplayName);
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;

        }

        internal bool DeletePortType(string portType)
        {
            // Removes the type row by name; IsPortTypeIsUsed reports whether any size still refers
            // to the type.
            var cmdText = "Delete From PortType Where PortType = " + MComponent.AddQuotes(portType);
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }
        public bool DeletePortDesignProperty(string DisplayName)
        {
            var cmdText = "Delete From PortDesignProperty Where DisplayName = " + MComponent.AddQuotes(DisplayName);
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }
        public bool UpdatePortDesignProperty(string InternalName, string DisplayName, int dataType, int UnitCategoryId, bool isDisplay)
        {
            // Keyed by InternalName, which stays fixed while the display name, data type, unit
            // category and display flag change.
            var cmdText = ("Update PortDesignProperty Set DisplayName = " + MComponent.AddQuotes(DisplayName) + ", PropertydataType = " + dataType + ",UnitCategory = " + UnitCategoryId + ",DisplayProperty = " + MComponent.GetBooleanValue(isDisplay).ToString());
            cmdText = cmdText + " Where InternalName = " + MComponent.AddQuotes(InternalName);
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        public bool UpdatePortDesignPropertySortKey(string InternalName, int sortKey)
        {
            // Sets only the sort key; GetProperties and GetDesignProperties order their rows by
            // it.
            var cmdText = ("Update PortDesignProperty Set sortKey = " + sortKey);
            cmdText = cmdText + " Where InternalName = " + MComponent.AddQuotes(InternalName);
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        public bool UpdatePortPropertySortKey(string InternalName, int sortKey)
        {
            var cmdText = ("Update PortProperty Set sortKey = " + sortKey);
            cmdText = cmdText + " Where InternalName = " + MComponent.AddQuotes(InternalName);

            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        public bool UpdatePropertyDisplayName(string internalName, string displayName)
        {
            // Keyed by internal name, with the new display name escaped by EscapeQuotes.
            var cmdText = "Update PortProperty Set ";
            if (!string.IsNullOrEmpty(displayName))
                cmdText = cmdText + "DisplayName = '" + EscapeQuotes(displayName) + "' ";
            cmdText = cmdText + " Where InternalName = '" + EscapeQuotes(internalName) + "'";
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }
        public object UpdateDisplayProperty(string Name, string internalName)
        {
            // Returns the boxed bool from the transacted helper; true means the statement ran,
            // even if no row matched.
            var fltr = "Update PortDisplayProperties Set DisplayName =" + MComponent.AddQuotes(Name) + " where InternalName = '" + EscapeQuotes(internalName) + "'";
            return TransactedCommandExicuteNonQuery(fltr);
        }

        public bool UpdateDesignPropertyDisplayName(string internalName, string displayName)
        {
            var cmdText = "Update PortDesignProperty Set ";
            if (!string.IsNullOrEmpty(displayName))
                cmdText = cmdText + "DisplayName = '" + EscapeQuotes(displayName) + "' ";
            cmdText = cmdText + " Where InternalName = '" + EscapeQuotes(internalName) + "'";
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        public bool UpdatePortProperty(string InternalName, string DisplayName, int dataType, int UnitCategoryId, bool isDisplay)
        {
            var cmdText = ("Update PortProperty Set DisplayName = " + MComponent.AddQuotes(DisplayName) + ", PropertydataType = " + dataType + ",UnitCategory = " + UnitCategoryId + ",DisplayProperty = " + MComponent.GetBooleanValue(isDisplay).ToString());
            cmdText = cmdText + " Where InternalName = " + MComponent.AddQuotes(InternalName);
            if (this.TransactedCommandExicuteNonQuery(cmdText))
                return true;
            return false;
        }

        #endregion

        #region  Private functions

        /// <summary>
        /// Runs inside a transaction owned by the caller and neither commits nor rolls back; the
        /// caller decides the outcome.
        /// </summary>
        private bool TransactedCommandExicuteNonQuery(string sqlCommandText, OleDbTransaction oledbtrans)
        {
            try
            {
                var myCommand = new OleDbCommand(sqlCommandText, oConn);
                myCommand.Transaction = oledbtrans;
                myCommand.ExecuteNonQuery();
                return true;
            }
            catch (OleDbException ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Each call begins its own transaction on oConn, commits on success, and rolls back on an
        /// OleDbException and returns false; only OleDbException is caught. Because OleDbConnection
        /// allows no parallel transactions, code that already holds one must use the overload that
        /// takes it.
        /// </summary>
        private bool TransactedCommandExicuteNonQuery(string sqlCommandText)
        {
            OleDbCommand myCommand;
            OleDbTransaction myTrans = null;

            {
                try
                {
                    myTrans = this.oConn.BeginTransaction();
                    myCommand = new OleDbCommand(sqlCommandText, oConn);
                    myCommand.Transaction = myTrans;
                    myCommand.ExecuteNonQuery();
                    myTrans.Commit();
                    return true;
                }
                catch (OleDbException ex)
                {
                    myTrans.Rollback();
                    return false;
                }
                finally
                {
                    myTrans.Dispose();
                }
            }
        }
        /// <summary>
        /// Behaves like the two-argument TransactedCommandExicuteNonQuery; the migration methods
        /// use it to chain several statements in one transaction.
        /// </summary>
        private bool CommandExicuteNonQuery(string sqlCommandText, OleDbTransaction oledbtrans)
        {
            try
            {
                var myCommand = new OleDbCommand(sqlCommandText, oConn);
                myCommand.Transaction = oledbtrans;
                myCommand.ExecuteNonQuery();
                return true;
            }
            catch (OleDbException ex)
            {
                return false;
            }

        }
        /// <summary>
        /// Turns each PortDesignProperty row into a hidden PropertySpec with an empty value.
        /// Unit-typed properties get their category's default unit appended in braces, so "Rated
        /// pressure" with unit "psi" becomes "Rated pressure {psi}"; an empty unit leaves the plain
        /// name.
        /// </summary>
        public Properties GetPortDesignProperties(EnumUnitType unitType)
        {
            string strCommand = "Select * From PortDesignProperty";
            DataTable oDataTable = FillUsingAdapterAndReturnDataTable(strCommand, "PortDesignProperties");
            Properties oProps = new Properties();
            for (int k = 0, loopTo = oDataTable.Rows.Count - 1; k <= loopTo; k++)
            {
                PropertySpec oPropertySpec = new PropertySpec();
                oPropertySpec.InternalName = Conversions.ToString(oDataTable.Rows[k]["InternalName"]);
                oPropertySpec.Displayable = Conversions.ToBoolean(oDataTable.Rows[k]["DisplayProperty"]);
                oPropertySpec.Visible = false;
                oPropertySpec.SortKey = Conversions.ToInteger(oDataTable.Rows[k]["SortKey"]);
                oPropertySpec.Value = string.Empty;
                oPropertySpec.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[k]["PropertyDataType"]);
                if (oPropertySpec.Datatype == PropertySpec.EnumDataType.EnumUnit)
                {
                    var CatId = Conversions.ToInteger(oDataTable.Rows[k]["UnitCategory"]);
                    string strUnit = mvarHyDrawGenData.GetDefaultUnit(CatId, unitType);
                    if (string.IsNullOrEmpty(strUnit.Trim()))
                        oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                    else
                    {
                        oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]) + " {" + strUnit + "}";
                    }
                }
                else
                {
                    oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                }
                oProps.AddProperty(oPropertySpec);
                oPropertySpec = null;
            }


            return oProps;
        }

        /// <summary>
        /// Keeps the plain display name and stores the unit category on the spec, leaving unit
        /// lookup to the caller; any exception returns null.
        /// </summary>
        public Properties GetPortDesignPropertiesInsertSymbol(EnumUnitType unitType)
        {
            try
            {
                string strCommand = "Select * From PortDesignProperty";
                DataTable oDataTable = FillUsingAdapterAndReturnDataTable(strCommand, "PortDesignProperties");
                Properties oProps = new Properties();
                for (int k = 0, loopTo = oDataTable.Rows.Count - 1; k <= loopTo; k++)
                {
                    PropertySpec oPropertySpec = new PropertySpec();
                    oPropertySpec.InternalName = Conversions.ToString(oDataTable.Rows[k]["InternalName"]);
                    oPropertySpec.Displayable = Conversions.ToBoolean(oDataTable.Rows[k]["DisplayProperty"]);
                    oPropertySpec.Visible = false;
                    oPropertySpec.SortKey = Conversions.ToInteger(oDataTable.Rows[k]["SortKey"]);
                    oPropertySpec.Value = string.Empty;
                    oPropertySpec.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[k]["PropertyDataType"]);
                    oPropertySpec.UnitCategory = Conversions.ToInteger(oDataTable.Rows[k]["UnitCategory"]);
                    oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                    oProps.AddProperty(oPropertySpec);
                    oPropertySpec = null;
                }


                return oProps;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Display names are used as stored for every type, with no unit suffix. Boolean properties
        /// start with the localized "No" as their value and the others with an empty value. Any
        /// exception, including a failed query, returns null.
        /// </summary>
        public Properties GetPortProperties(EnumUnitType unitType)
        {
            try
            {
                string strCommand = "Select * From PortProperty";
                DataTable oDataTable = FillUsingAdapterAndReturnDataTable(strCommand, "PortProperties");
                Properties oProps = new Properties();
                for (int k = 0, loopTo = oDataTable.Rows.Count - 1; k <= loopTo; k++)
                {
                    PropertySpec oPropertySpec = new PropertySpec();
                    oPropertySpec.InternalName = Conversions.ToString(oDataTable.Rows[k]["InternalName"]);
                    oPropertySpec.Displayable = Conversions.ToBoolean(oDataTable.Rows[k]["DisplayProperty"]);
                    oPropertySpec.Visible = false;
                    oPropertySpec.SortKey = Conversions.ToInteger(oDataTable.Rows[k]["SortKey"]);
                    oPropertySpec.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[k]["PropertyDataType"]);
                    oPropertySpec.Value = string.Empty;
                    if (oPropertySpec.Datatype == PropertySpec.EnumDataType.EnumUnit)
                    {
                        var CatId = Conversions.ToInteger(oDataTable.Rows[k]["UnitCategory"]);
                        string strUnit = mvarHyDrawGenData.GetDefaultUnit(CatId, unitType);
                        if (string.IsNullOrEmpty(strUnit.Trim()))
                            oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                        else
                        {
                            oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                        }
                    }
                    else if (oPropertySpec.Datatype == PropertySpec.EnumDataType.EnumBoolean)
                    {
                        oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                        oPropertySpec.Value = oResManager.GetString("No");
                    }
                    else
                    {
                        oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                    }
                    oProps.AddProperty(oPropertySpec);
                    oPropertySpec = null;
                }


                return oProps;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Port-property counterpart of GetPortDesignPropertiesInsertSymbol: plain names, with the
        /// unit category carried on each spec.
        /// </summary>
        public Properties GetPortPropertiesInsertSymbol(EnumUnitType unitType)
        {
            try
            {
                string strCommand = "Select * From PortProperty";
                DataTable oDataTable = FillUsingAdapterAndReturnDataTable(strCommand, "PortProperties");
                Properties oProps = new Properties();
                for (int k = 0, loopTo = oDataTable.Rows.Count - 1; k <= loopTo; k++)
                {
                    PropertySpec oPropertySpec = new PropertySpec();
                    oPropertySpec.InternalName = Conversions.ToString(oDataTable.Rows[k]["InternalName"]);
                    oPropertySpec.Displayable = Conversions.ToBoolean(oDataTable.Rows[k]["DisplayProperty"]);
                    oPropertySpec.Visible = false;
                    oPropertySpec.SortKey = Conversions.ToInteger(oDataTable.Rows[k]["SortKey"]);
                    oPropertySpec.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[k]["PropertyDataType"]);
                    oPropertySpec.UnitCategory = Conversions.ToInteger(oDataTable.Rows[k]["UnitCategory"]);
                    oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                    oPropertySpec.Value = string.Empty;
                    oProps.AddProperty(oPropertySpec);
                    oPropertySpec = null;
                }


                return oProps;
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Array form of the design properties. The array grows by one element per row through
        /// Array.Resize, and it is null, not empty, when the table has no rows.
        /// </summary>
        public PropertySpec[] GetPortDesignProperties_WCF(EnumUnitType unitType)
        {
            string strCommand = "Select * From PortDesignProperty";
            DataTable oDataTable = FillUsingAdapterAndReturnDataTable(strCommand, "PortDesignProperties");
            PropertySpec[] oPropsArr = null;
            System.Int16 arrCount = 0;
            for (int k = 0, loopTo = oDataTable.Rows.Count - 1; k <= loopTo; k++)
            {
                PropertySpec oPropertySpec = new PropertySpec();
                oPropertySpec.InternalName = Conversions.ToString(oDataTable.Rows[k]["InternalName"]);
                oPropertySpec.Displayable = Conversions.ToBoolean(oDataTable.Rows[k]["DisplayProperty"]);
                oPropertySpec.Visible = false;
                oPropertySpec.SortKey = Conversions.ToInteger(oDataTable.Rows[k]["SortKey"]);
                oPropertySpec.Value = string.Empty;
                oPropertySpec.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[k]["PropertyDataType"]);
                oPropertySpec.UnitCategory = Conversions.ToInteger(oDataTable.Rows[k]["UnitCategory"]);
                oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                System.Array.Resize(ref oPropsArr, arrCount + 1);
                oPropsArr[arrCount] = oPropertySpec;
                arrCount = (System.Int16)(arrCount + 1);
                oPropertySpec = null;
            }


            return oPropsArr;
        }

        /// <summary>
        /// Same array building as the design-property version, with log lines before and after; the
        /// final log uses ?. because the array is null when there are no rows.
        /// </summary>
        public PropertySpec[] GetPortPropertiesWCF(EnumUnitType unitType)
        {
            ComponentData.Log("GetPortPropertiesWCF");
            string strCommand = "Select * From PortProperty";
            DataTable oDataTable = FillUsingAdapterAndReturnDataTable(strCommand, "PortProperties");
            ComponentData.Log("GetPortPropertiesWCF " + oDataTable.Rows.Count);
            PropertySpec[] oPropsArr = null;
            System.Int16 arrCount = 0;
            for (int k = 0, loopTo = oDataTable.Rows.Count - 1; k <= loopTo; k++)
            {
                PropertySpec oPropertySpec = new PropertySpec();
                oPropertySpec.InternalName = Conversions.ToString(oDataTable.Rows[k]["InternalName"]);
                oPropertySpec.Displayable = Conversions.ToBoolean(oDataTable.Rows[k]["DisplayProperty"]);
                oPropertySpec.Visible = false;
                oPropertySpec.SortKey = Conversions.ToInteger(oDataTable.Rows[k]["SortKey"]);
                oPropertySpec.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[k]["PropertyDataType"]);
                oPropertySpec.UnitCategory = Conversions.ToInteger(oDataTable.Rows[k]["UnitCategory"]);
                oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                oPropertySpec.Value = string.Empty;
                System.Array.Resize(ref oPropsArr, arrCount + 1);
                oPropsArr[arrCount] = oPropertySpec;
                arrCount = (System.Int16)(arrCount + 1);
                oPropertySpec = null;
            }
            ComponentData.Log("GetPortPropertiesWCF " + oPropsArr?.Length);
            return oPropsArr;
        }

        public PropertySpec[] GetPortPropertiesInsertSymbolWCF(EnumUnitType unitType)
        {
            // Builds the same array as GetPortPropertiesWCF, without the logging.
            string strCommand = "Select * From PortProperty";
            DataTable oDataTable = FillUsingAdapterAndReturnDataTable(strCommand, "PortProperties");
            PropertySpec[] oPropsArr = null;
            System.Int16 arrCount = 0;
            for (int k = 0, loopTo = oDataTable.Rows.Count - 1; k <= loopTo; k++)
            {
                PropertySpec oPropertySpec = new PropertySpec();
                oPropertySpec.InternalName = Conversions.ToString(oDataTable.Rows[k]["InternalName"]);
                oPropertySpec.Displayable = Conversions.ToBoolean(oDataTable.Rows[k]["DisplayProperty"]);
                oPropertySpec.Visible = false;
                oPropertySpec.SortKey = Conversions.ToInteger(oDataTable.Rows[k]["SortKey"]);
                oPropertySpec.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[k]["PropertyDataType"]);
                oPropertySpec.UnitCategory = Conversions.ToInteger(oDataTable.Rows[k]["UnitCategory"]);
                oPropertySpec.Name = Conversions.ToString(oDataTable.Rows[k]["DisplayName"]);
                oPropertySpec.Value = string.Empty;
                System.Array.Resize(ref oPropsArr, arrCount + 1);
                oPropsArr[arrCount] = oPropertySpec;
                arrCount = (System.Int16)(arrCount + 1);
                oPropertySpec = null;
            }


            return oPropsArr;
        }
        /// <summary>
        /// Builds a ModelData from the array, then does the same reads and defaults as
        /// SavePortDataToLibrary. It returns false silently instead of showing a message when
        /// PortType is missing.
        /// </summary>
        public bool SavePortDataToLibraryWCF(PropertySpec[] PropsArray, EnumUnitType units)
        {
            ModelData portData = new ModelData();
            for (System.Int16 i = 0, loopTo = (System.Int16)(PropsArray.Length - 1); i <= loopTo; i++)
                portData.AddProperty(PropsArray[i]);
            if (portData.PropertyExists("PortType") == false)
                return false;

            var portType = portData.Item("PortType").Value;
            var portSize = portData.Item("PortSize").Value;
            var description = portData.Item("Description").Value;
            var pressureRating = portData.Item("RatedPressure").Value;
            var pressureLineFlow = portData.Item("PressureLineMaxFlow").Value;
            var returnLineFlow = portData.Item("ReturnLineMaxFlow").Value;
            var cavityName = portData.Item("CavityName").Value;
            var Mounting = "Threaded";
            if (portData.PropertyExists("Mounting"))
                Mounting = portData.Item("Mounting").Value;
            var WithOring = false;
            if (portData.PropertyExists("WithOring"))
                WithOring = portData.Item("WithOring").ValueToBoolean();
            var withThroughBoltHoles = false;
            if (portData.PropertyExists("withThroughBoltHoles"))
                withThroughBoltHoles = portData.Item("withThroughBoltHoles").ValueToBoolean();
            var NominalID = "0.0";
            if (portData.PropertyExists("NominalID"))
                NominalID = portData.Item("NominalID").Value;
            if (InsertPortData(portSize, description, portType, pressureRating, pressureLineFlow, returnLineFlow, Mounting, NominalID, WithOring, withThroughBoltHoles, units, cavityName) == false)
                return false;

            return true;

        }

        /// <summary>
        /// The row is found by size and type only, with no fallback to size alone.
        /// </summary>
        public bool UpdatePortDataWCF(PropertySpec[] PropsArray, EnumUnitType unitType)
        {
            // Passes an empty Category to UpdatePortData, so any new cavity is recorded under the
            // port type name.
            ModelData oProps = new ModelData();
            for (System.Int16 i = 0, loopTo = (System.Int16)(PropsArray.Length - 1); i <= loopTo; i++)
                oProps.AddProperty(PropsArray[i]);
            var PortSize = oProps.Item("PortSize").Value;
            var Description = oProps.Item("Description").Value;
            var PortType = oProps.Item("PortType").Value;
            int PortIndex = Conversions.ToInteger(GetPortIDFromSizeNType(PortSize, PortType));
            var PressureRating = oProps.Item("RatedPressure").Value;
            var PressureLineFlow = oProps.Item("PressureLineMaxFlow").Value;
            var ReturnLineFlow = oProps.Item("ReturnLineMaxFlow").Value;
            var CavityName = string.Empty;
            if (oProps.PropertyExists("CavityFootprintName"))
                CavityName = oProps.Item("CavityFootprintName").Value;
            else if (oProps.PropertyExists("CavityName"))
                CavityName = oProps.Item("CavityName").Value;
            var Mounting = "Threaded";
            if (oProps.PropertyExists("Mounting"))
                Mounting = oProps.Item("Mounting").Value;
            var withOring = false;
            if (oProps.PropertyExists("WithOring"))
                withOring = oProps.Item("WithOring").ValueToBoolean();
            var withThroughBoltHoles = false;
            if (oProps.PropertyExists("withThroughBoltHoles"))
                withThroughBoltHoles = oProps.Item("withThroughBoltHoles").ValueToBoolean();
            var NominalID = "0.0";
            if (oProps.PropertyExists("NominalID"))
                NominalID = oProps.Item("NominalID").Value;
            if (UpdatePortData(PortIndex, PortSize, Description, PortType, PressureRating, PressureLineFlow, ReturnLineFlow, Mounting, NominalID, withOring, withThroughBoltHoles, unitType, CavityName, "") == false)
                return false;

            return true;

        }

        /// <summary>
        /// Walks the columns by name. For RatedPressure, PressureLineMaxFlow and ReturnLineMaxFlow
        /// it gets a factor from the database unit to the requested unit and rewrites each numeric
        /// cell, rounded to the target precision; for example, factor 2.5 with precision 1 turns
        /// 4.2 into 10.5. A factor of exactly 1 skips the rows, and empty or non-numeric cells stay
        /// as they are.
        /// </summary>
        private void ChangeTableValuesToCurntUnit(ref DataTable oTempTable, EnumUnitType UnitType)
        {
            double oFactor;
            int iPrec = 0;
            string strUnitCategory;
            {
                for (int c = 0, loopTo = oTempTable.Columns.Count - 1; c <= loopTo; c++)
                {
                    string columnName = oTempTable.Columns[c].ColumnName;
                    if (columnName == "RatedPressure" | columnName == "PressureLineMaxFlow" | columnName == "ReturnLineMaxFlow")
                    {
                        // The category names are the localized "Flow" and "Pressure" resource
                        // strings, which HyDrawGenData resolves to category ids.
                        strUnitCategory = oResManager.GetString("Flow");
                        if (columnName == "RatedPressure")
                            strUnitCategory = oResManager.GetString("Pressure");
                        oFactor = GetDBUnitToCurntUnitConFactor(mvarHyDrawGenData, ref iPrec, strUnitCategory, UnitType);

                        if (oFactor != 1)
                        {
                            for (int r = 0, loopTo1 = oTempTable.Rows.Count - 1; r <= loopTo1; r++)
                            {
                                double tempDbl;
                                // double.TryParse uses the current culture, the same culture the
                                // cell's ToString uses here.
                                if (!string.IsNullOrEmpty(oTempTable.Rows[r][c].ToString()) && double.TryParse(oTempTable.Rows[r][c].ToString(), out tempDbl))
                                    oTempTable.Rows[r][c] = Math.Round(tempDbl * oFactor, iPrec);
                            }
                        }
                    }
                }


            }
        }

        // Unit of measures will be be saved incurrent data unit.When retriving the data , convert it as per requested unit
        private double GetCurntUnitToDBUnitConFactor(ref int Precision, string UnitCategory, EnumUnitType UnitType)
        {
            // The factor runs from the default unit of the requested system to the default unit of
            // the database's system for the category. Precision comes from the database-side unit,
            // so values are stored rounded to that unit's precision.
            var CurrDataUnitType = mvarHyDrawGenData.GetCurrentDataUnitType();
            var CatId = mvarHyDrawGenData.GetUnitCategoryID(UnitCategory);
            int DefaultUnitID = mvarHyDrawGenData.GetDefaultUnitID(CatId, UnitType);
            int CurrDataDefaultUnitID = mvarHyDrawGenData.GetDefaultUnitID(CatId, CurrDataUnitType);
            Precision = mvarHyDrawGenData.GetUnitPrecision(CurrDataDefaultUnitID);
            return mvarHyDrawGenData.GetUnitConversionFactor(DefaultUnitID, CurrDataDefaultUnitID);
        }
        /// <summary>
        /// The reverse direction: from the database unit to the requested unit, with precision
        /// taken from the requested unit.
        /// </summary>
        private double GetDBUnitToCurntUnitConFactor(HyDrawGenData oHyDrawData, ref int Precision, string UnitCategory, EnumUnitType UnitType)
        {
            var CurrDataUnitType = oHyDrawData.GetCurrentDataUnitType();
            var CatId = oHyDrawData.GetUnitCategoryID(UnitCategory);
            int DefaultUnitID = oHyDrawData.GetDefaultUnitID(CatId, UnitType);
            int CurrDataDefaultUnitID = oHyDrawData.GetDefaultUnitID(CatId, CurrDataUnitType);
            Precision = oHyDrawData.GetUnitPrecision(DefaultUnitID);
            return oHyDrawData.GetUnitConversionFactor(CurrDataDefaultUnitID, DefaultUnitID);
        }

        private double ConvertValueFromDBUnitToCurrentUnit(HyDrawGenData oHyDrawData, string UnitCategory, string Value, EnumUnitType UnitType)
        {
            int Precision = 0;
            double factor = GetDBUnitToCurntUnitConFactor(oHyDrawData, ref Precision, UnitCategory, UnitType);
            double tempDbl;
            if (double.TryParse(Value, out tempDbl))
                return Math.Round(Conversions.ToDouble(Value) * factor, Precision);
            return 0;
        }
        /// <summary>Pressure and flows of a port size typed in another unit system go to the database unit.</summary>
        private void ConvertPortSizeToDataBaseUnit(ref string pressureRating, ref string pressureLineFlow, ref string returnLineFlow, EnumUnitType units)
        {
            // When units already equal the data unit type, the strings pass through unchanged,
            // with no rounding or reformatting.
            if (units != mvarHyDrawGenData.GetCurrentDataUnitType())
            {
                pressureRating = Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(oResManager.GetString("Pressure"), pressureRating, units));
                pressureLineFlow = Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(oResManager.GetString("Flow"), pressureLineFlow, units));
                returnLineFlow = Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(oResManager.GetString("Flow"), returnLineFlow, units));
            }
        }
        /// <summary>
        /// Non-numeric text, including an empty string, converts to 0. For example, factor 0.5 with
        /// precision 2 turns "12.34" into 6.17.
        /// </summary>
        private double ConvertValueFromCurntUnitToDataBaseUnit(string UnitCategory, string Value, EnumUnitType UnitType)
        {
            int Precision = 0;

            double factor = GetCurntUnitToDBUnitConFactor(ref Precision, UnitCategory, UnitType);
            double tempDbl;
            if (double.TryParse(Value, out tempDbl))
                return Math.Round(tempDbl * factor, Precision);
            return 0;
        }
        /// <summary>
        /// Schema upgrade in one transaction: it inserts whichever of the four mandatory
        /// PortProperty rows are missing, then adds the four matching columns to PortSize. Any
        /// failing statement, including an ALTER for a column that already exists, rolls back every
        /// insert made so far and returns false.
        /// </summary>
        public bool AddNewMandatoryProperties()
        {

            string DispName = oResManager.GetString("Mounting");
            string InternalName = "Mounting";
            var DataType = 1;
            var Unit = 0;
            // The existence checks run before the transaction begins, on the plain connection.
            var MounttingAvailable = isPortPropertyExistsByInternalName(InternalName);
            var NominalIDAvailable = isPortPropertyExistsByInternalName("NominalID");
            var WithOringAvailable = isPortPropertyExistsByInternalName("WithOring");
            var WithThroughBoltHolesAvailable = isPortPropertyExistsByInternalName("withThroughBoltHoles");
            // Sort keys start at the current property count and rise by one per inserted row, so
            // new properties follow the existing ones; with 12 properties and only Mounting and
            // NominalID missing, they get 12 and 13.
            var MSortKey = this.GetNumberOfProperties();
            string cmdText;
            OleDbTransaction myTrans = null;
            try
            {
                // A failure to begin a transaction ends the upgrade before anything changes.
                myTrans = this.oConn.BeginTransaction();
            }
            catch (Exception ex)
            {
                return false;
            }
            if (!MounttingAvailable)
            {
                // Each mandatory row is stored as not displayed and as mandatory, with the sort
                // key reached so far.
                cmdText = "Insert Into PortProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty,MandatoryItem, SortKey) Values(" + MComponent.AddQuotes(InternalName) + "," + MComponent.AddQuotes(DispName) + "," + DataType + "," + Unit + "," + MComponent.GetBooleanValue(false).ToString() + "," + MComponent.GetBooleanValue(true).ToString() + "," + MSortKey + ")";
                if (!this.CommandExicuteNonQuery(cmdText, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
                else
                {
                    MSortKey = MSortKey + 1;
                }
            }
            if (!NominalIDAvailable)
            {
                DispName = oResManager.GetString("NominalID");
                InternalName = "NominalID";
                DataType = 2;
                Unit = 29;
                cmdText = "Insert Into PortProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty,MandatoryItem, SortKey) Values(" + MComponent.AddQuotes(InternalName) + "," + MComponent.AddQuotes(DispName) + "," + DataType + "," + Unit + "," + MComponent.GetBooleanValue(false).ToString() + "," + MComponent.GetBooleanValue(true).ToString() + "," + MSortKey + ")";
                if (!this.CommandExicuteNonQuery(cmdText, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
                else
                {
                    MSortKey = MSortKey + 1;
                }
            }
            if (!WithOringAvailable)
            {
                DispName = oResManager.GetString("WithORing");
                InternalName = "WithOring";
                DataType = 4;
                Unit = 0;
                cmdText = "Insert Into PortProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty,MandatoryItem, SortKey) Values(" + MComponent.AddQuotes(InternalName) + "," + MComponent.AddQuotes(DispName) + "," + DataType + "," + Unit + "," + MComponent.GetBooleanValue(false).ToString() + "," + MComponent.GetBooleanValue(true).ToString() + "," + MSortKey + ")";
                if (!this.CommandExicuteNonQuery(cmdText, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
                else
                {
                    MSortKey = MSortKey + 1;
                }
            }

            if (!WithThroughBoltHolesAvailable)
            {
                DispName = oResManager.GetString("WithThroughBoltHoles");
                InternalName = "WithThroughBoltHoles";
                DataType = 4;
                Unit = 0;
                cmdText = "Insert Into PortProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty,MandatoryItem, SortKey) Values(" + MComponent.AddQuotes(InternalName) + "," + MComponent.AddQuotes(DispName) + "," + DataType + "," + Unit + "," + MComponent.GetBooleanValue(false).ToString() + "," + MComponent.GetBooleanValue(true).ToString() + "," + MSortKey + ")";
                if (!this.CommandExicuteNonQuery(cmdText, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
                else
                {
                    MSortKey = MSortKey + 1;
                }
            }

            // The column additions run even when all four property rows already existed;
            // MComponent.GetDataType supplies the type text for the current backend.
            cmdText = "ALTER table PortSize ADD Mounting " + MComponent.GetDataType("TEXT(50)");
            if (!this.CommandExicuteNonQuery(cmdText, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }
            cmdText = "ALTER table PortSize ADD NominalID " + MComponent.GetDataType("Double");
            if (!this.CommandExicuteNonQuery(cmdText, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            cmdText = "ALTER table PortSize ADD WithOring " + MComponent.GetDataType("LOGICAL");
            if (!this.CommandExicuteNonQuery(cmdText, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            cmdText = "ALTER table PortSize ADD WithThroughBoltHoles " + MComponent.GetDataType("LOGICAL");
            if (!this.CommandExicuteNonQuery(cmdText, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            // One commit covers all inserts and column additions together.
            myTrans.Commit();
            myTrans.Dispose();
            return true;
        }

        /// <summary>
        /// Creates PortDisplayProperties, with an auto-numbered key and a unique InternalName, and
        /// PortDisplayPropertyInfo in one transaction. Only after the commit does it seed display
        /// properties from the displayable model and design properties. The seeding runs outside
        /// the transaction and its results are not checked, so true means the tables were created.
        /// </summary>
        public bool UpdateDatabaseForDisplayProperties()
        {
            string cmdText = "CREATE TABLE PortDisplayProperties (PropertyID " + MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY, ";
            cmdText = cmdText + "InternalName " + MComponent.GetDataType("TEXT(100)") + " UNIQUE, DisplayName " + MComponent.GetDataType("TEXT(100)") + ")";
            OleDbTransaction myTrans = null;
            try
            {
                myTrans = this.oConn.BeginTransaction();
            }
            catch (Exception ex)
            {
                return false;
            }
            if (this.CommandExicuteNonQuery(cmdText, myTrans))
            {
                cmdText = "CREATE TABLE PortDisplayPropertyInfo (DisplayPropID " + MComponent.GetDataType("long") + ", ";
                cmdText = cmdText + "PropertyID " + MComponent.GetDataType("long") + ", ";
                cmdText = cmdText + "isDesignProperty " + MComponent.GetDataType("LOGICAL") + ", ";
                cmdText = cmdText + "Prefix " + MComponent.GetDataType("TEXT(20)") + ", ";
                cmdText = cmdText + "Suffix " + MComponent.GetDataType("TEXT(20)") + ", ";
                cmdText = cmdText + "ShowUnit " + MComponent.GetDataType("LOGICAL") + ", ";
                cmdText = cmdText + "PropIndex " + MComponent.GetDataType("Integer") + " )";
                if (this.CommandExicuteNonQuery(cmdText, myTrans))
                {
                    myTrans.Commit();
                    myTrans.Dispose();
                    // Model properties are seeded before design properties.
                    this.AddDisplayPropertiesForModelProperty();
                    this.AddDisplayPropertiesForDesignProperty();
                    return true;
                }
                else
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
            }
            else
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }
        }

        /// <summary>
        /// For each displayable design property, adds a display property with the same names, reads
        /// its new id back by display name and adds one info row at PropIndex 1 with empty prefix
        /// and suffix, marked as a design property. ShowUnit is true only for data type 2. The
        /// first failure stops the loop and returns false, keeping the rows already added.
        /// </summary>
        private bool AddDisplayPropertiesForDesignProperty()
        {
            DataTable oProperties = this.GetDisplayableDesignProperties();
            foreach (DataRow oProperty in oProperties.Rows)
            {
                int PropertyID = Conversions.ToInteger(oProperty["PropertyID"]);
                string InternalName = Conversions.ToString(oProperty["InternalName"]);
                string DispName = Conversions.ToString(oProperty["DisplayName"]);
                var dataType = Conversions.ToInteger(oProperty["PropertyDataType"]);
                var showUnit = false;
                if (dataType == 2)
                    showUnit = true;
                // AddDisplayProperty returns object, so its boxed bool is compared with true
                // through the VB runtime comparison.
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayProperty(DispName, InternalName), true, false)))
                {
                    var DispPropID = this.GetDisplayPropertyID(DispName);
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayPropertyInfo(DispPropID, PropertyID, true, string.Empty, string.Empty, showUnit, 1), true, false)))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Same seeding as for design properties, with the info rows marked as not being design
        /// properties.
        /// </summary>
        private bool AddDisplayPropertiesForModelProperty()
        {
            DataTable oProperties = this.GetDisplayableModelProperties();
            foreach (DataRow oProperty in oProperties.Rows)
            {
                int PropertyID = Conversions.ToInteger(oProperty["PropertyID"]);
                string InternalName = Conversions.ToString(oProperty["InternalName"]);
                string DispName = Conversions.ToString(oProperty["DisplayName"]);
                var dataType = Conversions.ToInteger(oProperty["PropertyDataType"]);
                var showUnit = false;
                if (dataType == 2)
                    showUnit = true;
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayProperty(DispName, InternalName), true, false)))
                {
                    var DispPropID = this.GetDisplayPropertyID(DispName);
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayPropertyInfo(DispPropID, PropertyID, false, string.Empty, string.Empty, showUnit, 1), true, false)))
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }


            return true;
        }

        public DataTable GetDisplayableModelProperties()
        {
            string sqlcmdText;
            var OType = true;

            // Keeps only rows whose DisplayProperty equals the backend's true value, sorted by
            // display name.
            sqlcmdText = "Select * From PortProperty where DisplayProperty = " + MComponent.GetBooleanValue(OType).ToString() + " order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(sqlcmdText, "DisplayableProperties");
        }

        public DataTable GetDisplayableDesignProperties()
        {
            bool Display = true;
            // Same filter and order, applied to PortDesignProperty.
            var cmdText = "Select * From PortDesignProperty where DisplayProperty = " + MComponent.GetBooleanValue(Display).ToString() + " order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(cmdText, "DisplayableDesignProperties");
        }

        public DataTable GetDisplayProperties()
        {
            try
            {
                // A failed query gives a null table, whose Rows access throws below; the error is
                // logged and null is returned.
                string sqlcmdText = "Select * FROM PortDisplayProperties order by DisplayName";
                DataTable tble = this.FillUsingAdapterAndReturnDataTable(sqlcmdText, "DisplayProperties");
                ComponentData.Log("GetDisplayProperties " + tble.Rows.Count);
                return tble;
            }
            catch (Exception ex)
            {
                ComponentData.Log("GetDisplayProperties Error " + ex.Message);
            }
            return null;
        }

        public int GetDisplayPropertyID(string displayName)
        {
            // The display name is matched exactly; the result is 0 when nothing matches.
            var sqlCmdText = "Select PropertyID From PortDisplayProperties Where DisplayName = '" + EscapeQuotes(displayName) + "'";
            return this.GetIntegerValueUsingCommandExecuteScalar(sqlCmdText);

        }

        public int GetDisplayPropertyIDByInternalName(string InternalName)
        {
            var sqlCmdText = "Select PropertyID From PortDisplayProperties Where InternalName = '" + EscapeQuotes(InternalName) + "'";
            return this.GetIntegerValueUsingCommandExecuteScalar(sqlCmdText);

        }
        public object AddDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp, string Prefix, string Suffix, bool ShowUnit, int PropIndex, OleDbTransaction oTrans)
        {
            var cmdText = "Insert Into PortDisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp).ToString() + "," + MComponent.AddQuotes(Prefix) + "," + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit).ToString() + "," + PropIndex + ")";
            // Runs inside the caller's transaction; the overload below opens its own.
            return TransactedCommandExicuteNonQuery(cmdText, oTrans);
        }
        public object AddDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp, string Prefix, string Suffix, bool ShowUnit, int PropIndex)
        {
            var cmdText = "Insert Into PortDisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp).ToString() + "," + MComponent.AddQuotes(Prefix) + "," + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit).ToString() + "," + PropIndex + ")";
            return this.TransactedCommandExicuteNonQuery(cmdText);
        }
        public object AddDisplayProperty(string Name, string IntName, OleDbTransaction oTrans)
        {
            var cmdText = "Insert Into PortDisplayProperties(InternalName,DisplayName) Values(" + MComponent.AddQuotes(IntName) + "," + MComponent.AddQuotes(Name) + ")";
            return this.TransactedCommandExicuteNonQuery(cmdText, oTrans);
        }
        public object AddDisplayProperty(string Name, string IntName)
        {
            // InternalName must be unique in PortDisplayProperties, so inserting an internal name
            // a second time fails and returns false.
            var cmdText = "Insert Into PortDisplayProperties(InternalName,DisplayName) Values(" + MComponent.AddQuotes(IntName) + "," + MComponent.AddQuotes(Name) + ")";
            return this.TransactedCommandExicuteNonQuery(cmdText);
        }
        public object UpdateDisplayProperty(string Name, int PropertyID)
        {
            var fltr = "Update PortDisplayProperties Set DisplayName =" + MComponent.AddQuotes(Name) + " where PropertyID =" + PropertyID;
            return this.TransactedCommandExicuteNonQuery(fltr);
        }
        public object UpdateDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp, string Prefix, string Suffix, bool ShowUnit, int PropIndex)
        {
            // The row to update is found by DisplayPropID together with PropIndex.
            var fltr = "Update PortDisplayPropertyInfo Set PropertyID = " + PropertyID + ",isDesignProperty =" + MComponent.GetBooleanValue(isDesignProp).ToString() + ",Prefix ='" + EscapeQuotes(Prefix) + "',Suffix ='" + EscapeQuotes(Suffix) + "',ShowUnit =" + MComponent.GetBooleanValue(ShowUnit).ToString() + " where DisplayPropID = " + displayPropID + " and PropIndex =" + PropIndex;
            return this.TransactedCommandExicuteNonQuery(fltr);
        }

        public bool DeleteDisplayProperty(string PropName)
        {
            // An unknown name resolves to 0 and returns false without deleting anything.
            int PropertyID = GetDisplayPropertyID(PropName);
            if (PropertyID > 0)
            {
                // Info rows are deleted first, in their own transaction and with the result
                // ignored; the display property row is then deleted in a second transaction.
                this.DeleteDisplayPropertyInfo(PropertyID);
                var fltr = "Delete From PortDisplayProperties where PropertyID = " + PropertyID;
                return this.TransactedCommandExicuteNonQuery(fltr);
            }
            return false;
        }
        public bool DeleteDisplayPropertyInfo(int DisplayPropID, int PropertyIndex)
        {
            var fltr = "Delete From PortDisplayPropertyInfo where DisplayPropID = " + DisplayPropID + " and PropIndex =" + PropertyIndex;
            return this.TransactedCommandExicuteNonQuery(fltr);
        }
        public bool DeleteDisplayPropertyInfo(int DisplayPropID)
        {
            var fltr = "Delete From PortDisplayPropertyInfo where DisplayPropID = " + DisplayPropID;
            return this.TransactedCommandExicuteNonQuery(fltr);
        }
        public bool DisplayPropertyInfoExist(int DisplayPropID, int PropertyIndex)
        {
            // ExecuteScalar on Select * returns the first column of the first matching row,
            // DisplayPropID, so true means such a row exists with a nonzero id.
            var fltr = "Select * From PortDisplayPropertyInfo where DisplayPropID = " + DisplayPropID + " and PropIndex =" + PropertyIndex;
            int intValue = GetIntegerValueUsingCommandExecuteScalar(fltr);
            if (intValue == 0)
                return false;
            else
                return true;
        }

        public DataTable GetDisplayPropertyInfo(int displayPropID)
        {
            // Returns the info rows of one display property, in PropIndex order.
            var fltr = "Select * From PortDisplayPropertyInfo where DisplayPropID = " + displayPropID + " order by PropIndex";
            return this.FillUsingAdapterAndReturnDataTable(fltr, "DisplayPropertyInfo");
        }
        /// <summary>
        /// Reads only the schema of PortType.PortType and alters the column to TEXT(50) when its
        /// size is below 50. Errors are swallowed, so a backend that rejects the ALTER leaves the
        /// column as it was.
        /// </summary>
        private void UpdatePortTypeFieldSize()
        {
            try
            {
                var cmd = "SELECT PORTTYPE FROM PORTTYPE";
                var RetVal = new OleDbCommand(cmd, oConn);
                // SchemaOnly returns column metadata without any rows. The reader is closed before
                // the ALTER, because the connection is busy while a reader is open on it.
                var Dr = RetVal.ExecuteReader(CommandBehavior.SchemaOnly);
                var schemaTable = Dr.GetSchemaTable();
                var PortType = schemaTable.Rows[0];
                int OrgFieldSize = Convert.ToInt32(PortType["ColumnSize"]);
                Dr.Close();
                if (OrgFieldSize < 50)
                {
                    cmd = "ALTER table PortType  ALTER Column PortType " + MComponent.GetDataType("TEXT(50)");
                    this.TransactedCommandExicuteNonQuery(cmd);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public int GetPropertyDataTypeID(string InternalName)
        {
            // Returns 0 for an unknown internal name; IsPropertyCurencyType passes this id to
            // HyDrawGenData.
            var cmdText = "Select PropertyDataType From PortProperty where InternalName ='" + EscapeQuotes(InternalName) + "'";
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }

        public int GetDesignPropertyDataTypeID(string InternalName)
        {
            var cmdText = "Select PropertyDataType From PortDesignProperty where InternalName ='" + EscapeQuotes(InternalName) + "'";
            return this.GetIntegerValueUsingCommandExecuteScalar(cmdText);
        }

        public DataTable GetPortDesignProperties()
        {
            string strCommand = "Select * From PortDesignProperty";
            return this.FillUsingAdapterAndReturnDataTable(strCommand, "PortDesignProperties");
        }

        /// <summary>
        /// SQL Server-only statements: each one drops the named check constraint on
        /// PortDisplayPropertyInfo, one for Prefix and one for Suffix, when sys.objects lists it in
        /// the dbo schema. The results are ignored, so on Access, where this syntax fails, nothing
        /// changes.
        /// </summary>
        public void RemoveZeroLengthConstraints()
        {
            var fltr = "If EXISTS(SELECT * FROM sys.objects so JOIN sys.schemas sc ON so.schema_id = sc.schema_id WHERE so.name = N'SSMA_CC$PortDisplayPropertyInfo$Prefix$disallow_zero_length' AND sc.name = N'dbo' AND type in (N'C'))";
            fltr += "ALTER TABLE PortDisplayPropertyInfo DROP CONSTRAINT [SSMA_CC$PortDisplayPropertyInfo$Prefix$disallow_zero_length]";
            TransactedCommandExicuteNonQuery(fltr);
            fltr = "If EXISTS(SELECT * FROM sys.objects so JOIN sys.schemas sc ON so.schema_id = sc.schema_id WHERE so.name = N'SSMA_CC$PortDisplayPropertyInfo$Suffix$disallow_zero_length' AND sc.name = N'dbo' AND type in (N'C'))";
            fltr += "ALTER TABLE PortDisplayPropertyInfo DROP CONSTRAINT [SSMA_CC$PortDisplayPropertyInfo$Suffix$disallow_zero_length]";
            TransactedCommandExicuteNonQuery(fltr);

        }


        public DataTable GetDisplayPropertyInfoWithPropDetails(DataTable DisplayPropIDs)
        {
            bool isDesignProperties = false;
            string IDs = string.Empty;
            // IDs is built from the first column of each row; rows holding 3, 5 and 9 give "3,5,9"
            // for both IN lists below.
            if (DisplayPropIDs.Rows.Count == 1)
                IDs = IDs + DisplayPropIDs.Rows[0][0];
            else if (DisplayPropIDs.Rows.Count > 1)
            {
                IDs = IDs + DisplayPropIDs.Rows[0][0];
                for (int i = 1, loopTo = DisplayPropIDs.Rows.Count - 1; i <= loopTo; i++)
                    IDs = IDs + "," + DisplayPropIDs.Rows[i][0];
            }

            var sqlCmdTest = "Select * from PortDisplayPropertyInfo where DisplayPropID In (" + IDs + ") and isDesignProperty <> 0";
            DataTable dtDispInfoDesignProps = this.FillUsingAdapterAndReturnDataTable(sqlCmdTest, "isDesignProperty");
            if (dtDispInfoDesignProps != null && dtDispInfoDesignProps.Rows.Count > 0)
                isDesignProperties = true;


            string strCommand = "Select   distinct PortDisplayPropertyInfo.DisplayPropID ,PortDisplayProperties.InternalName as DisplayPropInternalName,PortDisplayPropertyInfo.isDesignProperty,PortDisplayPropertyInfo.Prefix,";
            strCommand += " PortDisplayPropertyInfo.Suffix, PortDisplayPropertyInfo.ShowUnit, PortDisplayPropertyInfo.PropIndex, PortProperty.PropertyID, PortProperty.InternalName,";
            strCommand += " PortProperty.DisplayName, PortProperty.PropertyDataType, PortProperty.UnitCategory, ";
            strCommand += " PortDesignProperty.InternalName as DesignInternalName, PortDesignProperty.DisplayName As DesignDispName, ";
            strCommand += " PortDesignProperty.UnitCategory as DesignUnitCat";
            // When any selected info row refers to a design property, PortProperty is left-joined
            // so that rows without a matching model property survive; otherwise an inner join
            // keeps only model-property rows. The design names always come from the left join to
            // PortDesignProperty.
            if (isDesignProperties)
                strCommand += " From PortDisplayProperties INNER JOIN ((PortDisplayPropertyInfo left join  PortProperty On PortDisplayPropertyInfo.PropertyID = PortProperty.PropertyID)";
            else
                strCommand += " From PortDisplayProperties INNER JOIN ((PortDisplayPropertyInfo inner join  PortProperty On PortDisplayPropertyInfo.PropertyID = PortProperty.PropertyID)";
            strCommand += " Left join PortDesignProperty on PortDisplayPropertyInfo.PropertyID = PortDesignProperty.PropertyID)";
            strCommand = strCommand + " ON PortDisplayProperties.PropertyID = PortDisplayPropertyInfo.DisplayPropID where DisplayPropID IN( " + IDs;
            strCommand += ")";

            return this.FillUsingAdapterAndReturnDataTable(strCommand, "DisplayPropertyInfo");
        }

        /// <summary>
        /// Builds the WHERE clause from the names. The first name is always in the IN list and
        /// later null or blank names are skipped, so A, blank, B gives IN ('A','B'). On SQL Server
        /// the literals get the N prefix for Unicode text.
        /// </summary>
        public DataTable GetPropertyUnitCategoryIDFromInternalName(string[] InternalName)
        {
            string fltr = "Select InternalName,UnitCategory,DisplayName From PortProperty where";
            if (InternalName.Length == 1)
            {
                if (!string.IsNullOrEmpty(InternalName[0].Trim()))
                {
                    if (MComponent.UseSQLLibrary)
                        fltr = fltr + " InternalName = N'" + EscapeQuotes(InternalName[0]) + "'";
                    else
                        fltr = fltr + " InternalName='" + EscapeQuotes(InternalName[0]) + "'";
                }
            }
            else if (InternalName.Length > 1)
            {
                if (MComponent.UseSQLLibrary)
                    fltr = fltr + " InternalName IN (N'" + EscapeQuotes(InternalName[0]) + "'";
                else
                    fltr = fltr + " InternalName IN ('" + EscapeQuotes(InternalName[0]) + "'";
                for (int i = 1, loopTo = InternalName.Length - 1; i <= loopTo; i++)
                {
                    if (InternalName[i] != null && !string.IsNullOrEmpty(InternalName[i].Trim()))
                    {
                        if (MComponent.UseSQLLibrary)
                            fltr = fltr + ",N'" + EscapeQuotes(InternalName[i]) + "'";
                        else
                            fltr = fltr + ",'" + EscapeQuotes(InternalName[i]) + "'";
                    }
                }
                fltr += ")";
            }
            return this.FillUsingAdapterAndReturnDataTable(fltr, "PortProperty");
        }

        public DataTable GetPropertyDisplayNameandUnit(string unitType)
        {
            string fltr;
            if (MComponent.UseSQLLibrary)
            {
                fltr = " select * from ";
                fltr += " (Select DisplayName,UnitCategory,InternalName from PortProperty ) table1 ";
                fltr += " Left Join ";
                fltr += " (SELECT unit,UnitCategory.UnitCategoryID FROM Unit,UnitCategory  ";
                // A unitType of "1" picks the imperial unit column; any other number picks the
                // metric one.
                if (Conversions.ToDouble(unitType) == 1)
                    fltr += " Where Unit.UnitId = UnitCategory.UnitIDImperial) table2 ";
                else
                    fltr += " Where Unit.UnitId = UnitCategory.UnitIDMetric) table2 ";
                fltr += " on table1.UnitCategory = table2.UnitCategoryID ";
                return this.FillUsingAdapterAndReturnDataTable(fltr, "PortProperty");
            }
            // On Access the unit is added in memory instead: unitType is parsed as an EnumUnitType
            // name or number, and a failed parse leaves the enum's default value.
            string cmdText = "SELECT DisplayName, UnitCategory, InternalName FROM PortProperty";
            DataTable dtPortPropeties = this.FillUsingAdapterAndReturnDataTable(cmdText, "PortProperty");
            EnumUnitType Utype;
            System.Enum.TryParse(unitType, out Utype);
            this.AddUnitToDataTable(dtPortPropeties, Utype);
            return dtPortPropeties;
        }

        public DataTable GetPortDisplayPropertyWithUnitCategory()
        {
            // Pairs each info row with its display property's names and left-joins PortProperty,
            // so the property columns are null when the PropertyID has no model property. Rows are
            // ordered by display property id.
            string fltr = " Select table1.DisplayPropID ,table1.PropertyID,table1.DisplayName ,table1.InternalName ,isDesignProperty, Prefix , Suffix, ShowUnit ,PropIndex ,table2.PropertyDisplayName ,table2.PropertyInternalName ,UnitCategory  from ";
            fltr += " (select PortDisplayPropertyInfo.DisplayPropID , PortDisplayPropertyInfo.PropertyID,InternalName,DisplayName,isDesignProperty ,Prefix ,Suffix ,ShowUnit ,PropIndex   from PortDisplayProperties , PortDisplayPropertyInfo ";
            fltr += " where PortDisplayProperties.PropertyID = PortDisplayPropertyInfo.DisplayPropID) table1 ";
            fltr += " LEFT JOIN ";
            fltr += " (Select PropertyID ,InternalName as PropertyInternalName ,DisplayName as PropertyDisplayName,UnitCategory  from PortProperty ) table2 ";
            fltr += " on table1.PropertyID = table2.PropertyID  ";
            fltr += " order by table1.DisplayPropID  ";

            return this.FillUsingAdapterAndReturnDataTable(fltr, "PortDisplayPropertyWithUnitCategory");
        }


        public DataTable GetUnitCategorywithInternalNameForDisplayFormat(string prop1, string prop2, string prop3)
        {
            // Each of the three names is trimmed and escaped; a row comes back for each property
            // whose internal name is in the list.
            string fltr = "select unitcategory ,internalname from PortProperty where internalname in  ('" + EscapeQuotes(prop1.Trim()) + "','" + EscapeQuotes(prop2.Trim()) + "','" + EscapeQuotes(prop3.Trim()) + "') ";
            return this.FillUsingAdapterAndReturnDataTable(fltr, "PortProperty");
        }

        /// <summary>
        /// On SQL Server the unit is joined in per property for the parsed unit system; on Access
        /// the same rows are read and a Unit column is filled in memory. In both paths only info
        /// rows whose PropertyID matches a PortProperty row are returned.
        /// </summary>
        public DataTable GetDisplayProperty(string unittype)
        {
            string fltr;
            EnumUnitType Utype;
            if (MComponent.UseSQLLibrary)
            {
                //SQL server code - This is to avoid many to many join
                fltr = "select  table1.*, table2.unit from";
                fltr += " (SELECT DisplayPropID , PortDisplayPropertyInfo.PropertyID, isDesignProperty, Prefix , Suffix,  PortProperty.UnitCategory  , ShowUnit , PropIndex ,DisplayName ";
                fltr += " FROM PortDisplayPropertyInfo ,  PortProperty ";
                fltr += " where PortDisplayPropertyInfo.PropertyID =  PortProperty.PropertyID ) As table1 ";
                fltr += " Left  Join ";
                fltr += " (Select Unit.unit , UnitCategory.UnitCategoryID , PortProperty.PropertyID ";
                fltr += " From  PortProperty, Unit, UnitCategory ";
                if (System.Enum.TryParse(unittype, out Utype))
                {
                    if (Utype == EnumUnitType.eImperial)
                        fltr += "WHERE Unit.UnitId = UnitCategory.UnitIDImperial AND ";
                    else
                        fltr += "WHERE Unit.UnitId = UnitCategory.UnitIDMetric AND ";
                }
                fltr += " UnitCategory.UnitCategoryID =  PortProperty.UnitCategory) As table2 ";
                fltr += " on table1.PropertyID  = table2.PropertyID ";
                fltr += " order by table1.DisplayPropID ";
                return this.FillUsingAdapterAndReturnDataTable(fltr, "DisplayPropertyInfo");
            }
            string cmdText = "SELECT DisplayPropID, PortDisplayPropertyInfo.PropertyID, isDesignProperty, Prefix, Suffix, ShowUnit, PropIndex, PortProperty.UnitCategory, PortProperty.DisplayName ";
            cmdText += " FROM PortDisplayPropertyInfo, PortProperty ";
            cmdText += " WHERE PortDisplayPropertyInfo.PropertyID = PortProperty.PropertyID ORDER BY DisplayPropID";
            DataTable dtPortPropeties = this.FillUsingAdapterAndReturnDataTable(cmdText, "DisplayPropertyInfo");
            System.Enum.TryParse(unittype, out Utype);
            this.AddUnitToDataTable(dtPortPropeties, Utype);
            return dtPortPropeties;
        }

        #endregion
        /// <summary>
        /// Builds a map from category id to unit using HyDrawGenData, adds a Unit column of the
        /// same data type to dtProperties and fills it for rows whose category is in the map; other
        /// rows keep a null Unit. Each category id may appear only once in the source table, since
        /// Dictionary.Add throws on a repeat.
        /// </summary>
        private void AddUnitToDataTable(DataTable dtProperties, EnumUnitType unitType)
        {
            DataTable tble = mvarHyDrawGenData.GetCategoriesWithDefaultUnits(unitType);
            Dictionary<int, string> dt = new Dictionary<int, string>();
            DataColumn unitCol;
            foreach (DataRow row in tble.Rows)
                dt.Add(Convert.ToInt32(row["UnitCategoryID"]), row["Unit"].ToString());
            unitCol = tble.Columns["Unit"];
            dtProperties.Columns.Add(unitCol.ColumnName, unitCol.DataType);
            foreach (DataRow row in dtProperties.Rows)
            {
                // Field<int> needs a non-null int in UnitCategory; a database null in that column
                // throws.
                var catId = row.Field<int>("UnitCategory");
                if (dt.ContainsKey(catId))
                    row["Unit"] = dt[catId];
            }
        }

    }
}
