/*
 * Builds SQL text from the arguments, runs it through FillUsingAdapterAndReturnDataTable and
 * returns DataTables that describe component model properties, design properties, linked documents
 * and symbol-to-model links. Several methods work out the properties that a set of component types
 * share. They do it either in SQL, with nested IN subqueries or GROUP BY with a HAVING count, or
 * in memory by removing rows from a first type's table. GetModelPropertyValues uses the attribute
 * row from GetPropertyAttributes, or one passed in, to choose which table supplies a property's
 * values. GetCommonProperties keeps a reader open on oConn while it fills further tables.
 * GetFieldSize opens its own connection from oConn's connection string.
 */
using System;
using System.Data;
using System.Data.OleDb;
using FenvoRa;
using Microsoft.VisualBasic.CompilerServices;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        #region "Model Properties Fetching"

        // The following function is used to get different model property values for a given property.
        // 1. When Use Master list - True it will get it from the master table
        // 2. When Mandatory item attribute is True it will get the values from the model table
        // 3. When both 1 & 2 false it will get from Model Properties Linked Table
        public System.Data.DataTable GetModelPropertyValues(string PropInternalName, System.Data.DataTable oProperties = null)
        {
            string qry;
            bool UseMasterList;
            int PropertyDataType;
            object tableName;
            object LinkedTableName;
            // The en-US culture makes the ToUpper comparison with "MANUFACTURER" give the same
            // result whatever the current thread culture is.
            var culture = new System.Globalization.CultureInfo("en-US");
            string InternalFieldName = string.Empty;
            // When the caller passes no attribute table, one is looked up by internal name. A null
            // or empty lookup makes the method return null, so callers must allow for null as well
            // as for an empty result.
            if (oProperties is null)
            {
                oProperties = GetPropertyAttributes(PropInternalName);
            }

            if (oProperties is null || oProperties.Rows.Count < 1)
            {
                return null;
            }

            // Only the first attribute row is read. Any further rows in oProperties are ignored,
            // so a wider table such as one from GetComponentModelProperties would supply only its
            // first property.
            UseMasterList = Conversions.ToBoolean(oProperties.Rows[0]["UseMasterList"]);
            PropertyDataType = Conversions.ToInteger(oProperties.Rows[0]["PropertyDataType"]);
            LinkedTableName = oProperties.Rows[0]["LinkedTableName"];
            InternalFieldName = oProperties.Rows[0]["InternalFieldName"].ToString();
            tableName = oProperties.Rows[0]["TableName"];
            bool MandatoryItem = Conversions.ToBoolean(oProperties.Rows[0]["MandatoryItem"]);
            // MandatoryItem is checked before UseMasterList. For example, a property with both
            // flags true, other than Manufacturer, takes its values from Components and never from
            // its master table.
            if (MandatoryItem)
            {
                // Manufacturer is a mandatory item, but its values come from the table named in
                // its TableName attribute, without Distinct, instead of from the distinct values
                // stored in Components.
                if (PropInternalName.ToUpper(culture) != "MANUFACTURER")
                {
                    // The field name is bracketed so that names with spaces or reserved words
                    // still parse. Table names taken from the attributes are inserted without
                    // brackets.
                    qry = "Select Distinct [" + InternalFieldName + "] From Components";
                    qry = qry + " order by [" + InternalFieldName + "]";
                }
                else
                {
                    qry = "Select [" + InternalFieldName + "] From " + tableName;
                    qry = qry + " order by [" + InternalFieldName + "]";
                }
            }
            else if (UseMasterList)
            {
                qry = "Select [" + InternalFieldName + "] From " + tableName;
                qry = qry + " order by [" + InternalFieldName + "]";
            }
            else
            {
                // Distinct collapses values that repeat in the linked table to one row each,
                // sorted by the same field.
                qry = "Select Distinct [" + InternalFieldName + "] From " + LinkedTableName;
                qry = qry + " order by [" + InternalFieldName + "]";
            }

            // The returned table is named after the internal field, and its single column holds
            // the candidate values.
            return this.FillUsingAdapterAndReturnDataTable(qry, InternalFieldName);
        }

        /// <summary>
        /// Rewrites the stored InternalFieldName of the PortSizeLoadSense property to PortSize, so
        /// GetModelPropertyValues then reads that property's values from the PortSize column. Any
        /// exception from the update is ignored and the method simply returns.
        /// </summary>
        private void changePortSizeLoadSenseInternalFieldName()
        {
            try
            {
                string commandTxt = "Update Properties Set InternalFieldName = 'PortSize' Where InternalName = 'PortSizeLoadSense'";
                TransactedCommandExicuteNonQuery(commandTxt,"",0,0);
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Joins Properties to ComponentProperties in the WHERE clause and returns one row per
        /// property of the type, in SortKey order. Any exception returns null, so null means
        /// failure, while an empty table means the type has no properties.
        /// </summary>
        public System.Data.DataTable GetComponentModelProperties(int comTypeId)
        {
            try
            {
                // The column list contains every attribute that GetModelPropertyValues reads
                // (UseMasterList, PropertyDataType, MandatoryItem, TableName, LinkedTableName,
                // InternalFieldName). A one-row table in this shape can therefore be passed as its
                // oProperties argument.
                string qry = "Select ComponentProperties.PropertyID, InternalName,DisplayName,DisplayProperty,UseMasterList, PropertyDataType, UnitCategory, ComponentProperties.SortKey,ComponentProperties.IsVisible,MandatoryItem,TableName,LinkedTableName,InternalFieldName FROM Properties, ComponentProperties Where ComponentProperties.ComponentTypeId=" + comTypeId.ToString();
                qry += " And ComponentProperties.PropertyId=Properties.PropertyId order by sortkey";
                return this.FillUsingAdapterAndReturnDataTable(qry, "ModelProperties");
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// This function is to get Proprties of a particular Comp Type which are not mandatory. Avoiding User Interaction, Optional Model Properties of a component
        /// </summary>
        /// <param name="comTypeId"></param>
        /// <returns></returns>
        public System.Data.DataTable GetComponentModelPropertiesForPopulateOptProps(int comTypeId)
        {
            // Same query as GetComponentModelProperties(int) plus MandatoryItem=0. Only
            // non-mandatory properties are returned. The flag is compared with a literal 0 rather
            // than with a GetBooleanValue result.
            try
            {
                string qry = "Select ComponentProperties.PropertyID, InternalName,DisplayName,DisplayProperty,UseMasterList, PropertyDataType, UnitCategory, ComponentProperties.SortKey,ComponentProperties.IsVisible,MandatoryItem,TableName,LinkedTableName,InternalFieldName FROM Properties, ComponentProperties Where ComponentProperties.ComponentTypeId=" + comTypeId.ToString();
                qry += " And ComponentProperties.PropertyId=Properties.PropertyId and MandatoryItem=0 order by sortkey";
                return this.FillUsingAdapterAndReturnDataTable(qry, "ModelProperties");
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        // Function to get all the model properties using the component Type as parameter
        public System.Data.DataTable GetComponentModelProperties(int[] comTypeId)
        {
            try
            {
                // This overload returns the union of the properties of all the given types.
                // SortKey and IsVisible are left out because they differ per ComponentProperties
                // row, which lets DISTINCT merge a property shared by several types into one row.
                // With no ORDER BY, row order is whatever the database returns.
                string sql = "Select distinct ComponentProperties.PropertyID, InternalName,DisplayName,DisplayProperty,UseMasterList, PropertyDataType, UnitCategory, MandatoryItem,TableName,LinkedTableName,InternalFieldName FROM Properties, ComponentProperties ";
                sql += " where ComponentProperties.PropertyId=Properties.PropertyId And  ComponentProperties.ComponentTypeId IN(";
                // The ids are joined with commas into the IN list. For example, [2, 4, 7] gives
                // "IN(2,4,7)" and [5] gives "IN(5)".
                if (comTypeId.Length == 1)
                {
                    if (!DBNull.Value.Equals(comTypeId[0]))
                    {
                        sql += comTypeId[0].ToString();
                    }

                    sql += ")";
                }
                else if (comTypeId.Length > 1)
                {
                    sql += comTypeId[0].ToString();
                    var loopTo = comTypeId.Length - 1;
                    for (int i = 1; i <= loopTo; i++)
                        sql = sql + "," + comTypeId[i].ToString();
                    sql += ")";
                }

                return this.FillUsingAdapterAndReturnDataTable(sql, "ModelProperties");
            }
            catch (Exception ex)
            {
            }

            return null;
        }

        #endregion "Model Properties Fetching"

        #region "Design Properties Fetching"

        // Function to get all the design properties, provided intersection of design properties of given list of component types.
        public System.Data.DataTable GetComponentDesignProperties(int[] compTypeIds)
        {
            string qry;

            // Returns only the design properties that every given type has, ordered by the first
            // type's sortkey. Up to 10 ids are handled in one nested query. Larger lists fetch the
            // first type's properties and then run one count query per property. Either way
            // compTypeIds[0] is read, so the array must hold at least one id.
            if (compTypeIds.Length <= 10)
            {
                qry = "Select  ComponentDesignProperties.PropertyId,ComponentDesignProperties.sortkey, DesignProperties.DisplayName from DesignProperties, ComponentDesignProperties Where ComponentDesignProperties.ComponentTypeId  = " + compTypeIds[0].ToString();
                qry += " And ComponentDesignProperties.PropertyId=DesignProperties.PropertyId ";
                if (compTypeIds.Length > 1)
                {
                    var loopTo = compTypeIds.Length - 1;
                    // Each further id opens a subquery nested inside the previous one. For [3, 5,
                    // 7], a property of type 3 is kept only if it is in type 5's list and that row
                    // is also in type 7's list, which is the intersection of the three types.
                    for (int i1 = 1; i1 <= loopTo; i1++)
                        qry = qry + " And ComponentDesignProperties.PropertyId In (Select  ComponentDesignProperties.PropertyId from ComponentDesignProperties Where ComponentTypeId  = " + compTypeIds[i1].ToString();
                    var loopTo1 = compTypeIds.Length - 1;
                    // One closing parenthesis is added for each subquery opened above, which is
                    // Length - 1 of them.
                    for (int i2 = 1; i2 <= loopTo1; i2++)
                        qry += ")";
                }

                qry += " order by ComponentDesignProperties.sortkey";
                DataTable dTable = this.FillUsingAdapterAndReturnDataTable(qry, "DesignProperties");
                return dTable;
            }
            else
            {
                // This else condition block is to handle large number of component type list being passed
                qry = "Select  ComponentDesignProperties.PropertyId,ComponentDesignProperties.sortkey, DesignProperties.DisplayName from DesignProperties, ComponentDesignProperties Where ComponentDesignProperties.ComponentTypeId  = " + compTypeIds[0].ToString();
                qry += " And ComponentDesignProperties.PropertyId=DesignProperties.PropertyId ";
                qry += " order by ComponentDesignProperties.sortkey";
                DataTable dTable = FillUsingAdapterAndReturnDataTable(qry, "DesignProperties");
                // The IN list covers the types after the first. It starts with the second id and
                // the loop also begins at index 1, so that id appears twice. An IN list matches a
                // row once however often a value repeats, so the counts below are not affected.
                string strComponentIds = compTypeIds[1].ToString();
                for (int i = 1, loopTo = compTypeIds.Length - 1; i <= loopTo; i++)
                    strComponentIds = strComponentIds + "," + compTypeIds[i].ToString();
                // The loop bound is refreshed after every removal, because deleting a row shortens
                // the table the loop walks.
                int commonPropertiesRowCount = dTable.Rows.Count;
                int j = 0;
                while (j < commonPropertiesRowCount)
                {
                    int PropertyId = Conversions.ToInteger(dTable.Rows[j]["PropertyId"]);
                    qry = "Select   Count(*) from ComponentDesignProperties Where PropertyId = " + PropertyId.ToString() + " And ComponentTypeId In ( " + strComponentIds + ")";
                    int countOfPropertyId = GetIntegerValueUsingCommandExecuteScalar(qry);
                    // A property is kept only when its row count across the other types equals
                    // Length - 1. For example, with 12 ids a property linked to all 11 other types
                    // counts 11 and stays, while one missing from any type is removed. This relies
                    // on each type listing a property at most once.
                    if (compTypeIds.Length - 1 != countOfPropertyId)
                    {
                        // j is not advanced after a removal, because the next row shifts down into
                        // index j and still has to be checked.
                        dTable.Rows.RemoveAt(j);
                        commonPropertiesRowCount = dTable.Rows.Count;
                    }
                    else
                    {
                        j += 1;
                    }
                }

                return dTable;
            }
        }

        // Function to get Model properties of a Component type.
        public System.Data.DataTable GetCompCustProperty(string comTypeId)
        {
            // The string id goes through Conversions.ToInteger, so only integer text reaches the
            // query and non-numeric input throws. Unlike GetComponentModelProperties(int), which
            // returns the same columns and order, there is no try/catch here.
            string qry = "Select ComponentProperties.PropertyID, InternalName,DisplayName,DisplayProperty,UseMasterList, PropertyDataType, UnitCategory, ComponentProperties.SortKey,ComponentProperties.IsVisible,MandatoryItem,TableName,LinkedTableName,InternalFieldName FROM Properties, ComponentProperties Where ComponentProperties.ComponentTypeId=" + Conversions.ToInteger(comTypeId).ToString();
            qry += " And ComponentProperties.PropertyId=Properties.PropertyId order by sortkey";
            return this.FillUsingAdapterAndReturnDataTable(qry, "ModelProperties");
        }

        // Function to get Design properties of a Component type.
        public System.Data.DataTable GetComponentDesignProperties(string comTypeId)
        {
            // Same string-to-integer conversion as GetCompCustProperty. The design property
            // columns have no master-list, mandatory or table attributes.
            string qry = "Select ComponentDesignProperties.PropertyID, InternalName,DisplayName,DisplayProperty,PropertyDataType,UnitCategory,ComponentDesignProperties.SortKey,ComponentDesignProperties.IsVisible FROM DesignProperties, ComponentDesignProperties Where ComponentDesignProperties.ComponentTypeId=" + Conversions.ToInteger(comTypeId).ToString();
            qry += " And ComponentDesignProperties.PropertyId=DesignProperties.PropertyId order by sortkey";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DesignProperties");
        }

        #endregion "Design Properties Fetching"

        #region "Model/Design Properties"

        public System.Data.DataTable GetDisplayableModelProperties(int ComponentTypeID)
        {
            string qry;
            bool DisplayableProperty = true;
            // Select * over the two joined tables returns the columns of both, filtered to
            // properties whose DisplayProperty equals the literal GetBooleanValue gives for true,
            // for one component type, sorted by display name.
            qry = "Select * From Properties,ComponentProperties where Properties.PropertyID = ComponentProperties.PropertyID and Properties.DisplayProperty = " + MComponent.GetBooleanValue(DisplayableProperty) + " And ComponentProperties.ComponentTypeId  =" + ComponentTypeID + " order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DisplayableProperties");
        }

        public System.Data.DataTable GetDisplayableModelProperties()
        {
            string qry;
            bool DisplayableProperty = true;
            // Without a component type, every displayable property in Properties is returned once,
            // regardless of which types use it.
            qry = "Select * From Properties where DisplayProperty = " + MComponent.GetBooleanValue(DisplayableProperty) + " order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DisplayableProperties");
        }

        public System.Data.DataTable GetCommonProperties(int AppID)
        {
            string qry;
            DataTable TableResult;
            var CommonResult = new DataTable();
            // The reader stays open on oConn while each type's properties are filled below, so the
            // connection has to allow another command while a reader is active. The reader is
            // closed after the last type.
            qry = "Select ComponentTypeID From ComponentTypes where ApplicationID = " + AppID + " And HasSymbol = " + MComponent.GetBooleanValue(true) + " order by ComponentTypeID ";
            // Only the types of the application that have symbols are read, in id order. If there
            // are none, the loop never runs and the returned table is the new empty one with no
            // columns.
            var CmdResult = new OleDbCommand(qry, this.oConn);
            OleDbDataReader dr_Result = CmdResult.ExecuteReader();
            while (dr_Result.Read())
            {
                // Each type's properties are joined from ComponentProperties to Properties.
                // PropertyID is the first column, which the filter below reads by index 0.
                qry = Conversions.ToString("Select Properties.PropertyID , Properties.DisplayName ,Properties.InternalName From Properties INNER JOIN ComponentProperties On Properties.PropertyID=ComponentProperties.PropertyID where ComponentProperties.ComponentTypeID = " + dr_Result["ComponentTypeID"] + "");
                TableResult = this.FillUsingAdapterAndReturnDataTable(qry, "ModelProperties");
                // The first type's table becomes the starting set. Later types can only remove
                // rows from it, so an empty intersection stays empty.
                if (CommonResult.Columns.Count == 0)
                {
                    CommonResult = TableResult;
                }
                else
                {
                    // An exception while filtering skips the remaining rows for this type only.
                    // The rows already removed stay removed, and the loop moves on to the next
                    // type.
                    try
                    {
                        // The loop walks backwards so that RemoveAt never shifts a row not yet
                        // visited. For example, a running set {1, 2, 3} checked against a type
                        // with {2, 3, 4} loses 1 and keeps 2 and 3.
                        for (int i = CommonResult.Rows.Count - 1; i >= 0; i -= 1)
                        {
                            string filterText = "PropertyID =" + CommonResult.Rows[i][0].ToString() + "";
                            DataRow[] filterResult = TableResult.Select(filterText);
                            if (filterResult.Length == 0)
                            {
                                CommonResult.Rows.RemoveAt(i);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            dr_Result.Close();

            return CommonResult;
        }

        /// <summary>
        /// Returns the properties shared by every symbol-less type (HasSymbol false) of the
        /// application, with PropertyDataType included. GROUP BY yields one row per property, and
        /// HAVING keeps those linked as many times as there are such types.
        /// </summary>
        public System.Data.DataTable GetAccesCommonProperties(int AppID)
        {
            string qry;
            var CommonResult = new DataTable();
            // Comprised of parts **> need PropertyDataType To adhere To UnitValues function
            qry = "Select Properties.PropertyID,  Properties.DisplayName ,Properties.InternalName,Properties.PropertyDataType";
            qry += " From Properties INNER Join ComponentProperties On Properties.PropertyID = ComponentProperties.PropertyID ";
            qry = qry + " Where ComponentProperties.ComponentTypeID In( Select ComponentTypeID From ComponentTypes where ApplicationID =  " + AppID + " And HasSymbol = " + MComponent.GetBooleanValue(false) + " )";
            qry += " group by Properties.PropertyID , Properties.DisplayName, Properties.InternalName, Properties.PropertyDataType";
            // For example, with three symbol-less types, a property linked to all three counts 3
            // and is kept, while one linked to two counts 2 and is dropped. This relies on each
            // type and property pair appearing once in ComponentProperties.
            qry = qry + " having count(Properties.PropertyID) = (Select COUNT(ComponentTypeID) From ComponentTypes where ApplicationID =  " + AppID + " And HasSymbol = " + MComponent.GetBooleanValue(false) + " )";
            CommonResult = this.FillUsingAdapterAndReturnDataTable(qry, "ModelProperties");
            return CommonResult;
        }

        /// <summary>
        /// The type name has its single quotes doubled. There is no HAVING clause, so this returns
        /// the union of properties over every symbol-less type with that name, and GROUP BY only
        /// removes duplicates.
        /// </summary>
        public System.Data.DataTable GetAccesCommonProperties(string ComponentType)
        {
            string qry;
            var CommonResult = new DataTable();
            ComponentType = ComponentType?.Replace("'", "''");
            // Comprised of parts **> need PropertyDataType To adhere To UnitValues function
            qry = "Select Properties.PropertyID,  Properties.DisplayName ,Properties.InternalName,Properties.PropertyDataType";
            qry += " From Properties INNER Join ComponentProperties On Properties.PropertyID = ComponentProperties.PropertyID ";
            qry = qry + " Where ComponentProperties.ComponentTypeID In( Select ComponentTypeID From ComponentTypes where ComponentType =  '" + ComponentType + "' And HasSymbol = " + MComponent.GetBooleanValue(false) + " )";
            qry += " group by Properties.PropertyID , Properties.DisplayName, Properties.InternalName, Properties.PropertyDataType";
            CommonResult = this.FillUsingAdapterAndReturnDataTable(qry, "ModelProperties");
            return CommonResult;
        }

        /// <summary>
        /// Union of the properties of every symbol-less type in all applications, with one row per
        /// property because of the GROUP BY.
        /// </summary>
        public System.Data.DataTable GetAllAccesCommonProperties()
        {
            string qry;
            var CommonResult = new DataTable();
            // Comprised of parts **> need PropertyDataType To adhere To UnitValues function
            qry = "Select Properties.PropertyID,  Properties.DisplayName ,Properties.InternalName,Properties.PropertyDataType";
            qry += " From Properties INNER Join ComponentProperties On Properties.PropertyID = ComponentProperties.PropertyID ";
            qry = qry + " Where ComponentProperties.ComponentTypeID In( Select ComponentTypeID From ComponentTypes where  HasSymbol = " + MComponent.GetBooleanValue(false) + " )";
            qry += " group by Properties.PropertyID , Properties.DisplayName, Properties.InternalName, Properties.PropertyDataType";
            CommonResult = this.FillUsingAdapterAndReturnDataTable(qry, "ModelProperties");
            return CommonResult;
        }

        public System.Data.DataTable GetProperties()
        {
            string qry = "Select * From Properties order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(qry, "Property");
        }

        public System.Data.DataTable GetPropertiesWithMasterList()
        {
            // Selects every property whose TableName is used by at least one master-list property.
            // This includes properties whose own UseMasterList flag is false when they share that
            // table.
            string qry = "Select * From Properties Where TableName In(Select distinct TableName From Properties where UseMasterList = " + MComponent.GetBooleanValue(true) + ") order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(qry, "Properties");
        }

        public System.Data.DataTable GetPropertyDisplayNames()
        {
            string qry = "Select DisplayName From Properties";
            return this.FillUsingAdapterAndReturnDataTable(qry, "PropertyDisplayNames");
        }

        public System.Data.DataTable GetManufacturerAndComponentTypeID()
        {
            // One row per manufacturer and component type pair that occurs in Components, however
            // many models share it.
            string qry = "Select Distinct ManufacturerID,ComponentTypeID From Components";
            return this.FillUsingAdapterAndReturnDataTable(qry, "ManufacturerAndComponentTypes");
        }

        public System.Data.DataTable GetMandatoryProperties()
        {
            string qry = "Select * From Properties Where MandatoryItem = " + MComponent.GetBooleanValue(true);
            return this.FillUsingAdapterAndReturnDataTable(qry, "MandatoryProperties");
        }

        public System.Data.DataTable GetDisplayableDesignProperties(int ComponentTypeID)
        {
            bool DisplayableProperty = true;
            string qry = "Select * From DesignProperties,ComponentDesignProperties where DesignProperties.PropertyID = ComponentDesignProperties.PropertyID and DesignProperties.DisplayProperty = " + MComponent.GetBooleanValue(DisplayableProperty) + " And ComponentDesignProperties.ComponentTypeId  =" + ComponentTypeID + " order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DisplayableDesignProperties");
        }

        public System.Data.DataTable GetDisplayableDesignProperties()
        {
            bool DisplayableProperty = true;
            string qry = "Select * From DesignProperties where DisplayProperty = " + MComponent.GetBooleanValue(DisplayableProperty) + " order by DisplayName";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DisplayableDesignProperties");
        }

        public System.Data.DataTable GetDesignProperties()
        {
            string qry = "Select * From DesignProperties ";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DesignProperties");
        }

        public System.Data.DataTable GetComponentsLength(string tableName, string columnName)
        {
            try
            {
                string qry;
                bool dbformat = false;
                // The database format flag comes from UseSQLInHyDraw when IsHyDrawCall is set and
                // from MComponent.outility.UseSQLLibrary otherwise.
                if (IsHyDrawCall)
                {
                    dbformat = UseSQLInHyDraw;
                }
                else
                {
                    dbformat = MComponent.outility.UseSQLLibrary;
                }

                if (dbformat)
                {
                    // On the SQL path, INFORMATION_SCHEMA gives one column,
                    // CHARACTER_MAXIMUM_LENGTH, for the column in the dbo schema. Both names have
                    // single quotes doubled, and the result table is named after the table.
                    qry = "SELECT CHARACTER_MAXIMUM_LENGTH FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + tableName?.Replace("'", "''") + "' AND TABLE_SCHEMA = 'dbo' AND COLUMN_NAME = '" + columnName?.Replace("'", "''") + "'";
                    return this.FillUsingAdapterAndReturnDataTable(qry, tableName);
                }

                // Otherwise the length is read from the OLE DB Columns schema. That returns full
                // column metadata rows rather than the single length column of the SQL path, so
                // callers get a different table shape depending on the flag.
                return GetFieldSize(tableName, columnName);
            }
            catch (Exception ex)
            {
            }

            // Any exception in either path gives an empty DataTable, not null.
            return new DataTable();
        }

        public System.Data.DataTable GetFieldSize(string TableName, string ColumnName)
        {
            OleDbConnection conn = null;
            try
            {
                // A separate connection is built from oConn's connection string and disposed in
                // finally. The schema lookup therefore does not depend on oConn being open and
                // leaves it untouched.
                conn = new OleDbConnection(this.oConn.ConnectionString);
                conn.Open();
                // Columns schema restrictions are positional: catalog, schema, table, column.
                // Slots 0 and 1 stay null, so any catalog or schema matches.
                string[] restrictions = new string[4];
                restrictions[2] = TableName;
                restrictions[3] = ColumnName;
                DataTable _tblbook = conn.GetSchema("Columns", restrictions);
                return _tblbook;
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (conn is not null)
                {
                    conn.Dispose();
                }

                // The forced collection and finalizer wait run on every exit, including after a
                // successful return from the try block.
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return new DataTable();
        }

        public System.Data.DataTable GetPropertyAttributes(string InternalName)
        {
            // Single quotes are doubled so the name is a valid string literal.
            // GetModelPropertyValues reads the first row of this result for its attributes.
            InternalName = InternalName?.Replace("'", "''");
            string qry = "Select * From Properties Where InternalName ='" + InternalName + "'";
            return this.FillUsingAdapterAndReturnDataTable(qry, "PropertyAttributes");
        }

        #endregion "Model/Design Properties"

        #region "Model Tables"

        public System.Data.DataTable GetTableData(string TableName)
        {
            // Any closing bracket is doubled so the name stays one bracketed identifier. The
            // result table is named with the raw TableName.
            string qry = "Select * From [" + TableName?.Replace("]", "]]") + "]";
            return this.FillUsingAdapterAndReturnDataTable(qry, TableName);
        }

        #endregion "Model Tables"

        #region "Document Tables"

        public System.Data.DataTable GetLinkAccessoryData(int modelCodeID)
        {
            // Components, joined through AccessoryModelCodeID, supplies the accessory rows.
            // Manufacturer supplies the maker's name, and Qty comes from the link row of the given
            // parent model.
            string qry = "Select  ModelCode,Description,Manufacturer,Components.ModelCodeID,ComponentTypeID,ComponentAccessories.Qty from Components,Manufacturer,ComponentAccessories ";
            qry = qry + " Where  Manufacturer.ManufacturerID = Components.ManufacturerID and Components.ModelCodeID = ComponentAccessories.AccessoryModelCodeID And  ComponentAccessories.ModelCodeID = " + modelCodeID;
            return this.FillUsingAdapterAndReturnDataTable(qry, "AccessoryData");
        }

        public System.Data.DataTable GetDocuments()
        {
            // The join runs from each document through its description and sub folder to the main
            // folder, giving file, category and folder path in one row.
            string qry = "SELECT DocumentID,FileName,Description,FolderName,FolderPath From Document,DocumentDescription,DocumentMainFolders,DocumentSubFolders Where Document.DescriptionID=DocumentDescription.DescriptionID  and Document.SubFolderID=DocumentSubFolders.SubFolderID and  DocumentSubFolders.FolderID =DocumentMainFolders.FolderID";
            return this.FillUsingAdapterAndReturnDataTable(qry, "Documents");
        }

        public System.Data.DataTable GetDocuments(string DocCategory)
        {
            string qry = "SELECT DocumentID,FileName,Description,FolderName,FolderPath From Document,DocumentDescription,DocumentMainFolders,DocumentSubFolders Where Document.DescriptionID=DocumentDescription.DescriptionID  and Document.SubFolderID=DocumentSubFolders.SubFolderID and  DocumentSubFolders.FolderID =DocumentMainFolders.FolderID and DocumentDescription.Description = " + MComponent.AddQuotes(DocCategory);
            return this.FillUsingAdapterAndReturnDataTable(qry, "Documents");
        }

        public System.Data.DataTable GetDocuments(string DocCategory, string FileName)
        {
            FileName = FileName?.Replace("'", "''");
            string qry = "SELECT DocumentID,FileName,Description,FolderName,FolderPath,isWebFolder From Document,DocumentDescription,DocumentMainFolders,DocumentSubFolders Where Document.DescriptionID=DocumentDescription.DescriptionID  and Document.SubFolderID=DocumentSubFolders.SubFolderID and  DocumentSubFolders.FolderID =DocumentMainFolders.FolderID";
            // Trim is called on both arguments, so neither may be null. When both are blank no
            // filter is added and every document is returned. For example, DocCategory "" with
            // FileName "ab" adds only FileName Like 'ab%'. Both set adds both conditions.
            if (!(string.IsNullOrEmpty(DocCategory.Trim()) & string.IsNullOrEmpty(FileName.Trim())))
            {
                if (string.IsNullOrEmpty(FileName.Trim()))
                {
                    qry = qry + " And DocumentDescription.Description = " + MComponent.AddQuotes(DocCategory);
                }
                else if (string.IsNullOrEmpty(DocCategory.Trim()))
                {
                    qry = qry + " And Document.FileName Like '" + FileName + "%'";
                }
                else
                {
                    qry = qry + " and DocumentDescription.Description = " + MComponent.AddQuotes(DocCategory);
                    qry = qry + " and Document.FileName Like '" + FileName + "%'";
                }
            }

            return this.FillUsingAdapterAndReturnDataTable(qry, "Documents");
        }

        public System.Data.DataTable GetDocumentDescriptions()
        {
            string qry = "SELECT Description from DocumentDescription order by Description";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DocumentDescriptions");
        }

        public System.Data.DataTable GetDocumentRootFolders()
        {
            string qry = "SELECT * from DocumentMainFolders";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DocumentMainFolders");
        }

        public System.Data.DataTable GetDocumentSubFolders()
        {
            string qry = "SELECT * from DocumentSubFolders";
            return this.FillUsingAdapterAndReturnDataTable(qry, "DocumentSubFolders");
        }

        public System.Data.DataTable GetLinkDocs(int[] modelCodeID)
        {
            string qry = "Select Document.DocumentID,FileName,Description,FolderName, FolderPath, isWebFolder,ComponentDocuments.ModelCodeId";
            qry += " From Document, DocumentDescription, ComponentDocuments, DocumentSubFolders, DocumentMainFolders ";
            qry += " Where DocumentDescription.DescriptionID = Document.DescriptionID And Document.DocumentID = ComponentDocuments.DocumentID ";
            qry += " and Document.SubFolderID = DocumentSubFolders.SubFolderID and DocumentSubFolders.FolderId = DocumentMainFolders.FolderID";

            // A single id of 0 adds no model filter, and neither does an empty array, so both
            // return the links of every model. For example, [5, 9] adds "IN (5,9)".
            if (modelCodeID.Length == 1)
            {
                if (modelCodeID[0] != 0)
                {
                    qry = qry + " and ComponentDocuments.ModelCodeId=" + modelCodeID[0];
                }
            }
            else if (modelCodeID.Length > 1)
            {
                qry = qry + " and ComponentDocuments.ModelCodeId IN (" + modelCodeID[0];
                var loopTo = modelCodeID.Length - 1;
                for (int i = 1; i <= loopTo; i++)
                    qry = qry + "," + modelCodeID[i];
                qry += ")";
            }

            return this.FillUsingAdapterAndReturnDataTable(qry, "LinkedDocuments");
        }

        public System.Data.DataTable GetLinkDocs(int modelCodeID)
        {
            // This overload also returns the ComponentDocuments link id as ComponentDocFileID and
            // orders rows by the link's SortOrder.
            string qry = "Select Document.DocumentID,FileName,Description,FolderName, FolderPath, isWebFolder,ComponentDocuments.ID as ComponentDocFileID";
            qry += " From Document, DocumentDescription, ComponentDocuments, DocumentSubFolders, DocumentMainFolders ";
            qry += " Where DocumentDescription.DescriptionID = Document.DescriptionID And Document.DocumentID = ComponentDocuments.DocumentID ";
            qry += " and Document.SubFolderID = DocumentSubFolders.SubFolderID and DocumentSubFolders.FolderId = DocumentMainFolders.FolderID";

            qry = qry + " and ComponentDocuments.ModelCodeId = " + modelCodeID;
            qry += " Order By ComponentDocuments.SortOrder";
            return this.FillUsingAdapterAndReturnDataTable(qry, "LinkedDocuments");
        }

        #endregion

        #region "Component Associations"

        public System.Data.DataTable GetSymbolName(int modelCodeID)
        {
            string qry = "Select SymbolName From SymbolComponentLink Where ModelCodeID = " + modelCodeID;
            return this.FillUsingAdapterAndReturnDataTable(qry, "SymbolName");
        }

        public System.Data.DataTable GetModelCodeLinkwithSymbolName(string symbolName, int LibraryID)
        {
            // The symbol name is quoted by MComponent.AddQuotes before it is placed in the query.
            string qry = "select SymbolName,ModelCodeID from SymbolComponentLink where SymbolName = " + MComponent.AddQuotes(symbolName);
            
            qry = qry + "And LibraryID = " + LibraryID; // symbol name can be with duplicates in the library so addding this for better result for linkedPopup in another app
           
            return this.FillUsingAdapterAndReturnDataTable(qry, "SymbolComponentTable");
        }

        public System.Data.DataTable GetComponentCategories()
        {
            string qry = "Select CategoryName From ComponentCategories";
            return this.FillUsingAdapterAndReturnDataTable(qry, "CategoryName");
        }

        public System.Data.DataTable GetLinkedModelCode(string symbolName)
        {
            // This lookup matches the symbol name in every library, unlike
            // GetModelDataLinkedToSymbol, which also filters on LibraryID.
            string qry = "SELECT ModelCode From Components,SymbolComponentLink Where Components.ModelCodeId = SymbolComponentLink.ModelCodeID and  SymbolComponentLink.SymbolName = " + MComponent.AddQuotes(symbolName);
            return this.FillUsingAdapterAndReturnDataTable(qry, "LinkedModelCodes");
        }

        public System.Data.DataTable GetModelDataLinkedToSymbol(string symbolName, int LibraryID)
        {
            string qry = " SELECT SymbolComponentLink.ModelCodeID,Components.ModelCode,Components.Description, Manufacturer.Manufacturer ";
            qry += " FROM SymbolComponentLink, Components, Manufacturer";
            qry = qry + " WHERE Components.ModelCodeID = SymbolComponentLink.ModelCodeID  and SymbolComponentLink.SymbolName = " + MComponent.AddQuotes(symbolName);
            qry = qry + "and SymbolComponentLink.LibraryID = " + LibraryID;
            qry += " and Manufacturer.ManufacturerID=Components.ManufacturerID";
            return this.FillUsingAdapterAndReturnDataTable(qry, "LinkedModelData");
        }

        public System.Data.DataTable GetModelDataLinkedToSymbolMultModelFamily(string symbolName, int LibraryID, ref bool MultipleModelFamily)
        {
            string qry = " SELECT SymbolComponentLink.ModelCodeID,Components.ModelCode,Components.BaseModel,Components.Description, Manufacturer.Manufacturer ";
            qry += " FROM SymbolComponentLink, Components, Manufacturer";
            qry = qry + " WHERE Components.ModelCodeID = SymbolComponentLink.ModelCodeID  and SymbolComponentLink.SymbolName = " + MComponent.AddQuotes(symbolName);
            qry = qry + "and SymbolComponentLink.LibraryID = " + LibraryID;
            qry += " and Manufacturer.ManufacturerID=Components.ManufacturerID";

            // The fetched rows, including BaseModel, are passed to NewIsMultipleModelFamilyExists,
            // and its result is converted to the ref flag. The same table is then returned to the
            // caller.
            var dataRslt = this.FillUsingAdapterAndReturnDataTable(qry, "LinkedModelData");
            MultipleModelFamily = Conversions.ToBoolean(NewIsMultipleModelFamilyExists(dataRslt));
            return dataRslt;
        }

        public System.Data.DataTable GetSymbolsLinkedToManufacturer(string Manfacturer, int LibraryID)
        {
            Manfacturer = Manfacturer?.Replace("'", "''");
            string qry = "Select Distinct SymbolName From symbolComponentLink ";
            qry = qry + " Where  symbolComponentLink.LibraryID = " + LibraryID + " and ModelCodeId IN(Select ModelCodeID From Components ";
            // On the SQL library path the literal gets the N prefix, making it a Unicode string
            // literal for SQL Server. The other path uses a plain quoted literal.
            if (MComponent.UseSQLLibrary)
            {
                qry = qry + " Where Components.ManufacturerID  IN (Select ManufacturerID from Manufacturer Where Manufacturer = N'" + Manfacturer + "'))";
            }
            else
            {
                qry = qry + " Where Components.ManufacturerID  IN (Select ManufacturerID from Manufacturer Where Manufacturer = '" + Manfacturer + "'))";
            }

            return this.FillUsingAdapterAndReturnDataTable(qry, "SymbolNames");
        }

        public System.Data.DataTable GetSymbolsLinkedToModelCode(string PartOfModelCode, string PartOfDescription, int ComponentTypeID, int LibraryID)
        {
            PartOfModelCode = PartOfModelCode?.Replace("'", "''");
            PartOfDescription = PartOfDescription?.Replace("'", "''");
            string qry = "Select Distinct SymbolName From symbolComponentLink ";
            qry = qry + " Where  symbolComponentLink.LibraryID = " + LibraryID + " and ModelCodeId IN(Select ModelCodeID From Components ";
            // The branches are tried in order: model code, description and type together; then
            // model code and description; then description alone; otherwise a model code prefix.
            // Trim is called on both texts, so neither may be null.
            if (!string.IsNullOrEmpty(PartOfModelCode.Trim()) & !string.IsNullOrEmpty(PartOfDescription.Trim()) & ComponentTypeID > 0)
            {
                qry = qry + " Where Components.ModelCode Like '" + PartOfModelCode + "%' and Components.Description Like '" + PartOfDescription + "%' and Components.ComponentTypeID = " + ComponentTypeID + ")";
            }
            else if (!string.IsNullOrEmpty(PartOfModelCode.Trim()) & !string.IsNullOrEmpty(PartOfDescription.Trim()))
            {
                qry = qry + " Where Components.ModelCode Like '" + PartOfModelCode + "%' and Components.Description Like '" + PartOfDescription + "%')";
            }
            else if (!string.IsNullOrEmpty(PartOfDescription.Trim()))
            {
                qry = qry + " Where Components.Description Like '" + PartOfDescription + "%')";
            }
            else
            {
                // This branch also covers a model code with a type, in which case the type is not
                // used. When both texts are blank it becomes Like '%', which matches every model
                // with a non-null ModelCode.
                qry = qry + " Where Components.ModelCode Like '" + PartOfModelCode + "%')";
            }

            return this.FillUsingAdapterAndReturnDataTable(qry, "SymbolNames");
        }

        /// <summary>
        /// Same branching as the overload above, but symbols from every library are returned
        /// because there is no LibraryID filter.
        /// </summary>
        public System.Data.DataTable GetSymbolsLinkedToModelCode(string PartOfModelCode, string PartOfDescription, int ComponentTypeID)
        {
            PartOfModelCode = PartOfModelCode?.Replace("'", "''");
            PartOfDescription = PartOfDescription?.Replace("'", "''");
            string qry = "Select Distinct SymbolName From symbolComponentLink ";
            qry += " Where ModelCodeId IN(Select ModelCodeID From Components ";
            if (!string.IsNullOrEmpty(PartOfModelCode.Trim()) & !string.IsNullOrEmpty(PartOfDescription.Trim()) & ComponentTypeID > 0)
            {
                qry = qry + " Where Components.ModelCode Like '" + PartOfModelCode + "%' and Components.Description Like '" + PartOfDescription + "%' and Components.ComponentTypeID = " + ComponentTypeID + ")";
            }
            else if (!string.IsNullOrEmpty(PartOfModelCode.Trim()) & !string.IsNullOrEmpty(PartOfDescription.Trim()))
            {
                qry = qry + " Where Components.ModelCode Like '" + PartOfModelCode + "%' and Components.Description Like '" + PartOfDescription + "%')";
            }
            else if (!string.IsNullOrEmpty(PartOfDescription.Trim()))
            {
                qry = qry + " Where Components.Description Like '" + PartOfDescription + "%')";
            }
            else
            {
                qry = qry + " Where Components.ModelCode Like '" + PartOfModelCode + "%')";
            }

            return this.FillUsingAdapterAndReturnDataTable(qry, "SymbolNames");
        }

        public System.Data.DataTable GetSymbolNamesFromBaseModel(string baseModel)
        {
            baseModel = baseModel?.Replace("'", "''");
            // Distinct applies to the symbol and library pair, so one symbol linked in two
            // libraries gives two rows.
            string qry = "Select Distinct SymbolName, LibraryID From symbolComponentLink ";
            qry += " Where ModelCodeId IN(Select ModelCodeID From Components ";
            if (MComponent.UseSQLLibrary)
            {
                qry = qry + " Where Components.BaseModel = N'" + baseModel + "')";
            }
            else
            {
                qry = qry + " Where Components.BaseModel = '" + baseModel + "')";
            }

            return this.FillUsingAdapterAndReturnDataTable(qry, "SymbolName");
        }

        public System.Data.DataTable GetSymbolNamesFromModelCode(string ModelCode)
        {
            // Unlike GetSymbolNamesFromBaseModel, Replace is called directly, so a null ModelCode
            // throws here before any query runs.
            ModelCode = ModelCode.Replace("'", "''");
            string qry = "Select Distinct SymbolName, LibraryID From symbolComponentLink ";
            qry += " Where ModelCodeId IN(Select ModelCodeID From Components ";
            if (MComponent.UseSQLLibrary)
            {
                qry = qry + " Where Components.ModelCode = N'" + ModelCode + "')";
            }
            else
            {
                qry = qry + " Where Components.ModelCode = '" + ModelCode + "')";
            }

            return this.FillUsingAdapterAndReturnDataTable(qry, "SymbolName");
        }

        #endregion
    }
}
