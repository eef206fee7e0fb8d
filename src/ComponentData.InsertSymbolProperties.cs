/*
 * Loads the property lists that the symbol-insertion and design screens show, and reads and writes
 * the empty-cavity tables, all by building SQL text and running it through this class's shared
 * query helpers. The insert-symbol builders first get a property table for a component type, turn
 * each row into a PropertySpec and, when a model code or part number resolves to a nonzero ID,
 * pre-fill each value from the stored custom data. Ports skip the database and are served by
 * ExternalPortData. MComponent.UseSQLLibrary switches the SQL form: N'...' Unicode literals, and
 * joins that are done in memory for the other catalog. Empty-cavity categories and names depend on
 * a cavity type row, which GetEmptyCavityTypeID creates on first use.
 */
using System;
using System.Data;
using System.Windows.Forms;
using FenvoRa;
using Microsoft.VisualBasic.CompilerServices;
using static HyDrawSystem.PropertySpec;

namespace FenroVel
{
    // Component Data Based on Application Id

    public partial class ComponentData : IDisposable
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Ring
        /// becomes O''Ring; a null input comes back as null through the ?. operator.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        // ''Get properties for Insert Symbol from database
        public HyDrawSystem.Properties GetPropertiesInsertSymbolByID(int ComponentID, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType unitType, string modelcode = "")
        {
            // Builds the insert-symbol property list for a component type given by ID, filling
            // values from the model code when one resolves; GetPropertiesInsertSymbol does the
            // same keyed by type name.
            var oProperties = new HyDrawSystem.Properties();
            HyDrawSystem.PropertySpec oProperty;
            DataTable oTable;
            int sModelCodeID;
            // ID 0 is reserved for ports: their properties come from ExternalPortData, which is
            // disposed before returning, and any model code passed in is ignored.
            if (ComponentID == 0)
            {
                // special case for ports. they are excluded from the componenttypes table.
                var oPort = new ExternalPortData(DataFolderPath, null);
                oProperties = oPort.GetPortPropertiesInsertSymbol(unitType);
                oPort.Dispose();
                oPort = null;
                return oProperties;
            }

            // ''Get modelcode 
            if (!string.IsNullOrEmpty(modelcode))
            {
                // Resolves the model code, or its base, to an ID; an empty modelcode leaves the ID
                // at 0, so every value below stays empty.
                sModelCodeID = getModelCodeIDbyModelCodeOrBase(modelcode);
            }
            else
            {
                sModelCodeID = 0;
            }

            // ''GetProperties
            oProperty = new HyDrawSystem.PropertySpec();
            // One row per model property of the type; each row becomes a fresh PropertySpec added
            // in the table's row order.
            oTable = GetComponentModelProperties(ComponentID);
            var loopTo = oTable.Rows.Count - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                oProperty = new HyDrawSystem.PropertySpec();
                oProperty.InternalName = Conversions.ToString(oTable.Rows[i]["InternalName"]);
                oProperty.Displayable = Conversions.ToBoolean(oTable.Rows[i]["DisplayProperty"]);
                oProperty.Visible = Conversions.ToBoolean(oTable.Rows[i]["IsVisible"]);
                oProperty.SortKey = Conversions.ToInteger(oTable.Rows[i]["SortKey"]);
                oProperty.Datatype = (EnumDataType)Conversions.ToInteger(oTable.Rows[i]["PropertyDataType"]);
                oProperty.UnitCategory = Conversions.ToInteger(oTable.Rows[i]["UnitCategory"]);
                oProperty.Name = Conversions.ToString(oTable.Rows[i]["DisplayName"]);
                // Values are only filled when the model code resolved to a nonzero ID.
                if (sModelCodeID != 0)
                {
                    // Substring, case-sensitive match: any internal name containing ModelCode gets
                    // the caller's text as typed, not a stored value.
                    if (oProperty.InternalName.Contains("ModelCode"))
                    {
                        oProperty.Value = modelcode;
                    }
                    else
                    {
                        // All other properties take the custom data stored for that model code ID
                        // under the property's internal name.
                        string sPropData = GetCustPropDataByModelCodeID(sModelCodeID.ToString(), oProperty.InternalName);
                        oProperty.Value = sPropData;
                    }
                }
                else
                {
                    oProperty.Value = string.Empty;
                }

                // The spec is dropped after adding so the next row always starts from a new object
                // rather than one already held by the collection.
                oProperties.AddProperty(oProperty);
                oProperty = null;
            }

