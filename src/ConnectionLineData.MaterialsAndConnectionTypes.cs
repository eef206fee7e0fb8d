// File: ConnectionLineData.cs

using Microsoft.VisualBasic.CompilerServices;

using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FenvoRa;
using static FenvoRa.MComponent;
using VB = Microsoft.VisualBasic;

namespace FenroVel
{
    public partial class ConnectionLineData : IDisposable
    {
        #region Class Methods

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL string literal, for
        /// example O'Neil becomes O''Neil. A null input passes through as null. The caller supplies
        /// the surrounding quotes.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket inside it, so a name
        /// such as A]B becomes [A]]B]. A null name yields [].
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return "[" + name?.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Builds the SQL text for a value that is compared against a numeric column. The value is
        /// parsed with the invariant culture, so only '.' counts as the decimal point.
        /// NumberStyles.Float does not allow group separators, so "10,5" fails to parse here. Any
        /// text that does not parse falls back to a quoted and escaped string literal.
        /// </summary>
        private static string NumericSqlLiteral(string value)
        {
            double number;
            if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                // The round-trip "R" format writes the parsed double in invariant form. For
                // example "10.50" becomes 10.5 and "1e3" becomes 1000, which keeps the culture's
                // decimal comma out of the SQL.
                return number.ToString("R", CultureInfo.InvariantCulture);
            }
            // For example "10,5" or "abc" ends up as '10,5' or 'abc'. The database then decides
            // how to compare that text with the column.
            return "'" + EscapeSqlLiteral(value) + "'";
        }

        /// <summary>
        /// Looks up both foreign keys by name and inserts a single PipesNTubes row. Unlike
        /// UpdatePipeOrTube, it does not create a missing material, so an unknown material name is
        /// inserted with whatever ID GetPTMaterialID returned for it.
        /// </summary>
        public double AddPipeOrTubeImport(string LineType, string Material, double RatedPressure, string NominalSize)
        {
            var MaterialID = this.GetPTMaterialID(Material).ToString();
            var LineTypeID = this.GetLineTypeID(LineType).ToString();
            string SQL = " Insert into PipesNTubes (LineTypeID,MaterialID,RatedPressure,NominalSize) ";
            // RatedPressure.ToString() uses the current culture, so 10.5 is written as "10,5" on a
            // machine that uses a decimal comma.
            SQL = SQL + " Values(" + LineTypeID + "," + MaterialID + "," + AddQuotes(RatedPressure.ToString()) + "," + AddQuotes(NominalSize) + ")";
            var iRetVal = Conversions.ToDouble(this.TransactedCommandExicuteNonQuery(SQL));
            return iRetVal;
        }

        /// <summary>
        /// Updates the PipesNTubes row with the given LineID first. It then writes ID, OD and
        /// WallThickness through UpdatePipeOrTubeOtherProperties, one call per value. The return
        /// value only reflects the main update, converted from bool as in AddPipeOrTubeImport (-1
        /// or 0).
        /// </summary>
        public double UpdatePipeOrTube(int LineID, string LineType, string Material, double RatedPressure, string NominalSize, double ID, double OD, double WallThickness)
        {
            var MaterialID = this.GetPTMaterialID(Material).ToString();
            var LineTypeID = this.GetLineTypeID(LineType).ToString();

            // A material ID of 0 is treated as "name not found". The material is then added and
            // its new ID is read back, so the update does not store MaterialID 0.
            if (Conversions.ToDouble(MaterialID) == 0)
            {
                if (this.AddPTMaterial(Material))
                {
                    // This re-read runs only when the insert reports success. Otherwise MaterialID
                    // stays "0" and the update still runs with it.
                    MaterialID = this.GetPTMaterialID(Material).ToString();
                }
            }

            string SQL = " Update PipesNTubes set LineTypeID = " + LineTypeID + ",MaterialID = " + MaterialID + ",RatedPressure =" + AddQuotes(RatedPressure.ToString()) + ",NominalSize =" + AddQuotes(NominalSize);
            SQL = SQL + " where LineID = " + LineID;
            var iRetVal = Conversions.ToDouble(this.TransactedCommandExicuteNonQuery(SQL));
            // ID, OD and WallThickness are kept in the TableName tables.
            this.UpdatePipeOrTubeOtherProperties(LineID, ID.ToString(), "ID");
            // Each value is turned into text with the current culture before it is stored. For
            // example, an OD of 21.3 is passed as "21,3" under a comma-decimal culture.
            this.UpdatePipeOrTubeOtherProperties(LineID, OD.ToString(), "OD");
            this.UpdatePipeOrTubeOtherProperties(LineID, WallThickness.ToString(), "WallThickness");
            return iRetVal;
        }

