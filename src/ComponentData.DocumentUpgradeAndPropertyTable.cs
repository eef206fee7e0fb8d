/*
 * Upgrades the ComponentDocuments table so it has a SortOrder column and an auto-numbered ID
 * primary key, and builds DataTables that describe model properties with their data type names and
 * units. The upgrade runs every step inside one transaction on oConn and takes one of two
 * branches, chosen by MComponent.UseSQLLibrary, each with its own DDL syntax and its own way of
 * checking whether the column exists. Any failure rolls back and persists SortOrderCheckForDocNCAD
 * as false. The property table comes either from one joined query or from a plain query whose ID
 * columns are then resolved to text by helper methods, using lookup tables from mvarHyDrawGenData.
 * The remaining members wrap property, SQL text and field size into small structs and forward them
 * to TransactedCommandExicuteNonQuery.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using FenvoRa;
using FenroVel.My;
using HyDrawLibraryManager_Utility;
using HyDrawSystem;
using HyDrawSystem.Utilities;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        /// <summary>
        /// Checks for SortOrder and adds it when missing. It also replaces the table's existing
        /// primary key with a new ID identity key. When HydrawUtility is null, a fresh CUtility is
        /// stored in the shared MComponent.outility before its UseSQLLibrary flag is read.
        /// Otherwise whatever outility already holds is used. oConn is opened if needed and is left
        /// open afterwards.
        /// </summary>
        public void ModifyCompDocTable(string DataFolder = "", object HydrawUtility = null)
        {
            // Set on every failure path, including the early returns. The finally blocks run after
            // those returns too, so they always see it and save the setting.
            var IsExceptionOccured = false;
            if (HydrawUtility == null)
            {
                MComponent.outility = new CUtility();
            }

            // Stored in shared static state, so other code reading MComponent.UseSQLLibrary sees
            // the branch chosen here.
            MComponent.UseSQLLibrary = MComponent.outility.UseSQLLibrary;
            if (!MComponent.UseSQLLibrary)
            {
                OleDbTransaction oTrn = null;
                try
                {
                    if (oConn.State == ConnectionState.Closed)
                    {
                        oConn.Open();
                    }

                    // Every command below has its Transaction set to oTrn. OleDb will not run a
                    // command on a connection with a pending transaction unless the command is
                    // enlisted in it.
                    oTrn = oConn.BeginTransaction();
                    var success = false;
                    // Probe for the column. If the select runs, the table counts as already
                    // upgraded and only the commit follows. An OleDbException of any cause is
                    // treated as "column missing" and starts the upgrade.
                    var query = new OleDbCommand("SELECT TOP 1 SortOrder FROM ComponentDocuments", oConn);
                    try
                    {
                        query.Transaction = oTrn;
                        query.ExecuteNonQuery();
                        success = true;
                    }
                    catch (OleDbException)
                    {
                        success = false;
                    }

                    if (!success)
                    {
                        // Dropping a constraint that does not exist throws here. The exception is
                        // not caught locally, so it lands in the outer catch, which rolls back and
                        // sets the failure flag.
                        var cmdDropPK = new OleDbCommand("ALTER TABLE ComponentDocuments DROP CONSTRAINT PrimaryKey", oConn);
                        cmdDropPK.Transaction = oTrn;
                        cmdDropPK.ExecuteNonQuery();
                        var adapter = new OleDbDataAdapter("SELECT * FROM ComponentDocuments", oConn);
                        adapter.SelectCommand.Transaction = oTrn;
                        var table = new DataTable();
                        // FillSchema loads the key columns the provider still reports. If a key
                        // remains, the drop is tried once more and the schema is read again. A key
                        // that survives both drops ends the upgrade with a rollback. No ID column
                        // can be added as a second key.
                        adapter.FillSchema(table, SchemaType.Source);
                        if (table.PrimaryKey.Length != 0)
                        {
                            cmdDropPK = new OleDbCommand("ALTER TABLE ComponentDocuments DROP CONSTRAINT PrimaryKey", oConn);
                            cmdDropPK.Transaction = oTrn;
                            cmdDropPK.ExecuteNonQuery();
                            adapter.FillSchema(table, SchemaType.Source);
                            if (table.PrimaryKey.Length != 0)
                            {
                                oTrn.Rollback();
                                oTrn.Dispose();
                                IsExceptionOccured = true;
                                return;
                            }
                        }

                        // Each remaining step has its own catch. Any failure rolls back everything
                        // done so far in oTrn, sets the flag and returns, so later steps never run
                        // on a half-changed table.
                        try
                        {
                            var cmdAdd = new OleDbCommand("ALTER TABLE ComponentDocuments ADD COLUMN SortOrder INT;", oConn);
                            cmdAdd.Transaction = oTrn;
                            cmdAdd.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }

                        try
                        {
                            // The new column is empty in existing rows. This gives every row 0, so
                            // code that reads SortOrder gets a number rather than DBNull.
                            var cmdUpdate = new OleDbCommand("UPDATE ComponentDocuments SET SortOrder = 0;", oConn);
                            cmdUpdate.Transaction = oTrn;
                            cmdUpdate.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }

                        try
                        {
                            // AUTOINCREMENT fills the new column for existing rows as well. The
                            // key added next can then be built on it without null or duplicate
                            // values.
                            var cmdAddID = new OleDbCommand("ALTER TABLE ComponentDocuments ADD COLUMN ID AUTOINCREMENT;", oConn);
                            cmdAddID.Transaction = oTrn;
                            cmdAddID.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }

                        try
                        {
                            var cmdAddPK = new OleDbCommand("ALTER TABLE ComponentDocuments ADD CONSTRAINT PK_ComponentDocuments PRIMARY KEY (ID);", oConn);
                            cmdAddPK.Transaction = oTrn;
                            cmdAddPK.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }

                        // Second probe, after the DDL, to confirm that SortOrder can now be
                        // selected inside the same transaction before committing.
                        query = new OleDbCommand("SELECT TOP 1 SortOrder FROM ComponentDocuments", oConn);
                        try
                        {
                            query.Transaction = oTrn;
                            query.ExecuteNonQuery();
                            success = true;
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }
                    }

                    // Reached either when the first probe succeeded, with nothing changed, or
                    // after every upgrade step succeeded.
                    oTrn.Commit();
                }
                catch (Exception)
                {
                    // Catches failures that the inner catches do not handle: opening the
                    // connection, starting the transaction, and the primary key drop and schema
                    // reads. If oTrn was never created, only the flag is set.
                    if (oTrn != null)
                    {
                        oTrn.Rollback();
                        oTrn.Dispose();
                    }

                    IsExceptionOccured = true;
                }
                finally
                {
                    if (oTrn != null)
                    {
                        oTrn.Dispose();
                    }

                    if (IsExceptionOccured)
                    {
                        // The setting is saved immediately, so the false value persists beyond
                        // this process.
                        MySettingsProperty.Settings.SortOrderCheckForDocNCAD = false;
                        MySettingsProperty.Settings.Save();
                    }
                }
            }
            else
            {
                // In this branch, opening the connection and beginning the transaction happen
                // outside the try. A failure there goes to the caller without setting the flag or
                // saving the setting.
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                var oTrn = oConn.BeginTransaction();
                try
                {
                    // Looks in catalog metadata instead of probing with a select. A count of 0
                    // means no SortOrder column on any table named ComponentDocuments, whatever
                    // its schema.
                    var sqlQuery = "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'ComponentDocuments' AND COLUMN_NAME = 'SortOrder'";
                    var query = new OleDbCommand(sqlQuery, oConn);
                    query.Transaction = oTrn;
                    var colExists = System.Convert.ToInt32(query.ExecuteScalar());

                    if (colExists == 0)
                    {
                        // The constraint name is bracketed because it contains a dollar sign. As
                        // in the other branch, a failure here goes to the outer catch.
                        var cmdDropPK = new OleDbCommand("Alter Table ComponentDocuments Drop CONSTRAINT [ComponentDocuments$PrimaryKey]", oConn);
                        cmdDropPK.Transaction = oTrn;
                        cmdDropPK.ExecuteNonQuery();
                        var adapter = new OleDbDataAdapter("SELECT * FROM ComponentDocuments", oConn);
                        adapter.SelectCommand.Transaction = oTrn;
                        var table = new DataTable();
                        adapter.FillSchema(table, SchemaType.Source);
                        if (table.PrimaryKey.Length != 0)
                        {
                            cmdDropPK = new OleDbCommand("Alter Table ComponentDocuments Drop CONSTRAINT [ComponentDocuments$PrimaryKey]", oConn);
                            cmdDropPK.Transaction = oTrn;
                            cmdDropPK.ExecuteNonQuery();
                            adapter.FillSchema(table, SchemaType.Source);
                            if (table.PrimaryKey.Length != 0)
                            {
                                oTrn.Rollback();
                                oTrn.Dispose();
                                IsExceptionOccured = true;
                                return;
                            }
                        }

                        try
                        {
                            // This dialect adds a column without the COLUMN keyword used in the
                            // other branch.
                            var cmdAdd = new OleDbCommand("ALTER TABLE ComponentDocuments ADD SortOrder INT;", oConn);
                            cmdAdd.Transaction = oTrn;
                            cmdAdd.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }

                        try
                        {
                            var cmdUpdate = new OleDbCommand("UPDATE ComponentDocuments SET SortOrder = 0;", oConn);
                            cmdUpdate.Transaction = oTrn;
                            cmdUpdate.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }

                        try
                        {
                            // IDENTITY(1,1) numbers existing rows from 1 upward in steps of 1, so
                            // the primary key added next has unique values.
                            var cmdAddID = new OleDbCommand("ALTER TABLE ComponentDocuments ADD ID INT IDENTITY(1,1);", oConn);
                            cmdAddID.Transaction = oTrn;
                            cmdAddID.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }

                        try
                        {
                            var cmdAddPK = new OleDbCommand("ALTER TABLE ComponentDocuments ADD CONSTRAINT PK_ComponentDocuments PRIMARY KEY (ID);", oConn);
                            cmdAddPK.Transaction = oTrn;
                            cmdAddPK.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            oTrn.Rollback();
                            oTrn.Dispose();
                            IsExceptionOccured = true;
                            return;
                        }
                    }

                    // Unlike the other branch, there is no second check here. Commit follows
                    // directly after the last DDL step, or right away when the column already
                    // existed.
                    oTrn.Commit();
                }
                catch (Exception)
                {
                    oTrn.Rollback();
                    oTrn.Dispose();
                    IsExceptionOccured = true;
                }
                finally
                {
                    oTrn.Dispose();
                    if (IsExceptionOccured)
                    {
                        MySettingsProperty.Settings.SortOrderCheckForDocNCAD = false;
                        MySettingsProperty.Settings.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Returns one row per property, ordered by DisplayName, with the data type display name,
        /// unit and unit category for the requested unit system. With UseSQLInHyDraw set, one
        /// joined query does it all. Otherwise a plain query is run and the text columns are added
        /// afterwards in memory.
        /// </summary>
        public DataTable GetModelPropertyDataTable(EnumUnitType UnitType)
        {
            string strSql;
            if (UseSQLInHyDraw)
            {
                // table1 pairs each property with its data type display name. Because it is an
                // inner join, a property whose PropertyDataType matches no PropertyDataType row is
                // left out.
                strSql = "  Select table1.PropertyID , table1.DisplayName ,table1.PropertyDataType ,table2.Unit , table2.UnitCategory from";
                strSql += " (SELECT properties.PropertyID,properties.DisplayName , PropertyDataType.DisplayName as PropertyDataType ";
                strSql += " from PropertyDataType , Properties where PropertyDataType.PropertyTypeID = Properties.PropertyDataType) table1 ";
                // LEFT JOIN keeps properties that have no unit category. For those rows Unit and
                // UnitCategory come back null.
                strSql += " LEFT JOIN ";
                strSql += " (SELECT Properties.PropertyID , Unit.Unit , UnitCategory.UnitCategory FROM Unit,  Unitcategory , Properties";
                // The unit system decides which default unit of the category is joined. For
                // example, Imperial joins Unit through UnitIDImperial, and any other value uses
                // UnitIDMetric.
                if (UnitType == EnumUnitType.Imperial)
                {
                    strSql += " Where Unit.UnitId = Unitcategory.UnitIDImperial and ";
                }
                else
                {
                    strSql += " Where Unit.UnitId = Unitcategory.UnitIDMetric and ";
                }

                strSql += "UnitCategory.UnitCategoryID = Properties.UnitCategory) table2 ";
                strSql += " ON table1.PropertyID = table2.PropertyID ";
                strSql += " order by table1.DisplayName ";
                return FillUsingAdapterAndReturnDataTable(strSql, "ModelProperty");
            }

            // The aliases rename the ID columns to PropertyDataTypeID and UnitCategoryID. The
            // helpers can then add text columns named PropertyDataType and UnitCategory without a
            // name clash. Both paths end up with matching names for the text columns.
            strSql = "SELECT PropertyID, DisplayName, PropertyDataType as PropertyDataTypeID, UnitCategory AS UnitCategoryID FROM Properties ORDER BY DisplayName";
            var dtProperties = FillUsingAdapterAndReturnDataTable(strSql, "ModelProperty");
            AddPropertyDisplayNameToDataTable(dtProperties);
            AddUnitCatergoryAndUnitToDataTable(dtProperties, UnitType);
            return dtProperties;
        }

        /// <summary>
        /// Adds a PropertyType column typed like the source column and fills it from an ID-to-name
        /// lookup keyed on each row's PropertyDataType. Rows whose ID is not in the lookup keep
        /// DBNull. A duplicate PropertyTypeID in the lookup table makes Dictionary.Add throw, and
        /// adding a column that already exists throws as well.
        /// </summary>
        private void AddPropertyTypeToDataTable(DataTable dtProperties)
        {
            var dtType = mvarHyDrawGenData.GetPropertiesType();
            var dicPropertyType = new Dictionary<int, string>();
            foreach (DataRow drPropertyType in dtType.Rows)
            {
                dicPropertyType.Add(Convert.ToInt32(drPropertyType["PropertyTypeID"]), drPropertyType["PropertyType"].ToString());
            }

            var typeColMetaData = dtType.Columns["PropertyType"];
            dtProperties.Columns.Add("PropertyType", typeColMetaData.DataType);
            foreach (DataRow drProperty in dtProperties.Rows)
            {
                // Field<int> needs an int column and a non-null value in every row. DBNull or
                // another numeric type throws here.
                var propertType = drProperty.Field<int>("PropertyDataType");
                if (dicPropertyType.ContainsKey(propertType))
                {
                    drProperty["PropertyType"] = dicPropertyType[propertType];
                }
            }
        }

        /// <summary>
        /// Writes each type's DisplayName into a new PropertyDataType column, looked up by
        /// PropertyDataTypeID. The table must not already have a PropertyDataType column, which is
        /// why the non-SQL query aliases its ID column.
        /// </summary>
        private void AddPropertyDisplayNameToDataTable(DataTable dtProperties)
        {
            var dtType = mvarHyDrawGenData.GetPropertiesType();
            var dicPropertyType = new Dictionary<int, string>();
            foreach (DataRow drPropertyType in dtType.Rows)
            {
                dicPropertyType.Add(Convert.ToInt32(drPropertyType["PropertyTypeID"]), drPropertyType["DisplayName"].ToString());
            }

            var typeColMetaData = dtType.Columns["DisplayName"];
            dtProperties.Columns.Add("PropertyDataType", typeColMetaData.DataType);
            foreach (DataRow drProperty in dtProperties.Rows)
            {
                var propertType = drProperty.Field<int>("PropertyDataTypeID");
                if (dicPropertyType.ContainsKey(propertType))
                {
                    drProperty["PropertyDataType"] = dicPropertyType[propertType];
                }
            }
        }

        /// <summary>
        /// Same lookup as the overload above, but the caller names the new column and the ID is
        /// read from PropertyDataType. This suits tables whose ID column still has that name.
        /// </summary>
        private void AddPropertyDisplayNameToDataTable(DataTable dtProperties, string columnName)
        {
            var dtType = mvarHyDrawGenData.GetPropertiesType();
            var dicPropertyType = new Dictionary<int, string>();
            foreach (DataRow drPropertyType in dtType.Rows)
            {
                dicPropertyType.Add(Convert.ToInt32(drPropertyType["PropertyTypeID"]), drPropertyType["DisplayName"].ToString());
            }

            var typeColMetaData = dtType.Columns["DisplayName"];
            dtProperties.Columns.Add(columnName, typeColMetaData.DataType);
            foreach (DataRow drProperty in dtProperties.Rows)
            {
                var propertType = drProperty.Field<int>("PropertyDataType");
                if (dicPropertyType.ContainsKey(propertType))
                {
                    drProperty[columnName] = dicPropertyType[propertType];
                }
            }
        }

        /// <summary>
        /// Adds UnitCategory and Unit columns, both filled from one category lookup for the
        /// requested unit system. For example, a row with UnitCategoryID 5 gets the UnitCategory
        /// and Unit text of the category row whose UnitCategoryID is 5. Each category ID may appear
        /// only once in that lookup, or Add throws.
        /// </summary>
        private void AddUnitCatergoryAndUnitToDataTable(DataTable dtProperties, EnumUnitType unitType)
        {
            var dtCategroy = mvarHyDrawGenData.GetCategoriesWithDefaultUnits(unitType);
            var dicCategory = new Dictionary<int, string>();
            var dicUnit = new Dictionary<int, string>();
            foreach (DataRow drCategory in dtCategroy.Rows)
            {
                var iCategory = Convert.ToInt32(drCategory["UnitCategoryID"]);
                dicCategory.Add(iCategory, drCategory["UnitCategory"].ToString());
                dicUnit.Add(iCategory, drCategory["Unit"].ToString());
            }

            dtProperties.Columns.Add("UnitCategory", dtCategroy.Columns["UnitCategory"].DataType);
            dtProperties.Columns.Add("Unit", dtCategroy.Columns["Unit"].DataType);
            foreach (DataRow drProperty in dtProperties.Rows)
            {
                // A null UnitCategoryID, like an ID with no category row, leaves both new columns
                // empty.
                if (drProperty.IsNull("UnitCategoryID"))
                {
                    continue;
                }

                // Field<int> throws if the column holds a numeric type other than int. The lookup
                // side uses Convert.ToInt32, so it accepts any numeric ID type.
                var iCategory = drProperty.Field<int>("UnitCategoryID");
                if (dicCategory.ContainsKey(iCategory))
                {
                    drProperty["UnitCategory"] = dicCategory[iCategory];
                }

                if (dicUnit.ContainsKey(iCategory))
                {
                    drProperty["Unit"] = dicUnit[iCategory];
                }
            }
        }

        /// <summary>
        /// Fills Unit and UnitPrecision by looking up the integer ID held in a column named
        /// UnitCategory. There is no null check, so every row must have a non-null int there. The
        /// precision is stored as text in the dictionary and converted back when assigned to a
        /// column typed like the source.
        /// </summary>
        private void AddUnitAndUnitPrecisionToDataTable(DataTable dtProperties, EnumUnitType unitType)
        {
            var dtCategroy = mvarHyDrawGenData.GetCategoriesWithDefaultUnits(unitType);
            var dicPrecision = new Dictionary<int, string>();
            var dicUnit = new Dictionary<int, string>();
            foreach (DataRow drCategory in dtCategroy.Rows)
            {
                var iCategory = Convert.ToInt32(drCategory["UnitCategoryID"]);
                dicPrecision.Add(iCategory, drCategory["UnitPrecision"].ToString());
                dicUnit.Add(iCategory, drCategory["Unit"].ToString());
            }

            dtProperties.Columns.Add("Unit", dtCategroy.Columns["Unit"].DataType);
            dtProperties.Columns.Add("UnitPrecision", dtCategroy.Columns["UnitPrecision"].DataType);
            foreach (DataRow drProperty in dtProperties.Rows)
            {
                var iCategory = drProperty.Field<int>("UnitCategory");
                if (dicPrecision.ContainsKey(iCategory))
                {
                    drProperty["UnitPrecision"] = dicPrecision[iCategory];
                }

                if (dicUnit.ContainsKey(iCategory))
                {
                    drProperty["Unit"] = dicUnit[iCategory];
                }
            }
        }

        /// <summary>
        /// Adds only Unit, keyed on the integer ID in UnitCategory. Like the method above, it needs
        /// a non-null int in every row, and it leaves DBNull where no category matches.
        /// </summary>
        private void AddUnitToDataTable(DataTable dtProperties, EnumUnitType unitType)
        {
            var dtCategroy = mvarHyDrawGenData.GetCategoriesWithDefaultUnits(unitType);
            var dicUnit = new Dictionary<int, string>();
            foreach (DataRow drCategory in dtCategroy.Rows)
            {
                dicUnit.Add(Convert.ToInt32(drCategory["UnitCategoryID"]), drCategory["Unit"].ToString());
            }

            dtProperties.Columns.Add("Unit", dtCategroy.Columns["Unit"].DataType);
            foreach (DataRow drProperty in dtProperties.Rows)
            {
                var iCategory = drProperty.Field<int>("UnitCategory");
                if (dicUnit.ContainsKey(iCategory))
                {
                    drProperty["Unit"] = dicUnit[iCategory];
                }
            }
        }

        private static string PrevLibName = string.Empty;
        public static bool IsHyDrawCall = false;
        /// <summary>
        /// Static, so one value is shared by every ComponentData instance. It selects which query
        /// path GetModelPropertyDataTable takes.
        /// </summary>
        public static bool UseSQLInHyDraw = false;

        /// <summary>
        /// Puts the arguments into the structs that UpdatePropertyToTable takes by ref. The bool
        /// returned is the result of TransactedCommandExicuteNonQuery.
        /// </summary>
        private bool ExecutePropertyUpdate(string oSql, PropertySpec compProperty, int fieldSize)
        {
            var argdata = new PropertySqlContext { compProperty = compProperty, Owner = this, oSql = oSql };
            var argdata2 = new PropertyFieldSizeContext { fieldSize = fieldSize };
            return UpdatePropertyToTable(ref argdata, ref argdata2);
        }

        /// <summary>
        /// Follows the same path as ExecutePropertyUpdate but goes through the field-size struct
        /// for property types. Both end in the same TransactedCommandExicuteNonQuery call with the
        /// same kinds of argument.
        /// </summary>
        private bool ExecutePropertyInsert(string oSql, PropertySpec compProperty, int fieldSize)
        {
            var argdata = new PropertySqlContext { compProperty = compProperty, Owner = this, oSql = oSql };
            var argdata2 = new PropertyTypeFieldSizeContext { fieldSize = fieldSize };
            return UpdatePropertyTypeToTable(ref argdata, ref argdata2);
        }

        /// <summary>
        /// The name and data type are copied into locals and written back to compProperty
        /// after the call.
        /// </summary>
        private bool UpdatePropertyToTable(ref PropertySqlContext argdata, ref PropertyFieldSizeContext argdata2)
        {
            var propertyName = argdata.compProperty.Name;
            var nameType = (int)argdata.compProperty.Datatype;
            // The data type is passed as its int value and cast back to PropertySpec.EnumDataType
            // when written back. An int that matches no named member is still stored.
            var flag = TransactedCommandExicuteNonQuery(argdata.oSql, propertyName, nameType, argdata2.fieldSize);
            argdata.compProperty.Name = propertyName;
            argdata.compProperty.Datatype = (PropertySpec.EnumDataType)nameType;
            return flag;
        }

        /// <summary>
        /// Works like UpdatePropertyToTable. The only difference is the struct type of the second
        /// argument.
        /// </summary>
        private bool UpdatePropertyTypeToTable(ref PropertySqlContext argdata, ref PropertyTypeFieldSizeContext argdata2)
        {
            var propertyName = argdata.compProperty.Name;
            var nameType = (int)argdata.compProperty.Datatype;
            var flag = TransactedCommandExicuteNonQuery(argdata.oSql, propertyName, nameType, argdata2.fieldSize);
            argdata.compProperty.Name = propertyName;
            argdata.compProperty.Datatype = (PropertySpec.EnumDataType)nameType;
            return flag;
        }

        /// <summary>
        /// LayoutKind.Auto lets the runtime order these fields as it chooses. The struct is a value
        /// type, so each instance is copied unless passed by ref as the methods above do.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct ComponentPropertyContext
        {
            public PropertySpec oCompProperty;
            public ComponentData Owner;
            public int IDModelCode;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct SqlTextContext
        {
            public string oSQL;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct FieldSizeContext
        {
            public int fieldSize;
        }

        /// <summary>
        /// The struct taken by UpdatePropertyToTable and UpdatePropertyTypeToTable. Its
        /// compProperty is a reference, so the name and data type written back reach the caller's
        /// PropertySpec object.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct PropertySqlContext
        {
            public PropertySpec compProperty;
            public ComponentData Owner;
            public string oSql;
        }

        /// <summary>
        /// PropertyFieldSizeContext and PropertyTypeFieldSizeContext have the same single field.
        /// The separate types let the update and insert paths each require their own struct.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct PropertyFieldSizeContext
        {
            public int fieldSize;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct PropertyTypeFieldSizeContext
        {
            public int fieldSize;
        }
    }
}
