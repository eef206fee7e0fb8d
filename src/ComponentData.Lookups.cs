/*
 * Narrows in-memory search results and answers single-value lookups against the component library
 * database. The two filter methods take a DataTable by ref and may swap in a new copy that holds
 * only the matching rows, or clear it. They delete rows from the last index back to the first. The
 * lookups build SQL text and pass it to the shared scalar helpers, or to GetDataReaderReader,
 * which opens a reader on oConn. Where FenvoRa.MComponent.UseSQLLibrary is set, string literals
 * get an N prefix, and single quotes are doubled inline. Some lookups chain: model code to
 * ModelCodeID, then to ComponentTypeID, then to the type name.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using HyDrawSystem;
using VestLocalization;
using Microsoft.Office.Interop;
using System.Linq;

namespace FenroVel
{
	public partial class ComponentData : IDisposable
	{

		/// <summary>
		/// Reads SearchCriteria as triples of column name, lower bound and upper bound.
		/// PropCondtion holds one operator per triple, at index i/3. Example: with SearchCriteria
		/// {"Pressure","100","200","Flow","5",null} and PropCondtion {"","&gt;="}, the first triple
		/// keeps rows whose Pressure is from 100 to 200. The second triple (i=3) uses
		/// PropCondtion[1] and keeps rows whose Flow is at least 5. Each criterion works on what
		/// the earlier ones left.
		/// </summary>
		private void FilterSearchResults(ref DataTable oDataTable, string[] SearchCriteria, string[] PropCondtion, string oPartNumber = "")
		{
			oDataTable.PrimaryKey = null;
			string oCriteria;
			string LowerBound, UpperBound;
			string SearchString = string.Empty;
			oDataTable.AcceptChanges();
			double TempValue = 0;
			if (!string.IsNullOrEmpty(oPartNumber))
			{
				try
				{
					// Wraps [, ], * and % in brackets so that the DataTable LIKE expression treats
					// them as literal characters. The trailing % makes this a prefix match, so
					// "AB*1" becomes "AB[*]1%" and matches "AB*1-02".
					SearchString = "PartNumber LIKE '" + EscapeQuotes(System.Text.RegularExpressions.Regex.Replace(oPartNumber.Trim(), @"[\[\]*%]", "[$0]")) + "%'";
					DataRow[] foundRows = oDataTable.Select(SearchString);
					// An upper bound of 0 or more means Select found at least one row.
					if (foundRows.GetUpperBound(0) >= 0)
					{
						// Clone copies only the schema. Values are copied column by column because
						// a row returned by Select belongs to the source table and cannot be added
						// to another table.
						var oClonedTable = oDataTable.Clone();
						DataRow newRow = null;
						for (int f = 0, loopTo = foundRows.GetUpperBound(0); f <= loopTo; f++)
						{
							newRow = oClonedTable.NewRow();
							for (int j = 0, loopTo1 = oDataTable.Columns.Count - 1; j <= loopTo1; j++)
								newRow[j] = foundRows[f][j];
							oClonedTable.Rows.Add(newRow);
						}

						// Because the parameter is by ref, the caller's variable now points to the
						// new filtered copy.
						oDataTable = oClonedTable.Copy();
					}
					else
					{
						// With no match, every row goes but the columns stay, so the criteria
						// below run on an empty table.
						oDataTable.Clear();
					}
				}
				catch (Exception ex)
				{
				}
			}

			// Steps by three, so SearchCriteria needs a length that is a multiple of three.
			// Otherwise i + 1 or i + 2 runs past the end.
			for (int i = 0, loopTo2 = SearchCriteria.Length - 1; i <= loopTo2; i += 3)
			{
				oCriteria = SearchCriteria[i];
				LowerBound = SearchCriteria[i + 1];
				UpperBound = SearchCriteria[i + 2];
				// The range filter runs only when both bounds are present. A triple with a null
				// bound falls through to the single-bound branch below.
				if (LowerBound is not null & UpperBound is not null)
				{
					if (!string.IsNullOrEmpty(LowerBound.Trim()) & !string.IsNullOrEmpty(UpperBound.Trim()))
					{
						// Walking from the last row to the first keeps the rows not yet visited at
						// the same index after each RemoveAt.
						for (int j = oDataTable.Rows.Count - 1; j >= 0; j -= 1)
						{
							// Reset for each row so that a DBNull cell is tested as 0. A cell that
							// does not parse also ends up as 0, because TryParse sets its out
							// value to 0 on failure. With bounds "0" and "10", such a row is kept.
							TempValue = 0d;
							if (oDataTable.Rows[j][oCriteria] is not DBNull)
								double.TryParse(oDataTable.Rows[j][oCriteria].ToString(), out TempValue);
							if (!(TempValue >= Conversions.ToDouble(LowerBound) & TempValue <= Conversions.ToDouble(UpperBound)))
							{
								try
								{
									oDataTable.Rows.RemoveAt(j);
								}
								catch (Exception ex3)
								{
								}

								oDataTable.AcceptChanges();
							}
						}
					}
				}
				else if (LowerBound is not null && !string.IsNullOrEmpty(LowerBound.Trim()) & !LowerBound.ToLower().Trim().Equals("any"))
				{
					// Reached when only a usable lower bound is given. The value "any", in any
					// letter case, switches the criterion off. For "=", text columns get a prefix
					// LIKE, so Series with "D0" becomes "Series LIKE 'D0%'". Numeric columns get
					// an equality, so Ports with "4" becomes "Ports = 4".
					if (PropCondtion[(int)Math.Round(i / (double)3)].Trim() == "=")
					{
						if (!IsNumericProperty(oCriteria.Trim()))
							SearchString = (oCriteria + " LIKE" + " '" + LowerBound.Trim() + "%'");
						else
							SearchString = (oCriteria + " " + PropCondtion[(int)Math.Round(i / (double)3)].Trim() + " " + LowerBound.Trim());
						// When the table has no column of that name, this criterion leaves the
						// rows as they are.
						if (oDataTable.Columns.Contains(oCriteria.Trim()))
						{
							DataRow[] foundRows = oDataTable.Select(SearchString);
							if (foundRows.GetUpperBound(0) >= 0)
							{
								var oClonedTable = oDataTable.Clone();
								DataRow newRow = null;
								for (int f = 0, loopTo3 = foundRows.GetUpperBound(0); f <= loopTo3; f++)
								{
									newRow = oClonedTable.NewRow();
									for (int j = 0, loopTo4 = oDataTable.Columns.Count - 1; j <= loopTo4; j++)
										newRow[j] = foundRows[f][j];
									oClonedTable.Rows.Add(newRow);
								}

								oDataTable = oClonedTable.Copy();
							}
							else
							{
								oDataTable.Clear();
							}
						}
					}
					else
					{
						// Writes the trimmed operator back into the caller's array, so the caller
						// sees the trimmed text.
						PropCondtion[(int)Math.Round(i / (double)3)] = PropCondtion[(int)Math.Round(i / (double)3)].Trim();
						double cValue = 0d;
						// A lower bound that does not parse is compared as 0.
						double.TryParse(LowerBound.Trim(), out cValue);
						for (int j = oDataTable.Rows.Count - 1; j >= 0; j -= 1)
						{
							// Rows are only tested when the column exists. With no such column,
							// nothing is removed for this criterion.
							if (oDataTable.Columns.Contains(oCriteria))
							{
								if (oDataTable.Rows[j][oCriteria] is not DBNull)
									double.TryParse(oDataTable.Rows[j][oCriteria].ToString(), out TempValue);
								else
									TempValue = 0d;
								// ">=" removes rows below cValue. With cValue 5, a row holding 4.9
								// is removed and a row holding 5 stays.
								if (PropCondtion[(int)Math.Round(i / (double)3)].Trim() == ">=")
								{
									if (!(TempValue >= cValue))
									{
										try
										{
											oDataTable.Rows.RemoveAt(j);
										}
										catch (Exception ex)
										{
										}

										oDataTable.AcceptChanges();
									}
								}
								else if (PropCondtion[(int)Math.Round(i / (double)3)].Trim() == "<=" && !(TempValue <= cValue))
								{
									// "<=" removes rows above cValue. Any other operator text
									// leaves every row in place.
									try
									{
										oDataTable.Rows.RemoveAt(j);
									}
									catch (Exception ex)
									{
									}

									oDataTable.AcceptChanges();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies a fixed chain of filters, each narrowing the result of the one before. It starts
		/// with the part-number prefix, then a minimum on the Length column from param1value1. Next
		/// comes a contains-match on FrameSize from param2value1, and last a contains-match on
		/// Pumpmount from param3value1. A blank parameter skips its step.
		/// </summary>
		private void FilterSearchResultsforPumpMotorAdaptor(ref DataTable oDataTable, string param1value1, string param2value1, string param3value1, string oPartNumber = "")
		{
			string param1Name = "Length";
			oDataTable.PrimaryKey = null;
			string SearchString = string.Empty;
			oDataTable.AcceptChanges();
			double TempValue = 0d;
			if (!string.IsNullOrEmpty(oPartNumber))
			{
				// Uses the same bracket escaping and trailing % prefix match as
				// FilterSearchResults.
				SearchString = "PartNumber LIKE '" + EscapeQuotes(System.Text.RegularExpressions.Regex.Replace(oPartNumber.Trim(), @"[\[\]*%]", "[$0]")) + "%'";
				DataRow[] foundRows = oDataTable.Select(SearchString);
				if (foundRows.GetUpperBound(0) >= 0)
				{
					var oClonedTable = oDataTable.Clone();
					DataRow newRow = null;
					for (int f = 0, loopTo = foundRows.GetUpperBound(0); f <= loopTo; f++)
					{
						newRow = oClonedTable.NewRow();
						for (int j = 0, loopTo1 = oDataTable.Columns.Count - 1; j <= loopTo1; j++)
							newRow[j] = foundRows[f][j];
						oClonedTable.Rows.Add(newRow);
					}

					oDataTable = oClonedTable.Copy();
				}
				else
				{
					oDataTable.Clear();
				}
			}

			// The value is trimmed before the blank test, so param1value1 must not be null.
			if (!string.IsNullOrEmpty(param1value1.Trim()))
			{
				for (int j = oDataTable.Rows.Count - 1; j >= 0; j -= 1)
				{
					// DBNull counts as 0, so rows with no Length are removed whenever the minimum
					// is above 0. Example: a minimum of "250" removes a row with Length 200 and a
					// row with an empty Length.
					if (oDataTable.Rows[j][param1Name] is not DBNull)
						double.TryParse(oDataTable.Rows[j][param1Name].ToString(), out TempValue);
					else
						TempValue = 0d;
					if (!(TempValue >= Conversions.ToDouble(param1value1)))
					{
						try
						{
							oDataTable.Rows.RemoveAt(j);
						}
						catch (Exception ex)
						{
						}

						oDataTable.AcceptChanges();
					}
				}
			}

			if (!string.IsNullOrEmpty(param2value1))
			{
				// The % on both sides makes this a contains match, so "90" matches a FrameSize of
				// "S90L".
				SearchString = "FrameSize LIKE  '%" + param2value1.Trim() + "%'";
				DataRow[] foundRows = oDataTable.Select(SearchString);
				if (foundRows.GetUpperBound(0) >= 0)
				{
					var oClonedTable = oDataTable.Clone();
					DataRow newRow = null;
					for (int f = 0, loopTo2 = foundRows.GetUpperBound(0); f <= loopTo2; f++)
					{
						newRow = oClonedTable.NewRow();
						for (int j = 0, loopTo3 = oDataTable.Columns.Count - 1; j <= loopTo3; j++)
							newRow[j] = foundRows[f][j];
						oClonedTable.Rows.Add(newRow);
					}

					oDataTable = oClonedTable.Copy();
				}
				else
				{
					// When no FrameSize matches, the table is cleared and the Pumpmount step can
					// find nothing.
					oDataTable.Clear();
				}
			}

			if (!string.IsNullOrEmpty(param3value1))
			{
				// Applies the same contains match to the Pumpmount column.
				SearchString = "Pumpmount LIKE '%" + param3value1.Trim() + "%'";
				DataRow[] foundRows = oDataTable.Select(SearchString);
				if (foundRows.GetUpperBound(0) >= 0)
				{
					var oClonedTable = oDataTable.Clone();
					DataRow newRow = null;
					for (int f = 0, loopTo3 = foundRows.GetUpperBound(0); f <= loopTo3; f++)
					{
						newRow = oClonedTable.NewRow();
						for (int j = 0, loopTo4 = oDataTable.Columns.Count - 1; j <= loopTo4; j++)
							newRow[j] = foundRows[f][j];
						oClonedTable.Rows.Add(newRow);
					}

					oDataTable = oClonedTable.Copy();
				}
				else
				{
					oDataTable.Clear();
				}
			}
		}

		/// <summary>
		/// Returns the ModelCodeIDs linked to a symbol name within one library as a VB Collection
		/// of ints. The result is empty when no rows match, and null when the reader could not be
		/// opened or reading failed.
		/// </summary>
		public Collection GetLinkedModelCodeID(string symbolName, int libraryID)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				// Under UseSQLLibrary an N is placed before the value from AddQuotes, so the
				// comparison uses a Unicode literal.
				sqlCommandText = "SELECT ModelCodeID From SymbolComponentLink Where SymbolName = N" + FenvoRa.MComponent.AddQuotes(symbolName) + " and LibraryID =" + libraryID;
			}
			else
			{
				sqlCommandText = "SELECT ModelCodeID From SymbolComponentLink Where SymbolName = " + FenvoRa.MComponent.AddQuotes(symbolName) + " and LibraryID =" + libraryID;
			}

			OleDbDataReader rs = GetDataReaderReader(sqlCommandText);
			if (rs is not null)
			{
				var oCollection = new Collection();
				try
				{
					// Each ModelCodeID is parsed to int and added without a key. A value that is
					// not an integer throws, and the method then returns null.
					while (rs.Read())
						oCollection.Add(int.Parse(rs["ModelCodeID"].ToString()), null, null, null);
					rs.Close();
					return oCollection;
				}
				catch (Exception ex)
				{
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Same lookup as the overload above, but without the LibraryID condition, so links from
		/// every library are returned.
		/// </summary>
		public Collection GetLinkedModelCodeID(string symbolName)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "SELECT ModelCodeID From SymbolComponentLink Where SymbolName = N" + FenvoRa.MComponent.AddQuotes(symbolName);
			}
			else
			{
				sqlCommandText = "SELECT ModelCodeID From SymbolComponentLink Where SymbolName = " + FenvoRa.MComponent.AddQuotes(symbolName);
			}

			OleDbDataReader rs = GetDataReaderReader(sqlCommandText);
			if (rs is not null)
			{
				var oCollection = new Collection();
				try
				{
					while (rs.Read())
						oCollection.Add(int.Parse(rs["ModelCodeID"].ToString()), null, null, null);
					rs.Close();
					return oCollection;
				}
				catch (Exception ex)
				{
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Joins Document to its sub folder and main folder to build full file paths. Example:
		/// FolderPath "C:\Lib", FolderName "Pumps" and FileName "P1.pdf" give
		/// "C:\Lib\Pumps\P1.pdf".
		/// </summary>
		public string[] GetDocPath(int documentID)
		{
			string sqlCommandText = "Select FileName,DocumentSubFolders.FolderName,DocumentMainFolders.FolderPath  From Document,DocumentSubFolders,DocumentMainFolders";
			sqlCommandText += " Where Document.SubFolderID = DocumentSubFolders.subFolderID And DocumentSubFolders.FolderID = DocumentMainFolders.FolderID  and Document.DocumentID = " + documentID;
			OleDbDataReader rs = GetDataReaderReader(sqlCommandText);
			string[] strings = null;
			string tempVal = string.Empty;
			// Returns null when no row matches, because the array is never created. It also
			// returns null on any exception, including a null reader from GetDataReaderReader.
			try
			{
				int cnt = 1;
				while (rs.Read())
				{
					// Grows the array by one slot per row read. cnt is the new length and cnt - 1
					// is the slot to fill.
					Array.Resize(ref strings, cnt);
					tempVal = rs["FolderPath"].ToString();
					tempVal = tempVal + @"\" + rs["FolderName"].ToString();
					tempVal = tempVal + @"\" + rs["FileName"].ToString();
					strings[cnt - 1] = tempVal;
					tempVal = string.Empty;
					cnt += 1;
				}

				rs.Close();
				return strings;
			}
			catch (Exception ex)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the main folder path of the document whose FileName matches exactly. Quotes in
		/// the name are doubled.
		/// </summary>
		public string GetRootPath(string FileName)
		{
			string sqlCommandText = "SELECT dm.FolderPath from Document d,DocumentMainFolders dm,DocumentSubFolders ds where d.SubFolderID=ds.SubFolderID and ds.FolderID=dm.FolderID";
			sqlCommandText += " and d.FileName='" + FileName?.Replace("'", "''") + "'";
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Reads only the first matching Properties row. It returns TableName and passes
		/// LinkedTableName and InternalFieldName out through the ref parameters.
		/// </summary>
		private string GetTableName(string internalName, ref string linkTable, ref string FieldName)
		{
			string sqlCommandText = "Select TableName,LinkedTableName,InternalFieldName From Properties Where InternalName ='" + internalName?.Replace("'", "''") + "'";
			OleDbDataReader rs = GetDataReaderReader(sqlCommandText);
			string retVal = string.Empty;
			try
			{
				// When no row matches, Read returns false and the first column access throws. The
				// catch then returns an empty string and leaves both ref values unchanged.
				rs.Read();
				linkTable = rs["LinkedTableName"].ToString();
				FieldName = rs["InternalFieldName"].ToString();
				retVal = rs["TableName"].ToString();
				rs.Close();
				return retVal;
			}
			catch (Exception ex)
			{
				rs?.Close();
				return string.Empty;
			}
		}

		/// <summary>
		/// Returns only TableName, through the scalar helper and without the out values.
		/// </summary>
		public string GetTableName(string internalName)
		{
			string sqlCommandText = "Select TableName From Properties Where InternalName ='" + internalName?.Replace("'", "''") + "'";
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Runs the query on oConn and hands the open reader to the caller, which reads it and
		/// closes it. Any exception while creating or executing the command returns null.
		/// </summary>
		private OleDbDataReader GetDataReaderReader(string sqlCommandText)
		{
			OleDbCommand oCommand;
			try
			{
				oCommand = new OleDbCommand(sqlCommandText, oConn);
				OleDbDataReader retValue = oCommand.ExecuteReader();
				oCommand = null;
				return retValue;
			}
			catch (Exception ex)
			{
				oCommand = null;
				return null;
			}
		}

		public string GetManufacturerID(string Manufacturer)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select ManufacturerID FROM Manufacturer WHERE Manufacturer =N" + FenvoRa.MComponent.AddQuotes(Manufacturer);
			}
			else
			{
				sqlCommandText = "Select ManufacturerID FROM Manufacturer WHERE Manufacturer =" + FenvoRa.MComponent.AddQuotes(Manufacturer);
			}

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// The ID goes through ToIdLiteral, so a numeric ID is written unquoted and anything else
		/// as a quoted string.
		/// </summary>
		public string GetManufacturer(string ManufacturerID)
		{
			string sqlCommandText = "Select Manufacturer FROM Manufacturer WHERE ManufacturerID =" + ToIdLiteral(ManufacturerID);
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Text that parses as a long is written back in invariant form. NumberStyles.Integer
		/// allows surrounding spaces and a sign, so " 7" becomes 7. Anything else is wrapped in
		/// single quotes with its quotes doubled: "A1" becomes 'A1', and null becomes ''.
		/// </summary>
		private static string ToIdLiteral(string value)
		{
			if (long.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out long id))
			{
				return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}

			return "'" + value?.Replace("'", "''") + "'";
		}

		/// <summary>
		/// Chains three lookups: model code to ModelCodeID, ModelCodeID to ComponentTypeID, and
		/// ComponentTypeID to the type name. ModelCode must not be null, because
		/// getModelCodeIDbyModelCode calls Replace on it.
		/// </summary>
		public string GetModelCompType(string ModelCode)
		{
			int modelCodeID = getModelCodeIDbyModelCode(ModelCode);
			int CompTypeID = GetCompTypeIdByModelCodeID(modelCodeID.ToString());
			return GetCompTypeFromCompTypeID(CompTypeID);
		}

		public string GetComponentCode(int ComponentTypeID)
		{
			string sqlCommandText = "Select ComponentCode From ComponentTypes Where ComponentTypeID = " + ComponentTypeID;
			string ret = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
			// An empty result is turned into null, so callers see a single value for "no code".
			if (!string.IsNullOrEmpty(ret))
			{
				return ret;
			}

			return null;
		}

		/// <summary>
		/// Looks up the property's metadata first and picks the query shape from it. With a master
		/// list, the value sits in TableName and is joined through linkTable on the TableName +
		/// "ID" column. Example: TableName Voltage and linkTable CompVoltage join Voltage.VoltageID
		/// = CompVoltage.VoltageID. Without a master list, the field is read straight from
		/// linkTable. Either way the row is found by ModelCodeID.
		/// </summary>
		public string GetCustPropDataByModelCodeID(string modelCodeID, string PropName)
		{
			string sqlCommandText;
			string InternalFieldName = string.Empty;
			string linkTable = string.Empty;
			DataTable oDT = GetPropertyAttributes(PropName);
			// An unknown property name returns null before any value query is built.
			if (oDT.Rows.Count == 0)
			{
				return null;
			}

			int Datatype = Conversions.ToInteger(oDT.Rows[0]["PropertyDataType"]);
			linkTable = oDT.Rows[0]["LinkedTableName"].ToString();
			InternalFieldName = oDT.Rows[0]["InternalFieldName"].ToString();
			string TableName = oDT.Rows[0]["TableName"].ToString();
			bool useMasterList = Conversions.ToBoolean(oDT.Rows[0]["UseMasterList"]);
			if (useMasterList)
			{
				// InternalFieldName is wrapped in square brackets so that a column name with
				// spaces still forms a valid column reference.
				sqlCommandText = "Select [" + InternalFieldName;
				sqlCommandText += "] From " + TableName + "," + linkTable;
				sqlCommandText += " Where " + TableName + "." + TableName + "ID = " + linkTable + "." + TableName + "ID And " + linkTable + ".ModelCodeID = " + ToIdLiteral(modelCodeID);
			}
			else
			{
				sqlCommandText = "Select [" + InternalFieldName;
				sqlCommandText += "] From " + linkTable;
				sqlCommandText += " Where " + linkTable + ".ModelCodeID = " + ToIdLiteral(modelCodeID);
			}

			// For yes/no properties, the stored "True" or "False" is returned as the localized Yes
			// or No from oResManager. Any other result becomes an empty string.
			if (IsYesNoProperty(Datatype))
			{
				string ret = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
				if (ret == "True")
				{
					return oResManager.GetString("Yes");
				}

				if (ret == "False")
				{
					return oResManager.GetString("No");
				}

				return "";
			}
			else
			{
				return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
			}
		}

		public string GetCompTypeFromCompTypeID(int compID)
		{
			// An ID of 0 returns the literal "None" without querying.
			if (compID == 0)
			{
				return "None";
			}

			string sqlCommandText = "Select componenttype";
			sqlCommandText += " from ComponentTypes";
			sqlCommandText += " where ComponentTypeId=" + compID;
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetModelComponentType(int ModelCodeID)
		{
			// Unlike GetCompTypeFromCompTypeID, a type ID of 0 is still sent to the database here
			// rather than mapped to "None".
			int CompTypeID = GetCompTypeIdByModelCodeID(ModelCodeID.ToString());
			string sqlCommandText = "Select componenttype";
			sqlCommandText += " from ComponentTypes";
			sqlCommandText += " where ComponentTypeId=" + CompTypeID;
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetModelApplicationName(int ModelCodeID)
		{
			// First reads ApplicationID from Components, then resolves its name through
			// mvarHyDrawGenData.
			int AppID = GetApplicationID(ModelCodeID.ToString());
			string defaultApp = mvarHyDrawGenData.GetApplicationName(AppID);
			return defaultApp;
		}

		public int GetCavityID(string cavity, string Category)
		{
			// InsertCavity runs before the lookup, and Category is passed only to that call. The
			// ID is then read by cavity name alone.
			InsertCavity(cavity, Category);
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select CavityNameID From CavityName Where CavityName = N" + FenvoRa.MComponent.AddQuotes(cavity);
			}
			else
			{
				sqlCommandText = "Select CavityNameID From CavityName Where CavityName = " + FenvoRa.MComponent.AddQuotes(cavity);
			}

			int ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
			return ret;
		}

		public string GetCavityCategory(string CavityName)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				// Returns the DefinedBy value for the cavity. The name is quoted inline with
				// doubled quotes, not through AddQuotes.
				sqlCommandText = "Select DefinedBy From CavityName  Where CavityName =N'" + CavityName?.Replace("'", "''") + "'";
			}
			else
			{
				sqlCommandText = "Select DefinedBy From CavityName  Where CavityName ='" + CavityName?.Replace("'", "''") + "'";
			}

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetModelCodebyModelCodeID(int modelCodeID)
		{
			string sqlCommandText = "Select ModelCode from Components Where ModelCodeID =" + modelCodeID;
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetModelFamilybyModelCode(string modelCode)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select BaseModel from Components Where ModelCode =N" + FenvoRa.MComponent.AddQuotes(modelCode);
			}
			else
			{
				sqlCommandText = "Select BaseModel from Components Where ModelCode =" + FenvoRa.MComponent.AddQuotes(modelCode);
			}

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);

		}

		/// <summary>
		/// unitType is not used, so this returns the same as the overload without it.
		/// </summary>
		public string GetPropertyDisplayname(string internalName, HyDrawSystem.Utilities.EnumUnitType unitType)
		{
			string sqlCommandText = "Select DisplayName From Properties where InternalName ='" + internalName?.Replace("'", "''") + "'";

			string ret = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
			return ret;
		}

		public string GetPropertyDisplayname(string internalName)
		{
			string sqlCommandText = "Select DisplayName From Properties where InternalName ='" + internalName?.Replace("'", "''") + "'";

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetPropertyDisplayname(int propertyID)
		{
			string sqlCommandText = "Select DisplayName From Properties where propertyID =" + propertyID;

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Delegates to GetPropertyDisplayName(int), which differs only in letter case. unitType is
		/// ignored.
		/// </summary>
		public string GetPropertyDisplayname(int propertyID, HyDrawSystem.Utilities.EnumUnitType unitType)
		{
			string ret = GetPropertyDisplayName(propertyID);
			return ret;
		}

		public string GetPropertyDisplayName(string internalName, HyDrawSystem.Utilities.EnumUnitType unitType)
		{
			string sqlCommandText = "Select DisplayName From Properties where InternalName ='" + internalName?.Replace("'", "''") + "'";
			string ret = GetStringValueUsingCommandExecuteScalar(sqlCommandText);
			return ret;
		}

		public string GetPropertyDisplayName(string internalName)
		{
			string sqlCommandText = "Select DisplayName From Properties where InternalName ='" + internalName?.Replace("'", "''") + "'";

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetPropertyDisplayName(int propertyID)
		{
			string sqlCommandText = "Select DisplayName From Properties where propertyID =" + propertyID;
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetPropertyDisplayName(int propertyID, HyDrawSystem.Utilities.EnumUnitType unitType)
		{
			// Calls back to GetPropertyDisplayname(int), the one-argument overload, so this pair
			// of overloads does not loop.
			string ret = GetPropertyDisplayname(propertyID);
			return ret;
		}

		public string GetPropertyInternalName(int PropertyID)
		{
			string sqlCommandText = "Select InternalName From Properties where PropertyID =" + PropertyID;

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Reverse lookup from display name to internal name. Under UseSQLLibrary the literal gets
		/// an N prefix.
		/// </summary>
		public string GetPropertyInternalName(string DisplayName)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select InternalName From Properties where DisplayName =N'" + DisplayName?.Replace("'", "''") + "'";
			}
			else
			{
				sqlCommandText = "Select InternalName From Properties where DisplayName ='" + DisplayName?.Replace("'", "''") + "'";
			}

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetDesignPropertyDisplayName(int PropID)
		{
			string sqlCommandText = "Select DisplayName From DesignProperties where PropertyID =" + PropID;

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetDesignPropertyDisplayName(string oInternalName)
		{
			string sqlCommandText = "Select DisplayName From DesignProperties where InternalName ='" + oInternalName?.Replace("'", "''") + "'";

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Same reverse lookup as GetPropertyInternalName, but against DesignProperties.
		/// </summary>
		public string GetDesignPropertyInternalName(string displayName)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select InternalName From DesignProperties where DisplayName =N'" + displayName?.Replace("'", "''") + "'";
			}
			else
			{
				sqlCommandText = "Select InternalName From DesignProperties where DisplayName ='" + displayName?.Replace("'", "''") + "'";
			}

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetDesignPropertyInternalName(int PropID)
		{
			string sqlCommandText = "Select InternalName From DesignProperties where PropertyID =" + PropID;

			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Reads the HasSymbol flag of one component type through the boolean scalar helper.
		/// </summary>
		public bool HasSymbol(int CompTypeID)
		{
			string sqlCommandText = "Select HasSymbol From ComponentTypes Where ComponentTypeId = " + CompTypeID;
			return GetBooleanValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public string GetDesignPropSearchOperator(string DesignPropInternalName)
		{
			string sqlCommandText = "Select SearchOperator From DesignProperties Where InternalName = '" + DesignPropInternalName?.Replace("'", "''") + "'";
			return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public double GetDesignPropSearchDeviation(string DesignPropInternalName)
		{
			string sqlCommandText = "Select SearchLimit From DesignProperties Where InternalName = '" + DesignPropInternalName?.Replace("'", "''") + "'";
			return Convert.ToDouble(GetValueUsingCommandExecuteScalar(sqlCommandText));
		}

		/// <summary>
		/// Gets or creates a row in a master table and returns its ID. The ID column is the table
		/// name plus "ID". Example: table Voltage, column Voltage and value "24V" give "Select
		/// VoltageID From Voltage Where Voltage='24V'".
		/// </summary>
		internal int GetMasterPropertyID(string PropertyTableName, string columnName, string propertyData, string displayName = "", int dataType = 0, int MaxLength = 0)
		{
			string sqlCommandText = "Select " + PropertyTableName + "ID From " + PropertyTableName + " Where " + columnName + "=";
			// Quotes are doubled once here, and the escaped value is used in both the lookup and
			// the insert.
			propertyData = propertyData?.Replace("'", "''");

			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText += "N'" + propertyData + "'";
			}
			else
			{
				sqlCommandText += "'" + propertyData + "'";
			}

			int ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
			// A result of 0 is treated as not found and leads to an insert.
			if (ret == 0)
			{
				string query;
				// Rows added to CavityName also get DefinedBy set to 'NoCategory'. Other tables
				// get only the one column.
				if (PropertyTableName == "CavityName")
				{
					query = "Insert Into " + PropertyTableName + "(" + columnName + ",DefinedBy) Values(";
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						query += "N'" + propertyData + "','" + "NoCategory')";
					}
					else
					{
						query += "'" + propertyData + "','" + "NoCategory')";
					}
				}
				else
				{
					query = "Insert Into " + PropertyTableName + "(" + columnName + ") Values(";
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						query += "N'" + propertyData + "')";
					}
					else
					{
						query += "'" + propertyData + "')";
					}
				}

				// displayName, dataType and MaxLength are passed only to the insert helper. The
				// same select then runs again to read the new ID.
				TransactedCommandExicuteNonQuery(query, displayName, dataType, MaxLength);
				ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
			}

			return ret;
		}

		public int GetDesignPropLinkedModelPropertyID(string DesignPropInternalName)
		{
			string sqlCommandText = "Select ModelPropertyID From DesignProperties Where InternalName = '" + DesignPropInternalName?.Replace("'", "''") + "'";
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Finds a property by its display name. Under UseSQLLibrary the literal gets an N prefix.
		/// </summary>
		public int GetPropertyID(string displayName)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select PropertyID From Properties Where DisplayName = N'" + displayName?.Replace("'", "''") + "'";
			}
			else
			{
				sqlCommandText = "Select PropertyID From Properties Where DisplayName = '" + displayName?.Replace("'", "''") + "'";
			}

			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetPropertyIDByInternalName(string InternalName)
		{
			string sqlCommandText = "Select PropertyID From Properties Where InternalName = '" + InternalName?.Replace("'", "''") + "'";
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetDesignPropertyID(string displayName)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select PropertyID From DesignProperties Where DisplayName = N'" + displayName?.Replace("'", "''") + "'";
			}
			else
			{
				sqlCommandText = "Select PropertyID From DesignProperties Where DisplayName = '" + displayName?.Replace("'", "''") + "'";
			}

			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetDesignPropertyUnitCategoryID(string InternalName)
		{
			string sqlCommandText = "Select UnitCategory From DesignProperties where InternalName ='" + InternalName?.Replace("'", "''") + "'";

			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetPropertyDataTypeID(int PropID)
		{
			string sqlCommandText = "Select PropertyDataType From Properties where PropertyID = " + PropID;
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetModelPropertySortKey(int compTypeID, int PropertyID)
		{
			string sqlCommandText = "Select SortKey From ComponentProperties Where ComponentTypeID =" + compTypeID + " and PropertyID = " + PropertyID;
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetDesignPropertySortKey(int compTypeID, int PropertyID)
		{
			string sqlCommandText = "Select SortKey From ComponentDesignProperties Where ComponentTypeID =" + compTypeID + " and PropertyID = " + PropertyID;
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// ToIdLiteral lets a numeric string go in unquoted.
		/// </summary>
		public int GetCompTypeIdByModelCodeID(string modelCodeID)
		{
			string sqlCommandText = "Select ComponentTypeID From Components Where ModelCodeID =" + ToIdLiteral(modelCodeID);
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetApplicationID(string modelCodeID)
		{
			string sqlCommandText = "Select ApplicationID From Components Where ModelCodeID =" + ToIdLiteral(modelCodeID);
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetApplicationIDFromComponentType(string ComponentType)
		{
			// AddQuotes is used here without the N prefix, whatever UseSQLLibrary is set to.
			string sqlCommandText = "Select ApplicationID From ComponentTypes Where ComponentType =" + FenvoRa.MComponent.AddQuotes(ComponentType);
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		public int GetCompTypeIDFromCompType(string compType, int ApplicationID)
		{
			string sqlCommandText = "Select ComponentTypeID";
			sqlCommandText += " from ComponentTypes";
			// Matches on both the type name and ApplicationID.
			sqlCommandText += " where componenttype=" + FenvoRa.MComponent.AddQuotes(compType);
			sqlCommandText += " and ApplicationID=" + ApplicationID;
			return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
		}

		/// <summary>
		/// Exact match on the part number, with quotes doubled.
		/// </summary>
		public int getModelCodeIDbyPartNumber(string PartNumber)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select ModelCodeID from ComponentPartNumber Where PartNumber =N'" + PartNumber?.Replace("'", "''") + "'";
			}
			else
			{
				sqlCommandText = "Select ModelCodeID from ComponentPartNumber Where PartNumber ='" + PartNumber?.Replace("'", "''") + "'";
			}

			int ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
			return ret;
		}

		public int getModelCodeIDbyModelCode(string modelCode)
		{
			// modelCode must not be null, because Replace is called on it directly.
			modelCode = modelCode.Replace("'", "''");
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select ModelCodeID from Components Where ModelCode =N'" + modelCode + "'";
			}
			else
			{
				sqlCommandText = "Select ModelCodeID from Components Where ModelCode ='" + modelCode + "'";
			}

			int ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
			return ret;
		}

		/// <summary>
		/// LIKE adds no wildcards of its own, so plain text matches exactly. A code containing % or
		/// _ works as a pattern. The pattern may match several rows, but only one integer is
		/// returned.
		/// </summary>
		public int getModelCodeIDbyModelCodeOrBase(string modelCode)
		{
			string sqlCommandText;
			if (FenvoRa.MComponent.UseSQLLibrary)
			{
				sqlCommandText = "Select ModelCodeID from Components Where ModelCode Like N'" + modelCode?.Replace("'", "''") + "'";
			}
			else
			{
				sqlCommandText = "Select ModelCodeID from Components Where ModelCode Like '" + modelCode?.Replace("'", "''") + "'";
			}

			int ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
			return ret;
		}
	}
}
