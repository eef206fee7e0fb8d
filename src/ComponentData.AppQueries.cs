/*
 * Runs read queries that give the application component model data, property definitions, display
 * and design property layouts, linked symbols, documents and accessories. Each query is built as a
 * SQL string and passed to FillUsingAdapterAndReturnDataTable or a scalar helper. Text arguments
 * have their single quotes doubled before they are spliced in. Several methods branch on
 * FenvoRa.MComponent.UseSQLLibrary: that path joins the unit tables inside SQL, while the other
 * runs a simpler query and adds the unit and display-name columns afterwards through helper
 * methods. GetModelPropertiesNew combines a type's property definitions with one model's data row
 * to build an editable property collection.
 */
namespace FenroVel
{

    public partial class ComponentData : System.IDisposable
    {
        /// <summary>
        /// Builds one PropertySpec for each property row returned by GetComponentModelProperties
        /// for the component type, in the row order of that table. Each spec takes its value from
        /// the matching column of the model's data row from GetModelDataForApp. The result is an
        /// empty Properties object when the model code is blank or whitespace, or when compTypeID
        /// is 0, so callers get a collection rather than null in those cases.
        /// </summary>
        public HyDrawSystem.Properties GetModelPropertiesNew(int modelCodeID, int compTypeID, string CompleteModelcode, 
                                                             HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            HyDrawSystem.Properties arrProps = new HyDrawSystem.Properties();

            if (System.String.IsNullOrEmpty(CompleteModelcode.Trim()))
            {
                return arrProps;
            }

            if (compTypeID == 0)
            {
                return arrProps;
            }
            // The model data is fetched once before the loop. Only its first row is read for every
            // property, so the method assumes the code identifies a single model.
            System.Data.DataTable dtModelData = GetModelDataForApp(compTypeID, CompleteModelcode, 
                                                                   unitType);
            System.Data.DataTable dtComponentModelProperties = GetComponentModelProperties(compTypeID);

            for (int i = 0, loopTo = dtComponentModelProperties.Rows.Count - 1; i <= loopTo; i++)
            {
                HyDrawSystem.PropertySpec newProp = new HyDrawSystem.PropertySpec();
                newProp.InternalName = System.Convert.ToString(dtComponentModelProperties.Rows[i]["InternalName"]);
                newProp.Displayable = System.Convert.ToBoolean(dtComponentModelProperties.Rows[i]["DisplayProperty"]);
                newProp.Visible = System.Convert.ToBoolean(dtComponentModelProperties.Rows[i]["IsVisible"]);
                newProp.SortKey = System.Convert.ToInt32(dtComponentModelProperties.Rows[i]["SortKey"]);
                // PropertyDataType is stored as an integer and cast straight to the enum. A number
                // the enum does not define still casts, but it will not match eNumeric.
                newProp.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)System.Convert.ToInt32(dtComponentModelProperties.Rows[i]["PropertyDataType"]);
                newProp.UnitCategory = System.Convert.ToInt32(dtComponentModelProperties.Rows[i]["UnitCategory"]);
                if (newProp.Datatype == HyDrawSystem.PropertySpec.EnumDataType.eNumeric)
                {
                    // Only numeric properties get a unit suffix in their name. The unit depends on
                    // both the property's unit category and the unit system requested by the
                    // caller.
                    int intUnitType = System.Convert.ToInt32(dtComponentModelProperties.Rows[i]["UnitCategory"]);
                    string sUnit = mvarHyDrawGenData.GetDefaultUnit(intUnitType, unitType);
                    if (System.String.IsNullOrEmpty(sUnit.Trim()))
                    {
                        newProp.Name = System.Convert.ToString(dtComponentModelProperties.Rows[i]["DisplayName"]);
                    }
                    else
                    {
                        // Appends the unit in braces. For example, DisplayName "Flow" with default
                        // unit "gpm" becomes "Flow {gpm}". When GetDefaultUnit returns a blank
                        // string, the plain display name is used instead.
                        newProp.Name = System.Convert.ToString(System.Convert.ToString(System.Convert.ToString(dtComponentModelProperties.Rows[i]["DisplayName"]) + " {" + sUnit) + "}");
                    }
                }
                else
                {
                    newProp.Name = System.Convert.ToString(dtComponentModelProperties.Rows[i]["DisplayName"]);
                }



                // The model code property is matched without regard to case and takes the complete
                // code passed in by the caller, not a database column. This holds even when the
                // data row has a ModelCode column.
                if (newProp.InternalName.ToUpper() == "MODELCODE")
                {
                    newProp.Value = CompleteModelcode;
                }
                else if (dtModelData.Columns.Contains(newProp.InternalName))
                {
                    // Numeric values are stored in the database's unit and are converted to the
                    // caller's unit system before display. Non-numeric values are used as the
                    // database text.
                    string sValue = System.Convert.ToString(dtModelData.Rows[0][newProp.InternalName]);
                    if (newProp.Datatype == HyDrawSystem.PropertySpec.EnumDataType.eNumeric)
                    {
                        sValue = System.Convert.ToString(ConvertValueFromDBUnitToCurrentUnit(mvarHyDrawGenData, 
                                                                                             newProp.InternalName, 
                                                                                             sValue, unitType));
                    }
                    newProp.Value = sValue;
                }
                else
                {
                    // A property with no matching column in the model data gets an empty string,
                    // so every spec added has a non-null string value.
                    newProp.Value = "";
                }
                // The starting value is recorded alongside the current value after any unit
                // conversion, so both hold the same displayed text.
                newProp.InitalValue = newProp.Value;
                arrProps.AddProperty(newProp);
                newProp = null;

            }