        /// <summary>
        /// Resolves a line type name to its ID in two attempts. The first matches
        /// LineTypeInternalName and the second matches the LineType display column. A result of 0
        /// from the first query is what triggers the second one.
        /// </summary>
        public int GetLineTypeID(string LineType)
        {
            int retVal = 0;
            string SQL = "Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + AddQuotes(LineType);
            retVal = this.GetIntegerValueUsingCommandExecuteScalar(SQL);
            if (retVal == 0)
            {
                // The fallback reuses the same SQL and only swaps the column name. For example
                // ...where LineTypeInternalName ='Pipe' becomes ...where LineType ='Pipe'.
                SQL = SQL.Replace("LineTypeInternalName", "LineType");
                retVal = this.GetIntegerValueUsingCommandExecuteScalar(SQL);
            }
            return retVal;
        }

        /// <summary>
        /// Returns whatever the scalar helper yields for the MaterialID of an exact name match.
        /// Callers such as UpdatePipeOrTube read 0 as "no such material".
        /// </summary>
        public int GetPTMaterialID(string Material)
        {
            string SQL = "Select MaterialID From PipeNTubeMaterial where Material =" + AddQuotes(Material);
            return this.GetIntegerValueUsingCommandExecuteScalar(SQL);
        }

        /// <summary>
        /// The Count(*) result is turned into a bool by the scalar helper. Duplicate material names
        /// still count as existing.
        /// </summary>
        public bool PTMaterialExists(string Material)
        {
            string SQL = "Select  Count(*) From PipeNTubeMaterial where Material =" + AddQuotes(Material);
            bool retValue = this.GetBooleanValueUsingCommandExecuteScalar(SQL);
            return retValue;
        }

