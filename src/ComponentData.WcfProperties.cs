/*
 * Builds lists of component properties from database lookups and saves a new component together
 * with its property values. Each read method turns an application type into an ID and fetches
 * property definition rows. It then copies each row's columns onto a new PropertySpec. Port
 * requests are handed to ExternalPortData instead. Values are filled from a model code's stored
 * property data when that code resolves to a nonzero ID. InsertCompDataWCF writes the Components
 * row first, then reads the new model code ID back and stores the remaining properties in database
 * units.
 */
using Microsoft.VisualBasic;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using System.Data.OleDb;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;

namespace FenroVel
{
	public partial class ComponentData : IDisposable
	{

		/// <summary>
		/// Returns a Properties collection rather than an array. With no modelcode, every
		/// definition comes back with an empty Value.
		/// </summary>
		public Properties GetPropertiesInsertSymbol(string componentType, string applicationType, EnumUnitType unitType, string modelcode = "")
		{
			Properties prps = new Properties();
			PropertySpec prp;
			int ModelCodeID;
			int ApplicationID;
			DataTable dtProp;
			int i;
			// Ports skip the database lookup entirely. The helper is disposed before its result is
			// returned.
			if (componentType == "Port")
			{
				ExternalPortData objExtPortData = new ExternalPortData(DataFolderPath, null);
				prps = objExtPortData.GetPortPropertiesInsertSymbol(unitType);
				objExtPortData.Dispose();
				objExtPortData = null;
				return prps;
			}
			ApplicationID = mvarHyDrawGenData.GetApplicationID(applicationType);
			// An empty modelcode leaves ModelCodeID at 0. Lookups that resolve to 0 behave the
			// same way, so no stored values are read.
			if (!string.IsNullOrEmpty(modelcode))
			{
				ModelCodeID = getModelCodeIDbyModelCodeOrBase(modelcode);
			}
			else
			{
				ModelCodeID = 0;
			}
			prp = new PropertySpec();
			// This overload takes the component type name plus the application ID. The WCF variant
			// resolves a type ID first.
			dtProp = GetComponentModelProperties(componentType, ApplicationID);
			int loopTo = dtProp.Rows.Count - 1;
			for (i = 0; i <= loopTo; i++)
			{
				prp = new PropertySpec();
				prp.InternalName = Conversions.ToString(dtProp.Rows[i]["InternalName"]);
				prp.Displayable = Conversions.ToBoolean(dtProp.Rows[i]["DisplayProperty"]);
				prp.Visible = Conversions.ToBoolean(dtProp.Rows[i]["IsVisible"]);
				prp.SortKey = Conversions.ToInteger(dtProp.Rows[i]["SortKey"]);
				prp.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dtProp.Rows[i]["PropertyDataType"]);
				prp.UnitCategory = Conversions.ToInteger(dtProp.Rows[i]["UnitCategory"]);
				prp.Name = Conversions.ToString(dtProp.Rows[i]["DisplayName"]);
				if (ModelCodeID != 0)
				{
					// This is a case-sensitive substring test. Any internal name containing
					// "ModelCode" receives the caller's modelcode string instead of a stored
					// value.
					if (prp.InternalName.Contains("ModelCode"))
					{
						prp.Value = modelcode;
					}
					else
					{
						string tmp = GetCustPropDataByModelCodeID(ModelCodeID.ToString(), prp.InternalName);
						prp.Value = tmp;
					}
				}
				else
				{
					prp.Value = string.Empty;
				}
				prps.AddProperty(prp);
				prp = null;
			}
			return prps;
		}