            return oProperties;
        }

        // ''Get Design Properties for InsertSymbol from database
        public HyDrawSystem.Properties GetComponentDesignPropertiesInsertSymbolByID(int compTypeID, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            // Turns every design-property row of a type ID into a PropertySpec with no value set;
            // design properties carry no model-code data here.
            var oProperties = new HyDrawSystem.Properties();
            HyDrawSystem.PropertySpec oProperty = new HyDrawSystem.PropertySpec();
            DataTable oTable;

            // ''GetProperties
            oTable = GetComponentDesignProperties(compTypeID.ToString());
            var loopTo = oTable.Rows.Count - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                oProperty = new HyDrawSystem.PropertySpec();
                oProperty.InternalName = Conversions.ToString(oTable.Rows[i]["InternalName"]);
                oProperty.Displayable = Conversions.ToBoolean(oTable.Rows[i]["DisplayProperty"]);
                oProperty.Visible = Conversions.ToBoolean(oTable.Rows[i]["IsVisible"]);
                oProperty.SortKey = Conversions.ToInteger(oTable.Rows[i]["SortKey"]);
                oProperty.Datatype = (EnumDataType)Conversions.ToInteger(oTable.Rows[i]["PropertyDataType"]);
                oProperty.UnitCategory = Conversions.ToInteger(oTable.Rows[i]["UnitCategory"]);
                oProperty.Name = Conversions.ToString(oTable.Rows[i]["DisplayName"]);
                oProperties.AddProperty(oProperty);
                oProperty = null;
            }

            return oProperties;
        }

        // ''Get properties for Design tab from database
        public HyDrawSystem.Properties GetComponentDesignProperties(string componentType, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            // Builds the Design tab list for a type name; unlike the insert-symbol builders it
            // does not copy UnitCategory onto the spec, and uses it only to label unit-typed
            // properties.
            var oProperties = new HyDrawSystem.Properties();
            HyDrawSystem.PropertySpec oProperty;
            int sCompID;
            // The type ID depends on both the type name and ApplicationID, since the same type
            // name can exist under several applications.
            sCompID = GetCompTypeIDFromCompType(componentType, ApplicationID);

            // ''GetProperties
            oProperty = new HyDrawSystem.PropertySpec();
            DataTable oTable = GetComponentDesignProperties(sCompID.ToString());
            var loopTo = oTable.Rows.Count - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                oProperty = new HyDrawSystem.PropertySpec();
                oProperty.InternalName = Conversions.ToString(oTable.Rows[i]["InternalName"]);
                oProperty.Displayable = Conversions.ToBoolean(oTable.Rows[i]["DisplayProperty"]);
                oProperty.Visible = Conversions.ToBoolean(oTable.Rows[i]["IsVisible"]);
                oProperty.SortKey = Conversions.ToInteger(oTable.Rows[i]["SortKey"]);
                oProperty.Datatype = (EnumDataType)Conversions.ToInteger(oTable.Rows[i]["PropertyDataType"]);
                // Only properties of the Unit data type get the default unit symbol of their
                // category, for the requested unit system, appended to the name.
                if ((int)oProperty.Datatype == (int)EnumDataType.Unit)
                {
                    int UnitCategoryID = Conversions.ToInteger(oTable.Rows[i]["UnitCategory"]);
                    string Symbol = Conversions.ToString(mvarHyDrawGenData.GetDefaultUnit(UnitCategoryID, unitType));
                    // A blank or whitespace-only symbol keeps the plain display name.
                    if (string.IsNullOrEmpty(Symbol.Trim()))
                    {
                        oProperty.Name = Conversions.ToString(oTable.Rows[i]["DisplayName"]);

                    }
                    else
                    {
                        // Produces DisplayName + " {" + symbol + "}", e.g. Pressure with default
                        // symbol bar becomes Pressure {bar}.
                        oProperty.Name = Conversions.ToString(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(oTable.Rows[i]["DisplayName"], " {"), Symbol), "}"));
                    }
                }
                else
                {
                    oProperty.Name = Conversions.ToString(oTable.Rows[i]["DisplayName"]);
                }

                oProperties.AddProperty(oProperty);
                oProperty = null;
            }

            return oProperties;
        }

        /// <summary>
        /// Reads the UnitCategory column of one Properties row by its numeric ID and returns it as
        /// an int.
        /// </summary>
        public int GetPropertyUnitCategoryID(int PropertyID)
        {
            string strCmd = "Select UnitCategory From Properties where PropertyID =" + PropertyID.ToString();
            int sData;
            sData = (int)GetIntegerValueUsingCommandExecuteScalar(strCmd);
            return sData;
        }

        // ''Note that CompType and ApplicationID both are used together to determine the right comp type!
        public int GetCompTypeIDFromCompType(string[] CompType, int ApplicationID)
        {
            // Builds "ComponentTypeID from ComponentTypes where ApplicationID=n and componenttype
            // IN(...)" from the given names and returns the scalar result, so with several names
            // the first ID the query yields is used.
            string strCmd = "Select ComponentTypeID";
            strCmd = strCmd + " from ComponentTypes";
            strCmd = strCmd + " where ApplicationID=" + ApplicationID.ToString();
            strCmd = strCmd + " and componenttype IN(";
            // A single name is only added when it is not blank; with exactly one entry the closing
            // parenthesis is written here.
            if (CompType.Length == 1)
            {
                if (!string.IsNullOrEmpty(CompType[0].Trim()))
                {
                    // The SQL catalog gets N-prefixed literals so non-ASCII type names compare as
                    // Unicode strings.
                    if (MComponent.UseSQLLibrary == true)
                    {
                        strCmd = strCmd + "N'" + EscapeSqlLiteral(CompType[0]) + "')";
                    }
                    else
                    {
                        strCmd = strCmd + "'" + EscapeSqlLiteral(CompType[0]) + "')";
                    }
                }
            }
            else if (CompType.Length > 1)
            {
                // With several names, the first is written without a leading comma and each later
                // one with one, e.g. {"A","B","C"} gives IN('A','B','C').
                if (MComponent.UseSQLLibrary == true)
                {
                    strCmd = strCmd + "N'" + EscapeSqlLiteral(CompType[0]) + "'";
                }
                else
                {
                    strCmd = strCmd + "'" + EscapeSqlLiteral(CompType[0]) + "'";
                }

                var loopTo = CompType.Length - 1;
                for (int i = 1; i <= loopTo; i++)
                {
                    if (MComponent.UseSQLLibrary == true)
                    {
                        strCmd = strCmd + ",N'" + EscapeSqlLiteral(CompType[i]) + "'";
                    }
                    else
                    {
                        strCmd = strCmd + ",'" + EscapeSqlLiteral(CompType[i]) + "'";
                    }
                }

                // Closes the IN list.
                strCmd = strCmd + ")";
            }

            return (int)GetIntegerValueUsingCommandExecuteScalar(strCmd);
        }

        /// <summary>
        /// Takes a table whose first column holds display-property IDs and returns the joined
        /// display, model and design property details for those IDs, ordered by PropIndex.
        /// </summary>
        public DataTable GetDisplayPropertyInfoWithPropDetails(DataTable DisplayPropIDs)
        {
            string strCmd;
            bool IsFilterApplied = false;
            string IDFilter = string.Empty;
            // Joins the first-column values into a comma list, e.g. rows 4, 7 and 9 give "4,7,9",
            // used unquoted in both IN filters below.
            if (DisplayPropIDs.Rows.Count == 1)
            {
                IDFilter = IDFilter + DisplayPropIDs.Rows[0][0];
            }
            else if (DisplayPropIDs.Rows.Count > 1)
            {
                IDFilter = IDFilter + DisplayPropIDs.Rows[0][0];
                var loopTo = DisplayPropIDs.Rows.Count - 1;
                for (int i = 1; i <= loopTo; i++)
                {
                    IDFilter = IDFilter + "," + DisplayPropIDs.Rows[i][0];
                }
            }
            // This first query only checks whether any of the requested IDs is flagged as a design
            // property.
            strCmd = "Select * from DisplayPropertyInfo where DisplayPropID In (" + IDFilter + ") and isDesignProperty <> 0";
            DataTable objTableInfo = FillUsingAdapterAndReturnDataTable(strCmd, "isDesignProperty");
            if (objTableInfo.Rows.Count > 0)
            {
                IsFilterApplied = true;
            }

            strCmd = @"SELECT DisplayPropertyInfo.DisplayPropID, DisplayProperties.InternalName as DisplayPropInternalName, DisplayPropertyInfo.isDesignProperty,";
            strCmd = strCmd + @"DisplayPropertyInfo.Prefix, DisplayPropertyInfo.Suffix, DisplayPropertyInfo.ShowUnit, DisplayPropertyInfo.PropIndex, ";
            strCmd = strCmd + @"Properties.PropertyID, Properties.InternalName, Properties.DisplayName, Properties.PropertyDataType, Properties.UnitCategory, ";
            strCmd = strCmd + @"DesignProperties.InternalName AS DesignInternalName, DesignProperties.DisplayName AS DesignDispName, ";
            strCmd = strCmd + @"DesignProperties.UnitCategory AS DesignUnitCat FROM DisplayProperties INNER JOIN ";
            // When design properties are present, Properties is LEFT JOINed so rows whose
            // PropertyID has no Properties match are kept with nulls there; otherwise the INNER
            // JOIN keeps only rows that match a model property.
            if (IsFilterApplied)
            {
                strCmd = strCmd + @"((DisplayPropertyInfo LEFT JOIN Properties ON DisplayPropertyInfo.PropertyID = Properties.PropertyID) ";
            }
            else
            {
                strCmd = strCmd + @"((DisplayPropertyInfo INNER JOIN Properties ON DisplayPropertyInfo.PropertyID = Properties.PropertyID) ";
            }

            // DesignProperties is always LEFT JOINed on the same PropertyID, filling the
            // DesignInternalName, DesignDispName and DesignUnitCat columns when it matches, nulls
            // otherwise.
            strCmd = strCmd + @"LEFT JOIN DesignProperties ON DisplayPropertyInfo.PropertyID = DesignProperties.PropertyID) ";
            // The parentheses group the two inner joins so the outer INNER JOIN to
            // DisplayProperties applies to their combined result.
            strCmd = strCmd + @"ON DisplayProperties.PropertyID = DisplayPropertyInfo.DisplayPropID WHERE DisplayPropID In (" + IDFilter;
            strCmd = strCmd + @") order by PropIndex";
            return FillUsingAdapterAndReturnDataTable(strCmd, "DisplayPropertyInfo");
        }

        public int GetDisplayPropertyIDByInternalName(string InternalName)
        {
            string strCmd;
            // Looks up a display property's ID by exact internal name, with an N literal on the
            // SQL catalog and a plain literal otherwise.
            if (MComponent.UseSQLLibrary == true)
            {
                strCmd = "Select PropertyID From DisplayProperties Where InternalName = N'" + EscapeSqlLiteral(InternalName) + "'";
            }
            else
            {
                strCmd = "Select PropertyID From DisplayProperties Where InternalName = '" + EscapeSqlLiteral(InternalName) + "'";
            }

            return (int)GetIntegerValueUsingCommandExecuteScalar(strCmd);
        }

        // ''Get design properties of a component type from database
        public DataTable GetComponentDesignProperties(string ComponentType, int ApplicationID)
        {
            // Selects the design properties of a type named by text and application, through a
            // subquery that resolves the type ID, in SortKey order; the columns match those read
            // by the design-property builders.
            string cmd = "Select ComponentDesignProperties.PropertyID, InternalName,DisplayName,DisplayProperty,PropertyDataType,";
            cmd = cmd + " UnitCategory,ComponentDesignProperties.SortKey,ComponentDesignProperties.IsVisible FROM DesignProperties,";
            cmd = cmd + " ComponentDesignProperties Where ComponentDesignProperties.ComponentTypeId=";
            cmd = cmd + " (select ComponentTypeID from ComponentTypes where ComponentType ='" + EscapeSqlLiteral(ComponentType) + "' and ApplicationID =" + ApplicationID.ToString() + ")";
            cmd = cmd + " And ComponentDesignProperties.PropertyId=DesignProperties.PropertyId order by sortkey";
            return FillUsingAdapterAndReturnDataTable(cmd, "DesignProperties");
        }

        public DataTable GetComponentModelProperties(string ComponentType, int ApplicationID)
        {
            try
            {
                // Also selects UseMasterList, MandatoryItem, TableName, LinkedTableName and
                // InternalFieldName, which the builders in this file do not read but other callers
                // of this table can.
                string cmd = "Select ComponentProperties.PropertyID, InternalName,DisplayName,DisplayProperty,UseMasterList, PropertyDataType, ";
                cmd = cmd + "UnitCategory, ComponentProperties.SortKey,ComponentProperties.IsVisible,MandatoryItem,TableName,LinkedTableName,InternalFieldName FROM ";
                cmd = cmd + "Properties, ComponentProperties Where ComponentProperties.ComponentTypeId=";
                cmd = cmd + " (select ComponentTypeID from ComponentTypes where ComponentType ='" + EscapeSqlLiteral(ComponentType) + "' and ApplicationID =" + ApplicationID.ToString() + ")";
                cmd = cmd + " And ComponentProperties.PropertyId=Properties.PropertyId order by sortkey";
                return FillUsingAdapterAndReturnDataTable(cmd, "ModelProperties");
            }

            catch (Exception)
            {
            }

            // Any exception while building or running the query ends here, and the caller gets
            // null instead of a table.
            return null;
        }

        public DataTable GetComponentDisplayProperties(string ComponentType, int ApplicationId)
        {
            // Display properties of a type, sorted by DisplayName rather than SortKey.
            string cmd = "Select ComponentDisplayProperties.PropertyID, InternalName,DisplayName,ComponentDisplayProperties.IsVisible FROM DisplayProperties, ComponentDisplayProperties ";
            cmd = cmd + " Where ComponentDisplayProperties.PropertyId=DisplayProperties.PropertyId and  ComponentDisplayProperties.ComponentTypeId=";
            cmd = cmd + " (select ComponentTypeID from ComponentTypes where ComponentType ='" + EscapeSqlLiteral(ComponentType) + "' and ApplicationID =" + ApplicationId.ToString() + ")";
            cmd = cmd + " order by DisplayName";
            return FillUsingAdapterAndReturnDataTable(cmd, "ComponetDisplayProperties");
        }

        // ''Get all properties from database
        public HyDrawSystem.Properties GetPropertiesInsertSymbol(string componentType, int ApplicationId, HyDrawSystem.Utilities.EnumUnitType unitType, string modelcode = "")
        {
            // Name-keyed counterpart of GetPropertiesInsertSymbolByID: same row mapping and the
            // same model-code value rules.
            var oProperties = new HyDrawSystem.Properties();
            HyDrawSystem.PropertySpec oProperty;
            int sModelCodeID;
            DataTable oTable;
            // Exact, case-sensitive match on "Port"; ports are not in ComponentTypes, so their
            // list comes from ExternalPortData, disposed before returning.
            if (componentType == "Port")
            {
                // special case for ports. they are excluded from the componenttypes table.
                var oPort = new ExternalPortData(DataFolderPath, null);
                oProperties = oPort.GetPortPropertiesInsertSymbol(unitType);
                oPort.Dispose();
                oPort = null;
                return oProperties;
            }

            // ''Get modelcode 
            if (!string.IsNullOrEmpty(modelcode))
            {
                // A model code that does not resolve gives ID 0, and every value below is then
                // left empty.
                sModelCodeID = getModelCodeIDbyModelCodeOrBase(modelcode);
            }
            else
            {
                sModelCodeID = 0;
            }

            // ''GetProperties
            oProperty = new HyDrawSystem.PropertySpec();
            oTable = GetComponentModelProperties(componentType, ApplicationId);
            var loopTo = oTable.Rows.Count - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                oProperty = new HyDrawSystem.PropertySpec();
                oProperty.InternalName = Conversions.ToString(oTable.Rows[i]["InternalName"]);
                oProperty.Displayable = Conversions.ToBoolean(oTable.Rows[i]["DisplayProperty"]);
                oProperty.Visible = Conversions.ToBoolean(oTable.Rows[i]["IsVisible"]);
                oProperty.SortKey = Conversions.ToInteger(oTable.Rows[i]["SortKey"]);
                oProperty.Datatype = (EnumDataType)Conversions.ToInteger(oTable.Rows[i]["PropertyDataType"]);
                oProperty.UnitCategory = Conversions.ToInteger(oTable.Rows[i]["UnitCategory"]);
                oProperty.Name = Conversions.ToString(oTable.Rows[i]["DisplayName"]);
                if (sModelCodeID != 0)
                {
                    // Properties whose internal name contains ModelCode receive the caller's text;
                    // all others are read by model code ID and internal name.
                    if (oProperty.InternalName.Contains("ModelCode"))
                    {
                        oProperty.Value = modelcode;
                    }
                    else
                    {
                        string sPropData = GetCustPropDataByModelCodeID(sModelCodeID.ToString(), oProperty.InternalName);
                        oProperty.Value = sPropData;
                    }
                }
                else
                {
                    oProperty.Value = string.Empty;
                }

                oProperties.AddProperty(oProperty);
                oProperty = null;
            }

            return oProperties;
        }

        // ''Get Design Properties for InsertSymbol from database
        public HyDrawSystem.Properties GetComponentDesignPropertiesInsertSymbol(string componentType, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            // Turns each design-property row of a named type into a value-less PropertySpec,
            // keeping UnitCategory, unlike GetComponentDesignProperties with a unit type.
            var oProperties = new HyDrawSystem.Properties();
            HyDrawSystem.PropertySpec oProperty = new HyDrawSystem.PropertySpec();
            DataTable oTable;

            // ''GetProperties
            oTable = GetComponentDesignProperties(componentType, ApplicationID);
            var loopTo = oTable.Rows.Count - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                oProperty = new HyDrawSystem.PropertySpec();
                oProperty.InternalName = Conversions.ToString(oTable.Rows[i]["InternalName"]);
                oProperty.Displayable = Conversions.ToBoolean(oTable.Rows[i]["DisplayProperty"]);
                oProperty.Visible = Conversions.ToBoolean(oTable.Rows[i]["IsVisible"]);
                oProperty.SortKey = Conversions.ToInteger(oTable.Rows[i]["SortKey"]);
                oProperty.Datatype = (EnumDataType)Conversions.ToInteger(oTable.Rows[i]["PropertyDataType"]);
                oProperty.UnitCategory = Conversions.ToInteger(oTable.Rows[i]["UnitCategory"]);
                oProperty.Name = Conversions.ToString(oTable.Rows[i]["DisplayName"]);
                oProperties.AddProperty(oProperty);
                oProperty = null;
            }

            return oProperties;
        }

        public DataTable GetPropertyDetailsByID(int PropertyID)
        {
            // Returns every column of the Properties row with this ID.
            string strCmd = "Select * From Properties where PropertyID =" + PropertyID.ToString();
            return FillUsingAdapterAndReturnDataTable(strCmd, "Properties");
        }

        public DataTable GetDesignProperties(string InternalName)
        {
            // Matches the internal name exactly, with a plain literal even on the SQL catalog.
            string cmd = "Select * From DesignProperties Where InternalName = '" + EscapeSqlLiteral(InternalName) + "'";
            return FillUsingAdapterAndReturnDataTable(cmd, "DesignProperties");
        }

        public HyDrawSystem.Properties GetPropertiesInsertSymbolByPartNumber(string componentType, int ApplicationId, HyDrawSystem.Utilities.EnumUnitType unitType, string PartNumber)
        {
            // Part-number variant of GetPropertiesInsertSymbol: the part number is resolved to a
            // model code ID, which then selects the stored custom data.
            var oProperties = new HyDrawSystem.Properties();
            HyDrawSystem.PropertySpec oProperty;
            int sPartNumberID;
            DataTable oTable;
            // Ports are served from ExternalPortData, so the part number is not used for them.
            if (componentType == "Port")
            {
                // special case for ports. they are excluded from the componenttypes table.
                var oPort = new ExternalPortData(DataFolderPath, null);
                oProperties = oPort.GetPortPropertiesInsertSymbol(unitType);
                oPort.Dispose();
                oPort = null;
                return oProperties;
            }

            if (!string.IsNullOrEmpty(PartNumber))
            {
                // An empty part number, or one that resolves to 0, leaves every value empty.
                sPartNumberID = getModelCodeIDbyPartNumber(PartNumber);
            }
            else
            {
                sPartNumberID = 0;
            }

            oProperty = new HyDrawSystem.PropertySpec();
            oTable = GetComponentModelProperties(componentType, ApplicationId);
            var loopTo = oTable.Rows.Count - 1;
            for (int i = 0; i <= loopTo; i++)
            {
                oProperty = new HyDrawSystem.PropertySpec();
                oProperty.InternalName = Conversions.ToString(oTable.Rows[i]["InternalName"]);
                oProperty.Displayable = Conversions.ToBoolean(oTable.Rows[i]["DisplayProperty"]);
                oProperty.Visible = Conversions.ToBoolean(oTable.Rows[i]["IsVisible"]);
                oProperty.SortKey = Conversions.ToInteger(oTable.Rows[i]["SortKey"]);
                oProperty.Datatype = (EnumDataType)Conversions.ToInteger(oTable.Rows[i]["PropertyDataType"]);
                oProperty.UnitCategory = Conversions.ToInteger(oTable.Rows[i]["UnitCategory"]);
                oProperty.Name = Conversions.ToString(oTable.Rows[i]["DisplayName"]);
                if (sPartNumberID != 0)
                {
                    // Properties whose internal name contains PartNumber take the caller's part
                    // number as typed.
                    if (oProperty.InternalName.Contains("PartNumber"))
                    {
                        oProperty.Value = PartNumber;
                    }
                    else
                    {
                        // The ID from the part number lookup is passed as a model code ID, the
                        // same key the model-code builders use.
                        string sPropData = GetCustPropDataByModelCodeID(sPartNumberID.ToString(), oProperty.InternalName);
                        oProperty.Value = sPropData;
                    }
                }
                else
                {
                    oProperty.Value = string.Empty;
                }

                oProperties.AddProperty(oProperty);
                oProperty = null;
            }

            return oProperties;
        }

        public DataTable GetPropertiesDisplayNameAndInternalName()
        {
            // Lists every property's display and internal name, without filtering by component
            // type.
            string cmd = "Select DisplayName , InternalName From Properties";
            return FillUsingAdapterAndReturnDataTable(cmd, "Properties");
        }

        public DataTable GetPropertyTypeAndInternalName()
        {
            string cmd;
            // The SQL catalog joins PropertyDataType to return the type name in a PropertyType
            // column.
            if (MComponent.UseSQLLibrary == true)
            {
                cmd = "select PropertyDataType.PropertyType , Properties.DisplayName , properties.InternalName from PropertyDataType , properties where Properties.PropertyDataType = PropertyDataType.PropertyTypeID ";
                return FillUsingAdapterAndReturnDataTable(cmd, "Properties");
            }
            else
            {
                // The other catalog reads the numeric PropertyDataType column and then passes the
                // same table to AddPropertyTypeToDataTable before returning it.
                string cmdStr = "SELECT PropertyDataType, DisplayName, InternalName FROM Properties";
                DataTable _properties = FillUsingAdapterAndReturnDataTable(cmdStr, "Properties");
                AddPropertyTypeToDataTable(_properties);
                return _properties;
            }
        }

        public DataTable GetPropertyUnitTypeAndDisplayName()
        {
            // Returns UnitCategory with the display and internal name of every property.
            string cmd = "select Properties.UnitCategory , Properties.DisplayName , properties.InternalName from properties ";
            return FillUsingAdapterAndReturnDataTable(cmd, "Properties");
        }

        // ''' <summary>
        // ''' Retrieve Empty Cavity Symbol Path
        // ''' </summary>
        public string GetEmptyCavityFolderName(ref short ApplicationID)
        {
            try
            {
                // Looks up the symbol folder of the empty-cavity type for the application; any
                // exception yields an empty string.
                string cmdStr = "Select SymbolPath from InterfaceEmptyCavityType where InternalName = '"
                                    + EmptyCavityInternalName + "' AND ApplicationID = " + ApplicationID.ToString();
                return GetStringValueUsingCommandExecuteScalar(cmdStr);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        public DataTable GetEmptyCavityProperties(ref short ApplicationID)
        {
            // The innermost query finds the empty-cavity type ID, the middle one its linked
            // property IDs with their SortKey, and the outer join attaches the property details.
            try
            {
                // ''/-This will get the properties associated with EmptyCavity.
                string strCmd = "Select PropertyID, InternalName,DisplayName,DisplayProperty,UnitCategory,PropertyDataType, SortKey" +
                                " from " +
                                "(Select PropertyID,InternalName,DisplayName,DisplayProperty,UnitCategory,PropertyDataType, SortKey " +
                                " from Properties, " +
                                " (Select PropID, SortKey from InterfaceEmptyCavityProperties where TypeID = " +
                                " (Select TypeID from InterfaceEmptyCavityType where InternalName = '" + EmptyCavityInternalName +
                                "' AND ApplicationID = " + ApplicationID.ToString() + ")) as T1 where Properties.PropertyID = T1.PropID )";
                DataTable objTableInfo = FillUsingAdapterAndReturnDataTable(strCmd, "tempTable");
                return objTableInfo;
            }
            catch (Exception ex)
            {
                // On failure the caller gets an empty table rather than null, so it can iterate
                // without a check.
                return new DataTable();
            }
        }

        public short GetEmptyCavityCategoryID(string Category, short ApplicationID)
        {
            try
            {
                // Resolves the type ID of the application's empty-cavity type, then the category
                // of that type with the given name; any exception returns 0.
                string sCmd = "SELECT CategoryID FROM InterfaceEmptyCategory WHERE TypeID = " +
                "(Select TypeID from InterfaceEmptyCavityType where InternalName = '" + EmptyCavityInternalName +
                "' AND ApplicationID = " + ApplicationID.ToString() + ")" + " AND Category = '" + EscapeSqlLiteral(Category) + "'";
                return (short)GetIntegerValueUsingCommandExecuteScalar(sCmd);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        // ''' <summary>
        // ''' Retrieve EmptyCavityID from Design Database
        // ''' </summary>
        private short GetEmptyCavityTypeID(short ApplicationID)
        {
            try
            {
                // Returns the type ID, creating the type row on first use.
                string cmdStr = "Select TypeID from InterfaceEmptyCavityType where InternalName = '"
                                + EmptyCavityInternalName + "' AND ApplicationID = " + ApplicationID.ToString();
                short TypeID = (short)GetIntegerValueUsingCommandExecuteScalar(cmdStr);
                // A result of 0 is taken as "no type row yet", which triggers the insert below.
                if (TypeID == 0)
                {
                    // ''Create EmptyCavity Here
                    if (AddEmptyCavityType(ApplicationID) == true)
                    {
                        // The same query runs again after the insert so the new row's ID is
                        // returned; if the insert fails the 0 stands.
                        TypeID = (short)GetIntegerValueUsingCommandExecuteScalar(cmdStr);
                    }
                }

                return TypeID;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }


        // ''' <summary>
        // ''' Create internal Cavity Name
        // ''' </summary>
        private bool AddEmptyCavityType(short ApplicationID)
        {
            try
            {
                // Inserts the fixed type name, the EmptyCavityInternalName and the default symbol
                // folder for the given application.
                string CavityTypeName = "Empty Cavity";
                string InternalName = EmptyCavityInternalName;
                string symbolPath = "Miscellaneous Symbols";
                string strCmd = "Insert Into InterfaceEmptyCavityType(TypeName, InternalName, ApplicationID, SymbolPath) " +
                                "Values('" + CavityTypeName + "', '" + InternalName + "', " + ApplicationID +
                                ", '" + symbolPath + "')";
                // Reports the result of the transacted insert; an exception also gives false.
                bool taSucceeded = TransactedCommandExicuteNonQuery(strCmd, "", 0, 0);
                return taSucceeded;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        // ''' <summary>
        // ''' Create Catgegory for EmptyCavity. Eg: Flanged
        // ''' </summary>
        public bool AddEmptyCavityCategory(string Category, short ApplicationID)
        {
            try
            {
                // Ensures the cavity type exists first, creating it if needed, so the category row
                // can reference its ID.
                short EmptyCavityTypeID = GetEmptyCavityTypeID(ApplicationID);
                // The category name also fills Description.
                string strCmd = "Insert Into InterfaceEmptyCategory(Category, TypeID, Description) " +
                                "Values('" + EscapeSqlLiteral(Category) + "'," + EmptyCavityTypeID.ToString() + ", '" + EscapeSqlLiteral(Category) + "')";
                bool taSucceeded = TransactedCommandExicuteNonQuery(strCmd, "", 0, 0);
                return taSucceeded;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        // ''' <summary>
        // ''' Add Empty Cavity Names. Eg; R1, R1.5
        // ''' </summary>
        public bool AddEmptyCavityName(string CavityName, short CategoryID, string SymbolName, string DefinedBy)
        {
            try
            {
                // The cavity name must first resolve to a nonzero ID through GetCavityID for the
                // given DefinedBy; otherwise nothing is inserted and false is returned.
                int CavityNameID = GetCavityID(CavityName, DefinedBy);
                if (CavityNameID != 0)
                {
                    // The cavity name also fills Description, and SymbolName is stored as given.
                    string strCmd = "Insert Into InterfaceEmptyCavity(Name, CategoryID, Description, CavityNameID, SymbolName) " +
                                    "Values('" + EscapeSqlLiteral(CavityName) + "', " + CategoryID.ToString() + ", '" + EscapeSqlLiteral(CavityName) + "', " +
                                    CavityNameID.ToString() + ", '" + EscapeSqlLiteral(SymbolName) + "')";
                    bool taSucceeded = TransactedCommandExicuteNonQuery(strCmd, "", 0, 0);
                    return taSucceeded;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public int GetPropertyIDFromInternalName(string InternalName)
        {
            // Exact match on internal name; the scalar result is returned as is.
            string strCmd = "SELECT PropertyID FROM Properties WHERE InternalName = '" + EscapeSqlLiteral(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(strCmd);
        }

        public int GetInterfaceCavityID(string CavityName)
        {
            // Looks up an empty cavity's ID by exact name.
            string strCmd = "SELECT InterfaceCavityID FROM InterfaceEmptyCavity WHERE Name = '" + EscapeSqlLiteral(CavityName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(strCmd);
        }

        // ''' <summary>
        // ''' Checks if a property exists in the InterfaceCavity
        // ''' </summary>
        private bool IsPropertyLinkedWithEmptyCavity(string CavityName, string PropInternalName)
        {
            try
            {
                // Counts value rows that link the named cavity to the property, resolving both IDs
                // by name inside the query text.
                string strCmd = "SELECT Count(*) FROM InterfaceCavityPropertyValue WHERE InterfaceCavityID = " +
                                GetInterfaceCavityID(CavityName) + " AND PropertyID =" +
                                GetPropertyIDFromInternalName(PropInternalName);
                int sData = GetIntegerValueUsingCommandExecuteScalar(strCmd);
                // A count of 0, or any exception, counts as not linked, which makes the caller
                // insert instead of update.
                if (sData == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes each property value of the given set for one empty cavity, updating rows that
        /// already exist and inserting the rest.
        /// </summary>
        public bool UpdateEmptyCavitiesProperties(HyDrawSystem.Properties oProps, string CavityName,
            ref string strMsg, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            short CavityID;
            short PropertyID;
            try
            {
                // Resolves the cavity ID once; both IDs are narrowed to short to fill the
                // statements.
                CavityID = (short)GetInterfaceCavityID(CavityName);
                foreach (HyDrawSystem.PropertySpec oProp in oProps)
                {
                    PropertyID = (short)GetPropertyIDFromInternalName(oProp.InternalName);
                    // Each property's existence check runs its own query, so the choice between
                    // update and insert is made property by property.
                    if (IsPropertyLinkedWithEmptyCavity(CavityName, oProp.InternalName))
                    {
                        string strCmd = "UPDATE InterfaceCavityPropertyValue SET PropertyValue='" +
                                            EscapeSqlLiteral(Conversions.ToString(oProp.Value)) + "' WHERE InterfaceCavityID = " + CavityID + " AND PropertyID =" +
                                            PropertyID;
                        // Each statement is its own transacted call, and the method returns false
                        // at the first one that fails without running the rest.
                        bool taSucceeded = TransactedCommandExicuteNonQuery(strCmd, "", 0, 0);
                        // ''Update to the database
                        if (!taSucceeded)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // ''Update to the database
                        string strCmd = "INSERT INTO InterfaceCavityPropertyValue(InterfaceCavityID, PropertyID, PropertyValue) VALUES(" +
                                            CavityID.ToString() + ", " + PropertyID.ToString() + ", '" + EscapeSqlLiteral(Conversions.ToString(oProp.Value)) + "')";
                        // Inserts a new value row for a property not yet linked to the cavity; the
                        // value is converted to text and escaped.
                        bool taSucceeded = TransactedCommandExicuteNonQuery(strCmd, "", 0, 0);
                        if (!taSucceeded)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // Only exceptions write strMsg: the exception text followed by the localized
                // resource message.
                strMsg = e.Message + "  " + oResManager.GetString("ErrorOccurredWhileUpdatingEmptyCavitiesProperties");
                return false;
            }
        }

        public DataTable getModelCodeInfobyModelCode(string modelCode)
        {
            // Doubles single quotes in place before the value goes into the literal; this does not
            // go through EscapeSqlLiteral.
            modelCode = modelCode.Replace("'", "''");
            // The tables are joined in the WHERE clause, so a model code whose type row is
            // missing returns no rows.
            // Applications is a table of HyDrawData: only the SQL catalog is joined with it here.
            string strCmd = " Select Components.ModelCodeID , Components.ModelCode  , ComponentTypes.ComponentType, Components.ApplicationID, Components.ComponentTypeID " + (MComponent.UseSQLLibrary ? ", Applications.Application  " : "");
            strCmd = strCmd + " from Components ,ComponentTypes " + (MComponent.UseSQLLibrary ? ",Applications " : "");
            if (MComponent.UseSQLLibrary == true)
            {
                // On the SQL catalog the model code is an N-prefixed Unicode literal.
                strCmd = strCmd + " Where ModelCode =N'" + modelCode + "'  and ";
            }
            else
            {
                strCmd = strCmd + " Where ModelCode = '" + modelCode + "'  and ";
            }

            strCmd = strCmd + " ComponentTypes.ComponentTypeID = Components.ComponentTypeID ";
            if (MComponent.UseSQLLibrary == true)
                return FillUsingAdapterAndReturnDataTable(strCmd + " and  Applications.ApplicationID = components.ApplicationID ", "ModelCodeInfo");
            DataTable modelCodeInfo = FillUsingAdapterAndReturnDataTable(strCmd, "ModelCodeInfo");
            // Adds an untyped Application column to the other catalog's result so callers see the
            // same columns on either catalog.
            modelCodeInfo.Columns.Add("Application");
            foreach (DataRow infoRow in modelCodeInfo.Rows)
                infoRow["Application"] = mvarHyDrawGenData.GetApplicationName(Conversions.ToInteger(infoRow["ApplicationID"]));
            return modelCodeInfo;
        }
    }
}
