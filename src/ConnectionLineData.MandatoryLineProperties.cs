/*
 * Builds and runs SQL text that adds, finds and updates pipe, tube and hose rows in the
 * PipesNTubes table, and stores extra per-line properties in one table per property named
 * TableName followed by the property's internal name. Each write first picks how to render a
 * pressure or property value, based on the current culture's decimal separator and the
 * MComponent.UseSQLLibrary flag, then passes the finished string to
 * TransactedCommandExicuteNonQuery or a scalar helper. The property methods create a missing table
 * before inserting into it, so the CREATE has to run first. The read methods list distinct
 * property display names linked to fluid or electrical line types, and two private helpers do the
 * quoting that every branch shares.
 */
using Microsoft.VisualBasic.CompilerServices;
using VestLocalization;

using System;
using System.Data;
using FenvoRa;

namespace FenroVel
{
	public partial class ConnectionLineData : IDisposable
	{
		// For PT consiting of mandatory properties
		public object AddPipeOrTubeMandatory(string LineType, string Material, string RatedPressure, string NominalSize)
		{
			// Material and line type names are resolved to ids before the SQL is built. The
			// material id is turned into text so it can be joined into the statement without
			// quotes.
			string MaterialId = GetPTMaterialID(Material).ToString();
			int LineTypeId = GetLineTypeID(LineType); //LineTypeID corressponding to Pipe or Tube
			string cStr = string.Empty;
            // The pressure can be written in four ways. A comma culture with the SQL library
            // normalises it to a dot and writes a number. A comma culture without the library
            // writes a quoted, culture-formatted number or Null. A dot culture with a comma in the
            // text stores the text as given. Anything else is written as a number. For example,
            // with a comma culture and the library on, "2,5" becomes 2.5 in the statement.
            if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
            {
                // SqlNumber parses with the invariant culture, so the comma has to become a dot
                // first. Otherwise the value would be written as quoted text.
                RatedPressure = RatedPressure.Replace(",", ".");
                cStr = "Insert into PipesNTubes(LineTypeID,MaterialID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + "," + MaterialId + "," + SqlNumber(RatedPressure) + "," + MComponent.AddQuotes(NominalSize) + ")";
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
			{
				RatedPressure = RatedPressure.Replace(".", ",");
				// An empty pressure is stored as Null instead of being parsed.
				if (!string.IsNullOrEmpty(RatedPressure))
				{
					// The parsed double is printed back in the current culture, so 2.5 becomes
					// 2,5. It is wrapped in single quotes so the comma is not read as a separator
					// between values.
					cStr = "Insert into PipesNTubes(LineTypeID,MaterialID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + "," + MaterialId + ",'" + Conversions.ToDouble(RatedPressure).ToString() + "'," + MComponent.AddQuotes(NominalSize) + ")";
				}
				else
				{
					cStr = "Insert into PipesNTubes(LineTypeID,MaterialID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + "," + MaterialId + ",Null," + MComponent.AddQuotes(NominalSize) + ")";
				}
			}
			else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (RatedPressure.Contains(",")))
			{
				// Under a dot culture a comma is not a decimal mark, so the text is not parsed. It
				// is escaped and stored as a literal exactly as given.
				cStr = "Insert into PipesNTubes(LineTypeID,MaterialID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + "," + MaterialId + ",'" + EscapeSqlText(RatedPressure) + "'," + MComponent.AddQuotes(NominalSize) + ")";
			}
			else
			{
				cStr = "Insert into PipesNTubes(LineTypeID,MaterialID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + "," + MaterialId + "," + Conversions.ToDouble(RatedPressure).ToString() + "," + MComponent.AddQuotes(NominalSize) + ")";
			}
			// The result of TransactedCommandExicuteNonQuery is returned to the caller unchanged.
			return TransactedCommandExicuteNonQuery(cStr);
		}

		// For Hose consiting of mandatory properties
		public object AddHoseMandatory(string LineType, string RatedPressure, string NominalSize)
		{
			// This uses the same four pressure branches as the pipe or tube insert, but MaterialID
			// is not in the column list.
			int LineTypeId = GetLineTypeID(LineType);// LineTypeID corressponding to Hose
			string cStr = string.Empty;
            if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
            {
                RatedPressure = RatedPressure.Replace(",", ".");
                cStr = "Insert into PipesNTubes(LineTypeID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + "," + SqlNumber(RatedPressure) + "," + MComponent.AddQuotes(NominalSize) + ")";
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
			{
				RatedPressure = RatedPressure.Replace(".", ",");
				if (!string.IsNullOrEmpty(RatedPressure))
				{
					cStr = "Insert into PipesNTubes(LineTypeID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + ",'" + Conversions.ToDouble(RatedPressure).ToString() + "'," + MComponent.AddQuotes(NominalSize) + ")";
				}
				else
				{
					cStr = "Insert into PipesNTubes(LineTypeID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + ",Null," + MComponent.AddQuotes(NominalSize) + ")";
				}
			}
			else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (RatedPressure.Contains(",")))
			{
				cStr = "Insert into PipesNTubes(LineTypeID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + ",'" + EscapeSqlText(RatedPressure) + "'," + MComponent.AddQuotes(NominalSize) + ")";
			}
			else
			{
				// Unlike the pipe or tube insert, this fallback uses SqlNumber. Text that does not
				// parse becomes a quoted literal instead of an exception.
				cStr = "Insert into PipesNTubes(LineTypeID,RatedPressure,NominalSize) values (" + LineTypeId.ToString() + "," + SqlNumber(RatedPressure) + "," + MComponent.AddQuotes(NominalSize) + ")";
			}
			return TransactedCommandExicuteNonQuery(cStr);
		}

		// For PT consiting of mandatory properties
		public object GetPipeOrTubeLineIDMandatory(string LineType, string Material, string NominalSize, string RatedPressure)
		{
			// The lookup matches on every mandatory field. The pressure has to be rendered the
			// same way the insert branches write it, or the stored value will not compare equal.
			string MaterialId = GetPTMaterialID(Material).ToString();
			int LineTypeId = GetLineTypeID(LineType);
			string cStr = string.Empty;
            if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
            {
                RatedPressure = RatedPressure.Replace(",", ".");
                cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and MaterialID =" + MaterialId + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and RatedPressure =" + SqlNumber(RatedPressure);
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
			{
				RatedPressure = RatedPressure.Replace(".", ",");
				// CStr turns the stored pressure into text so it can be compared with the
				// comma-formatted string. For example, "2.5" is first turned into "2,5" and
				// matched as '2,5'.
				cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and MaterialID =" + MaterialId + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and CStr(RatedPressure) = '" + EscapeSqlText(RatedPressure) + "' ";
			}
			else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (RatedPressure.Contains(",")))
			{
				// This matches the raw comma text, which is the form the insert stores under a dot
				// culture when the value contains a comma.
				cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and MaterialID =" + MaterialId + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and RatedPressure ='" + EscapeSqlText(RatedPressure) + "'";
			}
			else
			{
				cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and MaterialID =" + MaterialId + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and RatedPressure =" + SqlNumber(RatedPressure);
			}
			// The matching LineID is read back through GetIntegerValueUsingCommandExecuteScalar
			// and returned as an object.
			return GetIntegerValueUsingCommandExecuteScalar(cStr);
		}

		// For Hose consiting of mandatory properties
		public object GetHoseLineIDMandatory(string LineType, string NominalSize, string RatedPressure)
		{
			// The hose lookup has no material condition. It can match any row with the same line
			// type, nominal size and pressure.
			int LineTypeId = GetLineTypeID(LineType);
			string cStr = string.Empty;
            if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
            {
                RatedPressure = RatedPressure.Replace(",", ".");
                cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and RatedPressure =" + SqlNumber(RatedPressure);
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
			{
				RatedPressure = RatedPressure.Replace(".", ",");
				// As in the pipe or tube lookup, the stored number is turned into text with CStr
				// and compared with the comma form of the pressure.
				cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and CStr(RatedPressure) ='" + EscapeSqlText(RatedPressure) + "'";
			}
			else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (RatedPressure.Contains(",")))
			{
				cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and RatedPressure ='" + EscapeSqlText(RatedPressure) + "'";
			}
			else
			{
				cStr = "Select LineID From PipesNTubes where LineTypeID =" + LineTypeId.ToString() + " and NominalSize =" + MComponent.AddQuotes(NominalSize) + " and RatedPressure =" + SqlNumber(RatedPressure);
			}
			return GetIntegerValueUsingCommandExecuteScalar(cStr);
		}

		// For PT consisting of Other Properties
		public object AddPipeOrTubeOtherProperties(int LineID, string Value, string PropInternalName)
		{
			// Each property lives in its own table, named TableName plus the internal name. The
			// table holds a LineID column and a column named after the property.
			string cStr;
			// If the table exists, the value is inserted directly. Otherwise the table is first
			// created with a column type that fits the property's data type.
			if (CheckIfTableExists("TableName" + PropInternalName))
			{
				// The property's data type decides how the value is written. Numbers use the four
				// separator branches, Yes/No values become a bare keyword, and everything else
				// becomes an escaped text literal.
				if (IsNumericProperty(PropInternalName))
				{
                    if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
                    {
                        Value = Value.Replace(",", ".");
                        cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + SqlNumber(Value) + ")";
                    }
                    else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
					{
						// This follows the pressure handling: a dot becomes a comma, the value is
						// parsed in the current culture, and the result is stored in quotes.
						Value = Value.Replace(".", ",");
						if (!string.IsNullOrEmpty(Value))
						{
							cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + Conversions.ToDouble(Value).ToString() + "')";
						}
						else
						{
							// An empty numeric value is stored as Null.
							cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",Null)";
						}
					}
					else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (Value.Contains(",")))
					{
						// Under a dot culture, comma text is stored as escaped text without being
						// parsed.
						cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + EscapeSqlText(Value) + "')";
					}
					else
					{
						cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + SqlNumber(Value) + ")";
					}
				}
				else if (IsYesNoProperty(PropInternalName))
				{
					// The value counts as yes only when it equals the localized Yes string from
					// oResManager, ignoring case and surrounding spaces. For example, " yes "
					// matches a resource of "Yes". Any other text, including empty text, becomes
					// No.
					if (string.Equals(oResManager.GetString("Yes").ToUpperInvariant(), Value.Trim().ToUpperInvariant()))
					{
						Value = "Yes";
					}
					else
					{
						Value = "No";
					}
					// Yes or No is joined without quotes, so it reaches the SQL as a keyword and
					// not as a string.
					cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + Value + ")";
				}
				else
				{
					// All other values are stored as quoted text, with single quotes doubled.
					cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + EscapeSqlText(Value) + "')";
				}

				// On this path only the insert runs and its result is returned; no table is
				// created.
				return TransactedCommandExicuteNonQuery(cStr);
			}
			// The table is missing. The CREATE statement runs as its own command before the
			// insert, because the insert would fail against a table that does not exist yet.
			if (IsNumericProperty(PropInternalName))
			{
				// Numeric properties get a column built from the DOUBLE type name, passed through
				// MComponent.GetDataType. LineID uses the Number type name.
				cStr = "CREATE TABLE TableName" + PropInternalName + "(LineID " + MComponent.GetDataType("Number") + "," + PropInternalName + " " + MComponent.GetDataType("DOUBLE") + ")";
				// The result of the CREATE is discarded. Only the result of the final insert is
				// returned.
				TransactedCommandExicuteNonQuery(cStr);
                if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
                {
                    Value = Value.Replace(",", ".");
                    cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + SqlNumber(Value) + ")";
                }
                else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
				{
					Value = Value.Replace(".", ",");
					if (!string.IsNullOrEmpty(Value))
					{
						cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + Conversions.ToDouble(Value).ToString() + "')";
					}
					else
					{
						cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",Null)";
					}
				}
				else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (Value.Contains(",")))
				{
					cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + EscapeSqlText(Value) + "')";
				}
				else
				{
					cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + SqlNumber(Value) + ")";
				}
			}
			else if (IsYesNoProperty(PropInternalName))
			{
				// The Yes/No decision is made before the table is created, but it is only used in
				// the insert that follows.
				if (string.Equals(oResManager.GetString("Yes").ToUpperInvariant(), Value.Trim().ToUpperInvariant()))
				{
					Value = "Yes";
				}
				else
				{
					Value = "No";
				}

				// Yes/No properties get a column built from the LOGICAL type name.
				cStr = "CREATE TABLE TableName" + PropInternalName + "(LineID " + MComponent.GetDataType("Number") + "," + PropInternalName + " " + MComponent.GetDataType("LOGICAL") + ")";
				TransactedCommandExicuteNonQuery(cStr);
				cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + Value + ")";
			}
			else
			{
				// All other properties get a column built from the TEXT(100) type name.
				cStr = "CREATE TABLE TableName" + PropInternalName + "(LineID " + MComponent.GetDataType("Number") + "," + PropInternalName + " " + MComponent.GetDataType("TEXT(100)") + ")";
				TransactedCommandExicuteNonQuery(cStr);
				cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + EscapeSqlText(Value) + "')";
			}

			// This runs the insert prepared by whichever branch was taken and returns its result.
			return TransactedCommandExicuteNonQuery(cStr);
		}

		/// <summary>
		/// Looks up the property's data type id by internal name and asks mvarHyDrawGenData for
		/// that type's name. Returns true only when the name equals "Number", ignoring case. Each
		/// call repeats both lookups, and the property methods may call it more than once for a
		/// single value.
		/// </summary>
		public bool IsNumericProperty(string InternalName)
		{
			string PropType = "Number";
			int PropDataTypeId = GetPropertyDataTypeID(InternalName);
			if ((mvarHyDrawGenData.GetPropertyTypeByID(PropDataTypeId).ToLower() ?? "") == (PropType.ToLower() ?? ""))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Works the same way as IsNumericProperty, but returns true only when the type name equals
		/// "Yes/No", ignoring case.
		/// </summary>
		public bool IsYesNoProperty(string InternalName)
		{
			string PropType = "Yes/No";
			int PropDataTypeId = GetPropertyDataTypeID(InternalName);
			if ((mvarHyDrawGenData.GetPropertyTypeByID(PropDataTypeId).ToLower() ?? "") == (PropType.ToLower() ?? ""))
			{
				return true;
			}
			return false;
		}

		// For PT consisting of mandatory properties
		public object UpdatePipeOrTubeMandatory(int LineID, string LineType, string Material, string RatedPressure, string NominalSize)
		{
			// Builds the SET part with the same four pressure branches as the insert, then adds
			// one WHERE clause that all branches share.
			string MaterialId = GetPTMaterialID(Material).ToString();
			int LineTypeId = GetLineTypeID(LineType);
			string cStr = string.Empty;

            if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
            {
                RatedPressure = RatedPressure.Replace(",", ".");
                cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",MaterialID = " + MaterialId + ",RatedPressure =" + SqlNumber(RatedPressure) + ",NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
			{
				RatedPressure = RatedPressure.Replace(".", ",");
				if (!string.IsNullOrEmpty(RatedPressure))
				{
					cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",MaterialID = " + MaterialId + ",RatedPressure ='" + Conversions.ToDouble(RatedPressure).ToString() + "',NominalSize =" + MComponent.AddQuotes(NominalSize);
				}
				else
				{
					cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",MaterialID = " + MaterialId + ",RatedPressure =Null,NominalSize =" + MComponent.AddQuotes(NominalSize);
				}
			}
			else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (RatedPressure.Contains(",")))
			{
				cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",MaterialID = " + MaterialId + ",RatedPressure ='" + EscapeSqlText(RatedPressure) + "',NominalSize =" + MComponent.AddQuotes(NominalSize);
			}
			else
			{
				cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",MaterialID = " + MaterialId + ",RatedPressure =" + SqlNumber(RatedPressure) + ",NominalSize =" + MComponent.AddQuotes(NominalSize);
			}

			// The filter is added after the branches so that every form of the SET clause changes
			// only the row with this LineID.
			cStr = cStr + " where LineID = " + LineID.ToString();

			return TransactedCommandExicuteNonQuery(cStr);
		}

		// For Hose consisting of mandatory properties
		public object UpdateHoseMandatory(int LineID, string LineType, string RatedPressure, string NominalSize)
		{
			// Sets LineTypeID, pressure and nominal size only. MaterialID is not part of this
			// update.
			int LineTypeId = GetLineTypeID(LineType);
			string cStr = string.Empty;
            if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
            {
                RatedPressure = RatedPressure.Replace(",", ".");
                cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",RatedPressure =" + SqlNumber(RatedPressure) + ",NominalSize =" + MComponent.AddQuotes(NominalSize);
            }
            else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
			{
				RatedPressure = RatedPressure.Replace(".", ",");
				if (!string.IsNullOrEmpty(RatedPressure))
				{
					cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",RatedPressure ='" + Conversions.ToDouble(RatedPressure).ToString() + "',NominalSize =" + MComponent.AddQuotes(NominalSize);
				}
				else
				{
					cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",RatedPressure =Null,NominalSize =" + MComponent.AddQuotes(NominalSize);
				}
			}
			else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (RatedPressure.Contains(",")))
			{
				cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",RatedPressure ='" + EscapeSqlText(RatedPressure) + "',NominalSize =" + MComponent.AddQuotes(NominalSize);
			}
			else
			{
				cStr = "Update PipesNTubes set LineTypeID = " + LineTypeId.ToString() + ",RatedPressure =" + SqlNumber(RatedPressure) + ",NominalSize =" + MComponent.AddQuotes(NominalSize);
			}

			cStr = cStr + " where LineID = " + LineID.ToString();

			return TransactedCommandExicuteNonQuery(cStr);
		}

		// For PT consisting of Other Properties
		public object UpdatePipeOrTubeOtherProperties(int LineID, string PropValue, string PropInternalName)
		{

			string cStr;
			// There are three cases. The table exists and has a row for the line (update), the
			// table exists without one (insert), or the table is missing (create, then insert).
			if (CheckIfTableExists("TableName" + PropInternalName))
			{
				// Counts the rows for this LineID. GetBooleanValueUsingCommandExecuteScalar turns
				// that scalar into the flag that chooses between update and insert.
				cStr = "Select count(LineID) from TableName" + PropInternalName + " where LineID=" + LineID.ToString();
				bool bool_RecordFound = GetBooleanValueUsingCommandExecuteScalar(cStr);
				if (bool_RecordFound)
				{
					if (IsNumericProperty(PropInternalName))
					{
                        if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
                        {
                            PropValue = PropValue.Replace(",", ".");
                            // The value is normalised to a dot and written by SqlNumber, as in the
                            // insert path.
                            cStr = "Update TableName" + PropInternalName + " set " + PropInternalName + " = " + SqlNumber(PropValue) + " where LineID=" + LineID.ToString();
                        }
                        else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
						{
							PropValue = PropValue.Replace(".", ",");
							if (!string.IsNullOrEmpty(PropValue))
							{
								// The comma form is parsed in the current culture and written back
								// quoted, or Null when empty.
								cStr = "Update TableName" + PropInternalName + " set " + PropInternalName + " = '" + Conversions.ToDouble(PropValue).ToString() + "' where LineID=" + LineID.ToString();
							}
							else
							{
								cStr = "Update TableName" + PropInternalName + " set " + PropInternalName + " = Null where LineID=" + LineID.ToString();
							}
						}
						else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (PropValue.Contains(",")))
						{
							cStr = "Update TableName" + PropInternalName + " set " + PropInternalName + " = '" + EscapeSqlText(PropValue) + "' where LineID=" + LineID.ToString();
						}
						else
						{
							cStr = "Update TableName" + PropInternalName + " set " + PropInternalName + " = " + SqlNumber(PropValue) + " where LineID=" + LineID.ToString();
						}
					}
					else if (IsYesNoProperty(PropInternalName))
					{
						// Here Yes/No is written as 1 or 0, not as the Yes/No keywords that
						// AddPipeOrTubeOtherProperties writes.
						if (string.Equals(oResManager.GetString("Yes").ToUpperInvariant(), PropValue.Trim().ToUpperInvariant()))
						{
							PropValue = "1";
						}
						else
						{
							PropValue = "0";
						}
						cStr = "Update TableName" + PropInternalName + " set " + PropInternalName + " = " + PropValue + " where LineID=" + LineID.ToString();
					}
					else
					{
						// Text values are escaped and quoted before the update.
						cStr = "Update TableName" + PropInternalName + " set " + PropInternalName + " = '" + EscapeSqlText(PropValue) + "' where LineID=" + LineID.ToString();
					}
					return TransactedCommandExicuteNonQuery(cStr);
				}
				// The table exists but has no row for this line. The value is inserted using the
				// same renderings as the update above.
				if (IsNumericProperty(PropInternalName))
				{
                    if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") && (MComponent.UseSQLLibrary == true))
                    {
                        PropValue = PropValue.Replace(",", ".");
                        cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + SqlNumber(PropValue) + ")";
                    }
                    else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
					{
						PropValue = PropValue.Replace(".", ",");
						if (!string.IsNullOrEmpty(PropValue))
						{
							cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + Conversions.ToDouble(PropValue).ToString() + "')";
						}
						else
						{
							cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",Null)";
						}
					}
					else if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ".") && (PropValue.Contains(",")))
					{
						cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + EscapeSqlText(PropValue) + "')";
					}
					else
					{
						cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + SqlNumber(PropValue) + ")";
					}

				}
				else if (IsYesNoProperty(PropInternalName))
				{
					if (string.Equals(oResManager.GetString("Yes").ToUpperInvariant(), PropValue.Trim().ToUpperInvariant()))
					{
						PropValue = "1";
					}
					else
					{
						PropValue = "0";
					}
					// The 1 or 0 is inserted without quotes, as a number.
					cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + PropValue + ")";
				}
				else
				{
					cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + EscapeSqlText(PropValue) + "')";
				}
				return TransactedCommandExicuteNonQuery(cStr);
			}

			// When the table is new, the numeric value goes straight to SqlNumber with no
			// separator handling. Under a comma culture, "2,5" fails the invariant parse and is
			// written as the text '2,5'.
			if (IsNumericProperty(PropInternalName))
			{
				// The table is created before the insert, as in AddPipeOrTubeOtherProperties.
				cStr = "CREATE TABLE TableName" + PropInternalName + "(LineID " + MComponent.GetDataType("Number") + "," + PropInternalName + " " + MComponent.GetDataType("DOUBLE") + ")";
				TransactedCommandExicuteNonQuery(cStr);
				cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + SqlNumber(PropValue) + ")";
			}
			else if (IsYesNoProperty(PropInternalName))
			{
				if (string.Equals(oResManager.GetString("Yes").ToUpperInvariant(), PropValue.Trim().ToUpperInvariant()))
				{
					PropValue = "1";
				}
				else
				{
					PropValue = "0";
				}

				// The Yes/No column is created from the LOGICAL type name and then given 1 or 0.
				cStr = "CREATE TABLE TableName" + PropInternalName + "(LineID " + MComponent.GetDataType("Number") + "," + PropInternalName + " " + MComponent.GetDataType("LOGICAL") + ")";
				TransactedCommandExicuteNonQuery(cStr);
				cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + "," + PropValue + ")";
			}
			else
			{
				// Text properties get a column built from the TEXT(100) type name before the
				// escaped value is inserted.
				cStr = "CREATE TABLE TableName" + PropInternalName + "(LineID " + MComponent.GetDataType("Number") + "," + PropInternalName + " " + MComponent.GetDataType("TEXT(100)") + ")";
				TransactedCommandExicuteNonQuery(cStr);
				cStr = "Insert into TableName" + PropInternalName + "(LineID," + PropInternalName + ") values(" + LineID.ToString() + ",'" + EscapeSqlText(PropValue) + "')";
			}

			// Only the result of the insert is returned; the result of the CREATE is dropped.
			return TransactedCommandExicuteNonQuery(cStr);
		}

		/// <summary>
		/// Resolves the ids for the localized Pipe, Tube, Hose and DrillHole line type names. Then
		/// it lists each distinct DisplayName of the model properties linked to any of those ids
		/// through the link table's PropertyID.
		/// </summary>
		public DataTable GetConnectionModelProperties()
		{
			int LineTypeIdPipe = GetLineTypeID(oResManager.GetString("Pipe"));
			int LineTypeIdTube = GetLineTypeID(oResManager.GetString("Tube"));
			int LineTypeIdHose = GetLineTypeID(oResManager.GetString("Hose"));
			int LineTypeIdDrillHole = GetLineTypeID(oResManager.GetString("DrillHole"));
			// DISTINCT stops a property linked to several of the four line types from appearing
			// once per type.
			string cStr = "Select DISTINCT DisplayName from ConnectionProperty,LinkedPhysicalConnectionModelProperties where LinkedPhysicalConnectionModelProperties.PropertyID=ConnectionProperty.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID in ( " + LineTypeIdPipe.ToString() + "," + LineTypeIdTube.ToString() + "," + LineTypeIdHose.ToString() + "," + LineTypeIdDrillHole.ToString() + ")";
			return FillUsingAdapterAndReturnDataTable(cStr, "ConnectionModelProperties");
		}
		/// <summary>
		/// Works the same way as the model list, but reads the design property table and its link
		/// table.
		/// </summary>
		public DataTable GetConnectionDesignProperties()
		{
			int LineTypeIdPipe = GetLineTypeID(oResManager.GetString("Pipe"));
			int LineTypeIdTube = GetLineTypeID(oResManager.GetString("Tube"));
			int LineTypeIdHose = GetLineTypeID(oResManager.GetString("Hose"));
			int LineTypeIdDrillHole = GetLineTypeID(oResManager.GetString("DrillHole"));
			string cStr = "Select DISTINCT DisplayName from ConnectionDesignProperty,LinkedPhysicalConnectionDesignProperties where LinkedPhysicalConnectionDesignProperties.PropertyID=ConnectionDesignProperty.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID in ( " + LineTypeIdPipe.ToString() + "," + LineTypeIdTube.ToString() + "," + LineTypeIdHose.ToString() + "," + LineTypeIdDrillHole.ToString() + ")";
			return FillUsingAdapterAndReturnDataTable(cStr, "ConnectionDesignProperties");
		}

		/// <summary>
		/// Works the same way as the model list, but reads the display property table and its link
		/// table.
		/// </summary>
		public DataTable GetConnectionDisplayProperties()
		{
			int LineTypeIdPipe = GetLineTypeID(oResManager.GetString("Pipe"));
			int LineTypeIdTube = GetLineTypeID(oResManager.GetString("Tube"));
			int LineTypeIdHose = GetLineTypeID(oResManager.GetString("Hose"));
			int LineTypeIdDrillHole = GetLineTypeID(oResManager.GetString("DrillHole"));
			string cStr = "Select DISTINCT DisplayName from ConnectionDisplayProperties,LinkedPhysicalConnectionDisplayProperties where LinkedPhysicalConnectionDisplayProperties.PropertyID=ConnectionDisplayProperties.PropertyID and LinkedPhysicalConnectionDisplayProperties.LineTypeID in ( " + LineTypeIdPipe.ToString() + "," + LineTypeIdTube.ToString() + "," + LineTypeIdHose.ToString() + "," + LineTypeIdDrillHole.ToString() + ")";
			return FillUsingAdapterAndReturnDataTable(cStr, "ConnectionDesignProperties");
		}
		/// <summary>
		/// The electrical lists use only the localized Wire line type, with an equality test
		/// instead of an IN list.
		/// </summary>
		public DataTable GetConnectionModelPropertiesElectrical()
		{
			int LineTypeIdWire = GetLineTypeID(oResManager.GetString("Wire"));

			string cStr = "Select DISTINCT DisplayName from ConnectionProperty,LinkedPhysicalConnectionModelProperties where LinkedPhysicalConnectionModelProperties.PropertyID=ConnectionProperty.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID=" + LineTypeIdWire.ToString();
			return FillUsingAdapterAndReturnDataTable(cStr, "ConnectionModelPropertiesElectrical");
		}
		/// <summary>
		/// Design properties linked to the Wire line type, with duplicates removed.
		/// </summary>
		public DataTable GetConnectionDesignPropertiesElectrical()
		{
			int LineTypeIdWire = GetLineTypeID(oResManager.GetString("Wire"));

			string cStr = "Select DISTINCT DisplayName from ConnectionDesignProperty,LinkedPhysicalConnectionDesignProperties where LinkedPhysicalConnectionDesignProperties.PropertyID=ConnectionDesignProperty.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID=" + LineTypeIdWire.ToString();
			return FillUsingAdapterAndReturnDataTable(cStr, "ConnectionDesignPropertiesElectrical");
		}
		/// <summary>
		/// Display properties linked to the Wire line type, with duplicates removed.
		/// </summary>
		public DataTable GetConnectionDisplayPropertiesElectrical()
		{
			int LineTypeIdWire = GetLineTypeID(oResManager.GetString("Wire"));

			string cStr = "Select DISTINCT DisplayName from ConnectionDisplayProperties,LinkedPhysicalConnectionDisplayProperties where LinkedPhysicalConnectionDisplayProperties.PropertyID=ConnectionDisplayProperties.PropertyID and LinkedPhysicalConnectionDisplayProperties.LineTypeID=" + LineTypeIdWire.ToString();
			return FillUsingAdapterAndReturnDataTable(cStr, "ConnectionDisplayPropertiesElectrical");
		}

		// Doubles single quotes so a text value stays inside its SQL literal
		private static string EscapeSqlText(string text)
		{
			// Null is returned as null; when joined between quotes it leaves an empty literal. For
			// example, it's becomes it''s.
			if (text == null)
			{
				return null;
			}
			return text.Replace("'", "''");
		}

		// Writes a number as it is, or as a quoted text literal when it does not read as a number
		private static string SqlNumber(string text)
		{
			double number;
			// The parse uses the invariant culture with NumberStyles.Float. That accepts a dot
			// decimal, a sign, an exponent and surrounding spaces, but no thousands separator, so
			// "1.5e3" passes and "1,5" does not. NaN and infinity parse but are rejected, so they
			// are never written as bare words.
			if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) && !(double.IsNaN(number) || double.IsInfinity(number)))
			{
				// The trimmed original text is returned, not the parsed double, so the digits
				// reach the SQL as typed. For example, " 12.50 " becomes 12.50.
				return text.Trim();
			}
			// Anything else, including empty or null text, becomes a quoted literal such as '' or
			// 'abc'.
			return "'" + EscapeSqlText(text) + "'";
		}
	}
}