            return arrProps;
        }

        /// <summary>
        /// Builds a filter fragment for column param. With operator "=", the fragment is a LIKE
        /// match whose shape depends on where "%" appears in the value. Any other operator is
        /// joined directly between the column and the quoted value. For example, Prop "&gt;" with
        /// value "10" on column Size gives Size&gt;'10'. Quotes in the value are doubled in every
        /// branch.
        /// </summary>
        private string ExpressionBuild(string Prop, string paramval, string param)
        {
            string ExpressionBuildRet = default;
            if (Prop == "=")
            {
                if (!paramval.Contains("%"))
                {
                    // With no "%" in the value, "=" becomes a contains match. For example, "abc"
                    // gives param LIKE '%abc%'.
                    ExpressionBuildRet = param + " LIKE '%" + paramval.Trim().Replace("'", "''") + "%'";
                }
                else if (paramval.IndexOf("%") != 0 & !(paramval.LastIndexOf("%") == paramval.Length - 1) & paramval.IndexOf("%") == paramval.LastIndexOf("%"))
                {
                    // Reached only when exactly one "%" sits strictly inside the value. The value
                    // is split into a prefix test and a suffix test. For example, "ab%cd" gives
                    // param LIKE 'ab%' AND param LIKE '%cd'.
                    string[] Splitted = paramval.Split("%".ToCharArray());
                    ExpressionBuildRet = param + " LIKE '" + Splitted[0].Trim().Replace("'", "''") + "%' AND " + param + " LIKE '%" + Splitted[1].Trim().Replace("'", "''") + "'";
                }
                else
                {
                    // A leading or trailing "%", or more than one "%", is passed through as the
                    // LIKE pattern, so the caller's wildcards are used as written.
                    ExpressionBuildRet = param + " LIKE '" + paramval.Trim().Replace("'", "''") + "'";
                }
            }
            else
            {
                ExpressionBuildRet = param + Prop + "'" + paramval.Trim().Replace("'", "''") + "'";
            }

            return ExpressionBuildRet;
        }

        /// <summary>
        /// Relies on a naming pattern: for TableName T, the query reads column T.T from master
        /// table T. It joins T to link table ComponentT on the TID column. For example, "Voltage"
        /// selects Voltage.Voltage from ComponentVoltage and Voltage, joined on VoltageID.
        /// TableName is inserted unescaped as identifiers. Rows are limited to models whose
        /// BaseModel equals ModelFamily, and a null family becomes an empty literal.
        /// </summary>
        public System.Data.DataTable GetMasterTableByModelFamily(string ModelFamily, string TableName)
        {
            string oSql = "Select distinct " + TableName + "." + TableName;
            oSql = oSql + " From Component" + TableName + " , " + TableName + " where ";
            oSql = oSql + "Component" + TableName + ".ModelCodeID In( Select modelcodeID from components where BaseModel='" + ModelFamily?.Replace("'", "''") + "') and ";
            oSql = oSql + "Component" + TableName + "." + TableName + "ID=" + TableName + "." + TableName + "ID";
            return FillUsingAdapterAndReturnDataTable(oSql, TableName);
        }