        public bool AddPTMaterial(string Material)
        {
            string SQL = " Insert into PipeNTubeMaterial ( Material) values(" + AddQuotes(Material) + ")";
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Removes every PipeNTubeMaterial row with that name. It does not check PipesNTubes first,
        /// so callers that need that guard should call IsMaterialInuse beforehand.
        /// </summary>
        public bool DeletePTMAterial(string Material)
        {
            string SQL = "Delete from PipeNTubeMaterial where Material =" + AddQuotes(Material);
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Counts PipesNTubes rows that reference the material's ID. When the name is unknown, the
        /// lookup gives 0 and the count runs against MaterialID = 0.
        /// </summary>
        public bool IsMaterialInuse(string Material)
        {
            string MaterialID = this.GetPTMaterialID(Material).ToString();
            string SQL = "Select  Count(*) From PipesNTubes where MaterialID =" + MaterialID;
            bool retValue = this.GetBooleanValueUsingCommandExecuteScalar(SQL);
            return retValue;
        }

        /// <summary>
        /// Returns all ConnectionLineType columns sorted by display name, in a table named
        /// "Materials".
        /// </summary>
        public DataTable GetLineTyes()
        {
            string SQL = "Select * From ConnectionLineType order by LineType";
            DataTable retValue = this.FillUsingAdapterAndReturnDataTable(SQL, "Materials");
            return retValue;
        }

        /// <summary>
        /// Prefix search: the escaped text is followed by %. For example "Ste" matches Steel and
        /// Stainless Steel is not matched. An empty string matches every material.
        /// </summary>
        public DataTable GetLikePTMaterials(string MaterialLike)
        {
            string SQL = "Select Material From PipeNTubeMaterial where Material Like '" + EscapeSqlLiteral(MaterialLike) + "%'";
            DataTable retValue = this.FillUsingAdapterAndReturnDataTable(SQL, "MaterialsLike");
            return retValue;
        }

        public DataTable GetPTMaterials()
        {
            string SQL = "Select * From PipeNTubeMaterial order by Material";
            DataTable retValue = this.FillUsingAdapterAndReturnDataTable(SQL, "Materials");
            return retValue;
        }

        /// <summary>
        /// Lists the distinct materials used by PipesNTubes rows of one line type. The line type is
        /// chosen by a subquery, first on LineTypeInternalName and then on LineType.
        /// </summary>
        public DataTable GetPipeOrTubeMaterials(string LineType)
        {
            DataTable retValue = new DataTable();
            var SQL = "Select distinct Material From PipeNTubeMaterial,PipesNTubes where  PipesNTubes.MaterialID =PipeNTubeMaterial.MaterialID and PipesNTubes.LineTypeID  = ";
            SQL = SQL + " (Select LineTypeID From ConnectionLineType where LineTypeInternalName ='" + EscapeSqlLiteral(LineType) + "')";
            SQL = SQL + " order by Material";
            retValue = this.FillUsingAdapterAndReturnDataTable(SQL, LineType + " Materials");
            // The retry runs when the first fill returns null or no rows. An existing line type
            // that simply has no pipes or tubes therefore costs two queries and still returns an
            // empty table.
            if (retValue == null || retValue.Rows.Count == 0)
            {
                SQL = SQL.Replace("LineTypeInternalName", "LineType");
                retValue = this.FillUsingAdapterAndReturnDataTable(SQL, LineType + " Materials");
            }
            return retValue;
        }

        public bool UpdateMaterial(string OldMaterial, string NewMaterial)
        {
            string SQL = "Update PipeNTubeMaterial Set Material=" + AddQuotes(NewMaterial) + " Where Material =" + AddQuotes(OldMaterial);
            bool retValue = this.TransactedCommandExicuteNonQuery(SQL);
            return retValue;
        }

        /// <summary>
        /// Builds one PropertySpec per design property that LinkConnectionDesignProperty links to
        /// the connection type, in SortKey order. Each spec starts hidden, with an empty Value.
        /// </summary>
        public HyDrawSystem.PropertySpec[] GetConnectionDesignPropertiesWCF(string ConnectionTypeIntName, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            HyDrawSystem.PropertySpec[] retValue = null;
            var ConnectionTypeID = this.GetConnectionTypeID(ConnectionTypeIntName);
            var SQL = "SELECT InternalName, DisplayName,PropertyDataType, DisplayProperty, UnitCategory, SortKey FROM ConnectionDesignProperty, LinkConnectionDesignProperty WHERE ConnectionDesignProperty.PropertyId = LinkConnectionDesignProperty.PropertyID and LinkConnectionDesignProperty.ConnectionTypeId = " + ConnectionTypeID + " order by sortkey";
            DataTable oDbTable;
            oDbTable = this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionDesignProperties");
            short iCnt = 0;
            // loopTo is Rows.Count - 1. With 0 rows it is -1, the loop body never runs, and the
            // method returns null rather than an empty array.
            short i; var loopTo = (short)(oDbTable.Rows.Count - 1);
            for (i = 0; i <= loopTo; i++)
            {
                var oSpctype = new HyDrawSystem.PropertySpec();
                oSpctype.InternalName = Conversions.ToString(oDbTable.Rows[(int)i]["InternalName"]);
                oSpctype.Name = Conversions.ToString(oDbTable.Rows[(int)i]["DisplayName"]);
                oSpctype.Displayable = Conversions.ToBoolean(oDbTable.Rows[(int)i]["DisplayProperty"]);
                // The integer stored in PropertyDataType is cast straight to EnumDataType. The
                // stored numbers must therefore match that enum's values.
                oSpctype.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(oDbTable.Rows[(int)i]["PropertyDataType"]);
                oSpctype.UnitCategory = Conversions.ToInteger(oDbTable.Rows[(int)i]["UnitCategory"]);
                oSpctype.Visible = false;
                oSpctype.SortKey = Conversions.ToInteger(oDbTable.Rows[(int)i]["SortKey"]);
                oSpctype.Value = string.Empty;
                // The array grows by one element per row. After three rows it holds indexes 0 to
                // 2, and iCnt is 3.
                Array.Resize(ref retValue, iCnt + 1);
                retValue[iCnt] = oSpctype;
                iCnt = (short)(iCnt + 1);
                oSpctype = null;
            }
            return retValue;
        }

        /// <summary>
        /// Same construction as GetConnectionDesignPropertiesWCF, but it reads ConnectionProperty
        /// through LinkConnectionProperty. It also returns null when the connection type has no
        /// linked properties.
        /// </summary>
        public HyDrawSystem.PropertySpec[] GetConnectionPropertiesWCF(string ConnectionTypeIntName, HyDrawSystem.Utilities.EnumUnitType unitType)
        {
            HyDrawSystem.PropertySpec[] retValue = null;
            var ConnectionTypeID = this.GetConnectionTypeID(ConnectionTypeIntName);
            var SQL = "SELECT InternalName, DisplayName,PropertyDataType, DisplayProperty, UnitCategory, SortKey FROM ConnectionProperty, LinkConnectionProperty WHERE ConnectionProperty.PropertyId = LinkConnectionProperty.PropertyID and LinkConnectionProperty.ConnectionTypeId = " + ConnectionTypeID + " order by sortkey";
            DataTable oDbTable;
            oDbTable = this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionProperties");
            short iCnt = 0;
            short i;
            var loopTo = (short)(oDbTable.Rows.Count - 1);
            for (i = 0; i <= loopTo; i++)
            {
                var oSpctype = new HyDrawSystem.PropertySpec();
                oSpctype.InternalName = Conversions.ToString(oDbTable.Rows[(int)i]["InternalName"]);
                oSpctype.Name = Conversions.ToString(oDbTable.Rows[(int)i]["DisplayName"]);
                oSpctype.Displayable = Conversions.ToBoolean(oDbTable.Rows[(int)i]["DisplayProperty"]);
                oSpctype.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(oDbTable.Rows[(int)i]["PropertyDataType"]);
                oSpctype.UnitCategory = Conversions.ToInteger(oDbTable.Rows[(int)i]["UnitCategory"]);
                oSpctype.Visible = false;
                oSpctype.SortKey = Conversions.ToInteger(oDbTable.Rows[(int)i]["SortKey"]);
                oSpctype.Value = string.Empty;
                Array.Resize(ref retValue, iCnt + 1);
                retValue[iCnt] = oSpctype;
                iCnt = (short)(iCnt + 1);
                oSpctype = null;
            }
            return retValue;
        }

        /// <summary>
        /// Looks up the property's data type ID and then asks mvarHyDrawGenData for its type name.
        /// Lowering both sides and using a binary compare makes the test case-insensitive, so
        /// "CURRENCY" or "currency" both return true.
        /// </summary>
        public bool IsPropertyCurencyType(string InternalName)
        {
            string iDatatype;
            iDatatype = "Currency";
            var PropertyID = this.GetPropertyDataTypeID(InternalName);
            if (Operators.CompareString(this.mvarHyDrawGenData.GetPropertyTypeByID(PropertyID).ToLower(), iDatatype.ToLower(), false) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// The count is cast to short, so the result is only meaningful while the table holds at
        /// most 32767 rows.
        /// </summary>
        private short GetMaxConnection()
        {
            string SQL = "Select count(*) from ConnectionType";
            short iRetVal = (short)this.GetIntegerValueUsingCommandExecuteScalar(SQL);
            return iRetVal;
        }

        /// <summary>
        /// The largest existing ConnectionTypeID is cast to short in the same way as the count
        /// above.
        /// </summary>
        private short GetMaxConnectionTypeID()
        {
            string SQL = "Select MAX(ConnectionTypeID) from ConnectionType";
            short iRetVal = (short)this.GetIntegerValueUsingCommandExecuteScalar(SQL);
            return iRetVal;
        }

        /// <summary>
        /// Derives the next free "LineN" name from the connection type with the highest ID. The
        /// prefix comes from the resource manager. Both out values are preset to Line6, and that
        /// default survives any exception in the try block.
        /// </summary>
        private void GetNewConnName(ref string IntName, ref string DispName)
        {
            string SQL = "select InternalName from connectiontype where connectiontypeID=(select max(connectionTypeID) from connectiontype)";
            string ConnTypeName = GetStringValueUsingCommandExecuteScalar(SQL);
            IntName = "Line6";
            DispName = "Line6";
            try
            {
                // A null name from the scalar query makes StartsWith throw. The empty catch then
                // leaves the Line6 defaults in place.
                if (ConnTypeName.StartsWith(oResManager.GetString("Line")))
                {
                    // Replace strips every occurrence of the prefix, not only the leading one. For
                    // example, with the prefix Line, "Line12" gives "12", which becomes 13 and the
                    // new name "Line13".
                    string TypeNames = ConnTypeName.Replace(oResManager.GetString("Line"), "");
                    // A suffix that is not a whole number, such as "Line7a", throws here before
                    // either name is changed, so both remain Line6.
                    int no = Conversions.ToInteger(TypeNames);
                    IntName = oResManager.GetString("Line") + (no + 1).ToString();
                    DispName = oResManager.GetString("Line") + (no + 1).ToString();
                }
                else
                {
                    IntName = oResManager.GetString("Line") + (6).ToString();
                    DispName = oResManager.GetString("Line") + (6).ToString() + " ";
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Inserts a new connection type under a generated name with fixed layer, color, pattern,
        /// weight, ApplicationID and AllowEdit values. It then reads the ID back by internal name.
        /// It returns 0 when the insert fails.
        /// </summary>
        public short InsertConnectionType()
        {
            string strIntName = string.Empty;
            string strDispName = string.Empty;
            GetNewConnName(ref strIntName, ref strDispName);
            // AllowEdit goes through GetBooleanValue, so the literal written for true depends on
            // that helper rather than on a fixed string.
            string SQL = "Insert Into ConnectionType(InternalName,ConnectionType,Layer,Color,LinePattern,LineWeight,ApplicationID,AllowEdit) Values(" + AddQuotes(strIntName) + "," + AddQuotes(strDispName) + ",'ISO_LIN_PRE'," + (255).ToString() + ",'Continuous'," + (9999).ToString() + "," + (1).ToString() + "," + GetBooleanValue(true).ToString() + ")";
            if (TransactedCommandExicuteNonQuery(SQL))
            {
                // The ID is found by InternalName. If that name already existed, the lookup
                // returns whatever the scalar helper picks for the matching rows.
                return (short)GetConnectionTypeID(strIntName);
            }

            return 0;
        }

        /// <summary>
        /// This method and the three delete methods below each clear a single table for one
        /// ConnectionTypeID. Removing a connection type together with its property, design-property
        /// and display-property links takes all four calls.
        /// </summary>
        public bool DeleteConnectionPropertyLink(int connTypeID)
        {
            string SQL = "Delete From LinkConnectionProperty Where ConnectionTypeId = " + connTypeID;
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        public bool DeleteConnectionDesignPropertylink(int connTypeID)
        {
            string SQL = "Delete From LinkConnectionDesignProperty Where ConnectionTypeId = " + connTypeID;
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        public bool DeleteDisplayPropertyConnectionTypelink(int connTypeID)
        {
            string SQL = "Delete From LinkConnectionDisplayProperty Where ConnectionTypeID = " + connTypeID;
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        public bool DeleteConnectionType(int connTypeID)
        {
            string SQL = "Delete From ConnectionType Where ConnectionTypeId = " + connTypeID;
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Returns the display names of model properties linked to the line type through
        /// LinkedPhysicalConnectionModelProperties. No ordering is applied.
        /// </summary>
        public DataTable GetDisplayableModelPropertiesUsedWith(int LineTypeId)
        {
            string SQL;
            SQL = "Select DisplayName From ConnectionProperty,LinkedPhysicalConnectionModelProperties where LinkedPhysicalConnectionModelProperties.PropertyID=ConnectionProperty.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID = " + LineTypeId;
            return this.FillUsingAdapterAndReturnDataTable(SQL, "DisplayableModelProperties");
        }

        /// <summary>
        /// Counterpart of the method above, using the design-property tables.
        /// </summary>
        public DataTable GetDisplayableDesignPropertiesUsedWith(int LineTypeId)
        {
            string SQL;
            SQL = "Select DisplayName From ConnectionDesignProperty,LinkedPhysicalConnectionDesignProperties where LinkedPhysicalConnectionDesignProperties.PropertyID=ConnectionDesignProperty.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID = " + LineTypeId;
            return this.FillUsingAdapterAndReturnDataTable(SQL, "DisplayableDesignProperties");
        }

        /// <summary>
        /// The new link goes to the end of that line type's list: SortKey is one more than the
        /// current maximum. For example, existing keys 1 to 4 give 5. The lookup passes LineTypeId
        /// as the positional ? parameter.
        /// </summary>
        public bool InsertLinkedPhysicalConnectionModelProperty(int PropId, int LineTypeId)
        {
            int SortKey = this.GetIntegerValueUsingCommandExecuteScalar("Select Max(SortKey) From LinkedPhysicalConnectionModelProperties Where LineTypeID = ?", LineTypeId) + 1;
            string SQL = "Insert Into LinkedPhysicalConnectionModelProperties(PropertyID,LineTypeID,SortKey) Values(" + PropId + "," + LineTypeId + "," + SortKey + ")";
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Appends a design-property link with the next SortKey, in the same way as the
        /// model-property insert.
        /// </summary>
        public bool InsertLinkedPhysicalConnectionDesignProperty(int PropId, int LineTypeId)
        {
            int SortKey = this.GetIntegerValueUsingCommandExecuteScalar("Select Max(SortKey) From LinkedPhysicalConnectionDesignProperties Where LineTypeID = ?", LineTypeId) + 1;
            string SQL = "Insert Into LinkedPhysicalConnectionDesignProperties(PropertyID,LineTypeID,SortKey) Values(" + PropId + "," + LineTypeId + "," + SortKey + ")";
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Display-property links carry no SortKey. GetConnectionTypeDisplayPropertiesTable
        /// accordingly returns them unordered.
        /// </summary>
        public bool InsertLinkedPhysicalConnectionDisplayProperty(int PropId, int LineTypeId)
        {
            string SQL = "Insert Into LinkedPhysicalConnectionDisplayProperties(PropertyID,LineTypeID) Values(" + PropId + "," + LineTypeId + ")";
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Removes every model-property link for the property across all line types. The command
        /// runs directly on oConn instead of through TransactedCommandExicuteNonQuery, and any
        /// database exception reaches the caller.
        /// </summary>
        public void DeleteLinkedPhysicalConnectionModelProperties(int PropId)
        {
            string SQL = "Delete PropertyID,LineTypeID From LinkedPhysicalConnectionModelProperties Where PropertyID = " + PropId;
            var cmd = new OleDbCommand(SQL, this.oConn);
            cmd.ExecuteNonQuery();
            cmd = null;
        }

        /// <summary>
        /// Same as the model-property delete, but for design-property links.
        /// </summary>
        public void DeleteLinkedPhysicalConnectionDesignProperties(int PropId)
        {
            string SQL = "Delete PropertyID,LineTypeID From LinkedPhysicalConnectionDesignProperties Where PropertyID = " + PropId;
            var cmd = new OleDbCommand(SQL, this.oConn);
            cmd.ExecuteNonQuery();
            cmd = null;
        }

        /// <summary>
        /// Same as the model-property delete, but for display-property links.
        /// </summary>
        public void DeleteLinkedPhysicalConnectionDisplayProperties(int PropId)
        {
            string SQL = "Delete PropertyID,LineTypeID From LinkedPhysicalConnectionDisplayProperties Where PropertyID = " + PropId;
            var cmd = new OleDbCommand(SQL, this.oConn);
            cmd.ExecuteNonQuery();
            cmd = null;
        }

        /// <summary>
        /// The row is matched by InternalName, which is never changed here. Data type and unit
        /// category are written as bare integers, and the display flag is written through
        /// GetBooleanValue.
        /// </summary>
        public bool UpdateProperty(string internalName, string DisplayName, int dataType, int UnitcategoryID, bool isDisplay)
        {
            string SQL = "Update ConnectionProperty Set DisplayName = " + AddQuotes(DisplayName) + ", PropertydataType = " + dataType + ",UnitCategory = " + UnitcategoryID + ",DisplayProperty = " + GetBooleanValue(isDisplay) + " Where InternalName = " + AddQuotes(internalName);
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Same update as UpdateProperty, applied to ConnectionDesignProperty.
        /// </summary>
        public bool UpdateDesignProperty(string internalName, string DisplayName, int dataType, int UnitcategoryID, bool isDisplay)
        {
            string SQL = "Update ConnectionDesignProperty Set DisplayName = " + AddQuotes(DisplayName) + ", PropertydataType = " + dataType + ",UnitCategory = " + UnitcategoryID + ",DisplayProperty = " + GetBooleanValue(isDisplay) + " Where InternalName = " + AddQuotes(internalName);
            return this.TransactedCommandExicuteNonQuery(SQL);
        }

        /// <summary>
        /// Lists the line types that use a model property. An empty table means there is no link,
        /// while null means the fill threw.
        /// </summary>
        public DataTable ReturnLineTypeID(int PropId)
        {
            string SQL = "Select LineTypeID From LinkedPhysicalConnectionModelProperties Where PropertyID = " + PropId;
            var oDbTable = new DataTable();
            DataTable retValue;
            var oDbCmd = new OleDbDataAdapter(SQL, this.oConn);
            try
            {
                oDbCmd.Fill(oDbTable);
                retValue = oDbTable;
                return retValue;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                oDbCmd = null;
            }
        }

        /// <summary>
        /// Same as ReturnLineTypeID, but for design-property links.
        /// </summary>
        public DataTable ReturnLineTypeIDDesign(int PropId)
        {
            string SQL = "Select LineTypeID From LinkedPhysicalConnectionDesignProperties Where PropertyID = " + PropId;
            var oDbTable = new DataTable();
            DataTable retValue;
            var oDbCmd = new OleDbDataAdapter(SQL, this.oConn);
            try
            {
                oDbCmd.Fill(oDbTable);
                retValue = oDbTable;
                return retValue;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                oDbCmd = null;
            }
        }

        /// <summary>
        /// Same as ReturnLineTypeID, but for display-property links.
        /// </summary>
        public DataTable ReturnLineTypeIDDisplay(int PropId)
        {
            string SQL = "Select LineTypeID From LinkedPhysicalConnectionDisplayProperties Where PropertyID = " + PropId;
            var oDbTable = new DataTable();
            DataTable retValue;
            var oDbCmd = new OleDbDataAdapter(SQL, this.oConn);
            try
            {
                oDbCmd.Fill(oDbTable);
                retValue = oDbTable;
                return retValue;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                oDbCmd = null;
            }
        }

        /// <summary>
        /// Finds a design property's ID by exact internal name, with the name quoted through
        /// EscapeSqlLiteral.
        /// </summary>
        public int GetDesignPropertyIDInternalName(string InternalName)
        {
            string SQL = "Select PropertyID From ConnectionDesignProperty Where InternalName = '" + EscapeSqlLiteral(InternalName) + "'";
            return this.GetIntegerValueUsingCommandExecuteScalar(SQL);
        }

        /// <summary>
        /// DISTINCT over the name and SortKey pair removes only exact duplicates. The same property
        /// linked twice with different keys appears twice.
        /// </summary>
        public DataTable GetConnectionTypeModelPropertiesTable(int LineTypeID)
        {
            string SQL;
            SQL = "Select DISTINCT ConnectionProperty.DisplayName,LinkedPhysicalConnectionModelProperties.SortKey from ConnectionProperty,LinkedPhysicalConnectionModelProperties where ConnectionProperty.PropertyID=LinkedPhysicalConnectionModelProperties.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID =" + LineTypeID + " order by LinkedPhysicalConnectionModelProperties.SortKey";
            return this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionTypeModelProperties");
        }

        public DataTable GetConnectionTypeDesignPropertiesTable(int LineTypeID)
        {
            string SQL;
            SQL = "Select DISTINCT ConnectionDesignProperty.DisplayName,LinkedPhysicalConnectionDesignProperties.SortKey from ConnectionDesignProperty,LinkedPhysicalConnectionDesignProperties where ConnectionDesignProperty.PropertyID=LinkedPhysicalConnectionDesignProperties.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID =" + LineTypeID + " order by LinkedPhysicalConnectionDesignProperties.SortKey";
            return this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionTypeDesignProperties");
        }

        /// <summary>
        /// The display-property link table has no SortKey, so row order is whatever the database
        /// returns.
        /// </summary>
        public DataTable GetConnectionTypeDisplayPropertiesTable(int LineTypeID)
        {
            string SQL;
            SQL = "Select DISTINCT ConnectionDisplayProperties.DisplayName from ConnectionDisplayProperties,LinkedPhysicalConnectionDisplayProperties where ConnectionDisplayProperties.PropertyID=LinkedPhysicalConnectionDisplayProperties.PropertyID and LinkedPhysicalConnectionDisplayProperties.LineTypeID =" + LineTypeID;
            return this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionDisplayProperty");
        }

        /// <summary>
        /// Takes the line type whose name matches the localized "Wire" resource string. It returns
        /// only the model properties linked both to that line type and to the given connection
        /// type, an intersection built with the IN subquery.
        /// </summary>
        public DataTable GetConnectionModelPropertiesTableElectrical(int ConnectionTypeID)
        {
            string Lineid = this.GetLineTypeID(oResManager.GetString("Wire")).ToString();
            string SQL = "Select DisplayName from ConnectionProperty where PropertyID in (Select DISTINCT LinkConnectionProperty.PropertyID from LinkedPhysicalConnectionModelProperties,LinkConnectionProperty" + " where LinkedPhysicalConnectionModelProperties.PropertyID=LinkConnectionProperty.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID= " + Lineid + " and LinkConnectionProperty.ConnectionTypeId=" + ConnectionTypeID + ")";
            return this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionModelProperties");
        }

        /// <summary>
        /// Design-property version of the Wire intersection above.
        /// </summary>
        public DataTable GetConnectionDesignPropertiesTableElectrical(int ConnectionTypeID)
        {
            string Lineid = this.GetLineTypeID(oResManager.GetString("Wire")).ToString();
            string SQL = "Select DisplayName from ConnectionDesignProperty where PropertyID in (Select DISTINCT LinkConnectionDesignProperty.PropertyID from LinkedPhysicalConnectionDesignProperties,LinkConnectionDesignProperty" + " where LinkedPhysicalConnectionDesignProperties.PropertyID=LinkConnectionDesignProperty.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID= " + Lineid + " and LinkConnectionDesignProperty.ConnectionTypeId=" + ConnectionTypeID + ")";
            return this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionDesignProperties");
        }

        /// <summary>
        /// Display-property version of the Wire intersection above.
        /// </summary>
        public DataTable GetConnectionDisplayPropertiesTableElectrical(int ConnectionTypeID)
        {
            string Lineid = this.GetLineTypeID(oResManager.GetString("Wire")).ToString();
            string SQL = "Select DisplayName from ConnectionDisplayProperties where PropertyID in (Select DISTINCT LinkConnectionDisplayProperty.PropertyID from LinkedPhysicalConnectionDisplayProperties,LinkConnectionDisplayProperty" + " where LinkedPhysicalConnectionDisplayProperties.PropertyID=LinkConnectionDisplayProperty.PropertyID and LinkedPhysicalConnectionDisplayProperties.LineTypeID= " + Lineid + " and LinkConnectionDisplayProperty.ConnectionTypeId=" + ConnectionTypeID + ")";
            return this.FillUsingAdapterAndReturnDataTable(SQL, "ConnectionDisplayProperty");
        }

        public DataTable GetLineTypes1()
        {
            // Both excluded names come from the resource manager, so the filter follows the
            // current UI language of the stored line type names.
            string SQL = "Select LineType from ConnectionLineType where LineType not in('" + this.oResManager.GetString("DrillHole") + "','" + oResManager.GetString("Wire") + "')";
            return this.FillUsingAdapterAndReturnDataTable(SQL, "LineTypes");
        }

        /// <summary>
        /// Returns the model property IDs linked to a line type. As elsewhere, it tries the
        /// internal name first and then the display name through a subquery.
        /// </summary>
        public object GetLinkedProperties(string LineType)
        {
            var oTable = new DataTable();
            string SQL = "Select PropertyID FROM LinkedPhysicalConnectionModelProperties";
            int LineTypeID = 1;

            if (!string.IsNullOrEmpty(LineType))
            {
                LineTypeID = this.GetLineTypeID(LineType);
            }

            SQL = SQL + " where LineTypeID = ";
            // The subquery is built from the LineType argument itself. An empty name is quoted
            // as-is and simply matches nothing.
            SQL = SQL + "(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + AddQuotes(LineType) + ")";
            oTable = this.FillUsingAdapterAndReturnDataTable(SQL, "LinkedProperties");
            if (oTable == null || oTable.Rows.Count == 0)
            {
                SQL = SQL.Replace("LineTypeInternalName", "LineType");
                oTable = this.FillUsingAdapterAndReturnDataTable(SQL, "LinkedProperties");
            }
            return oTable;
        }

        /// <summary>
        /// Returns the InternalName and MandatoryItem of a single ConnectionProperty row as a
        /// DataTable typed as object.
        /// </summary>
        public object GetMandatoryProperties(int PropertyID)
        {

            string FieldName;
            FieldName = "Select InternalName,MandatoryItem from ConnectionProperty where PropertyID=" + PropertyID;

            return this.FillUsingAdapterAndReturnDataTable(FieldName, "MandatoryProperties");

        }

        /// <summary>
        /// Lists each model property linked to the line type with its mandatory flag and unit
        /// category, in SortKey order. The lookup retries with the LineType column when the
        /// internal-name query returns null or no rows.
        /// </summary>
        public object CheckMandatoryItems(string LineType)
        {
            var oTable = new DataTable();
            string SQL = "Select InternalName,DisplayName,MandatoryItem,UnitCategory from LinkedPhysicalConnectionModelProperties, ConnectionProperty where LinkedPhysicalConnectionModelProperties.PropertyID=ConnectionProperty.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID = ";
            SQL = SQL + "(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + AddQuotes(LineType) + ") ";
            SQL = SQL + "order by LinkedPhysicalConnectionModelProperties.SortKey";
            oTable = this.FillUsingAdapterAndReturnDataTable(SQL, "MandatoryItems");
            if (oTable == null || oTable.Rows.Count == 0)
            {
                SQL = SQL.Replace("LineTypeInternalName", "LineType");
                oTable = this.FillUsingAdapterAndReturnDataTable(SQL, "MandatoryItems");
            }
            return oTable;
        }

        /// <summary>
        /// Reads one extra property value for a line. The property's internal name is both the
        /// column name and the suffix of its table name. For example, "OD" with LineID 5 gives
        /// Select [OD] from [TableNameOD] where LineID=5.
        /// </summary>
        public object GetValueOfOtherProperties(string InternalName, int LineID)
        {
            string SQL;
            SQL = "Select " + QuoteSqlIdentifier(InternalName) + " from " + QuoteSqlIdentifier("TableName" + InternalName) + " where LineID=" + LineID;
            object FieldVal;

            FieldVal = this.GetValueUsingCommandExecuteScalar(SQL);
            return FieldVal;
        }

        /// <summary>
        /// Counts PipesNTubes rows matching line type, material, rated pressure and nominal size,
        /// and reports whether any exist. RatedPressure arrives as text, so the branch below picks
        /// how to compare it, based on the current culture's decimal separator and on
        /// UseSQLLibrary.
        /// </summary>
        public object isPipeOrTubeExistMandatory(string LineType, string Material, string RatedPressure, string NominalSize)
        {
            var MaterialID = this.GetPTMaterialID(Material).ToString();
            var LineTypeID = this.GetLineTypeID(LineType).ToString();
            var SQL = string.Empty;
            // Comma culture with UseSQLLibrary: the comma is turned into a dot, so "10,5" becomes
            // "10.5". That parses invariantly and is compared as the number 10.5.
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," & MComponent.UseSQLLibrary)
            {
                RatedPressure = RatedPressure.Replace(",", ".");
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and MaterialID =" + MaterialID + " and RatedPressure =" + NumericSqlLiteral(RatedPressure) + " and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                // Comma culture without UseSQLLibrary: the stored number is turned into text with
                // CStr and compared with the input, after any dot has become a comma. For example
                // "10.5" is compared as '10,5'.
                RatedPressure = RatedPressure.Replace(".", ",");
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and MaterialID =" + MaterialID + " and CStr(RatedPressure) ='" + EscapeSqlLiteral(RatedPressure) + "' and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." & RatedPressure.Contains(","))
            {
                // Dot culture but the input contains a comma, as in "1,000". The value is compared
                // as the quoted text '1,000', since NumericSqlLiteral would not parse it.
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and MaterialID =" + MaterialID + " and RatedPressure ='" + EscapeSqlLiteral(RatedPressure) + "' and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else
            {
                // Dot culture, input without a comma: "10.5" becomes the numeric literal 10.5.
                // Text that does not parse still ends up quoted.
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and MaterialID =" + MaterialID + " and RatedPressure =" + NumericSqlLiteral(RatedPressure) + " and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }

            return this.GetBooleanValueUsingCommandExecuteScalar(SQL);
        }

        /// <summary>
        /// Same four-way rated-pressure handling as isPipeOrTubeExistMandatory, but without a
        /// material filter. Any material with the given line type, pressure and size counts as a
        /// match.
        /// </summary>
        public object isHoseExistMandatory(string LineType, string RatedPressure, string NominalSize)
        {
            var LineTypeID = this.GetLineTypeID(LineType).ToString();
            var SQL = string.Empty;
            if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," & MComponent.UseSQLLibrary)
            {
                RatedPressure = RatedPressure.Replace(",", ".");
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and RatedPressure =" + NumericSqlLiteral(RatedPressure) + " and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                RatedPressure = RatedPressure.Replace(".", ",");
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and CStr(RatedPressure) ='" + EscapeSqlLiteral(RatedPressure) + "' and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." & RatedPressure.Contains(","))
            {
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and RatedPressure ='" + EscapeSqlLiteral(RatedPressure) + "' and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else
            {
                SQL = "Select count (*) From PipesNTubes where LineTypeID =" + LineTypeID + " and RatedPressure =" + NumericSqlLiteral(RatedPressure) + " and NominalSize =" + MComponent.AddQuotes(NominalSize);
            }

            // The count is reduced to a bool by the scalar helper and returned boxed as object.
            return this.GetBooleanValueUsingCommandExecuteScalar(SQL);

        }
        #endregion

    }
}
