/*
 * Maintains connection-line property rows, the pipe and tube tables and the display-property
 * tables through SQL strings run over the shared oConn connection and the class's command helpers.
 * UpdateDataBaseForConnectionLineProps adds any missing nominal size, ID, OD, wall thickness and
 * material properties and creates the pipe, material and line-type tables, all in one transaction.
 * UpdateDatabaseForDisplayProperties creates the display tables the display-property methods read
 * and write, then fills them from the displayable model and design properties. The pipe and tube
 * methods turn line type and material names into IDs, filter PipesNTubes joined to the per-value
 * TableName tables, and convert thresholds between unit systems when asked.
 */
using System;
using System.Data;
using System.Data.OleDb;
using FenvoRa;
using HyDrawSystem.Utilities;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VestLocalization;

namespace FenroVel
{
    public partial class ConnectionLineData : IDisposable
    {
        /// <summary>
        /// Updates the database for connection line props.
        /// </summary>
        /// <returns></returns>
        public bool UpdateDataBaseForConnectionLineProps()
        {
            // Inserts whichever of the five connection properties are missing, then creates the
            // PipesNTubes, PipeNTubeMaterial and ConnectionLineType tables and seeds the line
            // types, all in one transaction. Any failed step rolls back and returns false, and
            // true comes only after the commit.
            string intName = "NominalSize";
            string dispName = oResManager.GetString("NominalSize");
            int dataType = 2;
            int unitType = 29;
            // Existence is checked by internal name before the transaction opens. A property
            // already present is left as it is, with its stored type and flags.
            bool exist = isPropertyExistsByInternalName("NominalSize");
            bool idExist = isPropertyExistsByInternalName("ID");
            bool odExist = isPropertyExistsByInternalName("OD");
            bool wallExist = isPropertyExistsByInternalName("WallThickness");
            bool matExist = isPropertyExistsByInternalName("Material");
            string sql;

            // Begin a transaction
            OleDbTransaction myTrans = null;
            // If no transaction can be started, nothing has been written yet, so returning false
            // leaves the database as it was.
            try
            {
                myTrans = oConn.BeginTransaction();
            }
            catch (Exception)
            {
                return false;
            }

            if (!exist)
            {
                // NominalSize is stored as data type 1 with unit category 0. Like every property
                // inserted here, it is not displayed, not editable and mandatory.
                dataType = 1;
                unitType = 0;
                intName = "NominalSize";
                dispName = oResManager.GetString("NominalSize");
                sql = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType," +
                       "UnitCategory,DisplayProperty, AllowEdit,MandatoryItem)" +
                       " Values(" + MComponent.AddQuotes(intName) + "," +
                       MComponent.AddQuotes(dispName) + "," +
                       dataType + "," + unitType + "," +
                       MComponent.GetBooleanValue(false) + "," + MComponent.GetBooleanValue(false) + "," +
                       MComponent.GetBooleanValue(true) + ")";
                // A failed insert rolls back the whole transaction, so a property added earlier in
                // this method is not kept on its own.
                if (!CommandExicuteNonQuery(sql, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
            }

            // These values are reset because the NominalSize branch changed them. Without the
            // reset, ID, OD and WallThickness would be inserted with type 1 and category 0
            // whenever NominalSize was missing.
            dataType = 2;
            unitType = 29;

            // ID, OD and WallThickness share data type 2 and unit category 29. Data type 2 is what
            // the display fill methods turn into ShowUnit true.
            if (!idExist)
            {
                intName = "ID";
                dispName = oResManager.GetString("ID");
                sql = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType," +
                    "UnitCategory,DisplayProperty, AllowEdit,MandatoryItem)" +
                    " Values(" + MComponent.AddQuotes(intName) + "," +
                    MComponent.AddQuotes(dispName) + "," +
                    dataType + "," + unitType + "," + MComponent.GetBooleanValue(false) + "," +
                    MComponent.GetBooleanValue(false) + "," +
                    MComponent.GetBooleanValue(true) + ")";
                if (!CommandExicuteNonQuery(sql, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
            }

            if (!odExist)
            {
                intName = "OD";
                dispName = oResManager.GetString("OD");
                sql = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType," +
                    "UnitCategory,DisplayProperty, AllowEdit,MandatoryItem)" +
                    " Values(" + MComponent.AddQuotes(intName) + "," +
                    MComponent.AddQuotes(dispName) + "," +
                    dataType + "," + unitType + "," + MComponent.GetBooleanValue(false) + "," +
                    MComponent.GetBooleanValue(false) + "," +
                    MComponent.GetBooleanValue(true) + ")";
                if (!CommandExicuteNonQuery(sql, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
            }

            if (!wallExist)
            {
                intName = "WallThickness";
                dispName = oResManager.GetString("WallThickness");
                sql = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType," +
                    "UnitCategory,DisplayProperty, AllowEdit,MandatoryItem)" +
                    " Values(" + MComponent.AddQuotes(intName) + "," +
                    MComponent.AddQuotes(dispName) + "," +
                    dataType + "," + unitType + "," + MComponent.GetBooleanValue(false) + "," +
                    MComponent.GetBooleanValue(false) + "," +
                    MComponent.GetBooleanValue(true) + ")";
                if (!CommandExicuteNonQuery(sql, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
            }

            if (!matExist)
            {
                // Material switches back to type 1 and category 0, the same pair as NominalSize.
                dataType = 1;
                unitType = 0;
                intName = "Material";
                dispName = oResManager.GetString("Material");
                sql = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType," +
                    "UnitCategory,DisplayProperty, AllowEdit,MandatoryItem)" +
                    " Values(" + MComponent.AddQuotes(intName) + "," +
                    MComponent.AddQuotes(dispName) + "," +
                    dataType + "," + unitType + "," +
                    MComponent.GetBooleanValue(false) + "," + MComponent.GetBooleanValue(false) + "," +
                    MComponent.GetBooleanValue(true) + ")";
                if (!CommandExicuteNonQuery(sql, myTrans))
                {
                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }
            }
            // The tables are created without any existence check. If one CREATE fails, the
            // property rows inserted above are rolled back with it. LineID is a COUNTER key, and
            // AddPipeOrTube reads Max(LineID) to find a row it has just added.
            sql = "CREATE TABLE PipesNTubes (" +
                "LineID " + MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY, " +
                "LineTypeID " + MComponent.GetDataType("long") + "," +
                "MaterialID " + MComponent.GetDataType("long") + ", " +
                "RatedPressure " + MComponent.GetDataType("Double") + ", " +
                "NominalSize " + MComponent.GetDataType("TEXT(20)") + "," +
                "ID " + MComponent.GetDataType("Double") + "," +
                "OD " + MComponent.GetDataType("Double") + "," +
                "WallThickness " + MComponent.GetDataType("Double") + ")";
            if (!CommandExicuteNonQuery(sql, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            // PipeNTubeMaterial maps the MaterialID stored in PipesNTubes to a material name of up
            // to 50 characters.
            sql = "CREATE TABLE PipeNTubeMaterial (" +
                "MaterialID " + MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY, " +
                "Material " + MComponent.GetDataType("TEXT(50)") + ")";
            if (!CommandExicuteNonQuery(sql, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            // ConnectionLineType maps LineTypeID to a line type name, and the select methods join
            // PipesNTubes through it.
            sql = "CREATE TABLE ConnectionLineType (" +
                "LineTypeID " + MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY, " +
                "LineType " + MComponent.GetDataType("TEXT(20)") + ")";

            if (!CommandExicuteNonQuery(sql, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            // Pipe is inserted before Tube. The select methods fall back to LineTypeID 1 when no
            // line type name is given.
            sql = " Insert into ConnectionLineType ( LineType) values('Pipe')";

            if (!CommandExicuteNonQuery(sql, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            sql = " Insert into ConnectionLineType ( LineType) values('Tube')";

            if (!CommandExicuteNonQuery(sql, myTrans))
            {
                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            //Finally commit the transaction
            myTrans.Commit();
            myTrans.Dispose();
            return true;
        }

        /// <summary>
        /// Adds the new idod and other properties.
        /// </summary>
        public void AddNewIDODAndOtherProperties()
        {
            // Appends the five properties to every connection type after its current largest sort
            // key, in a fixed order. For example, a type whose largest key is 7 gets NominalSize
            // at 8, ID at 9, OD at 10, WallThickness at 11 and Material at 12. The property rows
            // must already exist, and UpdateDataBaseForConnectionLineProps inserts them.
            int nomInchPropID = GetPropertyIDByInternalName("NominalSize");
            int idPropID = GetPropertyIDByInternalName("ID");
            int odPropID = GetPropertyIDByInternalName("OD");
            int tPropID = GetPropertyIDByInternalName("WallThickness");
            int matPropID = GetPropertyIDByInternalName("Material");
            DataTable dt = GetConnectionTypes();

            foreach (DataRow dr in dt.Rows)
            {
                int connID = Conversions.ToInteger(dr["ConnectionTypeID"]);
                // The short sort key widens to int in the additions below, so maxSortKey + 5 does
                // not wrap even at the short limit.
                short maxSortKey = GetMaxSortKey(connID);
                LinkPropertytoConnectionType(connID, nomInchPropID, maxSortKey + 1);
                LinkPropertytoConnectionType(connID, idPropID, maxSortKey + 2);
                LinkPropertytoConnectionType(connID, odPropID, maxSortKey + 3);
                LinkPropertytoConnectionType(connID, tPropID, maxSortKey + 4);
                LinkPropertytoConnectionType(connID, matPropID, maxSortKey + 5);
            }
        }
        /// <summary>
        /// Updates the database for display properties.
        /// </summary>
        /// <returns></returns>
        public bool UpdateDatabaseForDisplayProperties()
        {
            // Creates the three display tables in one transaction and commits only when all three
            // succeed. Each failure level rolls back and returns false. InternalName is UNIQUE, so
            // the database rejects a second display property with the same internal name.
            string sql = "CREATE TABLE ConnectionDisplayProperties (" +
                   "PropertyID " + MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY, " +
                   "InternalName " + MComponent.GetDataType("TEXT(100)") + " UNIQUE, " +
                   "DisplayName " + MComponent.GetDataType("TEXT(100)") + ")";

            OleDbTransaction myTrans = null;
            try
            {
                myTrans = oConn.BeginTransaction();
            }
            catch (Exception)
            {
                return false;
            }

            if (CommandExicuteNonQuery(sql, myTrans))
            {
                // ConnectionDisplayPropertyInfo has no key. A row is addressed by DisplayPropID
                // together with PropIndex, which is how the update, delete and exist methods below
                // find it.
                sql = "CREATE TABLE ConnectionDisplayPropertyInfo (" +
                  "DisplayPropID " + MComponent.GetDataType("long") + ", " +
                  "PropertyID " + MComponent.GetDataType("long") + ", " +
                  "isDesignProperty " + MComponent.GetDataType("LOGICAL") + ", " +
                  "Prefix " + MComponent.GetDataType("TEXT(20)") + ", " +
                  "Suffix " + MComponent.GetDataType("TEXT(20)") + ", " +
                  "ShowUnit " + MComponent.GetDataType("LOGICAL") + ", " +
                  "PropIndex " + MComponent.GetDataType("Integer") + " " + ")";

                if (CommandExicuteNonQuery(sql, myTrans))
                {
                    // LinkConnectionDisplayProperty pairs a connection type with a display
                    // property and a visibility flag.
                    sql = "CREATE TABLE LinkConnectionDisplayProperty (" +
                   "ConnectionTypeId " + MComponent.GetDataType("long") + ", " +
                   "PropertyID  " + MComponent.GetDataType("long") + ", " +
                   "isVisible " + MComponent.GetDataType("LOGICAL") + ")";

                    if (CommandExicuteNonQuery(sql, myTrans))
                    {
                        // The fill steps run after the commit, outside the transaction, and their
                        // results do not change the return value, so true means only that the
                        // tables were created. Model properties are added before design
                        // properties. A design property whose internal name matches a model
                        // property's therefore hits the UNIQUE InternalName column.
                        myTrans.Commit();
                        myTrans.Dispose();
                        AddDisplayPropertiesForModelProperty();
                        AddDisplayPropertiesForDesignProperty();
                        return true;
                    }

                    myTrans.Rollback();
                    myTrans.Dispose();
                    return false;
                }

                myTrans.Rollback();
                myTrans.Dispose();
                return false;
            }

            myTrans.Rollback();
            myTrans.Dispose();
            return false;
        }

        /// <summary>
        /// Adds the display properties for design property.
        /// </summary>
        /// <returns></returns>
        private bool AddDisplayPropertiesForDesignProperty()
        {

            // Builds one display property for each displayable design property, copying its names,
            // and links it to each connection type that carries that design property. Rows are
            // handled in DisplayName order, and the first failed insert or link returns false. No
            // transaction is opened here, so rows written before a failure are not removed by this
            // method.
            DataTable dt = this.GetDisplayableDesignProperties();

            foreach (DataRow dr in dt.Rows)
            {
                int propID = Conversions.ToInteger(dr["PropertyID"]);
                string intName = Conversions.ToString(dr["InternalName"]);
                string dispName = Conversions.ToString(dr["DisplayName"]);
                int propType = Conversions.ToInteger(dr["PropertyDataType"]);
                bool showUnit = false;
                // Only data type 2 turns ShowUnit on; any other type shows no unit.
                if (propType == 2)
                {
                    showUnit = true;
                }
                // The insert helper returns object, so its result is compared with true through
                // the Visual Basic runtime before being turned into a bool.
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayProperty(dispName, intName),
                                                                                         true,
                                                                                         false)))
                {
                    // The new row's ID is looked up by display name, but the table enforces
                    // uniqueness only on InternalName. This lookup therefore depends on display
                    // names being distinct.
                    int displayPropID = this.GetDisplayPropertyID(dispName);
                    // The info row is marked as a design property, gets an empty prefix and
                    // suffix, and uses PropIndex 1, the only index this fill assigns.
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayPropertyInfo(displayPropID, propID, true, string.Empty, string.Empty, showUnit, 1), true, false)))
                    {

                        DataTable dt1 = this.GetConnecTypesWithDesignProperty(propID);

                        foreach (DataRow dr1 in dt1.Rows)
                        {
                            int ConnectionTypeId = Conversions.ToInteger(dr1["ConnectionTypeId"]);
                            // A failed link ends the whole fill at once, and later properties get
                            // no display rows.
                            if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.LinktConnectionTypeToDisplayProperty(displayPropID, ConnectionTypeId, true), false, false)))
                            {
                                return false;
                            }
                        }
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
        /// Adds the display properties for model property.
        /// </summary>
        /// <returns></returns>
        private bool AddDisplayPropertiesForModelProperty()
        {

            // Follows the same steps as the design-property fill, but over ConnectionProperty rows
            // whose DisplayProperty flag is true. It sets isDesignProperty to false and takes
            // connection types from LinkConnectionProperty.
            DataTable dt = this.GetDisplayableModelProperties();

            foreach (DataRow dr in dt.Rows)
            {
                int propID = Conversions.ToInteger(dr["PropertyID"]);
                string intName = Conversions.ToString(dr["InternalName"]);
                string dispName = Conversions.ToString(dr["DisplayName"]);
                int propType = Conversions.ToInteger(dr["PropertyDataType"]);
                bool showUnit = false;
                if (propType == 2)
                {
                    showUnit = true;
                }
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayProperty(dispName, intName),
                                                                                         true,
                                                                                         false)))
                {
                    int displayPropID = this.GetDisplayPropertyID(dispName);
                    // isDesignProperty false is what sets these info rows apart from the ones the
                    // design-property fill writes.
                    if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.AddDisplayPropertyInfo(displayPropID, propID, false, string.Empty, string.Empty, showUnit, 1), true, false)))
                    {

                        DataTable dt1 = this.GetConnecTypesWithProperty(propID);

                        foreach (DataRow dr1 in dt1.Rows)
                        {
                            int ConnectionTypeId = Conversions.ToInteger(dr1["ConnectionTypeId"]);
                            if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(this.LinktConnectionTypeToDisplayProperty(displayPropID, ConnectionTypeId, true), false, false)))
                            {
                                return false;
                            }
                        }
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
        /// Linkts the type of the connection type to display property.
        /// </summary>
        /// <param name="displayPropID">The display property identifier.</param>
        /// <param name="ConnectionTypeId">The connection type identifier.</param>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        /// <returns></returns>
        public object LinktConnectionTypeToDisplayProperty(int displayPropID, int ConnectionTypeId, bool isVisible)
        {

            // The parameters arrive as display property first, then connection type. The SQL
            // writes the connection type first and puts the display property ID into the
            // PropertyID column.
            string strSql = "Insert Into LinkConnectionDisplayProperty(ConnectionTypeId,PropertyID,isVisible) " +
                   "Values(" + ConnectionTypeId + "," + displayPropID + "," + MComponent.GetBooleanValue(isVisible) + ")";

            return this.TransactedCommandExicuteNonQuery(strSql);
        }

        /// <summary>
        /// Gets the type of the connec types with design property.
        /// </summary>
        /// <param name="PropertyID">The property identifier.</param>
        /// <returns></returns>
        public DataTable GetConnecTypesWithDesignProperty(int PropertyID)
        {
            // Returns a single ConnectionTypeId column. An empty table means no connection type
            // links this design property, so the fill creates no links for it.
            string strSql = "Select ConnectionTypeId FROM " +
                       " LinkConnectionDesignProperty Where PropertyId= " + PropertyID;

            DataTable oDataTbl = this.FillUsingAdapterAndReturnDataTable(strSql, "ConnectionsWithDesignProperty");
            return oDataTbl;
        }

        /// <summary>
        /// Gets the type of the connec types with property.
        /// </summary>
        /// <param name="PropertyID">The property identifier.</param>
        /// <returns></returns>
        public DataTable GetConnecTypesWithProperty(int PropertyID)
        {
            // Same query as the design variant, but it reads the link table for ordinary
            // connection properties.
            string strSql = "Select ConnectionTypeId FROM " +
                       " LinkConnectionProperty Where PropertyId= " + PropertyID;

            DataTable oDataTbl = this.FillUsingAdapterAndReturnDataTable(strSql, "ConnectionsWithProperty");
            return oDataTbl;
        }

        /// <summary>
        /// Gets the displayable model properties.
        /// </summary>
        /// <returns></returns>
        public DataTable GetDisplayableModelProperties()
        {
            string strSql;
            bool flag = true;
            // The true flag is written by MComponent.GetBooleanValue, the same way the inserts
            // write their booleans. Rows whose DisplayProperty is false, such as the five added by
            // UpdateDataBaseForConnectionLineProps, are left out.
            strSql = "Select * " +
                        " From ConnectionProperty where DisplayProperty = " + MComponent.GetBooleanValue(flag) +
                        " order by DisplayName";

            var oDataTbl = this.FillUsingAdapterAndReturnDataTable(strSql, "DisplayableProperties");
            return oDataTbl;
        }

        /// <summary>
        /// Gets the displayable design properties.
        /// </summary>
        /// <returns></returns>
        public DataTable GetDisplayableDesignProperties()
        {
            bool flag = true;
            // Same filter and DisplayName ordering as the model query, run over
            // ConnectionDesignProperty.
            string strSql = "Select * " +
                        " From ConnectionDesignProperty where DisplayProperty = " + MComponent.GetBooleanValue(flag) +
                        " order by DisplayName";

            var oDataTbl = this.FillUsingAdapterAndReturnDataTable(strSql, "DisplayableDesignProperties");
            return oDataTbl;
        }

        /// <summary>
        /// Gets the display properties.
        /// </summary>
        /// <returns></returns>
        public DataTable GetDisplayProperties()
        {
            string strSql = "Select * " +
                        "FROM ConnectionDisplayProperties order by DisplayName";

            var oDataTbl = this.FillUsingAdapterAndReturnDataTable(strSql, "DisplayProperties");
            return oDataTbl;
        }

        /// <summary>
        /// Gets the display property identifier.
        /// </summary>
        /// <param name="displayName">Display name of the display.</param>
        /// <returns></returns>
        public int GetDisplayPropertyID(string displayName)
        {
            string strSql;

            // Apostrophes are doubled so the name stays inside the quoted literal; for example A'B
            // is searched as 'A''B'. A null name is searched as an empty string.
            strSql = "Select PropertyID From ConnectionDisplayProperties " +
                "Where DisplayName = '" + (displayName ?? string.Empty).Replace("'", "''") + "'";

            return this.GetIntegerValueUsingCommandExecuteScalar(strSql);
        }

        /// <summary>
        /// Gets the display property identifier by internal name.
        /// </summary>
        /// <param name="InternalName">Name of the internal.</param>
        /// <returns></returns>
        public int GetDisplayPropertyIDByInternalName(string InternalName)
        {
            string strSql;

            // Same lookup keyed on InternalName, the column the table holds unique, so at most one
            // row can match.
            strSql = "Select PropertyID From ConnectionDisplayProperties " +
                "Where InternalName = '" + (InternalName ?? string.Empty).Replace("'", "''") + "'";

            return this.GetIntegerValueUsingCommandExecuteScalar(strSql);
        }

        /// <summary>
        /// Adds the display property information.
        /// </summary>
        /// <param name="displayPropID">The display property identifier.</param>
        /// <param name="PropertyID">The property identifier.</param>
        /// <param name="isDesignProp">if set to <c>true</c> [is design property].</param>
        /// <param name="Prefix">The prefix.</param>
        /// <param name="Suffix">The suffix.</param>
        /// <param name="ShowUnit">if set to <c>true</c> [show unit].</param>
        /// <param name="PropIndex">Index of the property.</param>
        /// <param name="oTrans">The oTrans.</param>
        /// <returns></returns>
        public object AddDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp,
            string Prefix, string Suffix, bool ShowUnit, int PropIndex, OleDbTransaction oTrans)
        {

            // This overload runs the insert on the caller's transaction. The overload without
            // oTrans builds the same statement.
            string oSql = "Insert Into ConnectionDisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) " +
                "Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp) + "," +
                MComponent.AddQuotes(Prefix) + "," + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit) + "," + PropIndex + ")";
            return this.TransactedCommandExicuteNonQuery(oSql, oTrans);
        }

        /// <summary>
        /// Adds the display property information.
        /// </summary>
        /// <param name="displayPropID">The display property identifier.</param>
        /// <param name="PropertyID">The property identifier.</param>
        /// <param name="isDesignProp">if set to <c>true</c> [is design property].</param>
        /// <param name="Prefix">The prefix.</param>
        /// <param name="Suffix">The suffix.</param>
        /// <param name="ShowUnit">if set to <c>true</c> [show unit].</param>
        /// <param name="PropIndex">Index of the property.</param>
        /// <returns></returns>
        public object AddDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp,
            string Prefix, string Suffix, bool ShowUnit, int PropIndex)
        {

            // Same insert as the transacted overload, run through the one-argument helper. The
            // display fill methods call this one.
            string oSql = "Insert Into ConnectionDisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) " +
                "Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp) + "," +
                MComponent.AddQuotes(Prefix) + "," + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit) + "," + PropIndex + ")";
            return this.TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Adds the display property.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="IntName">Name of the int.</param>
        /// <param name="oTrans">The oTrans.</param>
        /// <returns></returns>
        public object AddDisplayProperty(string Name, string IntName, OleDbTransaction oTrans)
        {
            // IntName fills InternalName and Name fills DisplayName, the reverse of the parameter
            // order.
            string oSql = "Insert Into ConnectionDisplayProperties(InternalName,DisplayName) " +
                "Values(" + MComponent.AddQuotes(IntName) + "," + MComponent.AddQuotes(Name) + ")";

            return TransactedCommandExicuteNonQuery(oSql, oTrans);
        }

        /// <summary>
        /// Adds the display property.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="IntName">Name of the int.</param>
        /// <returns></returns>
        public object AddDisplayProperty(string Name, string IntName)
        {
            // Same insert without a caller-supplied transaction. The fill methods use this
            // overload and then find the row again by Name.
            string oSql = "Insert Into ConnectionDisplayProperties(InternalName,DisplayName) " +
                "Values(" + MComponent.AddQuotes(IntName) + "," + MComponent.AddQuotes(Name) + ")";

            return TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Updates the display property.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="internalName">Name of the internal.</param>
        /// <returns></returns>
        public object UpdateDisplayProperty(string Name, string internalName)
        {
            // Renames by internal name. The new display name is quoted by MComponent.AddQuotes,
            // while the key is escaped inline by doubling apostrophes.
            string oSql = "Update ConnectionDisplayProperties Set DisplayName =" + MComponent.AddQuotes(Name) +
                " where InternalName = '" + (internalName ?? string.Empty).Replace("'", "''") + "'";

            return TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Updates the display property.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <param name="PropertyID">The property identifier.</param>
        /// <returns></returns>
        public object UpdateDisplayProperty(string Name, int PropertyID)
        {
            // Renames by PropertyID. An unknown ID matches no row.
            string oSql = "Update ConnectionDisplayProperties Set DisplayName =" + MComponent.AddQuotes(Name) +
                " where PropertyID =" + PropertyID;

            return TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Updates the display property information.
        /// </summary>
        /// <param name="displayPropID">The display property identifier.</param>
        /// <param name="PropertyID">The property identifier.</param>
        /// <param name="isDesignProp">if set to <c>true</c> [is design property].</param>
        /// <param name="Prefix">The prefix.</param>
        /// <param name="Suffix">The suffix.</param>
        /// <param name="ShowUnit">if set to <c>true</c> [show unit].</param>
        /// <param name="PropIndex">Index of the property.</param>
        /// <returns></returns>
        public object UpdateDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp,
            string Prefix, string Suffix, bool ShowUnit, int PropIndex)
        {

            // The row is addressed by DisplayPropID and PropIndex, so those two cannot be changed
            // here. PropertyID, the design flag, prefix, suffix and ShowUnit are overwritten, and
            // a null prefix or suffix is stored as an empty string.
            string oSql = "Update ConnectionDisplayPropertyInfo Set PropertyID = " + PropertyID + ",isDesignProperty =" + MComponent.GetBooleanValue(isDesignProp) + "," +
                "Prefix ='" + (Prefix ?? string.Empty).Replace("'", "''") + "',Suffix ='" + (Suffix ?? string.Empty).Replace("'", "''") + "',ShowUnit =" + MComponent.GetBooleanValue(ShowUnit) + " where" +
                " DisplayPropID = " + displayPropID + " and PropIndex =" + PropIndex;
            return this.TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Deletes the display property.
        /// </summary>
        /// <param name="PropName">Name of the property.</param>
        /// <returns></returns>
        public bool DeleteDisplayProperty(string PropName)
        {
            // The info rows are deleted before the parent display property so that no info row is
            // left pointing at a removed ID. An unknown name, with ID 0 or less, deletes nothing.
            int PropertyID = GetDisplayPropertyID(PropName);
            if (PropertyID > 0)
            {
                DeleteDisplayPropertyInfo(PropertyID);
                string oSql = "Delete From ConnectionDisplayProperties where PropertyID = " + PropertyID;
                return TransactedCommandExicuteNonQuery(oSql);
            }
            return false;
        }

        /// <summary>
        /// Deletes the display property information.
        /// </summary>
        /// <param name="DisplayPropID">The display property identifier.</param>
        /// <param name="PropertyIndex">Index of the property.</param>
        /// <returns></returns>
        public bool DeleteDisplayPropertyInfo(int DisplayPropID, int PropertyIndex)
        {
            // Removes the single info row at one PropIndex. The one-argument overload below
            // removes every info row of the display property.
            string oSql = "Delete From ConnectionDisplayPropertyInfo where DisplayPropID = " + DisplayPropID + " and PropIndex =" + PropertyIndex;
            return TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Deletes the display property information.
        /// </summary>
        /// <param name="DisplayPropID">The display property identifier.</param>
        /// <returns></returns>
        public bool DeleteDisplayPropertyInfo(int DisplayPropID)
        {
            // DeleteDisplayProperty calls this before it deletes the parent row.
            string oSql = "Delete From ConnectionDisplayPropertyInfo where DisplayPropID = " + DisplayPropID;
            return TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Displays the property information exist.
        /// </summary>
        /// <param name="DisplayPropID">The display property identifier.</param>
        /// <param name="PropertyIndex">Index of the property.</param>
        /// <returns></returns>
        public bool DisplayPropertyInfoExist(int DisplayPropID, int PropertyIndex)
        {

            string oSql = "Select * From ConnectionDisplayPropertyInfo where DisplayPropID = " + DisplayPropID + " and PropIndex =" + PropertyIndex;
            int count = GetIntegerValueUsingCommandExecuteScalar(oSql);
            if (count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the display property information.
        /// </summary>
        /// <param name="displayPropID">The display property identifier.</param>
        /// <returns></returns>
        public DataTable GetDisplayPropertyInfo(int displayPropID)
        {
            string strSql;

            // Ordered by PropIndex so the entries come back in index order.
            strSql = "Select * From ConnectionDisplayPropertyInfo where DisplayPropID = " + displayPropID + " order by PropIndex";

            var oDataTbl = this.FillUsingAdapterAndReturnDataTable(strSql, "DisplayPropertyInfo");
            return oDataTbl;
        }

        /// <summary>
        /// Gets the component linked display properties.
        /// </summary>
        /// <param name="ConnID">The connection identifier.</param>
        /// <returns></returns>
        public DataTable GetConnectionLinkedDisplayProperties(int ConnID)
        {
            // The three tables are joined in the WHERE clause: ConnectionType filters by ConnID,
            // and the link table ties it to display properties. Links are returned whether
            // isVisible is true or false, and a type with no links gives an empty table.
            string strSql = "Select ConnectionDisplayProperties.PropertyID, ConnectionDisplayProperties.InternalName," +
                "ConnectionDisplayProperties.DisplayName FROM ConnectionDisplayProperties," +
                " ConnectionType,LinkConnectionDisplayProperty";

            strSql += " Where ConnectionType.ConnectionTypeID =" + ConnID +
                      " And LinkConnectionDisplayProperty.ConnectionTypeID = ConnectionType.ConnectionTypeID" +
                      " And LinkConnectionDisplayProperty.PropertyID = ConnectionDisplayProperties.PropertyID";

            var oDataTbl = this.FillUsingAdapterAndReturnDataTable(strSql, "ComponetDisplayProperties");
            return oDataTbl;
        }

        /// <summary>
        /// Deletes the display property connection type link.
        /// </summary>
        /// <param name="compTypeID">The comp type identifier.</param>
        /// <param name="propertyID">The property identifier.</param>
        /// <returns></returns>
        public bool DeleteDisplayPropertyConnectionTypelink(int compTypeID, int propertyID)
        {
            // Removes only the link. The display property and its info rows stay.
            string oSql = "Delete From LinkConnectionDisplayProperty" +
                " Where ConnectionTypeID = " + compTypeID +
                " and PropertyID = " + propertyID;

            return this.TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Determines whether [is display property linked to connection type] [the specified conntype identifier].
        /// </summary>
        /// <param name="conntypeID">The conntype identifier.</param>
        /// <param name="PropertyID">The property identifier.</param>
        /// <returns></returns>
        public bool IsDisplayPropertyLinkedToConnectionType(int conntypeID, int PropertyID)
        {
            // Any count above zero, including duplicate links for the same pair, gives true.
            string oSql = "Select Count(*) From LinkConnectionDisplayProperty where " +
                " ConnectionTypeID =" + conntypeID + " and PropertyID = " + PropertyID;

            int count = this.GetIntegerValueUsingCommandExecuteScalar(oSql);
            if (count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is pipe or tube exists] [the specified linetype].
        /// </summary>
        /// <param name="Linetype">The linetype.</param>
        /// <param name="Material">The material.</param>
        /// <param name="NominalSize">Size of the nominal.</param>
        /// <param name="ID">The identifier.</param>
        /// <returns></returns>
        public bool isPipeOrTubeExists(string Linetype, string Material, string NominalSize, double ID)
        {
            // Names are turned into IDs first, and the material ID goes into the SQL as text. The
            // inner join means only lines with a TableNameID entry can match, and ID must equal
            // the stored value exactly. ID is formatted with a fixed culture, so its text does not
            // follow the user's locale.
            string matType = GetPTMaterialID(Material).ToString();
            int lineType = GetLineTypeID(Linetype);
            string oSql = "Select count (*) From PipesNTubes inner join TableNameID on PipesNTubes.LineID = TableNameID.LineID where LineTypeID =" + lineType +
                " and MaterialID =" + matType + " and NominalSize =" + MComponent.AddQuotes(NominalSize) +
                " and ID =" + ID.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"));

            return GetBooleanValueUsingCommandExecuteScalar(oSql);
        }

        /// <summary>
        /// Gets the pipe or tube identifier.
        /// </summary>
        /// <param name="Linetype">The linetype.</param>
        /// <param name="Material">The material.</param>
        /// <param name="NominalSize">Size of the nominal.</param>
        /// <param name="ID">The identifier.</param>
        /// <returns></returns>
        public int GetPipeOrTubeID(string Linetype, string Material, string NominalSize, double ID)
        {
            // Uses the same filters as isPipeOrTubeExists and returns the matching row's LineID.
            string matType = GetPTMaterialID(Material).ToString();
            int lineType = GetLineTypeID(Linetype);
            string oSql = "Select PipesNTubes.LineID From PipesNTubes inner join TableNameID on PipesNTubes.LineID = TableNameID.LineID where LineTypeID =" + lineType +
                " and MaterialID =" + matType + " and NominalSize =" + MComponent.AddQuotes(NominalSize) +
                " and ID =" + ID.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-EN"));

            return GetIntegerValueUsingCommandExecuteScalar(oSql);
        }

        /// <summary>
        /// Selects the pipe or tube by pressure and identifier.
        /// </summary>
        /// <param name="LineType">Type of the line.</param>
        /// <param name="Material">The material.</param>
        /// <param name="ID">The identifier.</param>
        /// <param name="pressure">The pressure.</param>
        /// <param name="UnitType">Type of the unit.</param>
        /// <returns></returns>
        public DataTable SelectPipeOrTubeByPressureAndID(string LineType, string Material,
            double ID, double pressure, EnumUnitType UnitType)
        {

            // The left joins keep lines that lack an ID, OD or wall-thickness entry, with those
            // columns empty. When the ID filter below applies, it drops such lines, because it
            // tests TableNameID.ID.
            string oSql = "Select Material,RatedPressure,NominalSize,ID,OD,WallThickness From ((PipesNTubes left Join TableNameID On PipesNTubes.LineID = TableNameID.LineID) left Join TableNameOD On PipesNTubes.LineID = TableNameOD.LineID) left Join TableNameWallThickness On PipesNTubes.LineID = TableNameWallThickness.LineID, ConnectionLineType,PipeNTubeMaterial";
            oSql = oSql + " where PipesNTubes.LineTypeID= ConnectionLineType.LineTypeID and ";
            oSql += " PipesNTubes.MaterialID = PipeNTubeMaterial.MaterialID";
            // With no line type name the search uses LineTypeID 1. With no material name it covers
            // every material.
            int LineTypeID = 1;
            if (!string.IsNullOrEmpty(LineType))
            {
                LineTypeID = GetLineTypeID(LineType);
            }

            // The line type filter is always applied, unlike the material, ID and pressure
            // filters.
            oSql = oSql + " and  PipesNTubes.LineTypeID = " + LineTypeID;

            if (!string.IsNullOrEmpty(Material))
            {
                string MaterialID = GetPTMaterialID(Material).ToString();
                oSql = oSql + " and  PipesNTubes.MaterialID = " + MaterialID;
            }

            // Thresholds are converted to the stored unit system only when the caller's unit type
            // differs from the current data unit type. A value of 0 or less skips that filter
            // entirely.
            EnumUnitType DataUnitType = mvarHyDrawGenData.GetCurrentDataUnitType();
            int decPlace = 0;
            if (ID > 0)
            {
                if (DataUnitType != UnitType)
                {
                    // Worked example: ID 3 with factor 2.5 and decPlace 0 gives 7.5, which
                    // Math.Round rounds to the even value 8. Lines with TableNameID.ID of 8 or
                    // more then match.
                    double decTemp = GetCurntUnitToDBUnitConFactor(mvarHyDrawGenData, ref decPlace, "ID", UnitType);
                    ID = Math.Round(ID * decTemp, decPlace);
                }
                // InvariantCulture keeps a period as the decimal separator in the SQL text,
                // whatever the user's locale.
                oSql = oSql + " and  TableNameID.ID >= " + ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // Pressure follows the same rule as ID. At 0 or less there is no pressure limit;
            // otherwise rows need RatedPressure at or above the converted value.
            if (pressure > 0)
            {
                if (DataUnitType != UnitType)
                {
                    // decPlace is passed by ref again, so the pressure is rounded to the places
                    // returned for RatedPressure, not those from the ID step.
                    double decTemp = GetCurntUnitToDBUnitConFactor(mvarHyDrawGenData, ref decPlace, "RatedPressure", UnitType);
                    pressure = Math.Round(pressure * decTemp, decPlace);
                }
                oSql = oSql + " and  PipesNTubes.RatedPressure >= " + pressure.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // The smallest qualifying ID comes first, and among equal IDs the lowest rated
            // pressure.
            oSql += " order by ID,RatedPressure";
            DataTable oDataTbl = this.FillUsingAdapterAndReturnDataTable(oSql, "LineType");
            // The rows come back in the unit system the limits were given in.
            ChangeTableValuesToCurntUnit(ref oDataTbl, UnitType);
            return oDataTbl;
        }

        /// <summary>
        /// Selects the pipe or tube by pressure and identifier for apps.
        /// </summary>
        /// <param name="LineType">Type of the line.</param>
        /// <param name="Material">The material.</param>
        /// <param name="ID">The identifier.</param>
        /// <param name="pressure">The pressure.</param>
        /// <param name="UnitType">Type of the unit.</param>
        /// <returns></returns>
        public DataTable SelectPipeOrTubeByPressureAndIDForApps(string LineType, string Material,
            double ID, double pressure, EnumUnitType UnitType)
        {
            // Builds the same query as SelectPipeOrTubeByPressureAndID but converts nothing.
            // Thresholds are compared as given, rows come back as stored, and UnitType is not
            // used.
            string oSql = "Select Material,RatedPressure,NominalSize,ID,OD,WallThickness From ((PipesNTubes left Join TableNameID On PipesNTubes.LineID = TableNameID.LineID) left Join TableNameOD On PipesNTubes.LineID = TableNameOD.LineID) left Join TableNameWallThickness On PipesNTubes.LineID = TableNameWallThickness.LineID, ConnectionLineType,PipeNTubeMaterial";
            oSql = oSql + " where PipesNTubes.LineTypeID= ConnectionLineType.LineTypeID and ";
            oSql += " PipesNTubes.MaterialID = PipeNTubeMaterial.MaterialID";
            int LineTypeID = 1;
            if (!string.IsNullOrEmpty(LineType))
            {
                LineTypeID = GetLineTypeID(LineType);
            }

            oSql = oSql + " and  PipesNTubes.LineTypeID = " + LineTypeID;

            if (!string.IsNullOrEmpty(Material))
            {
                string MaterialID = GetPTMaterialID(Material).ToString();
                oSql = oSql + " and  PipesNTubes.MaterialID = " + MaterialID;
            }

            if (ID > 0)
            {
                oSql = oSql + " and  TableNameID.ID >= " + ID.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (pressure > 0)
            {
                oSql = oSql + " and  PipesNTubes.RatedPressure >= " + pressure.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            oSql += " order by ID,RatedPressure";
            var oDataTbl = this.FillUsingAdapterAndReturnDataTable(oSql, "LineType");
            return oDataTbl;
        }

        /// <summary>
        /// Deletes the pipe or tube.
        /// </summary>
        /// <param name="LineID">The line identifier.</param>
        /// <returns></returns>
        public bool DeletePipeOrTube(int LineID)
        {
            // Deletes only the PipesNTubes row. The ID, OD and wall-thickness rows kept for this
            // LineID in the TableName tables are not touched here.
            string oSql = "Delete From PipesNTubes where LineID =" + LineID;
            return this.TransactedCommandExicuteNonQuery(oSql);
        }

        /// <summary>
        /// Adds the pipe or tube.
        /// </summary>
        /// <param name="LineType">Type of the line.</param>
        /// <param name="Material">The material.</param>
        /// <param name="RatedPressure">The rated pressure.</param>
        /// <param name="NominalSize">Size of the nominal.</param>
        /// <param name="ID">The identifier.</param>
        /// <param name="OD">The od.</param>
        /// <param name="WallThickness">The wall thickness.</param>
        /// <returns></returns>
        public double AddPipeOrTube(string LineType, string Material, double RatedPressure, string NominalSize,
            double ID, double OD, double WallThickness)
        {
            // An unknown material gives ID 0, so it is added to PipeNTubeMaterial and looked up
            // again. If that add fails, MaterialID stays 0 and the insert goes ahead with it.
            string MaterialID = GetPTMaterialID(Material).ToString();
            int LineTypeID = GetLineTypeID(LineType);
            if (Conversions.ToDouble(MaterialID) == 0)
            {
                if (AddPTMaterial(Material))
                {
                    MaterialID = GetPTMaterialID(Material).ToString();
                }
            }

            string oSql = " Insert into PipesNTubes (LineTypeID,MaterialID,RatedPressure,NominalSize) ";
            // The pressure goes in as a quoted string formatted with the current culture, so
            // Access must convert it to Double. Under a comma-decimal locale it arrives as, for
            // example, "12,5".
            oSql = oSql + " Values(" + LineTypeID + "," + MaterialID + "," + MComponent.AddQuotes(RatedPressure.ToString()) + "," +
                        MComponent.AddQuotes(NominalSize) + ")";

            // ID, OD and WallThickness are kept in the TableName tables, under the new row's LineID.
            bool added = this.TransactedCommandExicuteNonQuery(oSql);
            if (added)
            {
                // The new row is taken to be the one with the largest LineID. The three values are
                // passed as strings formatted with the current culture, and their results do not
                // affect the return value.
                int LineID = GetIntegerValueUsingCommandExecuteScalar("Select Max(LineID) From PipesNTubes");
                AddPipeOrTubeOtherProperties(LineID, ID.ToString(), "ID");
                AddPipeOrTubeOtherProperties(LineID, OD.ToString(), "OD");
                AddPipeOrTubeOtherProperties(LineID, WallThickness.ToString(), "WallThickness");
            }
            return Conversions.ToDouble(added);
        }

    }
}