        /// <summary>
        /// Same master-table pattern as GetMasterTableByModelFamily. Here the models are selected
        /// by component type name through a join of Components and ComponentTypes instead of by
        /// base model.
        /// </summary>
        public System.Data.DataTable GetMasterTableByComponentType(string ComponentType, string TableName)
        {
            string oSql = "Select distinct " + TableName + "." + TableName;
            oSql = oSql + " From Component" + TableName + " , " + TableName + " where ";
            oSql = oSql + "Component" + TableName + ".ModelCodeID In( Select modelcodeID from components,ComponentTypes where ComponentTypes.ComponentType='" + ComponentType?.Replace("'", "''") + "' and ComponentTypes.ComponentTypeID=Components.ComponentTypeID ) and ";
            oSql = oSql + "Component" + TableName + "." + TableName + "ID=" + TableName + "." + TableName + "ID";
            return FillUsingAdapterAndReturnDataTable(oSql, TableName);
        }

        /// <summary>
        /// Returns distinct symbol names from one library, linked to models whose code starts with
        /// PartOfModelCode. The component type filter is added only when the prefix is non-blank
        /// and ComponentTypeID is positive. A blank prefix produces LIKE '%', which matches every
        /// model in that library regardless of type.
        /// </summary>
        public System.Data.DataTable GetSymbolsLinkedToModelCodeAndCompType(string PartOfModelCode, int ComponentTypeID, int LibraryID)
        {
            string oSql = "Select Distinct SymbolName From symbolComponentLink ";
            oSql = oSql + " Where  symbolComponentLink.LibraryID = " + LibraryID.ToString() + " and ModelCodeId IN";
            oSql = oSql + "(Select ModelCodeID From Components ";
            if (!System.String.IsNullOrEmpty(PartOfModelCode.Trim()) & ComponentTypeID > 0)
            {
                oSql = oSql + " Where Components.ModelCode Like '" + PartOfModelCode.Replace("'", "''") + "%' and Components.ComponentTypeID = " + ComponentTypeID.ToString() + ")";
            }
            else
            {
                oSql = oSql + " Where Components.ModelCode Like '" + PartOfModelCode.Replace("'", "''") + "%')";
            }
            return FillUsingAdapterAndReturnDataTable(oSql, "SymbolNames");
        }

        /// <summary>
        /// Same prefix and component type rules as the LibraryID overload, but the symbol links are
        /// not restricted to any library.
        /// </summary>
        public System.Data.DataTable GetSymbolsLinkedToModelCodeAndCompType(string PartOfModelCode, int ComponentTypeID)
        {
            string oSql = "Select Distinct SymbolName From symbolComponentLink ";
            oSql = oSql + " Where ModelCodeId IN";
            oSql = oSql + "(Select ModelCodeID From Components ";
            if (!System.String.IsNullOrEmpty(PartOfModelCode.Trim()) & ComponentTypeID > 0)
            {
                oSql = oSql + " Where Components.ModelCode Like '" + PartOfModelCode.Replace("'", "''") + "%' and Components.ComponentTypeID = " + ComponentTypeID.ToString() + ")";
            }
            else
            {
                oSql = oSql + " Where Components.ModelCode Like '" + PartOfModelCode.Replace("'", "''") + "%')";
            }
            return FillUsingAdapterAndReturnDataTable(oSql, "SymbolNames");
        }
        // optional properties for each component data
        public System.Data.DataTable GetModelDataForAppNew(string modelCode, HyDrawSystem.Utilities.EnumUnitType UnitType, 
                                                           bool IsAccessory = false)
        {
            // Quotes are doubled before the blank check. The escaped code is reused both in the
            // SQL text and in the DataTable.Select filter below, since both use doubled quotes.
            modelCode = modelCode.Replace("'", "''");
            if (System.String.IsNullOrEmpty(modelCode.Trim()))
            {
                return null;
            }
            string oSql;
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                oSql = "Select ModelCodeID , ComponentTypeID , ModelCode ,BaseModel, Description, Manufacturer FROM Components,Manufacturer WHERE ";
                oSql = oSql + " Components.ManufacturerID=Manufacturer.ManufacturerID";
                // The N prefix makes the literal a national (Unicode) string for the SQL library.
                // The other branch is the same query with a plain literal.
                oSql = oSql + " and ModelCode = N'" + modelCode + "'";
            }
            else
            {
                oSql = "Select ModelCodeID , ComponentTypeID , ModelCode ,BaseModel, Description, Manufacturer FROM Components,Manufacturer WHERE ";
                oSql = oSql + " Components.ManufacturerID=Manufacturer.ManufacturerID";
                oSql = oSql + " and ModelCode = '" + modelCode + "'";
            }

