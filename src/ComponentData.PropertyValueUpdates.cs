/*
 * Stores one property value for one model code in the property's linked table, deleting the link
 * when the value is blank. Each entry point first doubles single quotes in the value, then reads
 * the property's attributes (by internal name, or from rows the caller passes in). Master-list
 * properties store an ID from GetMasterPropertyID in a "<TableName>ID" column. Other properties
 * get a SQL literal shaped by their data type, the current culture's decimal separator and the
 * MComponent.UseSQLLibrary flag. IsPropertyLinkedToModelCode chooses between Update and Insert,
 * and the built statement is run by a transacted executor whose result becomes the return value.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Windows;
using VestLocalization;
using HyDrawSystem;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
namespace FenroVel;
public partial class ComponentData : System.IDisposable
{
    #region Update DataTable
    /// <summary>
    /// Looks up the property's attributes by internal name and writes oValue for modelCodeID.
    /// Returns true only when the chosen statement executes successfully. Returns false when no
    /// attribute rows exist or execution fails.
    /// </summary>
    public bool UpdatePropertyValue(string InternalName, int modelCodeID, string oValue)
    {

        // A value that is empty or only whitespace is never stored. The existing link is removed
        // instead, and the delete's result is returned.
        if (string.IsNullOrEmpty(oValue.Trim()))
        {
            return this.DeletePropertyLink(InternalName, modelCodeID);
        }
        // Doubles single quotes so the value can sit inside a '...' SQL literal, for example it's
        // becomes it''s. The doubled form is also what GetMasterPropertyID receives below.
        oValue = oValue.Replace("'", "''");
        DataTable getComponentProperty = this.GetPropertyAttributes(InternalName);
        // An empty attribute table means the property is unknown, so nothing is written and false
        // is returned.
        if ((getComponentProperty != null) && (getComponentProperty.Rows.Count == 0))
        {
            return false;
        }
        // Only the first attribute row is read. UseMasterList, PropertyDataType, LinkedTableName,
        // InternalFieldName and TableName together decide the statement's shape.
        bool blnUseMasterList = Conversions.ToBoolean(getComponentProperty.Rows[0]["UseMasterList"]);
        int iPropertyDataType = Conversions.ToInteger(getComponentProperty.Rows[0]["PropertyDataType"]);
        string oLinkedTable = string.Empty;
        string oInternalField = string.Empty;
        oLinkedTable = getComponentProperty.Rows[0]["LinkedTableName"].ToString();
        oInternalField = getComponentProperty.Rows[0]["InternalFieldName"].ToString();
        string oTableName = getComponentProperty.Rows[0]["TableName"].ToString();
        string oSql;

        // Master-list properties store a reference rather than the text. The value is resolved to
        // an index in the master table, and that index is written to the "<TableName>ID" column of
        // the linked table.
        if (blnUseMasterList)
        {

            string TableIndex;
            // The returned index is written as-is, without a check of its value.
            int iTableIndex = this.GetMasterPropertyID(oTableName, oInternalField, oValue, "", 0, 0);
            // An existing row for this model code in the linked table means update. Otherwise a
            // new row is inserted.
            if (IsPropertyLinkedToModelCode(oLinkedTable, Conversions.ToInteger(modelCodeID)))
            {
                // For example, linked table CompLinks, table Color, index 7 and model code 12
                // give: Update CompLinks Set ColorID = 7 Where ModelCodeID = 12.
                TableIndex = "Update " + oLinkedTable + " Set " + oTableName + "ID = " + iTableIndex.ToString() + " Where ModelCodeID = " + modelCodeID.ToString();
                if (this.TransactedCommandExicuteNonQuery(TableIndex) == true)
                {
                    return true;
                }
                return false;
            }

            // Same example as an insert: Insert into CompLinks(ModelCodeID,ColorID) Values(12,7).
            TableIndex = "Insert into " + oLinkedTable + "(ModelCodeID," + oTableName + "ID) Values(" + modelCodeID.ToString() + "," + iTableIndex.ToString() + ")";
            if (this.TransactedCommandExicuteNonQuery(TableIndex) == true)
            {
                return true;
            }
            return false;

        }
        // Non-master properties store the value itself in the column named by TableName, which is
        // bracketed in the SQL so names with spaces still work.
        if (IsPropertyLinkedToModelCode(oLinkedTable, Conversions.ToInteger(modelCodeID)))
        {

            // This update branch asks IsYesNoProperty by internal name, while the insert branch
            // below asks by the numeric data type.
            if (this.IsYesNoProperty(InternalName))
            {
                // Compares the localized word for Yes with the trimmed input, both upper-cased
                // with the invariant culture, so matching ignores case. Any other text, including
                // an unrecognised word, is stored as No.
                if ((this.oResManager.GetString("Yes").ToUpperInvariant() ?? "") == (oValue.Trim().ToUpperInvariant() ?? ""))
                {
                    oValue = "Yes";
                }
                else
                {
                    oValue = "No";
                }
                // GetYesNoValue turns the canonical "Yes" or "No" into the literal placed unquoted
                // in the SET clause.
                oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + FenvoRa.MComponent.GetYesNoValue(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
            }
            else if (this.IsNumericPropertyByDataType(iPropertyDataType))
            {
                // In a comma-decimal culture with UseSQLLibrary set, grouping dots are removed and
                // the comma becomes a dot. For example, 1.234,5 becomes 1234,5 and then 1234.5,
                // which NumericLiteral leaves unquoted.
                if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                {
                    oValue = oValue.Replace(".", "");
                    oValue = oValue.Replace(",", ".");
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
                }
                else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                {
                    // In a comma-decimal culture without UseSQLLibrary, the value keeps its comma
                    // and is written inside quotes, e.g. '1234,5'.
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();
                }
                else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                {
                    // In a dot-decimal culture, a value containing a comma (such as 1,234.5) is
                    // written quoted as typed rather than passed to NumericLiteral.
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();
                }
                else
                {
                    // In the remaining cases NumericLiteral decides: 12.5 stays bare, while text
                    // that does not parse is quoted.
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
                }
            }
            else if (this.IsPropertyCurencyType(iPropertyDataType))
            {
                // Currency values follow exactly the same separator rules as numeric values above.
                if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                {
                    oValue = oValue.Replace(".", "");
                    oValue = oValue.Replace(",", ".");
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
                }
                else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                {
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();
                }
                else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                {
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();
                }
                else
                {
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
                }
            }
            else if (FenvoRa.MComponent.UseSQLLibrary)
            {
                // With UseSQLLibrary set, text is written as an N'...' literal so the statement
                // carries it as Unicode.
                oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = N'" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();
            }
            else
            {
                // Without the flag, text is written as a plain quoted literal.
                oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();
            }
            // The result of the transacted execution is returned unchanged.
            if (this.TransactedCommandExicuteNonQuery(oSql) == true)
            {
                return true;
            }
            return false;
        }

        // No row exists yet for this model code, so the same type rules build an Insert into the
        // linked table instead.
        if (this.IsYesNoProperty(iPropertyDataType))
        {
            // Same case-insensitive localized Yes test as the update branch. Every other input
            // becomes No.
            if ((this.oResManager.GetString("Yes").ToUpperInvariant() ?? "") == (oValue.Trim().ToUpperInvariant() ?? ""))
            {
                oValue = "Yes";
            }
            else
            {
                oValue = "No";
            }
            oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + FenvoRa.MComponent.GetYesNoValue(oValue) + ")";
        }
        else if (this.IsNumericPropertyByDataType(iPropertyDataType))
        {
            // Same separator handling as in the update branch: 1.234,5 is inserted as 1234.5.
            if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
            {
                oValue = oValue.Replace(".", "");
                oValue = oValue.Replace(",", ".");
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";
            }
            else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
            {
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";
            }
            else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
            {
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";
            }
            else
            {
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";
            }
        }
        else if (this.IsPropertyCurencyType(iPropertyDataType))
        {
            // Currency inserts mirror the numeric inserts above.
            if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
            {
                oValue = oValue.Replace(".", "");
                oValue = oValue.Replace(",", ".");
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";
            }
            else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
            {
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";
            }
            else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
            {
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";
            }
            else
            {
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";
            }
        }
        else if (FenvoRa.MComponent.UseSQLLibrary)
        {
            // The N prefix is used again when UseSQLLibrary is set.
            oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",N'" + oValue + "')";
        }
        else
        {
            oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";
        }
        // Success or failure of the insert is returned directly.
        if (this.TransactedCommandExicuteNonQuery(oSql) == true)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Variant that takes pre-fetched attribute rows (r) instead of looking them up. It reads the
    /// type as a name ("Yes/No", "Number", "Currency") from PropertyType. For non-master properties
    /// it executes through ExecutePropertyUpdate or ExecutePropertyInsert, passing compProperty and
    /// a column size.
    /// </summary>
    public bool UpdatePropertyValueNew(DataRow[] r, string InternalName, int modelCodeID, string oValue, HyDrawSystem.PropertySpec compProperty)
    {
        #region Reader Conditions
        // A blank value removes the link through DeletePropertyLinkNew, which gets the same rows.
        if (string.IsNullOrEmpty(oValue.Trim()))
        {
            return this.DeletePropertyLinkNew(r, modelCodeID);
        }
        oValue = oValue.Replace("'", "''");
        // An empty row array means there are no attributes to work from, so false is returned.
        if ((r != null) && (r.Length == 0))
        {
            return false;
        }
        bool blnUseMasterList = Conversions.ToBoolean(r[0]["UseMasterList"]);
        // The type is a text name here, so the branches below compare strings instead of calling
        // the data-type helpers.
        string iPropertyDataType = Conversions.ToString(r[0]["PropertyType"]);
        string oLinkedTable = string.Empty;
        string oInternalField = string.Empty;
        oLinkedTable = r[0]["LinkedTableName"].ToString();
        oInternalField = r[0]["InternalFieldName"].ToString();
        string oTableName = r[0]["TableName"].ToString();
        string oSql;
        #endregion
        #region Normal if Section without Reader
        if (blnUseMasterList)
        {
            // Master-list handling is the same as in the first overload: the resolved index goes
            // into the "<TableName>ID" column.
            int iTableIndex = this.GetMasterPropertyID(oTableName, oInternalField, oValue, "", 0, 0);
            if (IsPropertyLinkedToModelCode(oLinkedTable, Conversions.ToInteger(modelCodeID)))
            {
                oSql = "Update " + oLinkedTable + " Set " + oTableName + "ID = " + iTableIndex.ToString() + " Where ModelCodeID = " + modelCodeID.ToString();

                if (this.TransactedCommandExicuteNonQuery(oSql) == true)
                {
                    return true;
                }
                return false;
            }
            oSql = "Insert into " + oLinkedTable + "(ModelCodeID," + oTableName + "ID) Values(" + modelCodeID.ToString() + "," + iTableIndex.ToString() + ")";
            if (this.TransactedCommandExicuteNonQuery(oSql) == true)
            {
                return true;
            }
            return false;
        }
        #endregion
        else
        {
            int fieldSize;
            // fieldSize is assigned on both the update and the insert path before it is passed on.
            if (IsPropertyLinkedToModelCode(oLinkedTable, Conversions.ToInteger(modelCodeID)))
            {
                #region Reader Section
                if (iPropertyDataType == "Yes/No")
                {

                    // Unlike the other overloads, this comparison is exact and case-sensitive. If
                    // the resource text is Yes, input typed as yes is stored as No.
                    if ((this.oResManager.GetString("Yes") ?? "") == (oValue.Trim() ?? ""))
                    {
                        oValue = "Yes";
                    }
                    else
                    {
                        oValue = "No";
                    }
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + FenvoRa.MComponent.GetYesNoValue(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
                }
                else if (iPropertyDataType == "Number")
                {
                    // Comma-decimal culture with UseSQLLibrary: grouping dots are dropped and the
                    // comma becomes a dot, e.g. 2.500,75 becomes 2500.75.
                    if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                    {
                        oValue = oValue.Replace(".", "");
                        oValue = oValue.Replace(",", ".");
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();

                    }
                    else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                    {
                        // Comma-decimal culture without the library flag: the value is quoted
                        // unchanged.
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();

                    }
                    else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                    {
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();

                    }
                    else
                    {
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
                    }
                }
                else if (iPropertyDataType == "Currency")
                {
                    // Currency repeats the numeric separator rules.
                    if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                    {
                        oValue = oValue.Replace(".", "");
                        oValue = oValue.Replace(",", ".");
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();

                    }
                    else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                    {
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();

                    }
                    else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                    {
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();

                    }
                    else
                    {
                        oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID.ToString();
                    }
                }
                else if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    // Unicode N'...' literal when UseSQLLibrary is set, plain quotes otherwise.
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = N'" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();

                }
                else
                {
                    oSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID.ToString();
                }
                #endregion
                #region props
                // fieldSize stays 0 for every property whose Datatype is not Text.
                fieldSize = 0;
                try
                {
                    // For text properties, the column's CHARACTER_MAXIMUM_LENGTH is read through
                    // GetComponentsLength. When no row comes back, 100 is used.
                    if (compProperty.Datatype == HyDrawSystem.PropertySpec.EnumDataType.Text)
                    {
                        DataTable oComponentsTable;
                        oComponentsTable = GetComponentsLength(oLinkedTable, oTableName);
                        string strCharLength;
                        if ((oComponentsTable?.Rows.Count > 0))
                        {
                            strCharLength = Convert.ToString(oComponentsTable.Rows[0]["CHARACTER_MAXIMUM_LENGTH"]) ?? "100";
                        }
                        else
                        {
                            strCharLength = "100";
                        }
                        int iCharLength;
                        // A length that does not parse as an integer, such as an empty string from
                        // a null cell, also falls back to 100.
                        fieldSize = Int32.TryParse(strCharLength, out iCharLength) ? iCharLength : 100;
                    }
                }
                catch (Exception)
                {
                }
                #endregion
                // The update SQL, the property and the size are all handed to
                // ExecutePropertyUpdate, and its result is returned. If reading the length throws,
                // the empty catch lets this call go ahead with whatever size was set.
                if (this.ExecutePropertyUpdate(oSql, compProperty, fieldSize) == true)
                {
                    return true;
                }
                return false;
            }
            #region 
            // No row exists yet, so an Insert is built using the same type rules as the update
            // above.
            if (iPropertyDataType == "Yes/No")
            {
                // Exact, case-sensitive comparison with the localized Yes, as in the update
                // branch.
                if ((this.oResManager.GetString("Yes") ?? "") == (oValue.Trim() ?? ""))
                {
                    oValue = "Yes";
                }
                else
                {
                    oValue = "No";
                }
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + FenvoRa.MComponent.GetYesNoValue(oValue) + ")";

            }
            else if (iPropertyDataType == "Number")
            {
                // Same separator handling for inserted numbers: 1.234,5 becomes 1234.5.
                if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                {
                    oValue = oValue.Replace(".", "");
                    oValue = oValue.Replace(",", ".");
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";

                }
                else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                {
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";
                }
                else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                {
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";

                }
                else
                {
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";
                }

            }
            else if (iPropertyDataType == "Currency")
            {
                // Currency inserts follow the numeric rules.
                if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                {
                    oValue = oValue.Replace(".", "");
                    oValue = oValue.Replace(",", ".");
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";

                }
                else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                {
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";

                }
                else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                {
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";

                }
                else
                {
                    oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + "," + NumericLiteral(oValue) + ")";
                }

            }
            else if (FenvoRa.MComponent.UseSQLLibrary)
            {
                // Text inserts use N'...' when UseSQLLibrary is set.
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",N'" + oValue + "')";

            }
            else
            {
                oSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID.ToString() + ",'" + oValue + "')";
            }

            #endregion
            #region Property
            // The column size is computed the same way as for updates: 0 for non-text properties,
            // otherwise the column length or 100.
            fieldSize = 0;
            try
            {
                if (compProperty.Datatype == HyDrawSystem.PropertySpec.EnumDataType.Text)
                {
                    DataTable oComponentsTable;
                    oComponentsTable = GetComponentsLength(oLinkedTable, oTableName);
                    string strCharLength;
                    if ((oComponentsTable?.Rows.Count > 0))
                    {
                        strCharLength = Convert.ToString(oComponentsTable.Rows[0]["CHARACTER_MAXIMUM_LENGTH"]) ?? "100";
                    }
                    else
                    {
                        strCharLength = "100";
                    }
                    int iCharLength;
                    fieldSize = Int32.TryParse(strCharLength, out iCharLength) ? iCharLength : 100;
                }


            }
            catch (Exception)
            {
                // Here a failure while reading the length aborts the insert and returns false,
                // whereas the update path above swallows the error and continues.
                return false;
            }
            #endregion
            // ExecutePropertyInsert receives the insert SQL, the property and the size, and its
            // result is returned.
            if (this.ExecutePropertyInsert(oSql, compProperty, fieldSize) == true)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Overload that takes the model code as a string and a caller-supplied DataType. DataType is
    /// used only for the Yes/No test. The numeric and currency tests still use the PropertyDataType
    /// stored in the attributes.
    /// </summary>
    public bool UpdatePropertyValue(string InternalName, string modelCodeID, string oValue, int DataType)
    {
        // A blank value deletes the link, with the string model code passed through.
        if (string.IsNullOrEmpty(oValue.Trim()))
        {
            return this.DeletePropertyLink(InternalName, modelCodeID);
        }
        // Quotes are doubled before any lookup, as in the other overloads.
        oValue = oValue.Replace("'", "''");
        string oLinkedTable = "";
        string oInternalField = "";
        DataTable getComponentProperty = this.GetPropertyAttributes(InternalName);
        // When no attributes are found, the whole body is skipped and the final return gives
        // false.
        if (getComponentProperty != null && getComponentProperty.Rows.Count > 0)
        {
            bool blnUseMasterList = Conversions.ToBoolean(getComponentProperty.Rows[0]["UseMasterList"]);
            int iPropertyDataType = Conversions.ToInteger(getComponentProperty.Rows[0]["PropertyDataType"]);
            oLinkedTable = getComponentProperty.Rows[0]["LinkedTableName"].ToString();
            oInternalField = getComponentProperty.Rows[0]["InternalFieldName"].ToString();
            string oTableName = getComponentProperty.Rows[0]["TableName"].ToString();
            bool blnMandatory = Conversions.ToBoolean(getComponentProperty.Rows[0]["MandatoryItem"]);
            string strSql;
            // Normalizes the model code by parsing it to an integer and back, e.g. " 012" becomes
            // "12". A non-numeric string throws here, before anything is written.
            modelCodeID = Conversions.ToInteger(modelCodeID).ToString();
            // Master-list properties store the resolved master index rather than the text.
            if (blnUseMasterList)
            {

                string TableIndex = "";
                int iTableIndex = this.GetMasterPropertyID(oTableName, oInternalField, oValue, "", 0, 0);
                // The linked-row check decides between the update below and the insert after it.
                if (IsPropertyLinkedToModelCode(oLinkedTable, Conversions.ToInteger(modelCodeID)))
                {
                    TableIndex = "Update " + oLinkedTable + " Set " + oTableName + "ID = " + iTableIndex.ToString() + " Where ModelCodeID = " + modelCodeID;
                    if (this.TransactedCommandExicuteNonQuery(TableIndex))
                    {
                        return true;
                    }
                    return false;
                }

                TableIndex = "Insert into " + oLinkedTable + "(ModelCodeID," + oTableName + "ID) Values(" + modelCodeID + "," + iTableIndex.ToString() + ")";
                if (this.TransactedCommandExicuteNonQuery(TableIndex))
                {
                    return true;
                }
                return false;
            }

            // A non-master value that already has a row is updated in place.
            if (this.IsPropertyLinkedToModelCode(oLinkedTable, Conversions.ToInteger(modelCodeID)))
            {
                // Uses the caller's DataType and compares case-insensitively. Anything other than
                // the localized Yes becomes No.
                if (this.IsYesNoProperty(DataType))
                {
                    if ((this.oResManager.GetString("Yes").ToUpperInvariant() ?? "") == (oValue.Trim().ToUpperInvariant() ?? ""))
                    {
                        oValue = "Yes";
                    }
                    else
                    {
                        oValue = "No";
                    }
                    strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + FenvoRa.MComponent.GetYesNoValue(oValue) + " Where ModelCodeID = " + modelCodeID;

                }
                else if (this.IsNumericPropertyByDataType(iPropertyDataType))
                {
                    // Comma-decimal culture with UseSQLLibrary: 1.234,5 is rewritten to 1234.5
                    // before NumericLiteral.
                    if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                    {
                        oValue = oValue.Replace(".", "");
                        oValue = oValue.Replace(",", ".");
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID;

                    }
                    else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                    {
                        // Comma-decimal culture without the flag: the value is quoted as typed.
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;

                    }
                    else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                    {
                        // Dot-decimal culture with a comma in the value: the value is quoted as
                        // typed.
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;

                    }
                    else
                    {
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID;
                    }

                }
                else if (this.IsPropertyCurencyType(iPropertyDataType))
                {
                    // Currency follows the numeric rules exactly.
                    if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                    {
                        oValue = oValue.Replace(".", "");
                        oValue = oValue.Replace(",", ".");
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID;

                    }
                    else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                    {
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;

                    }
                    else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                    {
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;

                    }
                    else
                    {
                        strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = " + NumericLiteral(oValue) + " Where ModelCodeID = " + modelCodeID;
                    }
                }
                else if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    // Unicode literal when UseSQLLibrary is set.
                    strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = N'" + oValue + "' Where ModelCodeID = " + modelCodeID;

                }
                else
                {
                    strSql = "Update " + oLinkedTable + " Set [" + oTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
                }
                // Executes the update in the transacted helper and returns its result.
                if (this.TransactedCommandExicuteNonQuery(strSql))
                {
                    return true;
                }
                return false;
            }

            // Insert path, using the same case-insensitive Yes test with the caller's DataType.
            if (this.IsYesNoProperty(DataType))
            {
                if ((this.oResManager.GetString("Yes").ToUpperInvariant() ?? "") == (oValue.Trim().ToUpperInvariant() ?? ""))
                {
                    oValue = "Yes";
                }
                else
                {
                    oValue = "No";
                }
                strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + "," + FenvoRa.MComponent.GetYesNoValue(oValue) + ")";

            }
            else if (this.IsNumericPropertyByDataType(iPropertyDataType))
            {
                // Comma-decimal culture with the flag: separators are normalized for the inserted
                // number.
                if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                {
                    oValue = oValue.Replace(".", "");
                    oValue = oValue.Replace(",", ".");
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + "," + NumericLiteral(oValue) + ")";

                }
                else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                {
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
                }
                else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                {
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";

                }
                else
                {
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + "," + NumericLiteral(oValue) + ")";
                }

            }
            else if (this.IsPropertyCurencyType(iPropertyDataType))
            {
                // Currency inserts mirror numeric inserts.
                if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0) & FenvoRa.MComponent.UseSQLLibrary)
                {
                    oValue = oValue.Replace(".", "");
                    oValue = oValue.Replace(",", ".");
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + "," + NumericLiteral(oValue) + ")";

                }
                else if (Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ",", false) == 0)
                {
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";

                }
                else if ((Operators.CompareString(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".", false) == 0) && oValue.Contains(","))
                {
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";

                }
                else
                {
                    strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + "," + NumericLiteral(oValue) + ")";
                }

            }
            else if (FenvoRa.MComponent.UseSQLLibrary)
            {
                // Text insert with the N prefix when UseSQLLibrary is set.
                strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + ",N'" + oValue + "')";
            }
            else
            {
                strSql = "Insert into " + oLinkedTable + "(ModelCodeID,[" + oTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
            }
            // The insert's execution result is returned.
            if (this.TransactedCommandExicuteNonQuery(strSql))
            {
                return true;
            }
            return false;
        }
        // Reached only when the attribute lookup returned null or no rows.
        return false;
    }

    /// <summary>
    /// Returns the value bare when decimal.TryParse with NumberStyles.Float and the invariant
    /// culture accepts it, otherwise wraps it in single quotes. For example, 12.5 and -3 stay bare,
    /// and 1e3 also stays bare because Float allows exponents. 1,000 is quoted because Float does
    /// not allow thousands separators, and an empty string becomes ''.
    /// </summary>
    private static string NumericLiteral(string value)
    {
        return decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? value : "'" + value + "'";
    }
    #endregion

}
#pragma warning restore CA1416
