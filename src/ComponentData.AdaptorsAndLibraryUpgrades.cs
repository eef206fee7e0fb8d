/*
 * Extends the partial component-data class with queries and schema changes on the database behind
 * oConn. It covers several jobs: adding a manifold component type with its standard properties,
 * listing pump mounts and frame sizes, searching motor-pump adapters, reading orifice data, and
 * adding IsSubSystems and MediumCode columns. SQL is built as text with single quotes doubled,
 * using N-prefixed literals when MComponent.UseSQLLibrary is set. It runs through shared helpers
 * such as FillUsingAdapterAndReturnDataTable and TransactedCommandExicuteNonQuery. Adapter
 * searches fetch rows in SQL, then add optional property columns and filter them in memory. Column
 * additions first test CheckIfColumnExists, so a repeated run adds nothing twice.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using Microsoft.Office.Interop;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Linq;
using FenvoRa;
using HyDrawSystem.Utilities;
using VestLocalization;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Creates the type only when no row matches compType as given, fully lower-cased or fully
        /// upper-cased; only these three casings are checked. It then links ten fixed properties in
        /// sort order 0 to 9. Returns false when a match exists or the insert fails, and true
        /// otherwise.
        /// </summary>
        public bool InsertComponentTypeManifold(string compType, int compGroupID, string compCode, bool hasSymbol, int ApplicationId)
        {
            var cmd = new OleDbCommand();
            int cmdResult;
            string strSql = "SELECT  Count (*) from ComponentTypes Where ComponentType = '" + compType.Replace("'", "''") + "' OR ComponentType= '" + compType.ToLower().Replace("'", "''") + "' OR ComponentType= '" + compType.ToUpper().Replace("'", "''") + "'";
            // 'Checking if the given component Type already Exists
            cmd = new OleDbCommand(strSql, oConn);
            // The scalar count becomes an int; zero means no matching type, so the insert path is
            // taken.
            cmdResult = Conversions.ToInteger(cmd.ExecuteScalar());
            if (cmdResult == 0)
            {
                // 'Component Type has to be inserted
                strSql = "INSERT INTO ComponentTypes (ComponentType,ComponentCode,HasSymbol,ApplicationID,ComponentTypeGroupID) Values('" + compType.Replace("'", "''") + "','" + compCode.Replace("'", "''") + "'," + MComponent.GetBooleanValue(hasSymbol) + "," + ApplicationId + ", " + compGroupID + ")";
                
                if (TransactedCommandExicuteNonQuery(strSql))
                {
                    // The insert does not return the new key, so the ID is read back by type name
                    // and application.
                    int compGrpId = GetCompTypeIDFromCompType(compType, ApplicationId);
                    // 'Link Manifold properties to the selected component type
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("ModelCode")), 0);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("BaseModel")), 1);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("PartNumber")), 2);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("Description")), 3);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("Manufacturer")), 4);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("Cost")), 5);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("AssemblyCost")), 6);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("ListPrice")), 7);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("ItemType")), 8);
                    LinkPropertytoComponentType(compGrpId, GetPropertyID(GetPropertyDisplayname("CatalogNumber")), 9);
                    return true;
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

        /// <summary>
        /// Looks up a group by internal name. ExecuteScalar yields null when no row matches, and
        /// Conversions.ToInteger turns that into 0.
        /// </summary>
        public int GetCompGroupId(string CompGroupInternalName)
        {
            string strSql = "Select ID from ComponentTypeGroup Where GroupInternalName= '" + CompGroupInternalName.Replace("'", "''") + "'";

            var cmd = new OleDbCommand(strSql, oConn);
            int ID = Conversions.ToInteger(cmd.ExecuteScalar());

            return ID;
        }

        public DataTable GetPumpMount()
        {
            // Rows are ordered by pumpmountID so callers see a stable order.
            string strSql = "Select * From Pumpmount order by pumpmountID";

            return FillUsingAdapterAndReturnDataTable(strSql, "Pumpmount");
        }

        public DataTable GetMotorFrameSize()
        {
            // Rows are ordered by ModelCodeID; the DataTable is named ComponentFrameSize.
            string strSql = "Select * From ComponentFrameSize order by ModelCodeID";

            return FillUsingAdapterAndReturnDataTable(strSql, "ComponentFrameSize");
        }

        /// <summary>
        /// GetComponent Based on FTF Length, Frame size, Pump mount Related Condition (When the user is not Searching with Criteria and Search Condition)
        /// </summary>
        /// <param name="FTFLength"></param>
        /// <param name="Framesize"></param>
        /// <param name="pumpmount"></param>
        /// <returns></returns>
        public DataTable SelectPumpMotorAdaptor(double FTFLength, string Framesize, string pumpmount, int appid)
        {

            string strSql;
            // Fetches every component whose type belongs to the MotorPumpAdapter group, with no
            // manufacturer or model filter; narrowing happens afterwards in memory.
            strSql = "select C.ModelCodeID,C.ModelCode,C.Description, C.BaseModel, M.Manufacturer from components C,ComponentTypes CT,ComponentTypeGroup CG,Manufacturer M where C.componentTypeID = CT.ComponentTypeID and CT.ComponentTypeGroupID=CG.ID and C.ManufacturerID=M.ManufacturerID and CG.GroupInternalName='MotorPumpAdapter'";

            DataTable myTable = FillUsingAdapterAndReturnDataTable(strSql, "Adaptor");
            DataTable dtProperties = GetComponentTypeFromComponentGroup("MotorPumpAdapter");
            // The first type of the MotorPumpAdapter group supplies the property set; an empty
            // group makes Rows[0] throw.
            string compTypeMotorPumpAdptr = Conversions.ToString(dtProperties.Rows[0][0]);
            int txpTmp = GetCompTypeIDFromCompType(compTypeMotorPumpAdptr, appid);
            // Adds that type's optional property columns so the next filter has values to test
            // FTFLength, Framesize and pumpmount against.
            PopulateOptionalProperties(ref myTable, txpTmp, false);
            // FTFLength goes in as text from double.ToString, which follows the current culture,
            // e.g. 2.5 may become "2,5".
            FilterSearchResultsforPumpMotorAdaptor(ref myTable, FTFLength.ToString(), Framesize, pumpmount);
            return myTable;
        }

        /// <summary>
        /// Searches adapters in three stages. First comes SQL with optional manufacturer and prefix
        /// filters, then in-memory filtering by dimensions and by the criteria pairs. Last, each
        /// column is renamed to its display name, with the internal name kept in the column's
        /// Namespace.
        /// </summary>
        public DataTable SelectPumpMotorAdaptor(string[] manufacturers, string modelCodeorpartnumber, double FTFLength, string Framesize, string pumpmount, string[] SearchCriteria, string[] SearchCondition, bool IsModelCodeSearch, int appid, bool isItalian)
        {

            string strSql;
            // A model-code search returns ModelCode. A part-number search joins
            // ComponentPartNumber and returns PartNumber in that column position, so a model with
            // several part numbers yields several rows.
            if (IsModelCodeSearch)
            {
                strSql = "select C.ModelCodeID,C.ModelCode,C.Description, C.BaseModel, M.Manufacturer from components C,ComponentTypes CT,ComponentTypeGroup CG,Manufacturer M where C.componentTypeID = CT.ComponentTypeID and CT.ComponentTypeGroupID=CG.ID and C.ManufacturerID=M.ManufacturerID and CG.GroupInternalName='MotorPumpAdapter'";
            }
            else
            {
                strSql = "select C.ModelCodeID,CPT.PartNumber,C.Description, C.BaseModel, M.Manufacturer from components C,ComponentTypes CT,ComponentTypeGroup CG,Manufacturer M ,ComponentPartNumber CPT where C.ModelCodeID=CPT.ModelCodeID and C.componentTypeID = CT.ComponentTypeID and CT.ComponentTypeGroupID=CG.ID and C.ManufacturerID=M.ManufacturerID and CG.GroupInternalName='MotorPumpAdapter' ";
            }

            // An empty array, or a single blank name, adds no manufacturer filter.
            if (manufacturers.Length == 1)
            {
                if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
                {
                    if (MComponent.UseSQLLibrary)
                        strSql = strSql + " and M.Manufacturer=N'" + manufacturers[0].Replace("'", "''") + "'";
                    else
                        strSql = strSql + " and M.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";

                }
            }
            else if (manufacturers.Length > 1)
            {
                // Two or more names, e.g. {"A","B"}, yield and M.Manufacturer IN ('A','B');
                // entries here are not trimmed or skipped when blank.
                if (MComponent.UseSQLLibrary)
                    strSql = strSql + " and M.Manufacturer IN (N'" + manufacturers[0].Replace("'", "''") + "'";
                else
                    strSql = strSql + " and M.Manufacturer IN ('" + manufacturers[0].Replace("'", "''") + "'";
                for (int i = 1, loopTo = manufacturers.Length - 1; i <= loopTo; i++)
                {
                    if (MComponent.UseSQLLibrary)
                        strSql = strSql + ",N'" + manufacturers[i].Replace("'", "''") + "'";
                    else
                        strSql = strSql + ",'" + manufacturers[i].Replace("'", "''") + "'";
                }
                strSql = strSql + ")";
            }

            if (IsModelCodeSearch)
            {
                // Prefix match: "AB" becomes LIKE 'AB%'. A null or empty value adds no filter.
                if (!string.IsNullOrEmpty(modelCodeorpartnumber))
                {
                    if (MComponent.UseSQLLibrary)
                        strSql = strSql + " and C.ModelCode Like N'" + modelCodeorpartnumber.Replace("'", "''") + "%'";
                    else
                        strSql = strSql + " and C.ModelCode Like '" + modelCodeorpartnumber.Replace("'", "''") + "%'";
                }
            }
            else if (!string.IsNullOrEmpty(modelCodeorpartnumber))
            {
                if (MComponent.UseSQLLibrary)
                    strSql = strSql + " and CPT.PartNumber Like N'" + modelCodeorpartnumber.Replace("'", "''") + "%'";
                else
                    strSql = strSql + " and CPT.PartNumber Like '" + modelCodeorpartnumber.Replace("'", "''") + "%'";
            }

            DataTable myTable = FillUsingAdapterAndReturnDataTable(strSql, "Adaptor");
            DataTable dtProperties = GetComponentTypeFromComponentGroup("MotorPumpAdapter");
            string compTypeMotorPumpAdptr = Conversions.ToString(dtProperties.Rows[0][0]);
            int txpTmp = GetCompTypeIDFromCompType(compTypeMotorPumpAdptr, appid);
            PopulateOptionalProperties(ref myTable, txpTmp, false);
            FilterSearchResultsforPumpMotorAdaptor(ref myTable, FTFLength.ToString(), Framesize, pumpmount);
            // Criteria filtering runs only when rows remain after the dimension filter.
            if (myTable.Rows.Count > 0)
            {
                FilterSearchResults(ref myTable, SearchCriteria, SearchCondition);
            }

            // Gathers the internal names of all remaining columns except ModelCodeID, so their
            // display names come back in one query.
            string strDisp = "Select InternalName,DisplayName from properties ";

            bool bFirst = true;
            foreach (DataColumn clm in myTable.Columns)
            {
                {
                    if (clm.ColumnName != "ModelCodeID")
                    {
                        if (bFirst)
                        {
                            if (MComponent.UseSQLLibrary)
                                strDisp = strDisp + " where InternalName IN (N'" + clm.ColumnName + "' ";
                            else
                                strDisp = strDisp + " where InternalName IN ('" + clm.ColumnName + "' ";
                            bFirst = false;
                        }
                        else if (MComponent.UseSQLLibrary)
                            strDisp = strDisp + ",N'" + clm.ColumnName + "' ";
                        else
                            strDisp = strDisp + ",'" + clm.ColumnName + "' ";
                    }
                }
            }
            // Closes the IN list opened at the first column.
            strDisp = strDisp + ")";
            DataTable dTable = FillUsingAdapterAndReturnDataTable(strDisp, "propDispname");
            foreach (DataColumn clm in myTable.Columns)
            {
                if (clm.ColumnName != "ModelCodeID")
                {
                    // Each column needs a matching properties row; pDRow[0] throws when none is
                    // found.
                    var pDRow = dTable.Select("InternalName ='" + clm.ColumnName + "'");
                    // With isItalian set, the column keeps its internal name. In either case
                    // Namespace holds the internal name, so it stays available after a rename.
                    if (!isItalian)
                    {
                        clm.ColumnName = Conversions.ToString(pDRow[0]["DisplayName"]);
                    }
                    clm.Namespace = Conversions.ToString(pDRow[0]["InternalName"]);
                }
            }
            // Runs on the renamed columns, after all filtering.
            PopulateDataSheet(ref myTable);
            return myTable;
        }

        /// <summary>
        /// Builds ALTER TABLE name ALTER COLUMN column type(size). For example,
        /// ("Components","Description","VARCHAR",255) gives ALTER TABLE Components ALTER COLUMN
        /// Description VARCHAR(255). The result is that of the transacted helper.
        /// </summary>
        public bool UpdateTableSize(string TableName, string ColumnName, string datatype, double Size)
        {
            string strSql = "ALTER TABLE " + TableName + " ALTER COLUMN " + ColumnName + " " + datatype + "(" + Size + ")";
            return TransactedCommandExicuteNonQuery(strSql);
        }

        /// <summary>
        /// Returns the models of one component type, with optional properties, in reverse row order
        /// and converted to UnitType. Any exception yields null.
        /// </summary>
        public DataTable SelectOrificeData(int AppID, int comTypeId,  EnumUnitType UnitType)
        {

            try
            {
                DataTable TempTable = GetModelList(AppID, comTypeId, "", "", true, false);
                PopulateOptionalProperties(ref TempTable, comTypeId, false);

                // Clone copies only the columns, so the rows are copied value by value below.
                DataTable RetTable = TempTable.Clone();
                RetTable.Rows.Clear();

                // Walks backwards so the last fetched row comes first, e.g. rows A, B, C become C,
                // B, A.
                for (int i = TempTable.Rows.Count - 1; i >= 0; i -= 1)
                {
                    var RowVal = new object[RetTable.Columns.Count];
                    for (int j = 0, loopTo1 = RetTable.Columns.Count - 1; j <= loopTo1; j++)
                        RowVal[j] = TempTable.Rows[i][j];

                    RetTable.Rows.Add(RowVal);
                }
           
                // Converts the values in place through the ref table to the requested unit type.
                ChangeTableValuesToCurntUnit(ref RetTable, UnitType);
        
                return RetTable;
            }
            catch(Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Adds a yes/no IsSubSystems column to ComponentTypes once. It then opens the same file
        /// through DAO to append a DisplayControl integer property with value 106 to that field.
        /// Any exception is caught and ignored, leaving whatever steps had completed.
        /// </summary>
        public void UpdateTablesToComponentDataForHyDrawCAD2018()
        {
            try
            {
                if (!CheckIfColumnExists("ComponentTypes", "IsSubSystems"))
                {
                    string strSql = null;
                    Microsoft.Office.Interop.Access.Dao.Database Db = null;
                    var engine = new Microsoft.Office.Interop.Access.Dao.DBEngineClass();
                    Db = engine.OpenDatabase(datapath);
                    strSql = "ALTER TABLE ComponentTypes ADD IsSubSystems " + MComponent.GetDataType("YESNO");
                    // The ALTER must succeed before the DAO field lookup below, or
                    // Fields["IsSubSystems"] has no field to return.
                    TransactedCommandExicuteNonQuery(strSql);
                    Microsoft.Office.Interop.Access.Dao.Field fldDisplayCntrl = Db.TableDefs["ComponentTypes"].Fields["IsSubSystems"];
                    Microsoft.Office.Interop.Access.Dao.Property prpControl = fldDisplayCntrl.CreateProperty("DisplayControl", Microsoft.Office.Interop.Access.Dao.DataTypeEnum.dbInteger, 106);
                    fldDisplayCntrl.Properties.Append(prpControl);
                    Db = null;
                    fldDisplayCntrl = null;
                    engine = null;
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Same steps as the ComponentTypes upgrade, applied to the ComponentTypeGroup table.
        /// </summary>
        public void UpdateTablesToComponentDataForHyDrawCAD2018ComponentTypeGroup()
        {
            try
            {
                if (!CheckIfColumnExists("ComponentTypeGroup", "IsSubSystems"))
                {
                    string strSql = null;
                    Microsoft.Office.Interop.Access.Dao.Database Db = null;
                    var engine = new Microsoft.Office.Interop.Access.Dao.DBEngineClass();
                    Db = engine.OpenDatabase(datapath);
                    strSql = "ALTER TABLE ComponentTypeGroup ADD IsSubSystems " + MComponent.GetDataType("YESNO");
                    TransactedCommandExicuteNonQuery(strSql);
                    Microsoft.Office.Interop.Access.Dao.Field fldDisplayCntrl = Db.TableDefs["ComponentTypeGroup"].Fields["IsSubSystems"];
                    Microsoft.Office.Interop.Access.Dao.Property prpControl = fldDisplayCntrl.CreateProperty("DisplayControl", Microsoft.Office.Interop.Access.Dao.DataTypeEnum.dbInteger, 106);
                    fldDisplayCntrl.Properties.Append(prpControl);
                    Db = null;
                    fldDisplayCntrl = null;
                    engine = null;
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Check whether Table already exists in database
        /// </summary>
        public bool CheckIfTableExists(string tableName)
        {
            // In the OLE DB Tables schema, restriction index 2 is the table name; the other
            // entries stay null and so match anything.
            string[] restrictions = new string[4];
            restrictions[2] = tableName;
            ConnectionLineData conn = null;
            try
            {
                // Any error while reading the schema is reported as the table not existing.
                DataTable userTables = oConn.GetSchema("Tables", restrictions);
                return userTables.Rows.Count > 0;
            }
            catch
            {
                // The Table/s doesn't exists
                return false;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                    conn = null;
                }
            }
        }

        public bool CheckIfColumnExists(string TableName, string ColumnName)
        {
            // Reads at most one row just to obtain the column list; Fill still creates the columns
            // when the table is empty. An unknown table makes Fill throw to the caller.
            string strSql = "Select TOP 1 * from " + TableName;
            var dt = new DataTable();
            var oAdp = new OleDbDataAdapter(strSql, oConn);
            oAdp.Fill(dt);
            // DataColumnCollection.IndexOf falls back to a case-insensitive match, so
            // "issubsystems" finds IsSubSystems.
            int index = dt.Columns.IndexOf(ColumnName);
            if (index == -1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns all the Component types with sub Systems = IsSubSystem and partial Component Type = PartialCompType
        /// </summary>
        /// <param name="IsSubSystems"></param>
        /// <param name="PartialCompType"></param>
        /// <returns></returns>
        public DataTable GetComponentTypeWithPartialName(int ApplicationId, bool IsSubSystem, string PartialCompType)
        {

            // Only types with a symbol are returned. The name filter is a substring match, e.g.
            // "pump" becomes LIKE '%pump%'.
            string strSql = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes Where HasSymbol <> 0 and IsSubsystems = " + MComponent.GetBooleanValue(IsSubSystem) + " and ApplicationID = " + ApplicationId;
            if (!string.IsNullOrEmpty(PartialCompType.Trim()))
            {
                strSql = strSql + " and ComponentType Like '%" + PartialCompType.Replace("'", "''") + "%'";
            }

            return FillUsingAdapterAndReturnDataTable(strSql, "ComponentType");
        }
        public DataTable GetComponentTypeWithPartialName(bool IsSubSystem, string PartialCompType)
        {

            // Unlike the overload above, this one ignores the application and passes
            // PartialCompType to LIKE without wildcards. The caller supplies any wildcards;
            // without them the whole name must match.
            string strSql = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes Where HasSymbol <> 0 and IsSubsystems = " + MComponent.GetBooleanValue(IsSubSystem);
            if (!string.IsNullOrEmpty(PartialCompType.Trim()))
            {
                strSql = strSql + " and ComponentType Like '" + PartialCompType.Replace("'", "''") + "'";
            }

            return FillUsingAdapterAndReturnDataTable(strSql, "ComponentType");
        }

        /// <summary>
        /// Inserts the Old subsystem Properties to ComponentTypeGroup Table
        /// </summary>
        /// <param name="GIntName"></param>
        /// <param name="GDispName"></param>
        /// <param name="IsSub"></param>
        /// <returns></returns>
        public bool InsertValuesInComponentTypeGroupTableForOldSubSystem(string GIntName, string GDispName, bool IsSub)
        {
            // Short-circuits: an existing group returns true without inserting; otherwise the
            // insert's result is returned.
            return IsComponentTypeGrpExist(GIntName)
                || InsertComponentGroup(GDispName, GIntName, true, true, false, false, IsSub);
        }

        public bool UpdateComponentsForSubSystem(string MID, string MfgId, string Desc, int comtypId, string BseMdl, int appid)
        {

            string strSql;
            // Inserts a new Components row. MfgId is placed into the SQL unquoted, so it must be
            // numeric text. The method returns false on every path, whatever the insert does.
            if (MComponent.UseSQLLibrary)
                strSql = "Insert into Components (ModelCode,ManufacturerID,Description,ComponentTypeID,BaseModel,ApplicationID) Values(N'" + MID.Replace("'", "''") + "' ," + MfgId + ",N'" + Desc.Replace("'", "''") + "'," + comtypId + ",N'" + BseMdl.Replace("'", "''") + "'," + appid + ")";
            else
                strSql = "Insert into Components (ModelCode,ManufacturerID,Description,ComponentTypeID,BaseModel,ApplicationID) Values('" + MID.Replace("'", "''") + "' ," + MfgId + ",'" + Desc.Replace("'", "''") + "'," + comtypId + ",'" + BseMdl.Replace("'", "''") + "'," + appid + ")";
            TransactedCommandExicuteNonQuery(strSql);
            return false;
         
        }

        /// <summary>
        /// Remove Spaces from the given MyString
        /// </summary>
        /// <param name="myString"></param>
        /// <returns></returns>
        public object RemoveSpacesCharString(string myString)
        {
            // Strips spaces, hyphens and underscores, e.g. "AB-12_C D" gives "AB12CD"; the string
            // is returned typed as object.
            myString = myString.Replace(" ", "");
            myString = myString.Replace("-", "");
            myString = myString.Replace("_", "");
            return myString;
        }

        public int GetComponentTypeGroupID(string ComponentType)
        {
            // Matches GroupInternalName against the argument, despite the parameter being named
            // ComponentType, and returns the ID through the shared scalar helper.
            string strSql = "SELECT ID from ComponentTypeGroup where GroupInternalName ='" + ComponentType.Replace("'", "''") + "'";
            return GetIntegerValueUsingCommandExecuteScalar(strSql);
        }

        /// <summary>
        /// Runs the CAD 2019 data update unless the data is already migrated.
        /// </summary>
        /// <returns></returns>
        public bool UpdatetoCAD2019(string oPath="")
        {
            // Runs the upgrade form only when ComponentTypeGroup lacks MediumCode. The method
            // returns true in both cases.
            if (!IsDataAlreadyMigratedInCAD2019())
            {
                var frmdataup = new FUpdateData(oPath);
                frmdataup.UpdateforCAD2019();
                
            }

            return true;

        }
        public bool IsDataAlreadyMigratedInCAD2019()
        {
            string strSql = "SELECT * FROM ComponentTypeGroup";
            try
            {
                // Opens the connection when closed and leaves it open afterwards.
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                DataTable tempTable = FillUsingAdapterAndReturnDataTable(strSql, "tempTable");
                // The presence of MediumCode, which AddMediumCodeColumn creates, is the sole
                // marker of a finished migration. An OleDbException counts as not migrated; other
                // exceptions propagate.
                if (tempTable.Columns.Contains("MediumCode"))
                {
                    // Data is already migrated
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (OleDbException exOledb)
            {
                return false;
            }
        }
        
        public void UpdateComponentTypeGroupTableForHyDrawCAD2019()
        {
            // Order matters: MediumCode must exist before UpdateMediumCode writes to it.
            AddMediumCodeColumn();
            UpdateMediumCode();
        }
 

        private void AddMediumCodeColumn()
        {
            try
            {
                // Adds MediumCode as VARCHAR only when it is missing; any exception is caught and
                // ignored.
                if (!CheckIfColumnExists("ComponentTypeGroup", "MediumCode"))
                {
                    string strSql = null;
                    Microsoft.Office.Interop.Access.Dao.Database Db = null;
                    var be = new Microsoft.Office.Interop.Access.Dao.DBEngineClass();
                    Db = be.OpenDatabase(datapath);
                    strSql = "ALTER TABLE ComponentTypeGroup ADD MediumCode VARCHAR";
                    TransactedCommandExicuteNonQuery(strSql);
                    Db = null;
                    be = null;
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Derives each group's MediumCode from its IsHydraulic, IsPneumatic and IsElectrical
        /// flags, collecting letters in the order H, P, E.
        /// </summary>
        private void UpdateMediumCode()
        {
            string strSql = "SELECT * FROM ComponentTypeGroup";
            try
            {
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                DataTable tempTable = FillUsingAdapterAndReturnDataTable(strSql, "tempTable");
                foreach (DataRow row in tempTable.Rows)
                {
                    var coll = new Collection();
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(row["IsHydraulic"], true, false)))
                    {
                        coll.Add("H");
                    }

                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(row["IsPneumatic"], true, false)))
                    {
                        coll.Add("P");
                    }

                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(row["IsElectrical"], true, false)))
                    {
                        coll.Add("E");
                    }

                    // Rows with two or more flags, e.g. hydraulic and electrical giving H and E,
                    // go to AddNewRowsForMultipleComponentGroupType; rows with no flag get no
                    // code.
                    if (coll.Count > 1)
                    {

                        // Multiple values found
                        AddNewRowsForMultipleComponentGroupType(coll, row);
                    } 
                    else if (coll.Count == 1)
                    {

                        // Single row found
                        strSql = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("UPDATE ComponentTypeGroup SET MediumCode='", coll[1]), "' WHERE ID="), row["ID"]));
                        // The VB Collection is 1-based, so coll[1] is the single letter. For
                        // example, a pneumatic-only row with ID 7 runs UPDATE ComponentTypeGroup
                        // SET MediumCode='P' WHERE ID=7.
                        TransactedCommandExicuteNonQuery(strSql);
                    } 

                    coll = null;
                }
            }

            catch (Exception ex)
            {
            }
        }



        #endregion
    }
}
