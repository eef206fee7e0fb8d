/*
 * Answers component-library queries by building SQL text from the arguments and running it through
 * one adapter helper. That helper returns a named DataTable and yields an empty table when OleDb
 * raises an error. The linked-component searches filter by component type, manufacturers, model
 * code and symbol links. They then add optional properties and data-sheet columns and rescale
 * numeric columns to the requested unit type. Overloads that take a string type ID and search
 * arrays delegate to the integer versions and then call FilterSearchResults. The property methods
 * turn design-property or model-property rows into PropertySpec objects. The unit helpers get unit
 * IDs, precisions and factors from mvarHyDrawGenData.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using HyDrawSystem; using HyDrawSystem.Utilities;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        /// <summary>
        /// Returns distinct symbol name and library ID pairs linked to components of the given
        /// manufacturer whose type ID is in CompTypeID, with a subquery tied to the base model.
        /// Results come from a four-table join on ModelCodeID, ManufacturerID and ComponentTypeID.
        /// </summary>
        public DataTable GetSymbolsLinkedToBaseModelManufacturerNCompTypeID(string Manfacturer, int[] CompTypeID, string baseModel)
        {
            string strsql;
            string strComp = "";
            // Joins the type IDs with commas, with no comma before the first entry: {3, 7} yields
            // "3,7". An empty array leaves strComp empty, so the IN list has nothing inside it.
            for (int i = 0, loopTo = CompTypeID.Length - 1; i <= loopTo; i++)
            {
                if (string.IsNullOrEmpty(strComp))
                    strComp = CompTypeID[i].ToString();
                else
                    strComp = strComp + "," + CompTypeID[i].ToString();
            }
            strsql = "Select Distinct SC.SymbolName, SC.LibraryID From symbolComponentLink SC,Components C,Manufacturer M,ComponentTypes CT";
            strsql += " Where SC.ModelCodeId=C.ModelCodeID and C.ManufacturerID=M.ManufacturerID and C.ComponentTypeID=CT.ComponentTypeID";
            // Each single quote in the manufacturer and base model is doubled so a name such as
            // O'Neil stays inside its literal. A null argument becomes an empty literal through ?.
            // and concatenation.
            strsql = strsql + " and M.Manufacturer ='" + Manfacturer?.Replace("'", "''") + "' and CT.ComponentTypeID IN(" + strComp + ") and SC.ModelCodeId IN(Select ModelCodeID From Components Where C.BaseModel = '" + baseModel?.Replace("'", "''") + "')";

            return FillUsingAdapterAndReturnDataTable(strsql, "SymbolNames");
        }
        /// <summary>
        /// Finds symbols linked to any component whose model code contains the given text anywhere.
        /// For example, "12" matches "A12B" because the pattern is wrapped in % on both sides.
        /// </summary>
        public DataTable GetSymbolNamesFromPartialModelCode(string ModelCode)
        {
            string strsql = "Select Distinct SymbolName, LibraryID From symbolComponentLink ";
            strsql += " Where ModelCodeId IN(Select ModelCodeID From Components ";
            // When UseSQLLibrary is set, the literal gets the N prefix so SQL Server reads it as
            // Unicode. Otherwise a plain literal is sent. The closing parenthesis ends the
            // subquery opened above.
            if ((FenvoRa.MComponent.UseSQLLibrary))
            {
                strsql = strsql + " Where Components.ModelCode like N'%" + ModelCode?.Replace("'", "''") + "%')";
            }
            else
            {
                strsql = strsql + " Where Components.ModelCode like '%" + ModelCode?.Replace("'", "''") + "%')";
            }

            return FillUsingAdapterAndReturnDataTable(strsql, "SymbolName");
        }

        /// <summary>
        /// Returns model code, base model, description and manufacturer name for the single
        /// component whose ModelCodeID is given. An unknown ID yields zero rows.
        /// </summary>
        public DataTable GetPermanentProperty(int modelCodeID)
        {
            string strsql = "Select ModelCode,BaseModel,Description,Manufacturer from Components,Manufacturer";
            strsql = strsql + " Where (Manufacturer.ManufacturerID = Components.ManufacturerID And Components.ModelCodeID =" + modelCodeID.ToString() + ")";

            return FillUsingAdapterAndReturnDataTable(strsql, "Properties");
        }

        /// <summary>
        /// Resolves the type name to its ID within the application, then lists every component of
        /// that type with its manufacturer and ModelCodeID.
        /// </summary>
        public DataTable GetPermanentProperty(string CompType, int ApplicationID)
        {
            int CompTypeID = GetCompTypeIDFromCompType(CompType, ApplicationID);
            string strsql = "Select ModelCode,BaseModel,Description,Manufacturer,ModelCodeID from Components,Manufacturer";
            strsql = strsql + " Where ( Manufacturer.ManufacturerID = Components.ManufacturerID And Components.ComponentTypeID =" + CompTypeID.ToString() + ")";

            return FillUsingAdapterAndReturnDataTable(strsql, "Properties");
        }

        /// <summary>
        /// Lists the InternalName of every row in the Properties table.
        /// </summary>
        public DataTable GetAllPropInternalName()
        {
            string strsql = "Select InternalName from Properties";
            return FillUsingAdapterAndReturnDataTable(strsql, "Properties");
        }

        /// <summary>
        /// Converts the type ID with Conversions.ToInteger, so a non-numeric string throws before
        /// any query runs. The search filter runs only when rows came back, leaving an empty result
        /// untouched.
        /// </summary>
        public DataTable GetLinkedCompDataForApplicatoion(string compTypeId, string manufacturer, string modelCode, string symbolName, int libraryID, string[] SearchCriteria, string[] SearchCondition, EnumUnitType UnitType)
        {
            DataTable TempCompDataTable = GetLinkedCompDataForApplicatoion(Conversions.ToInteger(compTypeId), manufacturer, modelCode, symbolName, libraryID, UnitType);
            if (TempCompDataTable.Rows.Count > 0)
                FilterSearchResults(ref TempCompDataTable, SearchCriteria, SearchCondition, "");
            return TempCompDataTable;
        }

        /// <summary>
        /// Wraps the single manufacturer in a one-element array so the array overload handles it.
        /// </summary>
        public DataTable GetLinkedCompDataForApplicatoion(int compTypeId, string manufacturer, string modelCode, string symbolName, int libraryID, EnumUnitType UnitType)
        {
            var manufacturers = new string[] { manufacturer };
            return GetLinkedCompDataForApplication(compTypeId, manufacturers, modelCode, symbolName, libraryID, UnitType);
        }

        /// <summary>
        /// Builds the component query in stages: type ID, then manufacturer, then model-code
        /// prefix, then symbol link. Afterwards it enriches the rows. An empty manufacturers array,
        /// or a single blank name, adds no manufacturer filter at all.
        /// </summary>
        public DataTable GetLinkedCompDataForApplication(int compTypeId, string[] manufacturers, string modelCode, string symbolName, int libraryID, EnumUnitType UnitType)
        {
            string strsql = "Select ModelCodeID, ModelCode , Description, Manufacturer, BaseModel FROM Components,Manufacturer WHERE ComponentTypeID= " + compTypeId.ToString();
            strsql = strsql + " and Components.ManufacturerID=Manufacturer.ManufacturerID";
            // One non-blank name uses equality. Two or more names build an IN list whose first
            // item is written before the loop, so the loop starts at index 1 and prefixes each
            // further item with a comma.
            if (manufacturers.Length == 1)
            {
                if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
                {
                    if (FenvoRa.MComponent.UseSQLLibrary)
                    {
                        strsql += " and manufacturer.Manufacturer=N'" + manufacturers[0].Replace("'", "''") + "'";
                    }
                    else
                    {
                        strsql += " and manufacturer.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";
                    }
                }
            }
            else if (manufacturers.Length > 1)
            {
                if (FenvoRa.MComponent.UseSQLLibrary)
                    strsql += " and manufacturer.Manufacturer IN (N'" + manufacturers[0].Replace("'", "''") + "'";
                else
                    strsql += " and manufacturer.Manufacturer IN ('" + manufacturers[0].Replace("'", "''") + "'";
                for (int i = 1, loopTo = manufacturers.Length - 1; i <= loopTo; i++)
                {
                    if (FenvoRa.MComponent.UseSQLLibrary)
                    {
                        strsql = strsql + ",N'" + manufacturers[i].Replace("'", "''") + "'";
                    }
                    else
                    {
                        {
                            strsql = strsql + ",'" + manufacturers[i].Replace("'", "''") + "'";
                        }
                    }
                }

                strsql += ")";
            }

            // The model code is matched as a prefix: "AB" becomes Like 'AB%', so it matches
            // "AB100" but not "XAB".
            if (!string.IsNullOrEmpty(modelCode))
            {
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    strsql += " and ModelCode Like N'" + modelCode.Replace("'", "''") + "%'";
                }
                else
                {
                    strsql += " and ModelCode Like '" + modelCode.Replace("'", "''") + "%'";
                }
            }

            // A non-blank symbol name limits results to the ModelCodeIDs returned by
            // GetLinkedModelCodeID. When that collection is null or empty, the clause is left as
            // "IN ()".
            if (!string.IsNullOrEmpty(symbolName.Trim()))
            {
                Collection testCollection = GetLinkedModelCodeID(symbolName);
                strsql += " and ModelCodeID IN (";
                if (testCollection is not null && testCollection.Count > 0)
                {
                    // The VB Collection is indexed from 1, so the loop runs from 1 to Count
                    // inclusive. The IDs 12 and 15 produce "IN (12,15)".
                    for (int i = 1, loopTo1 = testCollection.Count; i <= loopTo1; i++)
                    {
                        if (i != 1)
                            strsql += ",";
                        strsql = Conversions.ToString(strsql + testCollection[i]?.ToString());
                    }
                }

                strsql += ")";
            }

            // Enrichment runs only when rows exist. Unit conversion comes last, so it walks every
            // column present at that point, including any column added by the two previous calls.
            DataTable _TempCompDataTable = FillUsingAdapterAndReturnDataTable(strsql, "ComponentData");
            if (_TempCompDataTable.Rows.Count > 0)
            {
                PopulateOptionalProperties(ref _TempCompDataTable, compTypeId, false);
                PopulateDataSheet(ref _TempCompDataTable);
                ChangeTableValuesToCurntUnit(ref _TempCompDataTable, UnitType);
            }

            return _TempCompDataTable;
        }

        /// <summary>
        /// Works like GetLinkedCompDataForApplication but applies the symbol filter before the
        /// model-code filter and sorts by ModelCode. If the prefix search finds nothing, it retries
        /// with a substring match.
        /// </summary>
        public DataTable GetLinkedCompData(int compTypeId, string[] manufacturers, string modelCode, string symbolName, int libraryID, EnumUnitType UnitType)
        {
            string strsql = "Select ModelCodeID, ModelCode , Description, Manufacturer, BaseModel FROM Components,Manufacturer WHERE ComponentTypeID= " + compTypeId.ToString();
            strsql = strsql + " and Components.ManufacturerID=Manufacturer.ManufacturerID";
            if (manufacturers.Length == 1)
            {
                if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
                {
                    if (FenvoRa.MComponent.UseSQLLibrary)
                    {
                        strsql += " and manufacturer.Manufacturer=N'" + manufacturers[0].Replace("'", "''") + "'";
                    }
                    else
                    {
                        strsql += " and manufacturer.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";
                    }
                }
            }
            else if (manufacturers.Length > 1)
            {
                if (FenvoRa.MComponent.UseSQLLibrary)
                    strsql += " and manufacturer.Manufacturer IN (N'" + manufacturers[0].Replace("'", "''") + "'";
                else
                    strsql += " and manufacturer.Manufacturer IN ('" + manufacturers[0].Replace("'", "''") + "'";
                for (int i = 1, loopTo = manufacturers.Length - 1; i <= loopTo; i++)
                {
                    if (FenvoRa.MComponent.UseSQLLibrary)
                    {
                        strsql = strsql + ",N'" + manufacturers[i].Replace("'", "''") + "'";
                    }
                    else
                    {
                        {
                            strsql = strsql + ",'" + manufacturers[i].Replace("'", "''") + "'";
                        }
                    }
                }

                strsql += ")";
            }

            if (!string.IsNullOrEmpty(symbolName.Trim()))
            {
                Collection testCollection = GetLinkedModelCodeID(symbolName);
                strsql += " and ModelCodeID IN (";
                if (testCollection is not null && testCollection.Count > 0)
                {
                    for (int i = 1, loopTo1 = testCollection.Count; i <= loopTo1; i++)
                    {
                        if (i != 1)
                            strsql += ",";
                        strsql = Conversions.ToString(strsql + testCollection[i]?.ToString());
                    }
                }

                strsql += ")";
            }

            // Keeps the query as it stood before the model-code clause so the fallback can rebuild
            // it with a different pattern.
            var testsql = strsql;
            if (!string.IsNullOrEmpty(modelCode))
            {
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    strsql += " and ModelCode Like N'" + modelCode.Replace("'", "''") + "%'";
                }
                else
                {
                    strsql += " and ModelCode Like '" + modelCode.Replace("'", "''") + "%'";
                }

                // The first query is sorted only when a model code was given. The fallback query
                // below is always sorted.
                strsql += " order by ModelCode";
            }

            DataTable _TempCompDataTable = FillUsingAdapterAndReturnDataTable(strsql, "ComponentData");
            // The fallback also runs when modelCode is empty: it then repeats the same filters,
            // now sorted. With "X1", the first pass uses 'X1%' and the fallback uses '%X1%', which
            // also matches "AX1B".
            if (_TempCompDataTable.Rows.Count == 0)
            {
                strsql = testsql;
                if (!string.IsNullOrEmpty(modelCode))
                {
                    if (FenvoRa.MComponent.UseSQLLibrary)
                    {
                        strsql += " and ModelCode Like N'%" + modelCode.Replace("'", "''") + "%'";
                    }
                    else
                    {
                        strsql += " and ModelCode Like '%" + modelCode.Replace("'", "''") + "%'";
                    }
                }

                strsql += " order by ModelCode";

                _TempCompDataTable = FillUsingAdapterAndReturnDataTable(strsql, "ComponentData");
            }

            if (_TempCompDataTable.Rows.Count > 0)
            {
                PopulateOptionalProperties(ref _TempCompDataTable, compTypeId, false);
                PopulateDataSheet(ref _TempCompDataTable);
                ChangeTableValuesToCurntUnit(ref _TempCompDataTable, UnitType);
            }

            return _TempCompDataTable;
        }

        /// <summary>
        /// Wraps the single manufacturer in a one-element array and forwards to the array overload.
        /// </summary>
        public DataTable GetLinkedCompData(int compTypeId, string manufacturer, string modelCode, string symbolName, int libraryID, EnumUnitType UnitType)
        {
            var manufacturers = new string[] { manufacturer };
            return GetLinkedCompData(compTypeId, manufacturers, modelCode, symbolName, libraryID, UnitType);
        }

        /// <summary>
        /// Fills a new table named TableName from the shared connection oConn; the using block
        /// disposes only the adapter. An OleDbException is swallowed and the table is returned as
        /// it stands, so callers cannot tell a failed query from an empty result.
        /// </summary>
        private DataTable FillUsingAdapterAndReturnDataTable(string sqlselectCommand, string TableName)
        {
            var oDt = new DataTable(TableName);
            try
            {
                using (var oAdp = new OleDbDataAdapter(sqlselectCommand, oConn))
                    oAdp.Fill(oDt);
                return oDt;
            }
            catch (OleDbException)
            {
                return oDt;
            }
        }

        /// <summary>
        /// Converts the string type ID, runs the two-pass search for several manufacturers, and
        /// filters the rows with the search criteria and conditions only when some rows were found.
        /// </summary>
        public DataTable GetLinkedCompData(string compTypeId, string[] manufacturers, string modelCode, string symbolName, int libraryID, string[] SearchCriteria, string[] SearchCondition, EnumUnitType UnitType)
        {
            DataTable TempCompDataTable = GetLinkedCompData(Conversions.ToInteger(compTypeId), manufacturers, modelCode, symbolName, libraryID, UnitType);
            if (TempCompDataTable.Rows.Count > 0)
            {
                FilterSearchResults(ref TempCompDataTable, SearchCriteria, SearchCondition, "");
            }

            return TempCompDataTable;
        }

        /// <summary>
        /// Works like the overload above, but for a single manufacturer.
        /// </summary>
        public DataTable GetLinkedCompData(string compTypeId, string manufacturer, string modelCode, string symbolName, int libraryID, string[] SearchCriteria, string[] SearchCondition, EnumUnitType UnitType)
        {
            DataTable TempCompDataTable = GetLinkedCompData(Conversions.ToInteger(compTypeId), manufacturer, modelCode, symbolName, libraryID, UnitType);
            if (TempCompDataTable.Rows.Count > 0)
            {
                FilterSearchResults(ref TempCompDataTable, SearchCriteria, SearchCondition, "");
            }

            return TempCompDataTable;
        }

        /// <summary>
        /// Rescales every column whose name matches a Properties InternalName with PropertyType
        /// "Number". Other columns, such as ModelCodeID, get an empty type and are left untouched.
        /// Precision is overwritten through ref on each factor lookup.
        /// </summary>
        private void ChangeTableValuesToCurntUnit(ref DataTable oTempTable, EnumUnitType UnitType)
        {
            int i;
            int Precision;
            DataTable oPropTbl = GetPropertyandPropertydatatype();
            Precision = 0;
            int j;
            var loopTo = oTempTable.Columns.Count - 1;
            for (i = 0; i <= loopTo; i++)
            {
                string PropertyName = oTempTable.Columns[i].ColumnName;
                // The column name is placed directly in a DataTable.Select filter. The lookup uses
                // only the first matching row.
                DataRow[] rows = oPropTbl.Select("InternalName='" + PropertyName + "'");
                string propType;
                if (rows.Length != 0)
                {
                    propType = Conversions.ToString(rows[0]["PropertyType"]);
                }
                else
                {
                    propType = string.Empty;
                }

                if (propType == "Number")
                {
                    // A factor of exactly 1 skips the row loop, so values in that column are not
                    // rounded either.
                    double CF = GetDBUnitToCurntUnitConFactor(mvarHyDrawGenData, ref Precision, PropertyName, UnitType);
                    if (CF != 1d)
                    {
                        var loopTo1 = oTempTable.Rows.Count - 1;
                        for (j = 0; j <= loopTo1; j++)
                        {
                            // Blank cells and text that does not parse as a double keep their
                            // value. For example, a cell "100" with factor 0.0254 and precision 2
                            // becomes 2.54.
                            if (!string.IsNullOrEmpty(oTempTable.Rows[j][i].ToString()) && double.TryParse(oTempTable.Rows[j][i].ToString(), out double cellValue))
                            {
                                oTempTable.Rows[j][i] = Math.Round(cellValue * CF, Precision);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales a value typed in the current unit into the database unit, but only for properties
        /// that IsNumericProperty accepts. Non-numeric properties, and values that do not parse,
        /// come back as the original string.
        /// </summary>
        private object ConvertValueFromCurntUnitToDataBaseUnit(string PropertyName, string Value, EnumUnitType UnitType)
        {
            if (IsNumericProperty(PropertyName))
            {
                int Precision = 0;
                double ConFactor = GetCurntUnitToDBUnitConFactor(ref Precision, PropertyName, UnitType);
                if (double.TryParse(Value, out double parsedValue))
                    return Math.Round(parsedValue * ConFactor, Precision);
                else
                    return Value;
            }
            else
            {
                return Value;
            }
        }

        /// <summary>
        /// Looks up the default unit for the property's unit category under both the requested unit
        /// type and the current data unit type. It returns the factor from the first to the second,
        /// or 1 when both are the same unit. Precision is set to the digits of the current unit.
        /// </summary>
        private double GetCurntUnitToDBUnitConFactor(ref int Precision, string PropertyName, EnumUnitType UnitType)
        {
            double ConFactor;
            var CurntUnitType = mvarHyDrawGenData.GetCurrentDataUnitType();

            // Get the UnitCategoryID of the Property.
            int PropUnitCategory;
            PropUnitCategory = GetPropertyUnitCategoryID(PropertyName);
            int UnitID = mvarHyDrawGenData.GetDefaultUnitID(PropUnitCategory, UnitType);
            int CurntUnitID = mvarHyDrawGenData.GetDefaultUnitID(PropUnitCategory, CurntUnitType);
            Precision = mvarHyDrawGenData.GetUnitPrecision(CurntUnitID);
            ConFactor = 1d;
            if (UnitID != CurntUnitID)
            {
                ConFactor = mvarHyDrawGenData.GetUnitConversionFactor(UnitID, CurntUnitID);
            }

            return ConFactor;
        }

        /// <summary>
        /// Converts in the opposite direction to GetCurntUnitToDBUnitConFactor: the factor runs
        /// from the current data unit to the unit for the requested UnitType. It uses the
        /// HyDrawGenData passed in rather than the field.
        /// </summary>
        private double GetDBUnitToCurntUnitConFactor(HyDrawGenData oHyDrawData, ref int Precision, string PropertyName, EnumUnitType UnitType)
        {
            var CurntUnitType = oHyDrawData.GetCurrentDataUnitType();

            // Get the UnitCategoryID of the Property.
            int PropUnitCategory;
            PropUnitCategory = GetPropertyUnitCategoryID(PropertyName);
            // Precision is set before the early return, so callers get rounding digits for the
            // requested unit type even when the factor is 1.
            Precision = oHyDrawData.GetUnitPrecision(PropUnitCategory, ((int)UnitType).ToString());
            if (CurntUnitType == UnitType)
            {
                return 1d;
            }

            int UnitID = oHyDrawData.GetDefaultUnitID(PropUnitCategory, UnitType);
            int CurntUnitID = oHyDrawData.GetDefaultUnitID(PropUnitCategory, CurntUnitType);
            if (CurntUnitID != UnitID)
            {
                return oHyDrawData.GetUnitConversionFactor(CurntUnitID, UnitID);
            }

            return 1d;
        }

        /// <summary>
        /// Unlike the reverse conversion, it does not check whether the property is numeric; only a
        /// successful parse decides. For example, "5" with factor 2 and precision 1 becomes 10,
        /// while "n/a" is returned unchanged.
        /// </summary>
        private object ConvertValueFromDBUnitToCurrentUnit(HyDrawGenData oHyDrawData, string PropertyName, string Value, EnumUnitType UnitType)
        {
            int Precision = 0;
            double ConFactor = GetDBUnitToCurntUnitConFactor(oHyDrawData, ref Precision, PropertyName, UnitType);
            if (double.TryParse(Value, out _))
                return Math.Round(Conversions.ToDouble(Value) * ConFactor, Precision);
            return Value;
        }

        /// <summary>
        /// Resolves the application ID and the component type ID, then turns each design-property
        /// row into a PropertySpec. Decimal properties get their default unit for the requested
        /// unit type appended to the name, as in "Length {mm}". A blank unit leaves the plain
        /// display name.
        /// </summary>
        public HyDrawSystem.Properties GetComponentDesignProperties(string componentType, string applicationType, EnumUnitType unitType)
        {
            HyDrawSystem.Properties Props = new HyDrawSystem.Properties();
            int applicationId = mvarHyDrawGenData.GetApplicationID(applicationType);
            HyDrawSystem.PropertySpec Prop;
            int CompTypeId = GetCompTypeIDFromCompType(componentType, applicationId);
            Prop = new HyDrawSystem.PropertySpec();
            DataTable oDt = GetComponentDesignProperties(CompTypeId.ToString());
            for (int i = 0, loopTo = oDt.Rows.Count - 1; i <= loopTo; i++)
            {
                Prop = new HyDrawSystem.PropertySpec();
                Prop.InternalName = Conversions.ToString(oDt.Rows[i]["InternalName"]);
                Prop.Displayable = Conversions.ToBoolean(oDt.Rows[i]["DisplayProperty"]);
                Prop.Visible = Conversions.ToBoolean(oDt.Rows[i]["IsVisible"]);
                Prop.SortKey = Conversions.ToInteger(oDt.Rows[i]["SortKey"]);
                Prop.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(oDt.Rows[i]["PropertyDataType"]);
                if (Prop.Datatype == HyDrawSystem.PropertySpec.EnumDataType.Decimal)
                {
                    int UnitCategory = Conversions.ToInteger(oDt.Rows[i]["UnitCategory"]);
                    string Unit = mvarHyDrawGenData.GetDefaultUnit(UnitCategory, unitType);
                    if (string.IsNullOrEmpty(Unit.Trim()))
                    {
                        Prop.Name = Conversions.ToString(oDt.Rows[i]["DisplayName"]);
                    }
                    else
                    {
                        Prop.Name = Conversions.ToString(oDt.Rows[i]["DisplayName"] + " {" + Unit + "}");
                    }
                }
                else
                {
                    Prop.Name = Conversions.ToString(oDt.Rows[i]["DisplayName"]);
                }

                Props.AddProperty(Prop);
                Prop = null;
            }

            return Props;
        }

        /// <summary>
        /// Builds the same specs as a plain array, with UnitCategory set and no unit text in the
        /// names. The array grows by one with Array.Resize for each row, so zero rows return null
        /// rather than an empty array.
        /// </summary>
        public HyDrawSystem.PropertySpec[] GetComponentDesignPropertiesInsertSymbolWCF(string componentType, string applicationType, EnumUnitType unitType)
        {
            HyDrawSystem.PropertySpec[] Props = null;
            int applicationId = mvarHyDrawGenData.GetApplicationID(applicationType);
            HyDrawSystem.PropertySpec Prop;
            int CompTypeId = GetCompTypeIDFromCompType(componentType, applicationId);
            Prop = new HyDrawSystem.PropertySpec();
            DataTable oDt = GetComponentDesignProperties(CompTypeId.ToString());
            short k = 0;
            for (int i = 0, loopTo = oDt.Rows.Count - 1; i <= loopTo; i++)
            {
                Prop = new HyDrawSystem.PropertySpec();
                Prop.InternalName = Conversions.ToString(oDt.Rows[i]["InternalName"]);
                Prop.Displayable = Conversions.ToBoolean(oDt.Rows[i]["DisplayProperty"]);
                Prop.Visible = Conversions.ToBoolean(oDt.Rows[i]["IsVisible"]);
                Prop.SortKey = Conversions.ToInteger(oDt.Rows[i]["SortKey"]);
                Prop.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(oDt.Rows[i]["PropertyDataType"]);
                Prop.UnitCategory = Conversions.ToInteger(oDt.Rows[i]["UnitCategory"]);
                Prop.Name = Conversions.ToString(oDt.Rows[i]["DisplayName"]);
                Array.Resize(ref Props, k + 1);
                Props[k] = Prop;
                k = (short)(k + 1);
                Prop = null;
            }

            return Props;
        }

        /// <summary>
        /// Calls the GetComponentDesignProperties overload that takes the type name and application
        /// ID directly. It sets UnitCategory and keeps the display names without unit text.
        /// </summary>
        public HyDrawSystem.Properties GetComponentDesignPropertiesInsertSymbol(string componentType, string applicationType, EnumUnitType unitType)
        {
            HyDrawSystem.Properties Props = new HyDrawSystem.Properties();
            int applicationId = mvarHyDrawGenData.GetApplicationID(applicationType);
            HyDrawSystem.PropertySpec Prop = new HyDrawSystem.PropertySpec();
            DataTable oDt = GetComponentDesignProperties(componentType, applicationId);
            for (int i = 0, loopTo = oDt.Rows.Count - 1; i <= loopTo; i++)
            {
                Prop = new HyDrawSystem.PropertySpec();
                Prop.InternalName = Conversions.ToString(oDt.Rows[i]["InternalName"]);
                Prop.Displayable = Conversions.ToBoolean(oDt.Rows[i]["DisplayProperty"]);
                Prop.Visible = Conversions.ToBoolean(oDt.Rows[i]["IsVisible"]);
                Prop.SortKey = Conversions.ToInteger(oDt.Rows[i]["SortKey"]);
                Prop.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(oDt.Rows[i]["PropertyDataType"]);
                Prop.UnitCategory = Conversions.ToInteger(oDt.Rows[i]["UnitCategory"]);
                Prop.Name = Conversions.ToString(oDt.Rows[i]["DisplayName"]);
                Props.AddProperty(Prop);
                Prop = null;
            }

            return Props;
        }

        /// <summary>
        /// Returns an empty set for a blank or whitespace model code, or when the matched row's
        /// ComponentTypeID is 0. Otherwise each model property becomes a PropertySpec whose value
        /// comes from the model data, with the given model code used for MODELCODE.
        /// </summary>
        public HyDrawSystem.Properties GetModelProperties(string CompleteModelcode, EnumUnitType unitType)
        {
            HyDrawSystem.Properties Props;
            Props = new HyDrawSystem.Properties();
            if (string.IsNullOrEmpty(CompleteModelcode.Trim()))
            {
                return Props;
            }

            DataTable MdlData = GetModelDataForAppNew(CompleteModelcode, unitType, false);
            // Picks the row whose ModelCode equals the given code exactly. The code is placed in
            // the Select filter as it is.
            DataRow li = MdlData.Select("ModelCode = '" + CompleteModelcode + "'")[0];

            int CompTypeId = Conversions.ToInteger(li["ComponentTypeID"]);
            if (CompTypeId == 0)
            {
                return Props;
            }

            // The unit type's integer value is passed as a string to
            // GetComponentModelPropertiesNew.
            DataTable MdlProps = GetComponentModelPropertiesNew(CompTypeId, ((int)unitType).ToString());
            for (int i = 0, loopTo = MdlProps.Rows.Count - 1; i <= loopTo; i++)
            {
                var Prop = new HyDrawSystem.PropertySpec();
                Prop.InternalName = Conversions.ToString(MdlProps.Rows[i]["InternalName"]);
                Prop.Displayable = Conversions.ToBoolean(MdlProps.Rows[i]["DisplayProperty"]);
                Prop.Visible = Conversions.ToBoolean(MdlProps.Rows[i]["IsVisible"]);
                Prop.SortKey = Conversions.ToInteger(MdlProps.Rows[i]["SortKey"]);
                Prop.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(MdlProps.Rows[i]["PropertyDataType"]);
                Prop.UnitCategory = Conversions.ToInteger(MdlProps.Rows[i]["UnitCategory"]);
                if (Prop.Datatype == HyDrawSystem.PropertySpec.EnumDataType.Decimal)
                {
                    // A Decimal property shows its Unit column in braces unless that column is
                    // DBNull, in which case only the display name is used.
                    if (MdlProps.Rows[i]["Unit"] is System.DBNull)
                    {
                        Prop.Name = Conversions.ToString(MdlProps.Rows[i]["DisplayName"]);
                    }
                    else
                    {
                        Prop.Name = Conversions.ToString(MdlProps.Rows[i]["DisplayName"] + " {" + MdlProps.Rows[i]["Unit"] + "}");
                    }
                }
                else
                {
                    Prop.Name = Conversions.ToString(MdlProps.Rows[i]["DisplayName"]);
                }

                // The internal name is compared in upper case, so "ModelCode" and "MODELCODE" both
                // take the caller's full model code instead of the column value.
                if ((Prop.InternalName.ToUpper() ?? "") == "MODELCODE")
                {
                    Prop.Value = CompleteModelcode;
                }
                else if (MdlData.Columns.Contains(Prop.InternalName))
                {
                    var tempValue = Conversions.ToString(MdlData.Rows[0][Prop.InternalName]);
                    // The value is converted only when the property is Decimal, its propertyType
                    // is exactly "Number", and its unit category is non-zero. The & evaluates both
                    // sides before ToBoolean reduces the result.
                    if (Conversions.ToBoolean(Prop.Datatype == HyDrawSystem.PropertySpec.EnumDataType.Decimal & Operators.ConditionalCompareObjectEqual(MdlProps.Rows[i]["propertyType"], "Number", false)) && Prop.UnitCategory != 0)
                    {
                        tempValue = Conversions.ToString(ConvertValueFromDBUnitToCurrentUnit(mvarHyDrawGenData, Prop.InternalName, tempValue, unitType));
                    }

                    Prop.Value = tempValue;
                }
                else
                {
                    // A property with no matching column in the model data gets an empty value.
                    Prop.Value = "";
                }

                // InitalValue starts equal to Value for every property built here.
                Prop.InitalValue = Prop.Value;
                Props.AddProperty(Prop);
                Prop = null;
            }

            return Props;
        }

        /// <summary>
        /// Resolves the ModelCodeID from the code, then the component type from that ID. It reads
        /// model data and properties through the older GetModelDataForApp and
        /// GetComponentModelProperties. Names carry no unit text, and values are copied with no
        /// unit conversion here.
        /// </summary>
        public HyDrawSystem.Properties GetModelPropertiesForApplication(string CompleteModelcode, EnumUnitType unitType)
        {
            HyDrawSystem.Properties Props;
            Props = new HyDrawSystem.Properties();
            if (string.IsNullOrEmpty(CompleteModelcode.Trim()))
            {
                return Props;
            }

            int intModelCodeID = getModelCodeIDbyModelCode(CompleteModelcode);
            // A type ID of 0 returns the empty set before any model data is read.
            int CompTypeId = GetCompTypeIdByModelCodeID(intModelCodeID.ToString());
            if (CompTypeId == 0)
            {
                return Props;
            }

            DataTable MdlData = GetModelDataForApp(CompTypeId, CompleteModelcode, unitType, false);
            DataTable MdlProps = GetComponentModelProperties(CompTypeId);
            for (int i = 0, loopTo = MdlProps.Rows.Count - 1; i <= loopTo; i++)
            {
                var Prop = new HyDrawSystem.PropertySpec();
                Prop.InternalName = Conversions.ToString(MdlProps.Rows[i]["InternalName"]);
                Prop.Displayable = Conversions.ToBoolean(MdlProps.Rows[i]["DisplayProperty"]);
                Prop.Visible = Conversions.ToBoolean(MdlProps.Rows[i]["IsVisible"]);
                Prop.SortKey = Conversions.ToInteger(MdlProps.Rows[i]["SortKey"]);
                Prop.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(MdlProps.Rows[i]["PropertyDataType"]);
                Prop.UnitCategory = Conversions.ToInteger(MdlProps.Rows[i]["UnitCategory"]);
                Prop.Name = Conversions.ToString(MdlProps.Rows[i]["DisplayName"]);
                if ((Prop.InternalName.ToUpper() ?? "") == "MODELCODE")
                {
                    Prop.Value = CompleteModelcode;
                }
                else if (MdlData.Columns.Contains(Prop.InternalName))
                {
                    Prop.Value = Conversions.ToString(MdlData.Rows[0][Prop.InternalName]);
                }
                else
                {
                    Prop.Value = "";
                }

                Prop.InitalValue = Prop.Value;
                Props.AddProperty(Prop);
                Prop = null;
            }

            return Props;
        }

        /// <summary>
        /// Works like GetModelProperties, with extra checks. It returns an empty set when the model
        /// data is null or has no rows, and it adds no unit text and no value conversion.
        /// </summary>
        public HyDrawSystem.Properties GetModelPropertiesForApplicationNew(string CompleteModelcode, EnumUnitType unitType)
        {
            HyDrawSystem.Properties Props = new HyDrawSystem.Properties();
            if (string.IsNullOrEmpty(CompleteModelcode.Trim()))
            {
                return Props;
            }

            DataTable MdlData = GetModelDataForAppNew(CompleteModelcode, unitType, false);
            // This guard runs before the Select below, so an unknown model code yields an empty
            // set when no rows came back.
            if (MdlData is null || MdlData.Rows.Count == 0)
            {
                return Props;
            }

            DataRow li = MdlData.Select("ModelCode = '" + CompleteModelcode + "'")[0];
            int CompTypeId = Conversions.ToInteger(li["ComponentTypeID"]);
            if (CompTypeId == 0)
            {
                return Props;
            }

            DataTable MdlProps = GetComponentModelPropertiesNew(CompTypeId, ((int)unitType).ToString());
            for (int i = 0, loopTo = MdlProps.Rows.Count - 1; i <= loopTo; i++)
            {
                var Prop = new HyDrawSystem.PropertySpec();
                Prop.InternalName = Conversions.ToString(MdlProps.Rows[i]["InternalName"]);
                Prop.Displayable = Conversions.ToBoolean(MdlProps.Rows[i]["DisplayProperty"]);
                Prop.Visible = Conversions.ToBoolean(MdlProps.Rows[i]["IsVisible"]);
                Prop.SortKey = Conversions.ToInteger(MdlProps.Rows[i]["SortKey"]);
                Prop.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(MdlProps.Rows[i]["PropertyDataType"]);
                Prop.UnitCategory = Conversions.ToInteger(MdlProps.Rows[i]["UnitCategory"]);
                Prop.Name = Conversions.ToString(MdlProps.Rows[i]["DisplayName"]);
                // The model code property is filled from the argument rather than the data row,
                // matching the other two model-property methods.
                if ((Prop.InternalName.ToUpper() ?? "") == "MODELCODE")
                {
                    Prop.Value = CompleteModelcode;
                }
                else if (MdlData.Columns.Contains(Prop.InternalName))
                {
                    Prop.Value = Conversions.ToString(MdlData.Rows[0][Prop.InternalName]);
                }
                else
                {
                    Prop.Value = "";
                }

                Prop.InitalValue = Prop.Value;
                Props.AddProperty(Prop);
                Prop = null;
            }

            return Props;
        }
    }
}
