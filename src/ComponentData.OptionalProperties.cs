/*
 * Fills a component list table with optional property values read from the database. Each public
 * Get method fetches a model list, passes it by reference to a PopulateOptionalProperties
 * overload, then hands the widened table to ChangeTableValuesToCurntUnit. The populate step reads
 * property definitions for the component type and builds SELECT statements of nested LEFT JOINs,
 * 15 properties per batch. Each statement is limited to the ModelCodeID values already in the
 * list, the batch results are merged on ModelCodeID, and each value is copied into new columns of
 * the original table. CheckInMasterTableName gives a repeated master table a numbered alias so it
 * can be joined again, and ExistinSearchCriteria limits the second overload to the property names
 * the caller passes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using HyDrawSystem.Utilities;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using VestLocalization;

namespace FenroVel
{
	public partial class ComponentData : IDisposable
	{
		/// <summary>
		/// Counts how often a master table name has been seen in the shared dictionary and reports
		/// an alias through SynonymsName. The first sighting stores 0 and leaves SynonymsName as
		/// passed (callers pass ""), so the plain table name is used; for table T the second
		/// sighting yields "T1" and the third "T2". The return value is always null; the result
		/// comes only through the ref parameters.
		/// </summary>
		private object CheckInMasterTableName(string PropertyMasterTableName, ref string SynonymsName, ref Dictionary<string, int> oMasterTableName)
		{
			int val = 0;
			// The count lives in the caller's dictionary, which spans every batch of one populate
			// call, so numbering continues across separate statements.
			if (oMasterTableName.ContainsKey(PropertyMasterTableName))
			{
				val = oMasterTableName[PropertyMasterTableName];
				val++;
				SynonymsName = PropertyMasterTableName + val.ToString();
				oMasterTableName[PropertyMasterTableName] = val;
			}
			else
			{
				oMasterTableName.Add(PropertyMasterTableName, val);
			}
			return null;
		}

		/// <summary>
		/// Adds one column per optional property of the component type to compDataTable, filled per
		/// row by ModelCodeID. Non-mandatory properties are queried in batches of 15, merged into
		/// resultTable, trimmed of empty columns unless IsAccessory is true, then copied into the
		/// caller's table. Boolean values become the localized Yes or No strings.
		/// </summary>
		private void PopulateOptionalProperties(ref DataTable compDataTable, int compTypeId, bool IsAccessory = false)
		{
			// A zero type id returns at once and leaves the table unchanged.
			if (compTypeId == 0)
			{
				return;
			}
			if (compDataTable != null & (compDataTable.Rows.Count > 0))
			{
				// Maps each table name or alias to the first property name that used it; a
				// repeated key keeps its first entry.
				Dictionary<string, string> dictionaryForMasterTableName = new Dictionary<string, string>();
				DataColumn[] primaryKeyColumns = new DataColumn[2];
				// ModelCodeID is made the table's key; later lookups and the IN filter depend on
				// it. The IN filter and the copy loop read the value from column 0, so that column
				// is expected to be ModelCodeID.
				DataColumn modelCodeColumn = compDataTable.Columns["ModelCodeID"];
				modelCodeColumn.ColumnName = "ModelCodeID";
				modelCodeColumn.DataType = Type.GetType("System.Int32");
				primaryKeyColumns[0] = modelCodeColumn;
				compDataTable.PrimaryKey = primaryKeyColumns;
				DataTable propertiesTable = new DataTable();
				// Each property row is read for InternalName, LinkedTableName, TableName,
				// InternalFieldName, MandatoryItem and UseMasterList.
				propertiesTable = GetComponentModelProperties(compTypeId);
				// Restricts every batch query to the models already listed. For rows with ids 10
				// and 12 the filter reads " and Components.ModelCodeID IN(10,12)".
				string modelCodeFilter = " and Components.ModelCodeID IN(";
				if (compDataTable.Rows.Count > 0)
				{
					int lastRow = compDataTable.Rows.Count - 1;
					for (int i = 0; i <= lastRow; i++)
					{
						// The first id is appended without a comma and each later id with a
						// leading comma.
						modelCodeFilter = ((i != 0) ? Conversions.ToString(modelCodeFilter + Operators.ConcatenateObject(",", compDataTable.Rows[i][0])) : Conversions.ToString(Operators.ConcatenateObject(modelCodeFilter, compDataTable.Rows[i][0])));
					}
					modelCodeFilter += ")";
				}
				if (compDataTable.Rows.Count > 0)
				{
					string query = "";
					string selectClause = "Select Components.ModelCodeID ";
					string fromClause = " FROM ";
					string whereClause = "where  ComponentTypeID = " + compTypeId.ToString();
					string joinClause = "";
					bool isFirstJoin = true;
					// Shared by all batches so that a master table repeated anywhere in one call
					// gets a distinct alias.
					Dictionary<string, int> oMasterTableName = new Dictionary<string, int>();
					// Properties are split into statements of at most 15 so each query stays a
					// limited size.
					int batchSize = 15;
					int batchCount = 0;
					int remaining = propertiesTable.Rows.Count;
					int startIndex = 0;
					// Number of batches rounded up: 32 properties give ceil(32/15) = 3 batches
					// covering indexes 0-14, 15-29 and 30-31.
					batchCount = (int)Math.Round(Math.Ceiling((double)propertiesTable.Rows.Count / (double)batchSize));
					DataTable resultTable = null;
					int lastBatch = batchCount - 1;
					// The select and where clauses are rebuilt for each batch, but joinClause and
					// isFirstJoin carry over as set at the end of the previous batch.
					for (int batch = 0; batch <= lastBatch; batch++)
					{
						selectClause = "Select Components.ModelCodeID ";
						fromClause = " FROM ";
						whereClause = "where  ComponentTypeID = " + compTypeId.ToString();
						// A full batch of 15 is taken while at least 15 properties remain; the
						// smaller tail is handled by the branch below.
						if (remaining >= batchSize)
						{
							int firstIndex = startIndex;
							int lastIndex = startIndex + batchSize - 1;
							for (int k = firstIndex; k <= lastIndex; k++)
							{
								// Mandatory properties are skipped here; only optional ones become
								// columns.
								if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[k]["MandatoryItem"], false, TextCompare: false)))
								{
									string internalName = propertiesTable.Rows[k]["InternalName"].ToString();
									string linkedTableName = propertiesTable.Rows[k]["LinkedTableName"].ToString();
									string tableName = propertiesTable.Rows[k]["TableName"].ToString();
									string internalFieldName = propertiesTable.Rows[k]["InternalFieldName"].ToString();
									string SynonymsName = "";
									// Produces an alias such as "T1" when this master table was
									// already seen in this call, so the same table can be joined
									// twice under different names.
									CheckInMasterTableName(tableName, ref SynonymsName, ref oMasterTableName);
									if (string.IsNullOrEmpty(SynonymsName.Trim()))
									{
										if (!dictionaryForMasterTableName.ContainsKey(tableName))
										{
											dictionaryForMasterTableName.Add(tableName, internalName);
										}
									}
									else if (!dictionaryForMasterTableName.ContainsKey(SynonymsName))
									{
										dictionaryForMasterTableName.Add(SynonymsName, internalName);
									}
									// A master-list property reads InternalFieldName from the
									// master table (or its alias) and renames it to InternalName;
									// otherwise the column named InternalName is read directly
									// from the linked table.
									if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[k]["UseMasterList"], true, TextCompare: false)))
									{
										selectClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? (selectClause + ", " + tableName + "." + internalFieldName + " as " + internalName) : (selectClause + ", " + SynonymsName + "." + internalFieldName + " as " + internalName));
									}
									else
									{
										selectClause = selectClause + ", " + linkedTableName + ".[" + internalName + "]";
									}
									// The first optional property opens the chain from Components,
									// e.g. "(Components LEFT JOIN L ON Components.ModelCodeID
									// =L.ModelCodeID)".
									if (isFirstJoin)
									{
										joinClause = "(Components LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID =" + linkedTableName + ".ModelCodeID)";
										isFirstJoin = false;
										if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[k]["UseMasterList"], true, TextCompare: false)))
										{
											// For a master-list property the linked table is then
											// joined to the master table on the field name plus
											// "ID", e.g. "((Components LEFT JOIN L ...) LEFT JOIN
											// T as T1 ON L.FID = T1.FID)".
											joinClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? ("(" + joinClause + " LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)") : ("(" + joinClause + " LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)"));
										}
									}
									else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[k]["UseMasterList"], true, TextCompare: false)))
									{
										// Each later property wraps the whole existing clause in
										// more parentheses before adding its joins. The closing
										// parenthesis for this linked-table join is supplied by
										// the next line.
										joinClause = "((" + joinClause + " LEFT JOIN " + linkedTableName + "  ON Components.ModelCodeID =  " + linkedTableName + ".ModelCodeID";
										joinClause = ((!string.IsNullOrEmpty(SynonymsName.Trim())) ? (joinClause + ") LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)") : (joinClause + ") LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)"));
									}
									else
									{
										// A plain linked-table property adds one LEFT JOIN on
										// ModelCodeID; a linked table used by several properties
										// is joined once per property.
										joinClause = "(" + joinClause + " LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID = " + linkedTableName + ".ModelCodeID)";
									}
								}
							}
							// If no optional property produced a join, the statement selects from
							// Components alone and returns only ModelCodeID.
							query = query + selectClause + fromClause + ((joinClause == string.Empty) ? "Components " : joinClause) + " " + whereClause;
							query += modelCodeFilter;
							// The assembled text reads "Select Components.ModelCodeID , ... FROM
							// (...) where  ComponentTypeID = n and Components.ModelCodeID
							// IN(...)".
							DataTable batchTable = FillUsingAdapterAndReturnDataTable(query, "ComponentData");
							DataColumn[] batchKey = new DataColumn[2];
							batchKey[0] = batchTable.Columns["ModelCodeID"];
							// Keying the batch on ModelCodeID lets Merge match rows from different
							// batches by model instead of appending duplicates.
							batchTable.PrimaryKey = batchKey;
							if (resultTable == null)
							{
								resultTable = batchTable;
							}
							else
							{
								// Later batches add their columns to the first batch's table; with
								// preserveChanges false, incoming values overwrite existing ones
								// for the same key.
								resultTable.Merge(batchTable, preserveChanges: false);
							}
							query = string.Empty;
							selectClause = string.Empty;
							fromClause = string.Empty;
							whereClause = string.Empty;
							// Resetting to "Components " (not empty) matters because isFirstJoin
							// is already false. The next batch's joins are then nested onto a
							// fresh Components start instead of the previous batch's clause.
							joinClause = "Components ";
						}
						else if (remaining > 0)
						{
							int firstIndex = startIndex;
							// With 32 properties this branch sees remaining = 2 and startIndex =
							// 30, so it reads indexes 30 and 31.
							int lastIndex = startIndex + remaining - 1;
							for (int l = firstIndex; l <= lastIndex; l++)
							{
								if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[l]["MandatoryItem"], false, TextCompare: false)))
								{
									string internalName = propertiesTable.Rows[l]["InternalName"].ToString();
									string linkedTableName = propertiesTable.Rows[l]["LinkedTableName"].ToString();
									string tableName = propertiesTable.Rows[l]["TableName"].ToString();
									string internalFieldName = propertiesTable.Rows[l]["InternalFieldName"].ToString();
									string SynonymsName = "";
									CheckInMasterTableName(tableName, ref SynonymsName, ref oMasterTableName);
									if (string.IsNullOrEmpty(SynonymsName.Trim()))
									{
										if (!dictionaryForMasterTableName.ContainsKey(tableName))
										{
											dictionaryForMasterTableName.Add(tableName, internalName);
										}
									}
									else if (!dictionaryForMasterTableName.ContainsKey(SynonymsName))
									{
										dictionaryForMasterTableName.Add(SynonymsName, internalName);
									}
									if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[l]["UseMasterList"], true, TextCompare: false)))
									{
										selectClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? (selectClause + ", " + tableName + "." + internalFieldName + " as " + internalName) : (selectClause + ", " + SynonymsName + "." + internalFieldName + " as " + internalName));
									}
									else
									{
										selectClause = selectClause + ", " + linkedTableName + ".[" + internalName + "]";
									}
									if (isFirstJoin)
									{
										joinClause = "(Components LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID =" + linkedTableName + ".ModelCodeID)";
										isFirstJoin = false;
										if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[l]["UseMasterList"], true, TextCompare: false)))
										{
											joinClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? ("(" + joinClause + " LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)") : ("(" + joinClause + " LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)"));
										}
									}
									else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[l]["UseMasterList"], true, TextCompare: false)))
									{
										joinClause = "((" + joinClause + " LEFT JOIN " + linkedTableName + "  ON Components.ModelCodeID =  " + linkedTableName + ".ModelCodeID";
										joinClause = ((!string.IsNullOrEmpty(SynonymsName.Trim())) ? (joinClause + ") LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)") : (joinClause + ") LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)"));
									}
									else
									{
										joinClause = "(" + joinClause + " LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID = " + linkedTableName + ".ModelCodeID)";
									}
								}
							}
							query = query + selectClause + fromClause + ((joinClause == string.Empty) ? "Components " : joinClause) + " " + whereClause;
							query += modelCodeFilter;
							DataTable batchTable = FillUsingAdapterAndReturnDataTable(query, "ComponentData");
							DataColumn[] batchKey = new DataColumn[2];
							batchKey[0] = batchTable.Columns["ModelCodeID"];
							batchTable.PrimaryKey = batchKey;
							if (resultTable == null)
							{
								resultTable = batchTable;
							}
							else
							{
								resultTable.Merge(batchTable, preserveChanges: false);
							}
							query = string.Empty;
							selectClause = string.Empty;
							fromClause = string.Empty;
							whereClause = string.Empty;
							// This is always the last batch, so the clauses are cleared without
							// preparing a new start.
							joinClause = string.Empty;
						}
						// After the tail batch remaining goes negative (2 - 15 = -13), which is
						// harmless because the loop ends on batchCount.
						startIndex += batchSize;
						remaining -= batchSize;
					}
					// Nothing is copied if every batch returned no rows.
					if (resultTable != null && resultTable.Rows.Count > 0)
					{
						// Accessory lists keep all property columns, even empty ones; other lists
						// drop optional columns that hold no value in any row.
						if (!IsAccessory)
						{
							int lastColumn = resultTable.Columns.Count - 1;
							// Walking from the last column down means RemoveAt never shifts a
							// column not yet visited.
							for (int columnIndex = lastColumn; columnIndex >= 0; columnIndex += -1)
							{
								string columnName = resultTable.Columns[columnIndex].ColumnName;
								// The result column name is looked up as a property InternalName;
								// a column with no matching property row, or a mandatory one, is
								// kept.
								DataRow[] propertyRows = propertiesTable.Select("InternalName='" + columnName + "'");
								if (propertyRows.Length != 0)
								{
									if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertyRows[0]["MandatoryItem"], false, TextCompare: false)))
									{
										bool isEmptyColumn = true;
										int lastResultRow = resultTable.Rows.Count - 1;
										for (int rowIndex = 0; rowIndex <= lastResultRow; rowIndex++)
										{
											// DBNull converts to an empty string, so a column of
											// only nulls or empty strings counts as empty.
											if (!string.IsNullOrEmpty(resultTable.Rows[rowIndex][columnIndex].ToString()))
											{
												isEmptyColumn = false;
												break;
											}
										}
										if (isEmptyColumn)
										{
											resultTable.Columns.RemoveAt(columnIndex);
										}
									}
								}
							}
						}
						// Copies results into the caller's table row by row; rows whose
						// ModelCodeID has no result row keep their existing values.
						int lastCompRow = compDataTable.Rows.Count - 1;
						for (int compRow = 0; compRow <= lastCompRow; compRow++)
						{
							// The id is read from column 0 as text and converted back to an
							// integer for the Select filter.
							int modelCodeId = Conversions.ToInteger(compDataTable.Rows[compRow][0].ToString());
							DataRow[] matchingRows = resultTable.Select("ModelCodeID=" + modelCodeId.ToString());
							if (matchingRows.Length != 0)
							{
								DataRow resultRow = matchingRows[0];
								// Starting at 1 skips ModelCodeID, which the result table holds in
								// column 0.
								int firstItem = 1;
								int lastItem = resultRow.ItemArray.Length - 1;
								for (int itemIndex = firstItem; itemIndex <= lastItem; itemIndex++)
								{
									string itemColumnName = resultTable.Columns[itemIndex].ColumnName;
									// A missing column is created once, on the first row that
									// needs it. Double columns keep their type; every other type,
									// including Boolean, becomes a string column so it can hold
									// Yes or No text.
									if (!compDataTable.Columns.Contains(itemColumnName))
									{
										if (resultTable.Columns[itemIndex].DataType == Type.GetType("System.Double"))
										{
											compDataTable.Columns.Add(itemColumnName, Type.GetType("System.Double"));
										}
										else
										{
											compDataTable.Columns.Add(itemColumnName, Type.GetType("System.String"));
										}
									}
									// Non-boolean values are copied as they are, nulls included.
									if (resultTable.Columns[itemIndex].DataType != Type.GetType("System.Boolean"))
									{
										compDataTable.Rows[compRow][itemColumnName] = resultRow.ItemArray[itemIndex];
									}
									else if (resultRow.ItemArray[itemIndex] != null && !string.IsNullOrEmpty(resultRow.ItemArray[itemIndex].ToString()))
									{
										if (Conversions.ToBoolean(resultRow.ItemArray[itemIndex].ToString()))
										{
											compDataTable.Rows[compRow][itemColumnName] = oResManager.GetString("Yes");
										}
										else
										{
											compDataTable.Rows[compRow][itemColumnName] = oResManager.GetString("No");
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Reports whether InternalName appears in SearchCriteria, comparing both in upper case.
		/// The scan stops at the first null entry and returns true, so any name counts as found
		/// once a null is reached without an earlier match. An empty array gives false.
		/// </summary>
		private bool ExistinSearchCriteria(string[] SearchCriteria, string InternalName)
		{
			int lastIndex = SearchCriteria.Length - 1;
			for (int i = 0; i <= lastIndex; i++)
			{
				if (SearchCriteria[i] != null)
				{
					if (Operators.CompareString(SearchCriteria[i].ToString().ToUpper(), InternalName.ToString().ToUpper(), TextCompare: false) == 0)
					{
						return true;
					}
					continue;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Variant of the populate step limited to the properties named in SearchCriteria. It
		/// includes matching properties whether mandatory or not, reads definitions from
		/// GetComponentModelPropertiesForPopulateOptProps and always drops empty optional columns.
		/// Batching, aliasing, join building, merging and copying follow the other overload.
		/// </summary>
		private void PopulateOptionalProperties(ref DataTable compDataTable, int compTypeId, string[] SearchCriteria)
		{
			if (compTypeId == 0)
			{
				return;
			}
			// No criteria means no extra columns, so the method returns before touching the table.
			if (SearchCriteria.Length == 0)
			{
				return;
			}
			if (compDataTable != null & (compDataTable.Rows.Count > 0))
			{
				Dictionary<string, string> dictionaryForMasterTableName = new Dictionary<string, string>();
				DataColumn[] primaryKeyColumns = new DataColumn[2];
				DataColumn modelCodeColumn = compDataTable.Columns["ModelCodeID"];
				modelCodeColumn.ColumnName = "ModelCodeID";
				modelCodeColumn.DataType = Type.GetType("System.Int32");
				primaryKeyColumns[0] = modelCodeColumn;
				compDataTable.PrimaryKey = primaryKeyColumns;
				DataTable propertiesTable = new DataTable();
				propertiesTable = GetComponentModelPropertiesForPopulateOptProps(compTypeId);
				// A missing or empty definition list also returns before any query is built.
				if (propertiesTable == null || propertiesTable.Rows.Count == 0)
				{
					return;
				}
				string modelCodeFilter = " and Components.ModelCodeID IN(";
				if (compDataTable.Rows.Count > 0)
				{
					int lastRow = compDataTable.Rows.Count - 1;
					for (int i = 0; i <= lastRow; i++)
					{
						modelCodeFilter = ((i != 0) ? Conversions.ToString(modelCodeFilter + Operators.ConcatenateObject(",", compDataTable.Rows[i][0])) : Conversions.ToString(Operators.ConcatenateObject(modelCodeFilter, compDataTable.Rows[i][0])));
					}
					modelCodeFilter += ")";
				}
				if (compDataTable.Rows.Count > 0)
				{
					string query = "";
					string selectClause = "Select Components.ModelCodeID ";
					string fromClause = " FROM ";
					string whereClause = "where  ComponentTypeID = " + compTypeId.ToString();
					string joinClause = "";
					bool isFirstJoin = true;
					Dictionary<string, int> oMasterTableName = new Dictionary<string, int>();
					int batchSize = 15;
					int batchCount = 0;
					int remaining = propertiesTable.Rows.Count;
					int startIndex = 0;
					batchCount = (int)Math.Round(Math.Ceiling((double)propertiesTable.Rows.Count / (double)batchSize));
					DataTable resultTable = null;
					int lastBatch = batchCount - 1;
					for (int batch = 0; batch <= lastBatch; batch++)
					{
						selectClause = "Select Components.ModelCodeID ";
						fromClause = " FROM ";
						whereClause = "where  ComponentTypeID = " + compTypeId.ToString();
						if (remaining >= batchSize)
						{
							int firstIndex = startIndex;
							int lastIndex = startIndex + batchSize - 1;
							for (int k = firstIndex; k <= lastIndex; k++)
							{
								string internalName = propertiesTable.Rows[k]["InternalName"].ToString();
								// Properties not named in the criteria are skipped before any
								// alias is assigned, so only selected master tables take part in
								// alias numbering.
								if (!ExistinSearchCriteria(SearchCriteria, internalName))
								{
									continue;
								}
								string linkedTableName = propertiesTable.Rows[k]["LinkedTableName"].ToString();
								string tableName = propertiesTable.Rows[k]["TableName"].ToString();
								string internalFieldName = propertiesTable.Rows[k]["InternalFieldName"].ToString();
								string SynonymsName = "";
								CheckInMasterTableName(tableName, ref SynonymsName, ref oMasterTableName);
								if (string.IsNullOrEmpty(SynonymsName.Trim()))
								{
									if (!dictionaryForMasterTableName.ContainsKey(tableName))
									{
										dictionaryForMasterTableName.Add(tableName, internalName);
									}
								}
								else if (!dictionaryForMasterTableName.ContainsKey(SynonymsName))
								{
									dictionaryForMasterTableName.Add(SynonymsName, internalName);
								}
								if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[k]["UseMasterList"], true, TextCompare: false)))
								{
									selectClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? (selectClause + ", " + tableName + "." + internalFieldName + " as " + internalName) : (selectClause + ", " + SynonymsName + "." + internalFieldName + " as " + internalName));
								}
								else
								{
									selectClause = selectClause + ", " + linkedTableName + ".[" + internalName + "]";
								}
								if (isFirstJoin)
								{
									joinClause = "(Components LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID =" + linkedTableName + ".ModelCodeID)";
									isFirstJoin = false;
									if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[k]["UseMasterList"], true, TextCompare: false)))
									{
										joinClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? ("(" + joinClause + " LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)") : ("(" + joinClause + " LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)"));
									}
								}
								else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[k]["UseMasterList"], true, TextCompare: false)))
								{
									joinClause = "((" + joinClause + " LEFT JOIN " + linkedTableName + "  ON Components.ModelCodeID =  " + linkedTableName + ".ModelCodeID";
									joinClause = ((!string.IsNullOrEmpty(SynonymsName.Trim())) ? (joinClause + ") LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)") : (joinClause + ") LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)"));
								}
								else
								{
									joinClause = "(" + joinClause + " LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID = " + linkedTableName + ".ModelCodeID)";
								}
							}
							// Unlike the other overload there is no Components fallback here, so
							// an empty join clause would leave nothing after FROM; the check below
							// skips running that text.
							query = query + selectClause + fromClause + joinClause + " " + whereClause;
							query += modelCodeFilter;
							// The query runs only when some join text exists. This is empty only
							// until the first matching property has been seen; after a full batch
							// the clause is reset to "Components ".
							if (joinClause != string.Empty)
							{
								DataTable batchTable = FillUsingAdapterAndReturnDataTable(query, "ComponentData");
								DataColumn[] batchKey = new DataColumn[2];
								batchKey[0] = batchTable.Columns["ModelCodeID"];
								batchTable.PrimaryKey = batchKey;
								if (resultTable == null)
								{
									resultTable = batchTable;
								}
								else
								{
									resultTable.Merge(batchTable, preserveChanges: false);
								}
							}
							query = string.Empty;
							selectClause = string.Empty;
							fromClause = string.Empty;
							whereClause = string.Empty;
							// Later batches with no matching property still run, returning only
							// ModelCodeID from Components, which adds no new columns when merged.
							joinClause = "Components ";
						}
						else if (remaining > 0)
						{
							int firstIndex = startIndex;
							int lastIndex = startIndex + remaining - 1;
							for (int l = firstIndex; l <= lastIndex; l++)
							{
								string internalName = propertiesTable.Rows[l]["InternalName"].ToString();
								if (!ExistinSearchCriteria(SearchCriteria, internalName))
								{
									continue;
								}
								string linkedTableName = propertiesTable.Rows[l]["LinkedTableName"].ToString();
								string tableName = propertiesTable.Rows[l]["TableName"].ToString();
								string internalFieldName = propertiesTable.Rows[l]["InternalFieldName"].ToString();
								string SynonymsName = "";
								CheckInMasterTableName(tableName, ref SynonymsName, ref oMasterTableName);
								if (string.IsNullOrEmpty(SynonymsName.Trim()))
								{
									if (!dictionaryForMasterTableName.ContainsKey(tableName))
									{
										dictionaryForMasterTableName.Add(tableName, internalName);
									}
								}
								else if (!dictionaryForMasterTableName.ContainsKey(SynonymsName))
								{
									dictionaryForMasterTableName.Add(SynonymsName, internalName);
								}
								if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[l]["UseMasterList"], true, TextCompare: false)))
								{
									selectClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? (selectClause + ", " + tableName + "." + internalFieldName + " as " + internalName) : (selectClause + ", " + SynonymsName + "." + internalFieldName + " as " + internalName));
								}
								else
								{
									selectClause = selectClause + ", " + linkedTableName + ".[" + internalName + "]";
								}
								if (isFirstJoin)
								{
									joinClause = "(Components LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID =" + linkedTableName + ".ModelCodeID)";
									isFirstJoin = false;
									if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[l]["UseMasterList"], true, TextCompare: false)))
									{
										joinClause = ((string.IsNullOrEmpty(SynonymsName.Trim())) ? ("(" + joinClause + " LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)") : ("(" + joinClause + " LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)"));
									}
								}
								else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertiesTable.Rows[l]["UseMasterList"], true, TextCompare: false)))
								{
									joinClause = "((" + joinClause + " LEFT JOIN " + linkedTableName + "  ON Components.ModelCodeID =  " + linkedTableName + ".ModelCodeID";
									joinClause = ((!string.IsNullOrEmpty(SynonymsName.Trim())) ? (joinClause + ") LEFT JOIN " + tableName + " as " + SynonymsName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + SynonymsName + "." + internalFieldName + "ID)") : (joinClause + ") LEFT JOIN " + tableName + " ON " + linkedTableName + "." + internalFieldName + "ID = " + tableName + "." + internalFieldName + "ID)"));
								}
								else
								{
									joinClause = "(" + joinClause + " LEFT JOIN " + linkedTableName + " ON Components.ModelCodeID = " + linkedTableName + ".ModelCodeID)";
								}
							}
							query = query + selectClause + fromClause + joinClause + " " + whereClause;
							query += modelCodeFilter;
							if (joinClause != string.Empty)
							{
								DataTable batchTable = FillUsingAdapterAndReturnDataTable(query, "ComponentData");
								DataColumn[] batchKey = new DataColumn[2];
								batchKey[0] = batchTable.Columns["ModelCodeID"];
								batchTable.PrimaryKey = batchKey;
								if (resultTable == null)
								{
									resultTable = batchTable;
								}
								else
								{
									resultTable.Merge(batchTable, preserveChanges: false);
								}
							}
							query = string.Empty;
							selectClause = string.Empty;
							fromClause = string.Empty;
							whereClause = string.Empty;
							joinClause = string.Empty;
						}
						startIndex += batchSize;
						remaining -= batchSize;
					}
					// There is no IsAccessory switch here: optional columns empty in every row are
					// always removed.
					if (resultTable != null && resultTable.Rows.Count > 0)
					{
						int lastColumn = resultTable.Columns.Count - 1;
						for (int columnIndex = lastColumn; columnIndex >= 0; columnIndex += -1)
						{
							string columnName = resultTable.Columns[columnIndex].ColumnName;
							DataRow[] propertyRows = propertiesTable.Select("InternalName='" + columnName + "'");
							if (propertyRows.Length != 0)
							{
								if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(propertyRows[0]["MandatoryItem"], false, TextCompare: false)))
								{
									bool isEmptyColumn = true;
									int lastResultRow = resultTable.Rows.Count - 1;
									for (int rowIndex = 0; rowIndex <= lastResultRow; rowIndex++)
									{
										if (!string.IsNullOrEmpty(resultTable.Rows[rowIndex][columnIndex].ToString()))
										{
											isEmptyColumn = false;
											break;
										}
									}
									if (isEmptyColumn)
									{
										resultTable.Columns.RemoveAt(columnIndex);
									}
								}
							}
						}
						int lastCompRow = compDataTable.Rows.Count - 1;
						for (int compRow = 0; compRow <= lastCompRow; compRow++)
						{
							int modelCodeId = Conversions.ToInteger(compDataTable.Rows[compRow][0].ToString());
							DataRow[] matchingRows = resultTable.Select("ModelCodeID=" + modelCodeId.ToString());
							if (matchingRows.Length != 0)
							{
								DataRow resultRow = matchingRows[0];
								int firstItem = 1;
								int lastItem = resultRow.ItemArray.Length - 1;
								for (int itemIndex = firstItem; itemIndex <= lastItem; itemIndex++)
								{
									string itemColumnName = resultTable.Columns[itemIndex].ColumnName;
									if (!compDataTable.Columns.Contains(itemColumnName))
									{
										if (resultTable.Columns[itemIndex].DataType == Type.GetType("System.Double"))
										{
											compDataTable.Columns.Add(itemColumnName, Type.GetType("System.Double"));
										}
										else
										{
											compDataTable.Columns.Add(itemColumnName, Type.GetType("System.String"));
										}
									}
									if (resultTable.Columns[itemIndex].DataType != Type.GetType("System.Boolean"))
									{
										compDataTable.Rows[compRow][itemColumnName] = resultRow.ItemArray[itemIndex];
									}
									else if (resultRow.ItemArray[itemIndex] != null && !string.IsNullOrEmpty(resultRow.ItemArray[itemIndex].ToString()))
									{
										if (Conversions.ToBoolean(resultRow.ItemArray[itemIndex].ToString()))
										{
											compDataTable.Rows[compRow][itemColumnName] = oResManager.GetString("Yes");
										}
										else
										{
											compDataTable.Rows[compRow][itemColumnName] = oResManager.GetString("No");
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the model list for the given filters with optional property columns added, then
		/// passes it to ChangeTableValuesToCurntUnit with UnitType. A null list from GetModelList
		/// is returned as null with both steps skipped. Property columns are added first, so the
		/// unit step receives the widened table.
		/// </summary>
		public DataTable GetComponentData(int ApplicationID, int compTypeId, string manufacturer, string modelCode, string ModelFamily, EnumUnitType UnitType, bool ModelsWithSymbols, string PartNumber)
		{
			DataTable modelList = GetModelList(ApplicationID, compTypeId, manufacturer, modelCode, ModelsWithSymbols, IsSubSystem: false, ModelFamily, PartNumber);
			if (modelList != null)
			{
				PopulateOptionalProperties(ref modelList, compTypeId);
				ChangeTableValuesToCurntUnit(ref modelList, UnitType);
			}
			return modelList;
		}

		/// <summary>
		/// Same sequence as GetComponentData, but the base list comes from
		/// GetModelListWithPartNumber.
		/// </summary>
		public DataTable GetComponentDataForHLM(int ApplicationID, int compTypeId, string manufacturer, string modelCode, string ModelFamily, EnumUnitType UnitType, bool ModelsWithSymbols, string PartNumber)
		{
			DataTable modelListWithPartNumber = GetModelListWithPartNumber(ApplicationID, compTypeId, manufacturer, modelCode, ModelsWithSymbols, IsSubSystem: false, ModelFamily, PartNumber);
			if (modelListWithPartNumber != null)
			{
				PopulateOptionalProperties(ref modelListWithPartNumber, compTypeId);
				ChangeTableValuesToCurntUnit(ref modelListWithPartNumber, UnitType);
			}
			return modelListWithPartNumber;
		}

		/// <summary>
		/// Shorter form of GetComponentData that passes empty strings for model family and part
		/// number.
		/// </summary>
		public DataTable GetComponentData(int ApplicationID, int compTypeId, string manufacturer, string modelCode, EnumUnitType UnitType, bool ModelsWithSymbols)
		{
			DataTable modelList = GetModelList(ApplicationID, compTypeId, manufacturer, modelCode, ModelsWithSymbols, IsSubSystem: false, "", "");
			if (modelList != null)
			{
				PopulateOptionalProperties(ref modelList, compTypeId);
				ChangeTableValuesToCurntUnit(ref modelList, UnitType);
			}
			return modelList;
		}

		/// <summary>
		/// Lists models with ModelsWithSymbols forced to true and the caller's IsSubSystem flag,
		/// then adds property columns and applies the unit step.
		/// </summary>
		public DataTable GetSubSystemData(int ApplicationID, int compTypeId, string manufacturer, string modelCode, string ModelFamily, EnumUnitType UnitType, bool IsSubSystem, string PartNumber)
		{
			DataTable modelList = GetModelList(ApplicationID, compTypeId, manufacturer, modelCode, ModelsWithSymbols: true, IsSubSystem, ModelFamily, PartNumber);
			if (modelList != null)
			{
				PopulateOptionalProperties(ref modelList, compTypeId);
				ChangeTableValuesToCurntUnit(ref modelList, UnitType);
			}
			return modelList;
		}

		/// <summary>
		/// Subsystem form built on GetModelListWithPartNumber, with ModelsWithSymbols fixed at
		/// true.
		/// </summary>
		public DataTable GetSubSystemDataForHLM(int ApplicationID, int compTypeId, string manufacturer, string modelCode, string ModelFamily, EnumUnitType UnitType, bool IsSubSystem, string PartNumber)
		{
			DataTable modelListWithPartNumber = GetModelListWithPartNumber(ApplicationID, compTypeId, manufacturer, modelCode, ModelsWithSymbols: true, IsSubSystem, ModelFamily, PartNumber);
			if (modelListWithPartNumber != null)
			{
				PopulateOptionalProperties(ref modelListWithPartNumber, compTypeId);
				ChangeTableValuesToCurntUnit(ref modelListWithPartNumber, UnitType);
			}
			return modelListWithPartNumber;
		}

		/// <summary>
		/// Shorter subsystem form that passes empty strings for model family and part number.
		/// </summary>
		public DataTable GetSubSystemData(int ApplicationID, int compTypeId, string manufacturer, string modelCode, EnumUnitType UnitType, bool IsSubSystem)
		{
			DataTable modelList = GetModelList(ApplicationID, compTypeId, manufacturer, modelCode, ModelsWithSymbols: true, IsSubSystem, "", "");
			if (modelList != null)
			{
				PopulateOptionalProperties(ref modelList, compTypeId);
				ChangeTableValuesToCurntUnit(ref modelList, UnitType);
			}
			return modelList;
		}
	}
}
