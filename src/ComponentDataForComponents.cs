using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FenvoRa;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VestLocalization;

namespace FenroVel
{
	public partial class ComponentData
	{
		#region Public Methods

		/// <summary>
		/// Inserts Non Array Type Datareader values to the Database with respective datatypes.,<b>Optional Parameter is DisplayName.</b>
		/// </summary>
		/// <param name="r"></param>
		/// <param name="InternalName"></param>
		/// <param name="modelCodeID"></param>
		/// <param name="oValue"></param>
		/// <param name="DataType"></param>
		/// <param name="displayName"></param>
		/// <returns></returns>
		public bool UpdatePropertyValueNew(DataRow[] r, string InternalName, string modelCodeID, string oValue, int DataType, [Optional, DefaultParameterValue("")] ref string displayName)
		{
			// A blank or whitespace value removes the property link instead of storing an empty
			// value. oValue must not be null, because Trim is called on it.
			if (string.IsNullOrEmpty(oValue.Trim()))
			{
				return DeletePropertyLinkNew(r, modelCodeID);
			}
			// Single quotes are doubled so the value can sit inside the quoted SQL literals below,
			// e.g. O'Neil becomes O''Neil. This happens before the master-list lookup, so that
			// lookup also receives the doubled form.
			oValue = oValue.Replace("'", "''");
			string tableName = string.Empty;
			string fieldName = string.Empty;
			// Only the first row is read. With a null or empty array nothing is written and the
			// method returns false at the end.
			if (r != null && r.Length != 0)
			{
				bool useMasterList = Conversions.ToBoolean(r[0]["UseMasterList"]);
				int propertyDataType = Conversions.ToInteger(r[0]["PropertyDataType"]);
				tableName = r[0]["LinkedTableName"].ToString();
				fieldName = r[0]["InternalFieldName"].ToString();
				string masterTableName = r[0]["TableName"].ToString();
				bool mandatoryItem = Conversions.ToBoolean(r[0]["MandatoryItem"]);
				string fieldSize;
				int maxLength = 0;
				DataTable dt;
				string str;
				try
				{
					// Only types 1 and 3 get a length limit; every other type leaves maxLength at
					// 0. With a master list the length comes from fieldName in the master table.
					// Otherwise it comes from the linked table's column, which is named after
					// TableName (the same column the plain updates below write to).
					if (DataType == 1)
					{
						if (useMasterList)
						{
							dt = GetComponentsLength(masterTableName, fieldName);
						}
						else
						{
							dt = GetComponentsLength(tableName, masterTableName);
						}
						if (dt != null && dt.Rows.Count > 0)
						{
							fieldSize = Conversions.ToString(dt.Rows[0]["CHARACTER_MAXIMUM_LENGTH"]);
						}
						else
						{
							// When the schema gives no row, a text limit of 100 characters is
							// assumed.
							fieldSize = "100";
						}
						maxLength = Conversions.ToInteger(fieldSize);
					}
					else if (DataType == 3)
					{
						maxLength = 15;
					}
				}
				catch (Exception ex)
				{
					// Any failure while reading the length, such as a non-numeric size, returns
					// false before anything is written.
					return false;
				}
				if (useMasterList)
				{
					// With a master list the value is resolved to a row id in the master table.
					// The link table stores that id in a column named TableName plus "ID", so
					// TableName "Color" means column ColorID.
					int masterPropertyID = GetMasterPropertyID(masterTableName, fieldName, oValue, displayName, DataType, maxLength);
					int masID = 0;
					// There is at most one link row per ModelCodeID: an existing row is updated,
					// otherwise one is inserted.
					if (IsPropertyLinkedToModelCode(tableName, Conversions.ToInteger(modelCodeID)))
					{
						str = "Update " + tableName + " Set " + masterTableName + "ID = " + masterPropertyID.ToString() + " Where ModelCodeID = " + modelCodeID;
						if (TransactedCommandExicuteNonQuery(str, "", 0, 0))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					else
					{
						str = "Insert into " + tableName + "(ModelCodeID," + masterTableName + "ID) Values(" + modelCodeID + "," + masterPropertyID.ToString() + ")";
						if (TransactedCommandExicuteNonQuery(str, "", 0, 0))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}
				else if (IsPropertyLinkedToModelCode(tableName, Conversions.ToInteger(modelCodeID)))
				{
					// The value is compared with the localized "Yes", ignoring case. Anything
					// else, including unexpected text, is stored as "No", and GetYesNoValue
					// supplies the unquoted database literal.
					if (IsYesNoProperty(DataType))
					{
						if (oResManager.GetString("Yes").ToUpperInvariant() == oValue.Trim().ToUpperInvariant())
						{
							oValue = "Yes";
						}
						else
						{
							oValue = "No";
						}
						str = "Update " + tableName + " Set [" + masterTableName + "] = " + MComponent.GetYesNoValue(Conversions.ToString(oValue)) + " Where ModelCodeID = " + modelCodeID;
					}
					else if (IsNumericPropertyByDataType(propertyDataType))
					{
						// Dots are removed before the comma becomes a dot, so "1.234,5" turns into
						// "1234.5". Reversing the two replacements would also strip the new
						// decimal point and give "12345".
						if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," && MComponent.UseSQLLibrary)
						{
							oValue = oValue.Replace(".", "");
							oValue = oValue.Replace(",", ".");
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
						else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
						{
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
						else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." && oValue.Contains(","))
						{
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
						else
						{
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
					}
					else if (IsPropertyCurencyType(propertyDataType))
					{
						// Currency values get the same comma-culture handling as numbers:
						// "1.234,5" becomes "1234.5" only when the SQL library is in use. The
						// other three branches build the same statement and pass the value as
						// typed.
						if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," && MComponent.UseSQLLibrary)
						{
							oValue = oValue.Replace(".", "");
							oValue = oValue.Replace(",", ".");
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
						else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
						{
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
						else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." && oValue.Contains(","))
						{
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
						else
						{
							str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
						}
					}
					else if (MComponent.UseSQLLibrary)
					{
						// The N prefix makes the literal Unicode when the SQL library is in use.
						str = "Update " + tableName + " Set [" + masterTableName + "] = N'" + oValue + "' Where ModelCodeID = " + modelCodeID;
					}
					else
					{
						str = "Update " + tableName + " Set [" + masterTableName + "] = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
					}
					if (TransactedCommandExicuteNonQuery(str, displayName, DataType, maxLength))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else if (IsYesNoProperty(DataType))
				{
					if (oResManager.GetString("Yes").ToUpperInvariant() == oValue.Trim().ToUpperInvariant())
					{
						oValue = "Yes";
					}
					else
					{
						oValue = "No";
					}
					str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + "," + MComponent.GetYesNoValue(Conversions.ToString(oValue)) + ")";
				}
				else if (IsNumericPropertyByDataType(propertyDataType))
				{
					if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," && MComponent.UseSQLLibrary)
					{
						oValue = oValue.Replace(".", "");
						oValue = oValue.Replace(",", ".");
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
					else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
					{
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
					else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." && oValue.Contains(","))
					{
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
					else
					{
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
				}
				else if (IsPropertyCurencyType(propertyDataType))
				{
					if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," && MComponent.UseSQLLibrary)
					{
						oValue = oValue.Replace(".", "");
						oValue = oValue.Replace(",", ".");
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
					else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
					{
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
					else if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "." && oValue.Contains(","))
					{
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
					else
					{
						str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
					}
				}
				else if (MComponent.UseSQLLibrary)
				{
					str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",N'" + oValue + "')";
				}
				else
				{
					str = "Insert into " + tableName + "(ModelCodeID,[" + masterTableName + "]) Values(" + modelCodeID + ",'" + oValue + "')";
				}
				if (TransactedCommandExicuteNonQuery(str, displayName, DataType, maxLength))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Converts value with comma as decimal separator to dot decimal separator
		/// </summary>
		/// <param name="oValue">The value to convert</param>
		/// <returns>Converted value with dot decimal separator</returns>
		private string ConvertCommaDecimalToDot(string oValue)
		{
			try
			{
				string currentDecimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

				// Only convert if:
				// 1. Decimal separator is dot
				// 2. Value contains comma (potential decimal separator)
				// 3. Value doesn't already contain dot (avoid converting thousands separator)
				if (currentDecimalSeparator == "." && oValue.Contains(",") && !oValue.Contains("."))
				{
					string[] parts = oValue.Split(',');
					if (parts.Length > 1)
					{
						// Check pattern: digits before comma, and then consistent digit groups after
						if (IsValidNumberGrouping(parts))
						{
							// Comma groups matching the grouping pattern are treated as thousands
							// separators and kept, e.g. "1,234" or "12,34,567".
							return oValue; // This is likely thousands separator, don't convert
						}
						else
						{
							return ConvertToDotDecimal(oValue); // Convert comma to dot for decimal separator
						}
					}
				}

				return oValue;
			}
			catch
			{
				// Any failure, including a null value, returns the input unchanged.
				return oValue;
			}
		}

		/// <summary>
		/// Checks if parts follow valid number grouping pattern
		/// </summary>
		/// <param name="parts">Array of number parts split by comma</param>
		/// <returns>True if valid grouping pattern (thousands separator)</returns>
		private bool IsValidNumberGrouping(string[] parts)
		{
			try
			{
				// Check if last part is exactly 3 digits
				if (parts[parts.Length - 1].Length != 3)
					return false;

				// Check if all middle parts (if any) are exactly 2 digits
				for (int i = parts.Length - 2; i >= 1; i--)
				{
					if (parts[i].Length != 2)
						return false;
				}

				// First part exists and has at least 1 digit
				return parts[0].Length >= 1 && parts[0].Length <= 3;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Converts a string value from comma decimal to dot decimal format
		/// </summary>
		/// <param name="value">The value to convert</param>
		/// <returns>Converted value with dot decimal separator</returns>
		private string ConvertToDotDecimal(string value)
		{
			try
			{
				// Replace commas with dots for decimal separator
				string convertedValue = value.Replace(',', '.');

				// Ensure proper decimal formatting using CultureInfo.InvariantCulture
				decimal parsedValue;
				if (decimal.TryParse(convertedValue, System.Globalization.NumberStyles.Number,
					System.Globalization.CultureInfo.InvariantCulture, out parsedValue))
				{
					// Parsing and printing with the invariant culture always gives a dot decimal.
					// decimal keeps the scale, so "1,50" becomes "1.50".
					return parsedValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
				}

				return value;
			}
			catch
			{
				return value;
			}
		}


		/// <summary>
		/// Update the Design properties of JSON File 
		/// </summary>
		/// <param name="internalName"></param>
		/// <param name="displayName"></param>
		/// <param name="isVisible"></param>
		/// <param name="dataType"></param>
		/// <param name="unitCategory"></param>
		/// <param name="ModelProperty"></param>
		/// <param name="SearchOperator"></param>
		/// <param name="searchLimit"></param>
		/// <param name="strMsg"></param>
		/// <returns></returns>
		public bool UpdateDesignPropertyAttributes(string internalName, string displayName, bool isVisible, string dataType, string unitCategory, string ModelProperty, string SearchOperator, double searchLimit, ref string strMsg)
		{
			int datatypeID = mvarHyDrawGenData.GetPropDataTypeID(dataType);
			int unitCategoryID = mvarHyDrawGenData.GetUnitCategoryID(unitCategory);
			string strSql = "Update DesignProperties Set ";
			// Each optional clause ends with a comma, so PropertyDataType, which has none, must
			// remain the last assignment.
			if (!string.IsNullOrEmpty(displayName))
			{
				strSql = strSql + "DisplayName = '" + displayName.Replace("'", "''") + "' ,";
			}
			strSql = strSql + " DisplayProperty = " + MComponent.GetBooleanValue(isVisible).ToString() + " ,";
			// ModelProperty must not be null. A blank value leaves ModelPropertyID unchanged.
			if (!string.IsNullOrEmpty(ModelProperty.Trim()))
			{
				int PropertyID = GetPropertyID(ModelProperty);
				strSql = strSql + " ModelPropertyID = " + PropertyID.ToString() + " ,";
			}
			// The invariant culture keeps a dot decimal in the SQL text whatever the user culture,
			// so 2.5 never appears as "2,5".
			strSql = strSql + " SearchLimit = " + searchLimit.ToString(System.Globalization.CultureInfo.InvariantCulture) + " ,";
			strSql = strSql + " SearchOperator = '" + SearchOperator.Replace("'", "''") + "' ,";
			strSql = strSql + " UnitCategory = " + unitCategoryID.ToString() + " ,";
			strSql = strSql + " PropertyDataType = " + datatypeID.ToString();
			strSql = strSql + " Where InternalName = '" + internalName.Replace("'", "''") + "'";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Update DisplayName of Design Properties if Already Exists,used in Tools-Customization-Properties
		/// </summary>
		/// <param name="internalName"></param>
		/// <param name="displayName"></param>
		/// <returns></returns>
		public bool UpdateDesignPropertyDisplayName(string internalName, string displayName)
		{
			string strSql = "Update DesignProperties Set ";
			if (!string.IsNullOrEmpty(displayName))
			{
				strSql = strSql + "DisplayName = '" + displayName.Replace("'", "''") + "' ";
			}
			strSql = strSql + " Where InternalName = '" + internalName.Replace("'", "''") + "'";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Update the Display Name of Design Property When its already exists will use app display name to do so.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="internalName"></param>
		/// <returns></returns>
		public object UpdateDisplayProperty(string Name, string internalName)
		{
			string strUp = "Update DisplayProperties Set DisplayName =" + MComponent.AddQuotes(Name) + " where InternalName = '" + internalName.Replace("'", "''") + "'";
			// The bool result is returned boxed as object.
			return TransactedCommandExicuteNonQuery(strUp, "", 0, 0);
		}

		/// <summary>
		/// Update DisplayName of Model Properties if Already Exists,used in Tools-Customization-Properties
		/// </summary>
		/// <param name="internalName"></param>
		/// <param name="displayName"></param>
		/// <returns></returns>
		public bool UpdateModelPropertyDisplayName(string internalName, string displayName)
		{
			string strSql = "Update Properties Set ";
			if (!string.IsNullOrEmpty(displayName))
			{
				strSql = strSql + "DisplayName = '" + displayName.Replace("'", "''") + "' ";
			}
			strSql = strSql + " Where InternalName = '" + internalName.Replace("'", "''") + "'";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Update the model Properties of JSON File
		/// </summary>
		/// <param name="internalName"></param>
		/// <param name="displayName"></param>
		/// <param name="isVisible"></param>
		/// <param name="fieldName"></param>
		/// <param name="isUserData"></param>
		/// <param name="dataType"></param>
		/// <param name="unitCategory"></param>
		/// <param name="UseMasterList"></param>
		/// <returns></returns>
		public bool UpdateModelPropertyAttribute(string internalName, string displayName, bool isVisible, string fieldName, bool isUserData, string dataType, string unitCategory, bool UseMasterList)
		{
			int datatypeID = mvarHyDrawGenData.GetPropDataTypeID(dataType);
			int unitCategoryID = mvarHyDrawGenData.GetUnitCategoryID(unitCategory);
			string strSql = "Update Properties Set ";
			if (!string.IsNullOrEmpty(displayName))
			{
				strSql = strSql + "DisplayName = '" + displayName.Replace("'", "''") + "' ,";
			}
			strSql = strSql + " DisplayProperty = " + MComponent.GetBooleanValue(isVisible).ToString() + " ,";
			strSql = strSql + " userData = " + MComponent.GetBooleanValue(isUserData).ToString() + " ,";
			strSql = strSql + " UseMasterList = " + MComponent.GetBooleanValue(UseMasterList).ToString() + " ,";
			strSql = strSql + " ExternalFieldName = '" + fieldName.Replace("'", "''") + "',";
			strSql = strSql + " UnitCategory = " + unitCategoryID.ToString() + " ,";
			strSql = strSql + " PropertyDataType = " + datatypeID.ToString();
			strSql = strSql + " Where InternalName = '" + internalName.Replace("'", "''") + "'";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Updates the Application ID of Component in the Components Table
		/// </summary>
		/// <param name="modelCodeID"></param>
		/// <param name="AppID"></param>
		public void UpdateComponentApplicationID(int modelCodeID, int AppID)
		{
			string strSql;
			strSql = "Update Components Set ApplicationID=" + AppID.ToString() + " Where ModelCodeID = " + modelCodeID.ToString();
			// The result of the statement is not returned to the caller.
			TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Updates the ComponentTypeID of Component in the Components Table
		/// </summary>
		/// <param name="modelCodeID"></param>
		/// <param name="compTypeID"></param>
		public void UpdateComponentCompType(int modelCodeID, int compTypeID)
		{
			string strSql;
			strSql = "Update Components Set ComponentTypeID=" + compTypeID.ToString() + " Where ModelCodeID = " + modelCodeID.ToString();
			TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// UPdates the SoftKey of the Model Properties in the Component Properties Table
		/// </summary>
		/// <param name="compTypeID"></param>
		/// <param name="PropertyID"></param>
		/// <param name="sortKey"></param>
		public void UpdateModelPropertySortKey(int compTypeID, int PropertyID, int sortKey)
		{
			string strSql;
			strSql = "Update ComponentProperties Set SortKey=" + sortKey.ToString() + " Where ComponentTypeID =" + compTypeID.ToString() + " and PropertyID = " + PropertyID.ToString();
			TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// UPdates the SoftKey of the Design Properties in the Component Properties Table
		/// </summary>
		/// <param name="compTypeID"></param>
		/// <param name="PropertyID"></param>
		/// <param name="sortKey"></param>
		public void UpdateDesignPropertySortKey(int compTypeID, int PropertyID, int sortKey)
		{
			string strSql;
			strSql = "Update ComponentDesignProperties Set SortKey=" + sortKey.ToString() + " Where ComponentTypeID =" + compTypeID.ToString() + " and PropertyID = " + PropertyID.ToString();
			TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Update the Document Name,Linked Descriptions,Sub Folders,Main folders each combined are represented by separate pipe symbols.
		/// </summary>
		/// <param name="oldFileName"></param>
		/// <param name="FileName"></param>
		/// <param name="description"></param>
		/// <param name="subFolder"></param>
		/// <param name="mainFolder"></param>
		/// <param name="isWebFolder"></param>
		/// <returns></returns>
		public bool UpdateDocument(string oldFileName, string FileName, string description, string subFolder, string mainFolder, bool isWebFolder)
		{
			// FileName is quote-doubled in place, while oldFileName is escaped inline for the
			// WHERE clause.
			FileName = FileName.Replace("'", "''");
			int descriptionID = InsertDocsDescription(description);
			// The main folder id is needed first, because the sub folder is resolved under it.
			// Document stores only the sub folder, which links back to the main folder.
			int mainFolderID = InsertDocsMainFolder(mainFolder, isWebFolder);
			int subFolderID = InsertDocsSubFolder(subFolder, mainFolderID);
			string strSql = "Update Document Set FileName ='" + FileName + "',DescriptionID =" + descriptionID.ToString() + ",SubFolderId =" + subFolderID.ToString() + " where FileName ='" + oldFileName.Replace("'", "''") + "'";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Updates the Document MainFolder Table's IsWebFolder.
		/// </summary>
		/// <param name="oldFolderPath"></param>
		/// <param name="isWebFolder"></param>
		/// <returns></returns>
		public bool UpdateDocType(string oldFolderPath, bool isWebFolder)
		{
			int folderID = GetDocsMainFolderID(oldFolderPath);
			// Only an existing main folder is updated. An unknown path returns false and changes
			// nothing.
			if (folderID > 0)
			{
				string sqlQuery = "Update DocumentMainFolders Set IsWebFolder = " + MComponent.GetBooleanValue(isWebFolder).ToString() + " where FolderPath ='" + oldFolderPath.Replace("'", "''") + "'";
				return TransactedCommandExicuteNonQuery(sqlQuery, "", 0, 0);
			}
			return false;
		}

		/// <summary>
		/// Insert a Description if the already not exists in Document Description Table.
		/// </summary>
		/// <param name="CategoryName"></param>
		/// <returns></returns>
		public bool AddDocsDescription(string CategoryName)
		{
			// An existing description counts as success, so repeated calls do not add duplicates.
			if (!IsDocDescriptionExists(CategoryName))
			{
				string strSql = "Insert Into DocumentDescription(Description) Values('" + CategoryName.Replace("'", "''") + "')";
				return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Inserts a row in the table SymbolComponentLink to record as the component in the Component table have already the respective symbol in the symbol table.
		/// </summary>
		/// <param name="symbolname"></param>
		/// <param name="modelCodeID"></param>
		/// <param name="LibraryID"></param>
		/// <returns></returns>
		public bool LinkComponentToSymbol(string symbolname, int modelCodeID, int LibraryID)
		{
			string strSql = "Insert Into SymbolComponentLink(SymbolName,ModelCodeID,LibraryId) Values(" + MComponent.AddQuotes(symbolname) + "," + modelCodeID.ToString() + "," + LibraryID.ToString() + ")";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Inserts the Model Property to a Component Type in ComponentProperties Table
		/// </summary>
		/// <param name="compTypeID"></param>
		/// <param name="propertyID"></param>
		/// <param name="SortKey"></param>
		public bool LinkPropertytoComponentType(int compTypeID, int propertyID, int SortKey)
		{
			string strSql = "Insert Into ComponentProperties(ComponentTypeId,PropertyID,SortKey) Values(" + compTypeID.ToString() + "," + propertyID.ToString() + "," + SortKey.ToString() + ")";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Inserts the Design Property to a Component Type in ComponentDesignProperties Table
		/// </summary>
		/// <param name="compTypeID"></param>
		/// <param name="propertyID"></param>
		/// <param name="SortKey"></param>
		public bool LinkDesignPropertytoComponentType(int compTypeID, int propertyID, int SortKey)
		{
			string strSql = "Insert Into ComponentDesignProperties(ComponentTypeId,PropertyID,SortKey) Values(" + compTypeID.ToString() + "," + propertyID.ToString() + "," + SortKey.ToString() + ")";
			return TransactedCommandExicuteNonQuery(strSql, "", 0, 0);
		}

		/// <summary>
		/// Inserts a new Component Type in ComponentType Table,Mandatorily once after inserting the component type in ComponentTypes table then these mandatory properties should be inserted in the ComponentProperties table.
		/// </summary>
		/// <param name="compType"></param>
		/// <param name="compGroupID"></param>
		/// <param name="compCode"></param>
		/// <param name="hasSymbol"></param>
		/// <param name="ApplicationId"></param>
		/// <param name="IsSubSystem"></param>
		public bool InsertComponentType(string compType, int compGroupID, string compCode, bool hasSymbol, int ApplicationId, bool IsSubSystem)
		{
			string sqlqry = "INSERT INTO ComponentTypes (ComponentType,ComponentCode,HasSymbol,ApplicationID,ComponentTypeGroupID,IsSubSystems) Values('" + compType.Replace("'", "''") + "','" + compCode.Replace("'", "''") + "'," + MComponent.GetBooleanValue(hasSymbol).ToString() + "," + ApplicationId.ToString() + ", " + compGroupID.ToString() + ", " + MComponent.GetBooleanValue(IsSubSystem).ToString() + ")";
			if (TransactedCommandExicuteNonQuery(sqlqry, "", 0, 0))
			{
				// The new type's id is found again by name and application, so that pair must
				// identify one row.
				int compTypeID = GetCompTypeIDFromCompType(compType, ApplicationId);
				DataTable MandatoryProperties = GetMandatoryProperties();

				// Mandatory properties get fixed sort keys: ModelCode 0, BaseModel 1, Manufacturer
				// 2, Description 3. Any others follow from 4 in row order, so two extra properties
				// get 4 and 5. Column 0 holds the property id and column 1 the internal name.
				int startItemVal = 4;
				int loopTo = MandatoryProperties.Rows.Count - 1;
				for (int i = 0; i <= loopTo; i++)
				{
					if ((MandatoryProperties.Rows[i][1].ToString() ?? "") == "ModelCode" )
					{
						LinkPropertytoComponentType(compTypeID, Conversions.ToInteger(MandatoryProperties.Rows[i][0]), 0);
					}

					else if ((MandatoryProperties.Rows[i][1].ToString() ?? "") == "BaseModel" )
					{
						LinkPropertytoComponentType(compTypeID, Conversions.ToInteger(MandatoryProperties.Rows[i][0]), 1);
					}

					else if ((MandatoryProperties.Rows[i][1].ToString() ?? "") == "Manufacturer" )
					{
						LinkPropertytoComponentType(compTypeID, Conversions.ToInteger(MandatoryProperties.Rows[i][0]), 2);
					}

					else if ((MandatoryProperties.Rows[i][1].ToString() ?? "") == "Description" )
					{
						LinkPropertytoComponentType(compTypeID, Conversions.ToInteger(MandatoryProperties.Rows[i][0]), 3);
					}
					else
					{
						LinkPropertytoComponentType(compTypeID, Conversions.ToInteger(MandatoryProperties.Rows[i][0]), startItemVal);
						startItemVal++;
					}
				}
				// Failures while linking the mandatory properties are not checked. Once the type
				// row is inserted, the result is true.
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Inserts Component data into the Database,The Property Values exceeding the maximum character limit in the Table will not be inserted.So the Maximum Charcter Limit will be checked in the layer,if character length exceeds the information message will be shown to the user to verify property values.
		/// </summary>
		/// <param name="oCompData"></param>
		/// <param name="compTypeID"></param>
		/// <param name="ApplicationID"></param>
		/// <param name="UnitType"></param>
		/// <param name="HyDrawCall"></param>
		/// <param name="IsHyDrawUseSQL"></param>
		/// <returns></returns>
		/// <remarks>
		/// To throw an information message about maximum lentgh of a text value.
		/// </remarks>
		public bool InsertCompData(HyDrawSystem.Properties oCompData, int compTypeID, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, bool HyDrawCall = false, bool IsHyDrawUseSQL = false)
		{
			IsHyDrawCall = HyDrawCall;
			UseSQLInHyDraw = IsHyDrawUseSQL;
			HyDrawSystem.PropertySpec pr;
			string modelCode = oCompData.Item("ModelCode").Value;
			string Manufacturer = oCompData.Item("Manufacturer").Value;
			string Description = oCompData.Item("Description").Value;
			string BaseModel = string.Empty;
			string modCode = modelCode.Replace("'", "''");
			Description = Description.Replace("'", "''");
			try
			{
				// BaseModel is optional. If reading it fails, an empty string is stored.
				BaseModel = oCompData.Item("BaseModel").Value;
				BaseModel = BaseModel.Replace("'", "''");
			}
			catch (Exception ex)
			{
			}
			// The manufacturer is resolved to its master-list id, because Components stores
			// ManufacturerID rather than the name.
			int manufacturerID = GetMasterPropertyID("Manufacturer", "Manufacturer", Manufacturer, "", 0, 0);
			string strSql;
			if (MComponent.UseSQLLibrary)
			{
				strSql = "Insert into Components (ModelCode,ManufacturerID,Description,ComponentTypeID,BaseModel,ApplicationID) Values(N'" + modCode + "' ," + manufacturerID.ToString() + ",N'" + Description + "'," + compTypeID.ToString() + ",N'" + BaseModel + "'," + ApplicationID.ToString() + ")";
			}
			else
			{
				strSql = "Insert into Components (ModelCode,ManufacturerID,Description,ComponentTypeID,BaseModel,ApplicationID) Values('" + modCode + "' ," + manufacturerID.ToString() + ",'" + Description + "'," + compTypeID.ToString() + ",'" + BaseModel + "'," + ApplicationID.ToString() + ")";
			}
			string sPropName = string.Empty;
			try
			{
				// Every property is validated in this first pass before any statement runs. A
				// single over-long value therefore stops the save before the Components row is
				// inserted.
				DataTable dtModelPropAttr = GetPropertyandPropertydatatype();
				int loopTo = oCompData.PropertyCount - 1;
				for (int i = 0; i <= loopTo; i++)
				{
					{
						var withBlock = oCompData;
						pr = withBlock.Item(i);
						sPropName = withBlock.Item(i).InternalName.ToUpper();
					}

					int maxLength;
					// The four core values go into columns of Components itself, so their limit is
					// read from that table with a fallback of 255. Everything else uses the
					// property's own attributes, or 100 if the property is not listed.
					if (sPropName == "MODELCODE" || sPropName == "MANUFACTURER" || string.Equals(sPropName, "DESCRIPTION", StringComparison.OrdinalIgnoreCase) || string.Equals(sPropName, "BASEMODEL", StringComparison.OrdinalIgnoreCase))
					{
						maxLength = GetMandatoryFieldSize("Components", sPropName, 255);
					}
					else
					{
						// sPropName is upper-cased here. DataTable.Select compares strings
						// case-insensitively unless the table's CaseSensitive is set, so the name
						// still matches.
						DataRow[] r = dtModelPropAttr.Select(" InternalName='" + sPropName.Replace("'", "''") + "'");
						if (r.Length != 0)
						{
							maxLength = GetNonMandatoryFieldSize(r, (int)pr.Datatype);
						}
						else
						{
							maxLength = 100;
						}
					}

					if (!CheckPropertyValues(pr.InternalName, pr.Value, pr.Name, (int)pr.Datatype, maxLength))
					{
						return false;
					}
				}

				if (!TransactedCommandExicuteNonQuery(strSql, "", 0, 0))
				{
					return false;
				}
				// The new row's id is looked up with the unescaped model code, because modCode
				// holds the quote-doubled text meant only for SQL.
				int modelCodeID = getModelCodeIDbyModelCode(modelCode);
				for (int i = 0; i <= oCompData.PropertyCount - 1; i++)
				{
					{
						var withBlock1 = oCompData;
						pr = withBlock1.Item(i);
						sPropName = withBlock1.Item(i).InternalName.ToUpper();
					}

					if (!(sPropName == "MODELCODE" || sPropName == "MANUFACTURER" || string.Equals(sPropName, "DESCRIPTION", StringComparison.OrdinalIgnoreCase) || string.Equals(sPropName, "BASEMODEL", StringComparison.OrdinalIgnoreCase)))
					{
						if (HyDrawCall)
						{
							if (oCompData.Item(i).Datatype == HyDrawSystem.PropertySpec.EnumDataType.Number || oCompData.Item(i).Datatype == HyDrawSystem.PropertySpec.EnumDataType.Currency)
							{
								// For calls from HyDraw, numbers and currency typed with a decimal
								// comma are turned into dot form before saving, e.g. "1,5" becomes
								// "1.5" while "1,234" stays.
								oCompData.Item(i).Value = ConvertCommaDecimalToDot(oCompData.Item(i).Value);
							}
						}
						DataRow[] r = dtModelPropAttr.Select(" InternalName='" + sPropName.Replace("'", "''") + "'");
						if (r.Length != 0)
						{
							// The value is converted from the current unit type to the database
							// unit before it is stored.
							if (!UpdatePropertyValueNew(r, sPropName, modelCodeID, Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(pr.InternalName, pr.Value, UnitType)), pr))
							{
								return false;
							}
						}
						else
						{
							// Properties missing from the attribute table are written through
							// UpdatePropertyValue, and its result is not checked.
							UpdatePropertyValue(sPropName, modelCodeID, pr.Value);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception during validation or saving makes the whole call return false.
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the maximum character length of a mandatory field in a specified table.
		/// </summary>
		/// <param name="tableName">The name of the table.</param>
		/// <param name="fieldName">The name of the field.</param>
		/// <param name="defaultSize">The default size to return if the size cannot be determined.</param>
		/// <returns>The maximum character length of the field, or the default size if not found.</returns>
		private int GetMandatoryFieldSize(string tableName, string fieldName, int defaultSize)
		{
			try
			{
				DataTable dt = GetComponentsLength(tableName, fieldName);
				if (dt != null && dt.Rows.Count > 0)
				{
					// A DBNull length makes Convert.ToInt32 throw, and the catch then returns
					// defaultSize.
					return Convert.ToInt32(dt.Rows[0]["CHARACTER_MAXIMUM_LENGTH"]);
				}
			}
			catch (Exception ex)
			{
				return defaultSize;
			}
			return defaultSize;
		}

		/// <summary>
		/// Gets the maximum character length of a non-mandatory field based on its data type and source table.
		/// </summary>
		/// <param name="r">The DataRow containing field information.</param>
		/// <param name="dataType">The data type of the field.</param>
		/// <returns>The maximum character length of the field, or 0 if not found or not applicable.</returns>
		private int GetNonMandatoryFieldSize(DataRow[] r, int dataType)
		{
			try
			{
				string tableName = r[0]["LinkedTableName"].ToString();
				string fieldName = r[0]["InternalFieldName"].ToString();
				string masterTableName = r[0]["TableName"].ToString();
				bool useMasterList = Convert.ToBoolean(r[0]["UseMasterList"]);

				if (dataType == 1)
				{
					DataTable dt = useMasterList ? GetComponentsLength(masterTableName, fieldName) : GetComponentsLength(tableName, masterTableName);
					if (dt != null && dt.Rows.Count > 0)
					{
						var lengthVal = dt.Rows[0]["CHARACTER_MAXIMUM_LENGTH"];
						// A null, unparsable or non-positive schema length, such as -1, is treated
						// as 65535. A missing schema row falls back to 100.
						if (lengthVal != DBNull.Value && int.TryParse(lengthVal.ToString(), out int parsed) && parsed > 0)
						{
							return Convert.ToInt32(dt.Rows[0]["CHARACTER_MAXIMUM_LENGTH"]);
						}
						else
						{
							return 65535;
						}
					}
					return 100;
				}
				else if (dataType == 3)
				{
					// Type 3 is limited to 15 characters. All other types return 0.
					return 15;
				}
			}
			catch (Exception ex)
			{
				return 0;
			}
			return 0;
		}


		/// <summary>
		/// Checks whether the PropertyValue length exceeds the Maximum Character Limit set in the appDB->Components Table->appropriate Fields.
		/// </summary>
		/// <param name="PropertyInternalName"></param>
		/// <param name="oValue"></param>
		/// <param name="displayName"></param>
		/// <param name="datatype"></param>
		/// <param name="maxLength"></param>
		/// <returns></returns>
		private bool CheckPropertyValues(string PropertyInternalName, string oValue, string displayName = "", int datatype = 0, int maxLength = 0)
		{
			oValue = oValue.Replace("'", "''");
			// The length is measured after quotes are doubled, so "O'Neil" counts as 7 characters.
			// Types 2 and 4 are never checked. Any other type with a maxLength of 0 rejects every
			// non-empty value.
			if (oValue.Length > maxLength & datatype != 2 & datatype != 4)
			{
				Interaction.MsgBox(oResManager.GetString("TextLengthOf") + displayName + oResManager.GetString("ExceedsTheCharacterLimitOf") + maxLength.ToString() + ".", Constants.vbApplicationModal, oResManager.GetString("SaveToLibrary"));
				return false;
			}
			return true;
		}


		/// <summary>
		/// Gets the properties and its corresponding Property datatype values
		/// </summary>
		/// <returns></returns>
		public DataTable GetPropertyandPropertydatatype()
		{
			string sqlQuery;
			if (MComponent.UseSQLLibrary)
			{
				// With the SQL library the type name is joined from PropertyDataType. Otherwise
				// the raw rows are read and AddPropertyTypeToDataTable adds it afterwards. Both
				// paths order the rows by DisplayName.
				sqlQuery = "select Properties.DisplayName, Properties.InternalName ,UseMasterList,PropertyDataType.PropertyType ,LinkedTableName,InternalFieldName,TableName from properties, PropertyDataType where Properties.PropertyDataType = PropertyDataType.PropertyTypeID order by Properties.DisplayName ";
				return FillUsingAdapterAndReturnDataTable(sqlQuery, "PropertywithDataType");
			}
			else
			{
				sqlQuery = "SELECT DisplayName, InternalName, UseMasterList, PropertyDataType, LinkedTableName, InternalFieldName, TableName FROM Properties ORDER BY DisplayName";
				DataTable dt = FillUsingAdapterAndReturnDataTable(sqlQuery, "PropertywithDataType");

				AddPropertyTypeToDataTable(dt);
				return dt;
			}
		}

		/// <summary>
		/// Inserts the given MasterProperty Value
		/// </summary>
		/// <param name="internalName"></param>
		/// <param name="PropertyValue"></param>
		/// <returns></returns>
		public bool InsertMasterPropertyValue(string internalName, string PropertyValue)
		{
			string TableName = string.Empty;
			string fieldName = string.Empty;
			// GetTableName returns the master table name and fills TableName and fieldName through
			// the ref arguments.
			string masterTableName = GetTableName(internalName, ref TableName, ref fieldName);
			// A value already in the master list is not inserted again, and the call still returns
			// true.
			if (!IsMasterPropertyValueExists(masterTableName, fieldName, PropertyValue))
			{
				string sqlQuery;
				if (MComponent.UseSQLLibrary)
				{
					sqlQuery = "Insert Into " + masterTableName + "(" + fieldName + ") Values(N'" + PropertyValue.Replace("'", "''") + "')";
				}
				else
				{
					sqlQuery = "Insert Into " + masterTableName + "(" + fieldName + ") Values('" + PropertyValue.Replace("'", "''") + "')";
				}
				return TransactedCommandExicuteNonQuery(sqlQuery, "", 0, 0);
			}
			return true;
		}


		/// <summary>
		/// Inserts a record into the Manufacturer table.
		/// </summary>
		/// <param name="manufacturer"></param>
		/// <returns></returns>
		public bool InsertManufacturer(string manufacturer)
		{
			// An existing manufacturer counts as success and is not inserted twice.
			if (!IsManufacturerExists(manufacturer))
			{
				string sqlQuery;
				if (MComponent.UseSQLLibrary)
				{
					sqlQuery = "Insert Into Manufacturer(Manufacturer) Values(N'" + manufacturer.Replace("'", "''") + "')";
				}
				else
				{
					sqlQuery = "Insert Into Manufacturer(Manufacturer) Values('" + manufacturer.Replace("'", "''") + "')";
				}
				return TransactedCommandExicuteNonQuery(sqlQuery, "", 0, 0);
			}
			return true;
		}

		/// <summary>
		/// When a property's Properties:use masterlist property is checked then internalname fromdesign properties masterlist table,table name and fieldname are get and in that table name  the field name is set with the given data type and updated in the db.
		/// </summary>
		/// <param name="InternalName"></param>
		/// <param name="DataType"></param>
		/// <param name="checkBox"></param>
		/// <returns></returns>
		public bool ModifyDataType(string InternalName, string DataType, CheckBox checkBox = null)
		{
			// Text becomes 255 characters when the box is checked, and 100 when it is unchecked or
			// absent. Number and Currency map to Float and Money only with the SQL library. Any
			// other type string is used as given.
			if (DataType == "Text")
			{
				if (checkBox != null)
				{
					if (checkBox.Checked)
					{
						DataType = MComponent.GetDataType("TEXT(255)");
					}
					else
					{
						DataType = MComponent.GetDataType("TEXT(100)");
					}
				}
				else
				{
					DataType = MComponent.GetDataType("TEXT(100)");
				}

			}
			else if (DataType == "Yes/No")
			{
				DataType = MComponent.GetDataType("LOGICAL");
			}
			else if (DataType == "Number" && MComponent.outility.UseSQLLibrary)
			{
				DataType = "Float";
			}
			else if (DataType == "Currency" && MComponent.outility.UseSQLLibrary)
			{
				DataType = "Money";
			}
			string TableName = string.Empty;
			string fieldName = string.Empty;
			string masterTableName = GetTableName(InternalName, ref TableName, ref fieldName);
			string sqlQuery = string.Empty;
			// A master-list property has its column in the master table. Otherwise the column
			// lives in the linked table.
			if (IsPRopertyHasMasterList(InternalName))
			{
				sqlQuery = "ALTER TABLE " + masterTableName + "  ALTER COLUMN " + fieldName + " " + DataType + "";
			}
			else
			{
				sqlQuery = "ALTER TABLE " + TableName + "  ALTER COLUMN " + fieldName + " " + DataType + "";
			}

			return TransactedCommandExicuteNonQuery(sqlQuery, "", 0, 0);
		}

		/// <summary>
		/// inserts the Cavity Name with the Defined by as well.
		/// </summary>
		/// <param name="Name"></param>
		/// <param name="Category"></param>
		/// <returns></returns>
		public bool InsertCavity(string Name, string Category)
		{
			// Category must not be null. A blank category is stored as "Undefined".
			if (string.IsNullOrEmpty(Category.Trim()))
			{
				Category = "Undefined";
			}
			// An existing cavity name returns true and keeps its current DefinedBy value.
			if (!IsCavityExists(Name))
			{
				string sqlQuery = "Insert Into CavityName(CavityName,DefinedBy) Values(" + MComponent.AddQuotes(Name) + "," + MComponent.AddQuotes(Category) + ")";
				return TransactedCommandExicuteNonQuery(sqlQuery, "", 0, 0);
			}
			return true;
		}
		#endregion
	}
}