		/// <summary>
		/// Returns design property definitions without setting Value. When there are no rows, the
		/// result is null, not an empty array.
		/// </summary>
		public PropertySpec[] GetComponentDesignPropertiesWCF(string componentType, string applicationType, EnumUnitType unitType)
		{
			PropertySpec[] prps = null;
			int ApplicationID = mvarHyDrawGenData.GetApplicationID(applicationType);
			PropertySpec prp;
			int CompTypeID = GetCompTypeIDFromCompType(componentType, ApplicationID);
			prp = new PropertySpec();
			DataTable dtProp = GetComponentDesignProperties(CompTypeID.ToString());
			short cnt = 0;
			int loopTo = dtProp.Rows.Count - 1;
			for (int i = 0; i <= loopTo; i++)
			{
				prp = new PropertySpec();
				prp.InternalName = Conversions.ToString(dtProp.Rows[i]["InternalName"]);
				prp.Displayable = Conversions.ToBoolean(dtProp.Rows[i]["DisplayProperty"]);
				prp.Visible = Conversions.ToBoolean(dtProp.Rows[i]["IsVisible"]);
				prp.SortKey = Conversions.ToInteger(dtProp.Rows[i]["SortKey"]);
				prp.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dtProp.Rows[i]["PropertyDataType"]);
				if (prp.Datatype == PropertySpec.EnumDataType.PDT_ENGUNIT)
				{
					int unitCat = Conversions.ToInteger(dtProp.Rows[i]["UnitCategory"]);
					string Unit = mvarHyDrawGenData.GetDefaultUnit(unitCat, unitType);
					if (string.IsNullOrEmpty(Unit.Trim()))
					{
						prp.Name = Conversions.ToString(dtProp.Rows[i]["DisplayName"]);
					}
					else
					{
						prp.Name = Conversions.ToString(dtProp.Rows[i]["DisplayName"]);
					}
				}
				else
				{
					prp.Name = Conversions.ToString(dtProp.Rows[i]["DisplayName"]);
				}
				// The array grows by one slot per row. cnt is a short, so Conversions.ToShort
				// throws OverflowException once the count passes 32767.
				Array.Resize(ref prps, cnt + 1);
				prps[cnt] = prp;
				cnt = Conversions.ToShort(cnt + 1);
				prp = null;
			}
			return prps;
		}

		/// <summary>
		/// Returns null for a blank model code or when no component type is found for it. Otherwise
		/// it returns one PropertySpec per custom property row, with its value filled in.
		/// </summary>
		public PropertySpec[] GetModelPropertiesWCF(string CompleteModelcode, EnumUnitType unitType)
		{
			PropertySpec[] prps = null;
			if (string.IsNullOrEmpty(CompleteModelcode.Trim()))
			{
				return prps;
			}
			int ComponentModelCodeID = getModelCodeIDbyModelCode(CompleteModelcode);
			int ComponentID = GetCompTypeIdByModelCodeID(ComponentModelCodeID.ToString());
			if (ComponentID == 0)
			{
				return prps;
			}
			PropertySpec prp;
			short cnt = 0;
			DataTable dtProp = GetCompCustProperty(ComponentID.ToString());
			int loopTo = dtProp.Rows.Count - 1;
			for (int i = 0; i <= loopTo; i++)
			{
				prp = new PropertySpec();
				prp.InternalName = Conversions.ToString(dtProp.Rows[i]["InternalName"]);
				prp.Displayable = Conversions.ToBoolean(dtProp.Rows[i]["DisplayProperty"]);
				prp.Visible = Conversions.ToBoolean(dtProp.Rows[i]["IsVisible"]);
				prp.SortKey = Conversions.ToInteger(dtProp.Rows[i]["SortKey"]);
				prp.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dtProp.Rows[i]["PropertyDataType"]);
				prp.UnitCategory = Conversions.ToInteger(dtProp.Rows[i]["UnitCategory"]);
				prp.Name = Conversions.ToString(dtProp.Rows[i]["DisplayName"]);
				// Unlike the insert-symbol methods, this check is an exact, case-insensitive
				// match. For example, "modelcode" matches, but "BaseModelCode" does not.
				if (prp.InternalName.ToUpper() == "MODELCODE")
				{
					prp.Value = CompleteModelcode;
				}
				else
				{
					string tmp = GetCustPropDataByModelCodeID(ComponentModelCodeID.ToString(), prp.InternalName);
					// Only numeric values are converted from the stored database unit to the
					// requested unitType. All other data types are returned as stored.
					if (prp.Datatype == PropertySpec.EnumDataType.eNumeric)
						tmp = Conversions.ToString(ConvertValueFromDBUnitToCurrentUnit(mvarHyDrawGenData, prp.InternalName, tmp, unitType));
					prp.Value = tmp;
				}
				// The loaded value is recorded as the starting value, so callers can compare it
				// with later edits.
				prp.InitalValue = prp.Value;
				Array.Resize(ref prps, cnt + 1);
				prps[cnt] = prp;
				cnt = Conversions.ToShort(cnt + 1);
				prp = null;
			}
			return prps;
		}

		/// <summary>
		/// Array-returning counterpart of GetPropertiesInsertSymbol. It returns null when no
		/// definition rows exist.
		/// </summary>
		public PropertySpec[] GetPropertiesInsertSymbolWCF(string componentType, string applicationType, EnumUnitType unitType, string modelcode = "")
		{
			PropertySpec[] prps = null;
			int ApplicationID = mvarHyDrawGenData.GetApplicationID(applicationType);
			PropertySpec prp;
			int CompTypeID;
			int ModelCodeID;
			short cnt;
			DataTable dtProp;
			if (componentType == "Port")
			{
				// Here the port helper is built with an empty folder path rather than
				// DataFolderPath.
				ExternalPortData objExtPortData = new ExternalPortData("", null);
				prps = objExtPortData.GetPortPropertiesWCF(unitType);
				objExtPortData.Dispose();
				objExtPortData = null;
				return prps;
			}
			CompTypeID = GetCompTypeIDFromCompType(componentType, ApplicationID);
			if (!string.IsNullOrEmpty(modelcode))
			{
				ModelCodeID = getModelCodeIDbyModelCodeOrBase(modelcode);
			}
			else
			{
				ModelCodeID = 0;
			}
			cnt = 0;
			prp = new PropertySpec();
			// Queries by resolved component type ID instead of by type name and application.
			dtProp = GetComponentModelProperties(CompTypeID);
			int loopTo = dtProp.Rows.Count - 1;
			for (int i = 0; i <= loopTo; i++)
			{
				prp = new PropertySpec();
				prp.InternalName = Conversions.ToString(dtProp.Rows[i]["InternalName"]);
				prp.Displayable = Conversions.ToBoolean(dtProp.Rows[i]["DisplayProperty"]);
				prp.Visible = Conversions.ToBoolean(dtProp.Rows[i]["IsVisible"]);
				prp.SortKey = Conversions.ToInteger(dtProp.Rows[i]["SortKey"]);
				prp.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dtProp.Rows[i]["PropertyDataType"]);
				prp.UnitCategory = Conversions.ToInteger(dtProp.Rows[i]["UnitCategory"]);
				prp.Name = Conversions.ToString(dtProp.Rows[i]["DisplayName"]);
				if (ModelCodeID != 0)
				{
					if (prp.InternalName.Contains("ModelCode"))
					{
						prp.Value = modelcode;
					}
					else
					{
						string tmp = GetCustPropDataByModelCodeID(ModelCodeID.ToString(), prp.InternalName);
						prp.Value = tmp;
					}
				}
				else
				{
					prp.Value = string.Empty;
				}
				Array.Resize(ref prps, cnt + 1);
				prps[cnt] = prp;
				cnt = Conversions.ToShort(cnt + 1);
				prp = null;
			}
			return prps;
		}


		/// <summary>
		/// Saves the symbol as a new component in the database, with its custom property values.
		/// </summary>
		public bool InsertCompDataWCF(PropertySpec[] PropsArray, int compTypeID, int ApplicationID, EnumUnitType UnitType)
		{
			// The PropertySpec array is copied into a Properties collection so fields can be
			// fetched by internal name.
			Properties pr = new Properties();
			short i;
			for (i = 0; i <= PropsArray.Length - 1; i++)
			{
				pr.AddProperty(PropsArray[i]);
			}
			// ModelCode, Manufacturer and Description are read straight from the collection.
			// BaseModel is wrapped in try/catch and stays empty if that lookup throws.
			string ModelCode = pr.Item("ModelCode").Value;
			string Manufacturer = pr.Item("Manufacturer").Value;
			string Description = pr.Item("Description").Value;
			string BaseModel = string.Empty;
			try
			{
				BaseModel = pr.Item("BaseModel").Value;
			}
			catch (Exception)
			{
			}

			// Converts the manufacturer name into the ID stored in the Components row.
			int intManufacturer = GetMasterPropertyID("Manufacturer", "Manufacturer", Manufacturer, "", 0, 0);

			// Text values go through EscapeSqlLiteral before being concatenated. The integer IDs
			// are inserted as their string form.
			string insertCompQry = "Insert into Components (ModelCode,ManufacturerID,Description,ComponentTypeID,BaseModel,ApplicationID) Values('" + EscapeSqlLiteral(ModelCode) + "' ," + intManufacturer.ToString() + ",'" + EscapeSqlLiteral(Description) + "'," + compTypeID.ToString() + ",'" + EscapeSqlLiteral(BaseModel) + "'," + ApplicationID.ToString() + ")";
			// The custom property values can only be stored after this insert succeeds. Their ID
			// is read back by model code from the new row.
			if (TransactedCommandExicuteNonQuery(insertCompQry, "", 0, 0))
			{
				// store custom properties in Component PropertyValue
				int ModelId = getModelCodeIDbyModelCode(ModelCode);
				string propName = string.Empty;
				for (int i1 = 0, loopTo = pr.PropertyCount - 1; i1 <= loopTo; i1++)
				{
					propName = pr.Item(i1).InternalName.ToUpper();
					// These four fields already live in the Components row, so they are left out
					// of the per-property updates.
					if (propName != "MODELCODE" & propName != "MANUFACTURER" & propName != "DESCRIPTION" & propName != "BASEMODEL")
					{
						// Each remaining value is converted from the caller's unit system to the
						// database unit before it is stored.
						UpdatePropertyValue(pr.Item(i1).InternalName, ModelId, Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(pr.Item(i1).InternalName, pr.Item(i1).Value, UnitType)));
					}
				}
				// Returns true once the Components insert has succeeded. The results of
				// UpdatePropertyValue are not checked.
				return true;
			}

			// Reached only when the Components insert fails. In that case no property values are
			// written.
			return false;
		}

	}
}
