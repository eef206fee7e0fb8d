/*
 * Builds and runs SQL searches over the Components and manufacturer tables by model code, base
 * model (model family) or part number, then narrows the resulting DataTable in memory by property
 * criteria. Each public overload that takes a single value wraps it into a one-element array and
 * defers to an array version. The array versions assemble WHERE clauses with quote-doubled
 * literals, adding an N prefix when FenvoRa.MComponent.UseSQLLibrary is set. Model-code input is
 * turned into a LIKE pattern by ProcessModelCode and appended by an AddSearchByInQuery variant
 * before FillUsingAdapterAndReturnDataTable runs the text. AddSearchProperties then filters rows
 * by name/min/max triplets using ModelCodeID in column 0, and only after that are key columns
 * dropped to shape the returned table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace FenroVel
{
	public partial class ComponentData : IDisposable
	{
		/// <summary>
		/// Wraps the single manufacturer and component type into one-element arrays and defers to
		/// the array overload, so a blank manufacturer still means no manufacturer filter there.
		/// </summary>
		public DataTable GetModelsLinkedByModelFamily(int ComponentTypeId, string manufacturer, string BaseModel, string[] SearchCriteria, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SearchCondition)
		{
			string[] manufacturers = new string[]
			{
				manufacturer
			};
			int[] componentTypeIds = new int[]
			{
				ComponentTypeId
			};
			return GetModelsLinkedByModelFamily(componentTypeIds, manufacturers, BaseModel, SearchCriteria, ApplicationID, UnitType, SearchCondition);
		}

		/// <summary>
		/// Same delegation for callers that already hold several component type IDs but name one
		/// manufacturer.
		/// </summary>
		public DataTable GetModelsLinkedByModelFamily(int[] ComponentTypeIds, string manufacturer, string BaseModel, string[] SearchCriteria, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SearchCondition)
		{
			string[] manufacturers = new string[]
			{
				manufacturer
			};
			return GetModelsLinkedByModelFamily(ComponentTypeIds, manufacturers, BaseModel, SearchCriteria, ApplicationID, UnitType, SearchCondition);
		}

		/// <summary>
		/// Returns models whose ModelCodeID is among the IDs linked to BaseModel and whose
		/// BaseModel also equals it, optionally narrowed by manufacturers, component types and
		/// property triplets. Manufacturer entries must be non-null because each is trimmed or
		/// quote-doubled.
		/// </summary>
		public DataTable GetModelsLinkedByModelFamily(int[] ComponentTypeId, string[] manufacturers, string BaseModel, string[] SearchCriteria, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SearchCondtition)
		{
			string osearchAppend = string.Empty;
			string osql = "SELECT ModelCodeID, ModelCode, Manufacturer, Description,ComponentTypeId";
			osql += " FROM Components, manufacturer";
			osql += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID ";
			// Column 0 of each linked row is joined into an IN list, so IDs 4, 9 and 12 give ' and
			// ModelCodeID IN (4,9,12)'; with no linked rows no IN clause is added and the other
			// conditions alone decide.
			DataTable linkTable = this.GetLinkedModelCodeIDByModelFamily(BaseModel);
			if (Conversions.ToBoolean(linkTable.Rows.Count))
			{
				osearchAppend += " and ModelCodeID IN (";
				int loopTo = linkTable.Rows.Count - 1;
				for (int i = 0; i <= loopTo; i++)
				{
					if (i == 0)
					{
						osearchAppend = Conversions.ToString(osearchAppend + Conversions.ToString(linkTable.Rows[i][0]));
					}
					else
					{
						osearchAppend = Conversions.ToString(osearchAppend + Conversions.ToString(RuntimeHelpers.GetObjectValue(Operators.ConcatenateObject(",", linkTable.Rows[i][0]))));
					}
				}
				osearchAppend += ")";
			}
			// One manufacturer gives an equality test and several give an IN list; an empty array
			// or a single blank name adds no manufacturer condition. Doubling quotes keeps a name
			// such as A'B inside the literal as 'A''B'.
			if (manufacturers.Length == 1)
			{
				if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
				{
					// The N prefix marks the literal as Unicode text for SQL Server; the other
					// branch writes a plain quoted literal.
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " and manufacturer.Manufacturer=N'" + manufacturers[0].Replace("'", "''") + "'";
					}
					else
					{
						osql = osql + " and manufacturer.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";
					}
				}
			}
			else if (manufacturers.Length > 1)
			{
				if (FenvoRa.MComponent.UseSQLLibrary)
				{
					osql = osql + " and manufacturer.Manufacturer IN (N'" + manufacturers[0].Replace("'", "''") + "'";
				}
				else
				{
					osql = osql + " and manufacturer.Manufacturer IN ('" + manufacturers[0].Replace("'", "''") + "'";
				}
				int loopTo2 = manufacturers.Length - 1;
				for (int i = 1; i <= loopTo2; i++)
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + ",N'" + manufacturers[i].Replace("'", "''") + "'";
					}
					else
					{
						osql = osql + ",'" + manufacturers[i].Replace("'", "''") + "'";
					}
				}
				osql += ")";
			}
			// Component type IDs are ints and go in unquoted: one ID gives '= 7', IDs 7 and 8 give
			// 'IN (7,8)', and an empty array adds nothing.
			if (ComponentTypeId.Length == 1)
			{
				osearchAppend = osearchAppend + " and ComponentTypeId = " + ComponentTypeId[0].ToString();
			}
			else if (ComponentTypeId.Length > 1)
			{
				osearchAppend = osearchAppend + " and ComponentTypeId IN (" + ComponentTypeId[0].ToString();
				int loopTo3 = ComponentTypeId.Length - 1;
				for (int i = 1; i <= loopTo3; i++)
				{
					osearchAppend = osearchAppend + "," + ComponentTypeId[i].ToString();
				}
				osearchAppend += ")";
			}
			if (!string.IsNullOrEmpty(BaseModel))
			{
				if (FenvoRa.MComponent.UseSQLLibrary)
				{
					osearchAppend = osearchAppend + " and BaseModel = N'" + BaseModel.Replace("'", "''") + "'";
				}
				else
				{
					osearchAppend = osearchAppend + " and BaseModel = '" + BaseModel.Replace("'", "''") + "'";
				}
			}
			// Type, linked-ID and BaseModel conditions are gathered apart and added after the
			// manufacturer condition; all are joined by AND, so their order does not change the
			// result.
			if (!string.IsNullOrEmpty(osearchAppend))
			{
				osql += osearchAppend;
			}
			DataTable tempTable = this.FillUsingAdapterAndReturnDataTable(osql, "ComponentData");
			// A null table and a table with no rows are both returned as null.
			if (tempTable == null)
				return null;

			if (tempTable.Rows.Count == 0)
				return null;

			// Property filtering needs ModelCodeID, so it runs before column 0 is dropped; a null
			// SearchCriteria skips it.
			if (SearchCriteria != null)
			{
				this.AddSearchProperties(ref tempTable, SearchCriteria, UnitType, SearchCondtition, false, "");
			}
			// Drops ModelCodeID, leaving ModelCode, Manufacturer, Description, ComponentTypeId and
			// any property columns.
			tempTable.Columns.RemoveAt(0);
			return tempTable;
		}

		/// <summary>
		/// Returns true as soon as a row's BaseModel differs from the first non-empty BaseModel
		/// seen; leading rows with an empty BaseModel are not used as the reference. An empty table
		/// gives false.
		/// </summary>
		private object IsMultipleModelFamilyExists(DataTable tempTable)
		{
			string strBaseModel = "";
			foreach (DataRow objRow in tempTable.Rows)
			{
				if (string.IsNullOrEmpty(strBaseModel))
				{
					strBaseModel = Conversions.ToString(objRow["BaseModel"]);
				}
				else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectNotEqual(objRow["BaseModel"], strBaseModel, false)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Counts distinct BaseModel values by using them as keys of a VisualBasic Collection and
		/// reports whether more than one exists; Collection keys compare without regard to case, so
		/// 'ab' and 'AB' count once.
		/// </summary>
		private object NewIsMultipleModelFamilyExists(DataTable tempTable)
		{
			Collection objCollection = new Collection();
			foreach (DataRow objRow in tempTable.Rows)
			{
				if (!objCollection.Contains(Conversions.ToString(objRow["BaseModel"])))
				{
					objCollection.Add(0, Conversions.ToString(objRow["BaseModel"]), null, null);
				}
			}
			return objCollection.Count > 1;
		}

		/// <summary>
		/// Passes its own copy of SearchBy by reference, so the mode the search settles on is not
		/// reported back to this overload's caller; the multiple-family flag is passed through.
		/// </summary>
		public DataTable GetSearchDataBaseModel(int ComponentTypeId, string manufacturer, string modelCode, string[] SearchCriteria, string SearchBy, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SeachCondition, ref bool IsMultipleModelFamily)
		{
			string[] manufacturers = new string[]
			{
				manufacturer
			};
			int[] componentTypeIds = new int[]
			{
				ComponentTypeId
			};
			return GetSearchDataBaseModel(componentTypeIds, manufacturers, modelCode, ref SearchBy, ApplicationID, UnitType, SearchCriteria, SeachCondition, ref IsMultipleModelFamily);
		}

		/// <summary>
		/// Same as the overload above, but keeps the caller's component type array.
		/// </summary>
		public DataTable GetSearchDataBaseModel(int[] ComponentTypeIds, string manufacturer, string modelCode, string[] SearchCriteria, string SearchBy, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SeachCondition, ref bool IsMultipleModelFamily)
		{
			string[] manufacturers = new string[]
			{
				manufacturer
			};
			return GetSearchDataBaseModel(ComponentTypeIds, manufacturers, modelCode, ref SearchBy, ApplicationID, UnitType, SearchCriteria, SeachCondition, ref IsMultipleModelFamily);
		}

		/// <summary>
		/// Picks part-number, model-code or base-model search from substrings of SearchBy, falls
		/// back to broader searches when nothing matches, filters by property triplets and trims
		/// columns for the final mode. SearchBy ends as the mode that produced the rows, and
		/// MultipleModelFamily tells whether more than one BaseModel remains.
		/// </summary>
		public DataTable GetSearchDataBaseModel(int[] ComponentTypeId, string[] manufacturers, string modelCode, ref string SearchBy, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SearchCriteria, string[] PropCondition, ref bool MultipleModelFamily)
		{
			string osearchAppend = string.Empty;
			string osql;
			// Part searches join ComponentPartNumber and qualify ModelCodeID because both tables
			// have it; the result column is still named ModelCodeID, which AddSearchProperties
			// looks up. Positions matter for the removals at the end: ModelCodeID 0, ModelCode 1,
			// BaseModel 2, PartNumber last.
			if (SearchBy.Contains("Part"))
			{
				osql = "SELECT Components.ModelCodeID, ModelCode,BaseModel, Manufacturer, Description,ComponentTypeId,ComponentPartNumber.PartNumber FROM Components, manufacturer,ComponentPartNumber";
				osql += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID  and ComponentPartNumber.ModelCodeID=Components.ModelCodeID";
			}
			else
			{
				osql = "SELECT ModelCodeID, ModelCode,BaseModel, Manufacturer, Description,ComponentTypeId FROM Components, manufacturer";
				osql += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID";
			}
			if (manufacturers.Length == 1)
			{
				if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " and manufacturer.Manufacturer=N'" + manufacturers[0].Replace("'", "''") + "'";
					}
					else
					{
						osql = osql + " and manufacturer.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";
					}
				}
			}
			else if (manufacturers.Length > 1)
			{
				if (FenvoRa.MComponent.UseSQLLibrary)
				{
					osql = osql + " and manufacturer.Manufacturer IN (N'" + manufacturers[0].Replace("'", "''") + "'";
				}
				else
				{
					osql = osql + " and manufacturer.Manufacturer IN ('" + manufacturers[0].Replace("'", "''") + "'";
				}
				int loopTo = manufacturers.Length - 1;
				for (int i = 1; i <= loopTo; i++)

					osql = osql + ",'" + manufacturers[i].Replace("'", "''") + "'";
				osql += ")";
			}
			if (ComponentTypeId.Length == 1)
			{
				osearchAppend = osearchAppend + " and ComponentTypeId = " + ComponentTypeId[0].ToString();
			}
			else if (ComponentTypeId.Length > 1)
			{
				osearchAppend = " and ComponentTypeId IN (" + ComponentTypeId[0].ToString();
				int loopTo2 = ComponentTypeId.Length - 1;
				for (int i = 1; i <= loopTo2; i++)
				{
					osearchAppend = osearchAppend + "," + ComponentTypeId[i].ToString();
				}
				osearchAppend += ")";
			}
			if (!string.IsNullOrEmpty(osearchAppend))
			{
				osql += osearchAppend;
			}
			// SQLAddOn keeps the query without any model-code condition, so each fallback below
			// adds its own condition to the same base text; in part mode that base still carries
			// the part-number join.
			string SQLAddOn = osql;
			// The first try is a starts-with match on the column chosen by SearchBy.
			osql = this.AddSearchByInQuery(modelCode, SearchBy, SQLAddOn, true);
			DataTable otable = this.FillUsingAdapterAndReturnDataTable(osql, "ComponentData");
			// if Data Table empty then Return to Model Family Search if Part Number
			if (otable == null || otable.Rows.Count == 0)
			{
				// An empty part search is retried as a starts-with model-code search; if that is
				// empty too, or a model-code search was empty from the start, SearchBy becomes
				// 'Base' and BaseModel is matched anywhere (isStartsWith false gives a leading
				// '%'). An empty base search returns null.
				if (SearchBy.Contains("Part"))
				{
					SearchBy = "Model Code";
					osql = this.AddSearchByInQuery(modelCode, SearchBy, SQLAddOn, true);
					otable = this.FillUsingAdapterAndReturnDataTable(osql, "ComponentData");
				}
				if (otable == null || otable.Rows.Count == 0)
				{
					if (SearchBy.Contains("Part"))
						return otable;
					SearchBy = "Base";
					osql = this.AddSearchByInQuery(modelCode, SearchBy, SQLAddOn, false);
					otable = this.FillUsingAdapterAndReturnDataTable(osql, "ComponentData");
					if (otable == null || otable.Rows.Count == 0)
						return null;
				}
			}
			if (SearchCriteria != null)
			{
				// Part mode hands modelCode to AddSearchProperties with the part-number flag;
				// other modes pass neither.
				if (SearchBy.Contains("Part"))
				{
					this.AddSearchProperties(ref otable, SearchCriteria, UnitType, PropCondition, true, modelCode);
				}
				else
				{
					this.AddSearchProperties(ref otable, SearchCriteria, UnitType, PropCondition, false, "");
				}
			}
			// When SearchBy contains 'model' in any case and over 20 rows span more than one
			// BaseModel/Manufacturer/type combination, the listing switches to base models;
			// IsMultipleModelFamily has then already cut otable to one row per combination, while
			// a single-combination table is restored unchanged.
			if (SearchBy.ToUpperInvariant().Contains("MODEL") && otable.Rows.Count > 20 && this.IsMultipleModelFamily(ref otable))
			{
				SearchBy = "Base";
			}
			// Evaluated after the possible deduplication, so it counts distinct BaseModel values
			// in the table as it now stands.
			MultipleModelFamily = Conversions.ToBoolean(this.NewIsMultipleModelFamilyExists(otable));
			// Columns are removed by position, higher index first so the lower index still points
			// at its column. Base mode drops ModelCodeID and ModelCode and keeps distinct rows, so
			// three models of one family with equal remaining values become one row.
			if (SearchBy.Contains("Base"))
			{
				otable.Columns.RemoveAt(1);
				otable.Columns.RemoveAt(0);
				otable = otable.DefaultView.ToTable(true);
			}
			else if (SearchBy.Contains("Part"))
			{
				otable.Columns.RemoveAt(2);
				otable.Columns.RemoveAt(0);
				otable.Columns["PartNumber"].SetOrdinal(0);
				otable = otable.DefaultView.ToTable(true);
			}
			else if (SearchBy.Contains("SubSystem"))
			{
				// SubSystem mode keeps BaseModel and drops only ModelCodeID; the last branch drops
				// BaseModel and ModelCodeID.
				otable.Columns.RemoveAt(0);
			}
			else
			{
				otable.Columns.RemoveAt(2);
				otable.Columns.RemoveAt(0);
			}
			return otable;
		}

		/// <summary>
		/// Appends a LIKE condition on BaseModel when SearchBy contains 'Base', on ModelCode when
		/// it lacks 'Part', else on PartNumber, plus by default an ORDER BY on that column. The
		/// column is stripped of '-', '/', '*', space, '|' and backslash by nested REPLACE, as
		/// ProcessModelCode strips the input, so stored 'AB-12' matches input 'AB 12' through
		/// pattern 'AB12%'.
		/// </summary>
		private string AddSearchByInQuery(string modelCode, string SearchBy, string osql, bool isStartsWith, [Optional] [DefaultParameterValue(true)] bool OrderBy)
		{
			modelCode = this.ProcessModelCode(modelCode, isStartsWith);
			if (!string.IsNullOrEmpty(modelCode))
			{
				if (SearchBy.Contains("Base"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " and REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(BaseModel, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "'";
					}
					else
					{
						osql = osql + " and REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(BaseModel, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "'";
					}
					// ORDER BY ends the statement, so with OrderBy true nothing more can be
					// appended to the returned text.
					if (OrderBy)
					{
						osql += " order by BaseModel";
					}
				}
				else if (!SearchBy.Contains("Part"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " and REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ModelCode, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "'";
					}
					else
					{
						osql = osql + " and REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ModelCode, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "'";
					}
					if (OrderBy)
					{
						osql += " order by ModelCode";
					}
				}
				else if (SearchBy.Contains("Part"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " and REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ComponentPartNumber.PartNumber, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "'";
					}
					else
					{
						osql = osql + " and REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ComponentPartNumber.PartNumber, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "'";
					}
					if (OrderBy)
					{
						osql += " order by ComponentPartNumber.PartNumber";
					}
				}
			}
			return osql;
		}

		/// <summary>
		/// Variant for a WHERE clause on a 'finaltable' alias: the condition is followed by ' And '
		/// so the caller can append more, and with OrderBy true those 5 characters are cut again
		/// before ORDER BY. The part branch names ComponentPartNumber directly, so that table must
		/// be in the caller's query.
		/// </summary>
		private string AddSearchByInQueryForXML(string modelCode, string SearchBy, string osql, bool isStartsWith, [Optional] [DefaultParameterValue(true)] bool OrderBy)
		{
			modelCode = this.ProcessModelCode(modelCode, isStartsWith);
			// Non-base searches always get a leading '%': 'AB' with isStartsWith true becomes
			// 'AB%' in ProcessModelCode and '%AB%' here.
			if (!modelCode.StartsWith("%") & !SearchBy.Contains("Base"))
			{
				modelCode = "%" + modelCode;
			}
			if (!string.IsNullOrEmpty(modelCode))
			{
				if (SearchBy.Contains("Base"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.BaseModel, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "' And ";
					}
					else
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.BaseModel, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "' And ";
					}
					if (OrderBy)
					{
						// Remove(Length - 5) cuts exactly the trailing ' And '.
						osql = osql.Remove(osql.Length - 5) + " order by finaltable.BaseModel";
					}
				}
				else if (!SearchBy.Contains("Part"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.ModelCode, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "' And ";
					}
					else
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.ModelCode, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "' And ";
					}
					if (OrderBy)
					{
						osql = osql.Remove(osql.Length - 5) + " order by finaltable.ModelCode";
					}
				}
				else if (SearchBy.Contains("Part"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ComponentPartNumber.PartNumber, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "' And ";
					}
					else
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ComponentPartNumber.PartNumber, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "' And ";
					}
					if (OrderBy)
					{
						osql = osql.Remove(osql.Length - 5) + " order by ComponentPartNumber.PartNumber";
					}
				}
			}
			return osql;
		}

		/// <summary>
		/// Same as AddSearchByInQueryForXML without the forced leading '%', so isStartsWith and a
		/// leading '*' alone decide whether the match is anchored at the start.
		/// </summary>
		private string AddSearchByInQueryForXMLNew(string modelCode, string SearchBy, string osql, bool isStartsWith, [Optional] [DefaultParameterValue(true)] bool OrderBy)
		{
			modelCode = this.ProcessModelCode(modelCode, isStartsWith);
			if (!string.IsNullOrEmpty(modelCode))
			{
				if (SearchBy.Contains("Base"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.BaseModel, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "' And ";
					}
					else
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.BaseModel, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "' And ";
					}
					if (OrderBy)
					{
						osql = osql.Remove(osql.Length - 5) + " order by finaltable.BaseModel";
					}
				}
				else if (!SearchBy.Contains("Part"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.ModelCode, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "' And ";
					}
					else
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(finaltable.ModelCode, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "' And ";
					}
					if (OrderBy)
					{
						osql = osql.Remove(osql.Length - 5) + " order by finaltable.ModelCode";
					}
				}
				else if (SearchBy.Contains("Part"))
				{
					if (FenvoRa.MComponent.UseSQLLibrary)
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ComponentPartNumber.PartNumber, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE N'" + modelCode + "' And ";
					}
					else
					{
						osql = osql + " REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(ComponentPartNumber.PartNumber, '-', ''), '/', ''),'*',''),' ',''),'|',''),'\\','') LIKE '" + modelCode + "' And ";
					}
					if (OrderBy)
					{
						osql = osql.Remove(osql.Length - 5) + " order by ComponentPartNumber.PartNumber";
					}
				}
			}
			return osql;
		}

		/// <summary>
		/// Turns wildcard input into a LIKE pattern: a leading '*' or isStartsWith false adds a
		/// leading '%', '*' becomes '%', '?' becomes '_', separators are removed and quotes
		/// doubled. Traces: '*12-34' gives '%1234%', 'AB?' gives 'AB_%', and an empty string gives
		/// '%', which matches every row. ModelCode must not be null.
		/// </summary>
		private string ProcessModelCode(string ModelCode, bool isStartsWith)
		{
			if (ModelCode.StartsWith("*"))
			{
				isStartsWith = false;
				ModelCode = ModelCode.Remove(0, 1);
			}
			if (!isStartsWith)
			{
				ModelCode = "%" + ModelCode;
			}
			ModelCode = ModelCode.Replace("*", "%");
			ModelCode = ModelCode.Replace("?", "_");
			// The two checks always leave a trailing '%': a pattern ending in '_' skips the first
			// and gets it from the second.
			if (!ModelCode.EndsWith("_"))
			{
				ModelCode += "%";
			}
			if (!ModelCode.EndsWith("%"))
			{
				ModelCode += "%";
			}
			// Separators are removed after the wildcard step to mirror the REPLACE chain applied
			// to the column; '*' needs no removal because it is already '%'.
			ModelCode = ModelCode.Replace("-", "").Replace("/", "").Replace(" ", "").Replace(@"\", "").Replace("|", "");
			// Quotes are doubled last so the pattern can sit inside the quoted SQL literal.
			ModelCode = ModelCode.Replace("'", "''");
			return ModelCode;
		}

		/// <summary>
		/// Removes rows repeating a BaseModel|Manufacturer|ComponentTypeId combination, walking
		/// from the last row so removals do not shift rows still to visit; the last occurrence of
		/// each combination is kept. One remaining row restores the untouched copy and returns
		/// false; otherwise otable stays deduplicated and true is returned, including for an empty
		/// table.
		/// </summary>
		private bool IsMultipleModelFamily(ref DataTable otable)
		{
			DataTable otempTable = otable.Copy();
			List<string> objList = new List<string>();
			string strBasemodel = string.Empty;
			string strManufacturer = string.Empty;
			string strComponentId = string.Empty;
			for (int i = otable.Rows.Count - 1; i >= 0; i += -1)
			{
				strBasemodel = Conversions.ToString(otable.Rows[i]["BaseModel"]);
				strManufacturer = Conversions.ToString(otable.Rows[i]["Manufacturer"]);
				strComponentId = Conversions.ToString(otable.Rows[i]["ComponentTypeId"]);
				if (objList.Contains(strBasemodel + "|" + strManufacturer + "|" + strComponentId))
				{
					otable.Rows.Remove(otable.Rows[i]);
				}
				else
				{
					objList.Add(strBasemodel + "|" + strManufacturer + "|" + strComponentId);
				}
			}
			if (otable.Rows.Count == 1)
			{
				otable = otempTable;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds a query for ModelCodeID and one property over a comma-separated ID list, using
		/// the first row GetPropertyAttributes returns for PropertyName, so at least one attribute
		/// row must exist.
		/// </summary>
		private DataTable GetPropertyValuesWithModelCodeID(string PropertyName, string modelCodeIds)
		{
			DataTable PropertyDT = GetPropertyAttributes(PropertyName);
			string LinkedTableName = PropertyDT.Rows[0]["LinkedTableName"].ToString();
			string TableName = PropertyDT.Rows[0]["TableName"].ToString();
			string InternalName = PropertyDT.Rows[0]["InternalName"].ToString();
			string InternalFieldName = PropertyDT.Rows[0]["InternalFieldName"].ToString();
			string sResult;
			if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(PropertyDT.Rows[0]["UseMasterList"], false, false)))
			{
				// Without a master list the value is read straight from LinkedTableName under
				// InternalName.
				sResult = "Select ModelCodeID," + InternalName + " from " + LinkedTableName + " where ModelCodeID IN (" + modelCodeIds + ")";
			}
			else
			{
				// With a master list, LinkedTableName is joined to TableName on the shared column
				// named InternalFieldName plus 'ID' and the field is aliased to InternalName;
				// field F gives T.FID = L.FID.
				sResult = "Select ModelCodeID," + InternalFieldName + " as " + InternalName + " from " + LinkedTableName + "," + TableName;
				sResult = sResult + " where " + TableName + "." + InternalFieldName + "ID = " + LinkedTableName + "." + InternalFieldName + "ID ";
				sResult = sResult + " and ModelCodeID IN (" + modelCodeIds + ")";
			}
			return FillUsingAdapterAndReturnDataTable(sResult, PropertyName);
		}

		/// <summary>
		/// Filters tempTable by SearchCriteria read as name/min/max triplets, with PropCond holding
		/// one operator per triplet; tempTable may be replaced by a new table. It needs ModelCodeID
		/// at position 0 and a ComponentTypeId column.
		/// </summary>
		private void AddSearchProperties(ref DataTable tempTable, string[] SearchCriteria, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] PropCond, [Optional] [DefaultParameterValue(false)] bool oSearchPartNumber, [Optional] [DefaultParameterValue("")] string oPartNumber)
		{
			// ModelCodeID is made the Int32 key while IDs are gathered; the key is cleared again
			// before filtering.
			DataColumn[] columns = new DataColumn[2];
			DataColumn column = tempTable.Columns["ModelCodeID"];
			column.ColumnName = "ModelCodeID";
			column.DataType = Type.GetType("System.Int32");
			columns[0] = column;
			tempTable.PrimaryKey = columns;
			try
			{
				string propertyName, propertyValueMin, propertyValueMax;
				string ModelCodeIDs = string.Empty;
				int[] ComponentTypeId = new int[1];
				Collection ComponentCollec = new Collection();
				try
				{
					// Collects the ModelCodeIDs from column 0 as a comma list and each distinct
					// ComponentTypeId in first-seen order; the array starts as a single zero, so a
					// table with no rows leaves it as {0}.
					int loopTo = tempTable.Rows.Count - 1;
					for (int k = 0; k <= loopTo; k++)
					{
						if (k == 0)
							ModelCodeIDs = Conversions.ToString(tempTable.Rows[k][0]);
						else
							ModelCodeIDs = Conversions.ToString(ModelCodeIDs + Conversions.ToString(Operators.ConcatenateObject(",", tempTable.Rows[k][0])));
						if (!ComponentCollec.Contains(Conversions.ToString(tempTable.Rows[k]["componenttypeid"])))
						{
							ComponentCollec.Add(tempTable.Rows[k]["componenttypeid"], Conversions.ToString(tempTable.Rows[k]["componenttypeid"]));
							Array.Resize(ref ComponentTypeId, ComponentCollec.Count);
							ComponentTypeId[ComponentCollec.Count - 1] = Conversions.ToInteger(tempTable.Rows[k]["componenttypeid"]);
						}
					}
				}
				catch (Exception ex)
				{
				}

				// Optional property columns are populated only when all rows share one component
				// type, or when there are no rows and the type is 0.
				if (ComponentTypeId.Length == 1)
				{
					PopulateOptionalProperties(ref tempTable, ComponentTypeId[0], SearchCriteria);
				}
				// An empty ID list means no rows, so no criterion is applied.
				if (!string.IsNullOrEmpty(ModelCodeIDs))
				{
					tempTable.PrimaryKey = null;
					tempTable.AcceptChanges();
					// Each step reads one triplet, and PropCond is indexed by i/3: the second
					// triplet at i=3 uses PropCond[1]. SearchCriteria's length must be a multiple
					// of three.
					for (int i = 0, loopTo2 = SearchCriteria.Length - 1; i <= loopTo2; i += 3)
					{
						propertyName = SearchCriteria[i];
						// Both bounds go through ConvertValueFromCurntUnitToDataBaseUnit with
						// UnitType before comparison; an empty result means that bound is not set.
						propertyValueMin = Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(propertyName, SearchCriteria[i + 1], UnitType));
						propertyValueMax = Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(propertyName, SearchCriteria[i + 2], UnitType));
						double dblvalue = 0;
						string SearchString;
						// With both bounds the filter is an inclusive numeric range. Null or
						// unparseable cells count as 0, so a range of 0 to 5 keeps them and 1 to 5
						// drops them. Rows are removed from the end so unchecked indices do not
						// shift.
						if (!string.IsNullOrEmpty(propertyValueMin) & !string.IsNullOrEmpty(propertyValueMax))
						{
							for (int j = tempTable.Rows.Count - 1; j >= 0; j += -1)
							{
								dblvalue = 0d;
								if (!(tempTable.Rows[j][propertyName] is DBNull))
								{
									double.TryParse(tempTable.Rows[j][propertyName].ToString(), out dblvalue);
								}
								if (!(dblvalue >= Conversions.ToDouble(propertyValueMin) & dblvalue <= Conversions.ToDouble(propertyValueMax)))
								{
									try
									{
										tempTable.Rows.RemoveAt(j);
									}
									catch (Exception ex)
									{
									}
									tempTable.AcceptChanges();
								}
							}
						}
						else if (!string.IsNullOrEmpty(propertyValueMin))
						{
							int propertyDatatypeId = GetPropertyDataTypeID(propertyName);
							// Yes/no properties match 'YES' for YES or TRUE input, 'NO' for NO or
							// FALSE, and 'YES' for anything else.
							if (FenvoRa.MComponent.IsYesNoDataType(propertyDatatypeId))
							{
								if (propertyValueMin.Trim().ToUpper() == "YES" | propertyValueMin.Trim().ToUpper() == "TRUE")
								{
									SearchString = propertyName + "='YES'";
								}
								else if (propertyValueMin.Trim().ToUpper() == "NO" | propertyValueMin.Trim().ToUpper() == "FALSE")
								{
									SearchString = propertyName + "='NO'";
								}
								else
								{
									SearchString = propertyName + "='YES'";
								}
							}
							else if (Conversions.ToInteger(IsNumericPropertyByDataType(propertyDatatypeId)) == 1)
							{
								// For this data type '=' becomes a starts-with LIKE, so input 12
								// matches 12, 120 and 12.5; other operators compare with a quoted
								// value.
								if (PropCond[(int)Math.Round(i / 3.0)] == "=")
								{
									SearchString = propertyName + " LIKE '" + propertyValueMin.Trim() + "%'";
								}
								else
								{
									SearchString = propertyName + PropCond[(int)Math.Round(i / 3.0)] + "'" + propertyValueMin.Trim() + "'";
								}
							}
							else if (IsPropertyCurencyType(propertyDatatypeId))
							{
								// Currency values are compared as Double on both sides; input that
								// does not parse compares as 0.
								double.TryParse(propertyValueMin.Trim(), out var outdbl);
								SearchString = "Convert(" + propertyName + ",System.Double)" + PropCond[(int)Math.Round(i / 3.0)] + " " + outdbl.ToString();
							}
							else
							{
								SearchString = this.ExpressionBuild(PropCond[(int)Math.Round(i / 3.0)], propertyValueMin, propertyName);
							}
							// Adding a missing column keeps Select from failing on an unknown
							// column name.
							if (!tempTable.Columns.Contains(propertyName))
							{
								tempTable.Columns.Add(propertyName);
							}
							// Matches are copied value by value into a clone with the same
							// columns, which becomes tempTable; with no match the rows are cleared
							// but columns kept, so later triplets see an empty table.
							DataRow[] rows = tempTable.Select(SearchString);
							if (rows.GetUpperBound(0) >= 0)
							{
								DataTable oNewTable = tempTable.Clone();
								DataRow oRow = null;
								int loopTo3 = rows.GetUpperBound(0);
								for (int j = 0; j <= loopTo3; j++)
								{
									oRow = oNewTable.NewRow();
									int loopTo4 = tempTable.Columns.Count - 1;
									for (int k = 0; k <= loopTo4; k++)
										oRow[k] = rows[j][k];
									oNewTable.Rows.Add(oRow);
								}
								tempTable = oNewTable.Copy();
							}
							else
							{
								tempTable.Clear();
							}
						}
					}
				}
				// Hands the filtered table, which may be a new instance, to
				// ChangeTableValuesToCurntUnit with UnitType.
				ChangeTableValuesToCurntUnit(ref tempTable, UnitType);
			}
			catch (Exception ex)
			{
				throw;
			}
		}
	}
}