            System.Data.DataTable dt = FillUsingAdapterAndReturnDataTable(oSql, "ComponentData");
            if (dt.Rows.Count == 0)
            {
                // An empty first result triggers up to 15 more attempts spaced 500 ms apart. The
                // calling thread can be blocked for about 7.5 seconds when the model code is not
                // found.
                dt = GetModelDataWithRetry(oSql, "ComponentData", maxRetries: 15, delayMs: 500);
            }

            if (dt is not null && dt.Rows.Count > 0)
            {
                // Picks the row whose ModelCode equals the requested code. Its ComponentTypeID
                // decides whether optional properties are appended to the table.
                var rows = dt.Select("ModelCode ='" + modelCode + "'");
                // to get optional properties
                int compTypeId = System.Convert.ToInt32(rows[0]["ComponentTypeID"]);
                // Modified to prevent optional properties from showing in UOM ELEC
                if (compTypeId > 0)
                    PopulateOptionalProperties(ref dt, compTypeId, IsAccessory);
            }
            return dt;
        }

        /// <summary>
        /// Repeats the same query until it returns at least one row or the attempts run out. It
        /// sleeps after every empty attempt, including the last. With the defaults, a code that
        /// never appears costs 15 queries and 7500 ms of sleep, and the last empty table is
        /// returned. A maxRetries of 0 or less returns null without querying.
        /// </summary>
        public System.Data.DataTable GetModelDataWithRetry(string oSql, string tableName, int maxRetries = 15, int delayMs = 500)
        {
            System.Data.DataTable dt = null;
            for (int attempt = 0; attempt < maxRetries; attempt++)
            {
                dt = FillUsingAdapterAndReturnDataTable(oSql, tableName);

                if (dt.Rows.Count > 0)
                {
                    return dt; // Found the model code, return it
                }

                System.Threading.Thread.Sleep(delayMs); // Wait before retrying
            }
            return dt; // Return empty dt if not found
        }
        /// <summary>
        /// Returns the property definitions for component type comTypeId, ordered by sort key, with
        /// Unit and UnitPrecision for the chosen unit system. The result is null if any exception
        /// is raised, including a unitType string that cannot be parsed.
        /// </summary>
        public System.Data.DataTable GetComponentModelPropertiesNew(int comTypeId, string unitType)
        { 
            string sSql;
            System.Data.DataTable ComponentPropNew;
            try
            {
                // Logistics of this query OR logic of new Sql Query both same
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    sSql = "  select distinct * from ";
                    // table1 holds every property of the component type together with its data
                    // type name. The LEFT JOIN to table2 keeps properties that have no unit, with
                    // Unit and UnitPrecision left null.
                    sSql = sSql + " (Select ComponentProperties.PropertyID, InternalName,properties.DisplayName,DisplayProperty,UseMasterList, PropertyDataType, PropertyDataType.DisplayName as propertyType , UnitCategory, ComponentProperties.SortKey,ComponentProperties.IsVisible,MandatoryItem,TableName,LinkedTableName,InternalFieldName  ";
                    sSql = sSql + " FROM Properties, ComponentProperties ,PropertyDataType  Where ComponentProperties.ComponentTypeId=" + comTypeId.ToString() + "  And ComponentProperties.PropertyId=Properties.PropertyId And Properties.PropertyDataType = PropertyDataType.PropertyTypeID ) table1 ";
                    sSql = sSql + " LEFT JOIN ";
                    sSql = sSql + " (SELECT ComponentProperties.PropertyID as temp , Unit.Unit ,Unit.UnitPrecision FROM Unit,  Unitcategory , ComponentProperties ,Properties  ";
                    // unitType must be a numeric string here: "1" selects imperial units and any
                    // other number selects metric. Text that is not a number raises an exception,
                    // which the catch turns into a null result.
                    if (System.Convert.ToDouble(unitType) == 1)
                    {
                        sSql = sSql + " Where Unit.UnitId = Unitcategory.UnitIDImperial and ";
                    }
                    else
                    {
                        sSql = sSql + " Where Unit.UnitId = Unitcategory.UnitIDMetric and ";
                    }
                    sSql = sSql + " ComponentProperties.PropertyId=Properties.PropertyId and UnitCategory.UnitCategoryID = Properties.UnitCategory ) table2 ";
                    sSql = sSql + " ON table1.PropertyID = table2.temp ";
                    sSql = sSql + " order by table1.sortkey ";
                    ComponentPropNew = FillUsingAdapterAndReturnDataTable(sSql, "ComponentModelProperties");
                }
                else
                {
                    // Some values in datatable are getting null due to left outer join
                    sSql = "Select ComponentProperties.PropertyID, properties.InternalName,properties.DisplayName,DisplayProperty,UseMasterList, PropertyDataType,  UnitCategory, ComponentProperties.SortKey,ComponentProperties.IsVisible,MandatoryItem,TableName,LinkedTableName,InternalFieldName  ";
                    // Without the SQL library, the type name and unit columns are not joined in
                    // SQL. They are added to the filled table by the helper calls below.
                    sSql = sSql + " FROM Properties, ComponentProperties   Where ComponentProperties.ComponentTypeId=" + comTypeId.ToString() + "  And ComponentProperties.PropertyId=Properties.PropertyId order by ComponentProperties.sortkey";
                    System.Data.DataTable ComponentPropOld = FillUsingAdapterAndReturnDataTable(sSql, "ComponentModelProperties");
                    //Adding PropertyDisplayName 
                    AddPropertyDisplayNameToDataTable(ComponentPropOld, "PropertyType");
                    //Adding Unit and UnitPrecision columns with orginal unit from imp-to-met 
                    HyDrawSystem.Utilities.EnumUnitType eUnitType;
                    // A string that does not parse leaves eUnitType at the enum's default value,
                    // and that default is passed on instead of failing.
                    System.Enum.TryParse(unitType, out eUnitType);
                    AddUnitAndUnitPrecisionToDataTable(ComponentPropOld, eUnitType);
                    ComponentPropNew = ComponentPropOld;
                }
                return ComponentPropNew;
            }
            catch (System.Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the component type ID, type name, application ID and application name for one
        /// model. The column order differs between the two branches, so callers should read columns
        /// by name.
        /// </summary>
        public System.Data.DataTable GetModelComponentTypeAndApplication(int ModelCodeID)
        {
            string selSql;
            // Logistics of this query OR logic of new Sql Query both same
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                selSql = "Select Components.ComponentTypeID,Application,ComponentType,Applications.ApplicationID From Components ,ComponentTypes, Applications Where ";
                selSql = selSql + " ModelCodeID = " + ModelCodeID.ToString();
                selSql = selSql + " and Applications.ApplicationID = Components.ApplicationID and ComponentTypes.ComponentTypeID = Components.ComponentTypeID ";
                return FillUsingAdapterAndReturnDataTable(selSql, "ComponentTypeAndApplication");
            }
            else
            {
                selSql = "SELECT Components.ComponentTypeID, ComponentTypes.ComponentType, Components.ApplicationID FROM Components INNER JOIN ComponentTypes ON ComponentTypes.ComponentTypeID = Components.ComponentTypeID WHERE Components.ModelCodeID = " + ModelCodeID.ToString();
                var compTypeApp = FillUsingAdapterAndReturnDataTable(selSql, "ComponentTypeAndApplication");
                if (compTypeApp is not null)
                {
                    // Reads ApplicationID by position, which is the third column of this branch's
                    // query. Only the first row is used, so at least one row is expected.
                    int applID = System.Convert.ToInt32(compTypeApp.Rows[0][2]);
                    string applName = mvarHyDrawGenData.GetApplicationName(applID);
                    // The added Application column becomes index 3. Only row 0 gets the looked-up
                    // name.
                    compTypeApp.Columns.Add("Application");
                    compTypeApp.Rows[0][3] = applName;
                }
                return compTypeApp;
            }
        }

        /// <summary>
        /// The LEFT JOIN keeps every display property entry even when its PropertyID has no row in
        /// Properties. In that case the property name and unit category columns are null. Rows are
        /// ordered by DisplayPropID.
        /// </summary>
        public System.Data.DataTable GetDisplayPropertyWithUnitCategory()
        {
            // Logistics of this query OR logic of new Sql Query both same
            string oSql = " Select table1.DisplayPropID ,table1.PropertyID,table1.DisplayName ,table1.InternalName ,isDesignProperty, Prefix , Suffix, ShowUnit ,PropIndex ,table2.PropertyDisplayName ,table2.PropertyInternalName ,UnitCategory  from ";
            oSql = oSql + " (select DisplayPropertyInfo.DisplayPropID , DisplayPropertyInfo.PropertyID,InternalName,DisplayName,isDesignProperty ,Prefix ,Suffix ,ShowUnit ,PropIndex   from DisplayProperties , DisplayPropertyInfo  ";
            oSql = oSql + " where DisplayProperties.PropertyID = DisplayPropertyInfo.DisplayPropID) table1 ";
            oSql = oSql + " LEFT JOIN ";
            oSql = oSql + " (Select PropertyID ,InternalName as PropertyInternalName ,DisplayName as PropertyDisplayName,UnitCategory  from properties) table2 ";
            oSql = oSql + " on table1.PropertyID = table2.PropertyID ";
            oSql = oSql + " order by table1.DisplayPropID ";
            return FillUsingAdapterAndReturnDataTable(oSql, "DisplayPropertyWithUnitCategory");
        }

        public System.Data.DataTable GetUnitCategorywithInternalNameForDisplayFormat(string prop1, string prop2, string prop3)
        {
            // Each of the three names is trimmed and quote-doubled. Only names found in Properties
            // return a row, so the result can have fewer than three rows, in no fixed order.
            string oSql = "select unitcategory ,internalname from properties where internalname in  ('" + prop1.Trim().Replace("'", "''") + "','" + prop2.Trim().Replace("'", "''") + "','" + prop3.Trim().Replace("'", "''") + "') ";
            return FillUsingAdapterAndReturnDataTable(oSql, "Property");
        }

        /// <summary>
        /// Returns display property entries with the unit of each entry's category in the requested
        /// unit system, ordered by DisplayPropID. The SQL path joins the unit in SQL, while the
        /// other path adds a unit column with AddUnitToDataTable.
        /// </summary>
        public System.Data.DataTable GetDisplayProperty(string unittype)
        {
            string oSql;
            // Logistics of this query OR logic of new Sql Query both same
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                oSql = "SELECT table1.*, table2.unit FROM ";
                oSql += "(SELECT DisplayPropID, DisplayPropertyInfo.PropertyID, isDesignProperty, Prefix, Suffix, Properties.UnitCategory, ShowUnit, PropIndex, DisplayName ";
                oSql += "FROM DisplayPropertyInfo, Properties ";
                oSql += "WHERE DisplayPropertyInfo.PropertyID = Properties.PropertyID) AS table1 ";
                oSql += "LEFT JOIN ";
                oSql += "(SELECT Unit.unit, UnitCategory.UnitCategoryID, Properties.PropertyID ";
                oSql += "FROM Properties, Unit,UnitCategory ";
                HyDrawSystem.Utilities.EnumUnitType eUnitType;
                // Enum.TryParse accepts a member name or its numeric text. Only Imperial selects
                // the imperial unit column, and every other parsed value uses metric.
                if (System.Enum.TryParse(unittype, out eUnitType))
                {
                    if (eUnitType == HyDrawSystem.Utilities.EnumUnitType.Imperial)
                    {
                        oSql += "WHERE Unit.UnitId = UnitCategory.UnitIDImperial AND ";
                    }
                    else
                    {
                        oSql += "WHERE Unit.UnitId = UnitCategory.UnitIDMetric AND ";
                    }
                }
                oSql += "UnitCategory.UnitCategoryID = Properties.UnitCategory) AS table2 ";
                oSql += "ON table1.PropertyID = table2.PropertyID ";
                oSql += "ORDER BY table1.DisplayPropID";
                return FillUsingAdapterAndReturnDataTable(oSql, "DisplayPropertyInfo");
            }

            else
            {
                oSql = " SELECT DisplayPropID, DisplayPropertyInfo.PropertyID, isDesignProperty, Prefix, Suffix, Properties.UnitCategory, ShowUnit, PropIndex, DisplayName ";
                oSql += " FROM DisplayPropertyInfo, Properties ";
                oSql += " WHERE DisplayPropertyInfo.PropertyID = Properties.PropertyID ORDER BY DisplayPropID ";
                var displayPropInfo = FillUsingAdapterAndReturnDataTable(oSql, "DisplayPropertyInfo");
                HyDrawSystem.Utilities.EnumUnitType eUnitType;
                System.Enum.TryParse(unittype, out eUnitType);
                AddUnitToDataTable(displayPropInfo, eUnitType);
                return displayPropInfo;
            }
        }
        /// <summary>
        /// Returns every design property with its data type name, unit category name and unit for
        /// the requested system, ordered by display name. The SQL path does this with a LEFT JOIN,
        /// so properties without a unit category keep null unit columns.
        /// </summary>
        public System.Data.DataTable GetDesignPropertyNew(string unittype)
        {
            // Logistics of this query OR logic of new Sql Query both same
            string oSql;
            if (FenvoRa.MComponent.UseSQLLibrary)
            {
                oSql = "select table1.* , table2.unit , table2.UnitCategory from";
                oSql = oSql + " (SELECT  PropertyDataType.DisplayName as PropertyDisplayName , DesignProperties.PropertyID ,DesignProperties.DisplayName, DesignProperties.PropertyDataType, DesignProperties.UnitCategory as UnitCategoryID, DesignProperties.AllowEdit, DesignProperties.DisplayProperty,DesignProperties.ModelPropertyID,DesignProperties.SearchLimit,DesignProperties.SearchOperator ";
                oSql = oSql + " from DesignProperties , PropertyDataType ";
                oSql = oSql + " where DesignProperties.PropertyDataType  = PropertyDataType.PropertyTypeID  ) table1 ";
                oSql = oSql + " Left  Join ";
                oSql = oSql + " (SELECT DesignProperties.PropertyID , Unit.Unit  , UnitCategory.UnitCategory  ";
                oSql = oSql + " FROM Unit,  Unitcategory ,DesignProperties ";
                // As in GetComponentModelPropertiesNew, the unit type must be numeric text, with 1
                // meaning imperial. Unlike that method there is no catch here, so a non-numeric
                // value raises an exception to the caller.
                if (System.Convert.ToDouble(unittype) == 1)
                {
                    oSql = oSql + " Where Unit.UnitId = Unitcategory.UnitIDImperial and ";
                }
                else
                {
                    oSql = oSql + " Where Unit.UnitId = Unitcategory.UnitIDMetric and ";
                }
                oSql = oSql + " UnitCategory.UnitCategoryID = DesignProperties.UnitCategory) table2  ";
                oSql = oSql + " on table1.PropertyID  = table2.PropertyID ";
                oSql = oSql + " order by table1.DisplayName  ";
                return FillUsingAdapterAndReturnDataTable(oSql, "DesignPropertyInfo");
            }

            else
            {
                oSql = " SELECT DesignProperties.PropertyID, DesignProperties.DisplayName, DesignProperties.PropertyDataType, DesignProperties.UnitCategory as UnitCategoryID, DesignProperties.AllowEdit, DesignProperties.DisplayProperty, DesignProperties.ModelPropertyID, DesignProperties.SearchLimit, DesignProperties.SearchOperator ";
                oSql = oSql + " FROM DesignProperties ORDER BY DisplayName ";
                var designPropInfo = FillUsingAdapterAndReturnDataTable(oSql, "DesignPropertyInfo");
                AddPropertyDisplayNameToDataTable(designPropInfo, "PropertyDisplayName");
                HyDrawSystem.Utilities.EnumUnitType eUnitType;
                System.Enum.TryParse(unittype, out eUnitType);
                // Unit category and unit columns are added after the query. A unit type that fails
                // to parse falls back to the enum default.
                AddUnitCatergoryAndUnitToDataTable(designPropInfo, eUnitType);
                return designPropInfo;
            }
        }

        /// <summary>
        /// The component type name is looked up from compID alone. ModelCodeID does not take part
        /// in the query.
        /// </summary>
        public string GetModelComponentTypeNew(int ModelCodeID, int compID)
        {


            string oSql = "Select componenttype";
            oSql = oSql + " from ComponentTypes";
            oSql = oSql + " where ComponentTypeId=" + compID.ToString();
            return GetStringValueUsingCommandExecuteScalar(oSql);

        }

        public System.Data.DataTable GetLinkedSymbol()
        {
            // Sorting by ModelCodeID places all symbol links of one model in adjacent rows.
            string oSql = "Select SymbolName, ModelCodeID From symbolComponentLink order by ModelCodeID ";
            return FillUsingAdapterAndReturnDataTable(oSql, "LinkedSumbols");
        }

        public System.Data.DataTable GetAllLinkDocs()
        {
            // Joins each document link to its description, sub folder and main folder, so each row
            // carries the file name together with its folder path and web-folder flag. Rows are
            // ordered by the owning ModelCodeID.
            string oSql = "Select ComponentDocuments.ModelCodeID, Document.DocumentID,FileName,Description,FolderName, FolderPath, isWebFolder";
            oSql = oSql + " From Document, DocumentDescription, ComponentDocuments, DocumentSubFolders, DocumentMainFolders ";
            oSql = oSql + " Where DocumentDescription.DescriptionID = Document.DescriptionID And Document.DocumentID = ComponentDocuments.DocumentID ";
            oSql = oSql + " and Document.SubFolderID = DocumentSubFolders.SubFolderID and DocumentSubFolders.FolderId = DocumentMainFolders.FolderID";
            oSql = oSql + " order by ComponentDocuments.ModelCodeId  ";
            return FillUsingAdapterAndReturnDataTable(oSql, "LinkedDocuments");
        }

        public System.Data.DataTable GetAllLinkAccessoryModelCodes()
        {
            // ModelCodeID is the owning component, and ModelCode is the code of the accessory
            // linked to it. A component with several accessories yields several rows in adjacent
            // order.
            string oSql = "Select ComponentAccessories.ModelCodeID, ModelCode from Components,ComponentAccessories ";
            oSql = oSql + " Where  Components.ModelCodeID = ComponentAccessories.AccessoryModelCodeID Order by  ComponentAccessories.ModelCodeID ";
            return FillUsingAdapterAndReturnDataTable(oSql, "AccessoryData");
        }

        public System.Data.DataTable GetPropertyInternalAndDisplayNames()
        {
            string oSql = "Select InternalName, DisplayName From Properties";
            return FillUsingAdapterAndReturnDataTable(oSql, "PropertyDisplayNames");
        }

        public bool IfDocFileCountMoreThanZero()
        {
            // Counts all rows in Document. Any count other than zero gives true.
            string oSql = "Select Count (*) from Document";
            int FileCount = GetIntegerValueUsingCommandExecuteScalar(oSql);
            if (FileCount == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Probes whether ComponentDocuments has a SortOrder column by running a one-row select on
        /// oConn. An OleDbException, such as for a missing column or table, gives false. Other
        /// exceptions are not caught and reach the caller.
        /// </summary>
        public bool IsSortOrderExist()
        {
            System.Data.OleDb.OleDbTransaction trans = default;
            bool SortOrderCheck = false;
            System.Data.OleDb.OleDbCommand iObject = new System.Data.OleDb.OleDbCommand("SELECT TOP 1 SortOrder FROM ComponentDocuments", oConn);
            try
            {
                // Logistics of this query OR logic of new Sql Query both same
                iObject.Transaction = trans;
                // ExecuteNonQuery still runs the SELECT, so the provider reports a missing column
                // as an exception. The returned row count is not used.
                iObject.ExecuteNonQuery();
                SortOrderCheck = true;
            }
            catch (System.Data.OleDb.OleDbException)
            {
                SortOrderCheck = false;
            }
            return SortOrderCheck;
        }

    }
}
