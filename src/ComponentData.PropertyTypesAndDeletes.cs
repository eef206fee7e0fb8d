/*
 * Updates and deletes component-library rows by building SQL text from property names, values and
 * numeric IDs. Most statements run through TransactedCommandExicuteNonQuery, while multi-step
 * deletes open an OleDbTransaction on oConn and call CommandExicuteNonQuery, committing only when
 * every step succeeds. The property-type checks either compare a type name looked up through a
 * HyDrawGenData object against "Number", "Currency" or "Yes/No", or compare an integer data type
 * to an EnumDataType value. UpdateComponentData collects the mandatory columns into one
 * comma-separated SET clause, sends every other property to its own update, and then issues a
 * single Update Components statement for the model. Model deletion clears symbol, accessory,
 * property, document and CAD links before removing the Components row.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using VestLocalization;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        /// <summary>
        /// Walks the array once. ModelCode, Manufacturer, Description and BaseModel each go to the
        /// three-argument UpdateMandatoryProperty, which runs its own statement. Every other
        /// property goes to UpdatePropertyValue after its value is converted from the caller's unit
        /// system to the database unit. The bool results of these calls are not inspected, so the
        /// method returns false only when an exception escapes. strMsg is never assigned here.
        /// </summary>
        public bool UpdateComponentDataWCF(HyDrawSystem.PropertySpec[] oCompData, int IDModelCode, ref string strMsg, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            //----------------------
            //2.0 updating components
            //----------------------
            try
            {
                HyDrawSystem.PropertySpec oCompProperty;

                {
                    // withBlock is the same array as oCompData and is used only for its length. A
                    // null array throws inside the try, so the method returns false.
                    var withBlock = oCompData;
                    int loopTo = withBlock.Length - 1;
                    for (int i = 0; i <= loopTo; i++)
                    {
                        oCompProperty = oCompData[i];
                        // updating Mandatory properties
                        if (oCompProperty.InternalName == "ModelCode" | oCompProperty.InternalName == "Manufacturer" | oCompProperty.InternalName == "Description" | oCompProperty.InternalName == "BaseModel")
                        {
                            UpdateMandatoryProperty(oCompProperty.InternalName, IDModelCode.ToString(), oCompProperty.Value);
                        }
                        else
                            UpdatePropertyValue(oCompProperty.InternalName, IDModelCode, Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(oCompProperty.InternalName, oCompProperty.Value, UnitType)));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A category ID of 0 means the property has no unit list, so the result is an empty
        /// string. Any other category returns the default unit for that category in the requested
        /// unit system, read from mvarHyDrawGenData.
        /// </summary>
        public string GetPropertyUnits(string InternalName, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            int CategoryID = GetPropertyUnitCategoryID(InternalName);
            if (CategoryID != 0)
            {
                string strUnit = mvarHyDrawGenData.GetDefaultUnit(CategoryID, UnitType);
                return strUnit;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetPropertyUnits, but the category is resolved from the design-property
        /// definitions.
        /// </summary>
        public string GetDesignPropertyUnits(string InternalName, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            int CategoryID = GetDesignPropertyUnitCategoryID(InternalName);

            // CategoryID=0 is for non scientific unit - currency,Yes/No,Date
            // Non scientific unit doesn't have unit list. 
            if (CategoryID != 0)
            {
                string strUnit = mvarHyDrawGenData.GetDefaultUnit(CategoryID, UnitType);
                return strUnit;
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps the property's data-type ID to a type name through the passed HyDrawGenData
        /// instance rather than mvarHyDrawGenData. Both strings are lower-cased and then compared
        /// with CompareString in binary mode, so "CURRENCY" and "currency" both match. The
        /// parameter is passed by ref but is not reassigned here.
        /// </summary>
        public bool IsPropertyCurencyType(ref HyDrawGenData dataHyDraw, string InternalName)
        {
            string Value = "Currency";
            int PropDataType = GetPropertyDataTypeID(InternalName);
            if (Operators.CompareString(dataHyDraw.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Avoids any lookup and compares the raw data-type value directly with
        /// EnumDataType.eCurrency.
        /// </summary>
        public bool IsPropertyCurencyType(int PropDataType)
        {
            int Value = (int)HyDrawSystem.PropertySpec.EnumDataType.eCurrency;
            if (PropDataType == Value)
                return true;
            return false;
        }

        /// <summary>
        /// Same name-based check as the ref overload, but it uses the class's own mvarHyDrawGenData
        /// for the type-name lookup.
        /// </summary>
        public bool IsPropertyCurencyType(string InternalName)
        {
            string Value = "Currency";
            int PropDataType = GetPropertyDataTypeID(InternalName);
            if (Operators.CompareString(mvarHyDrawGenData.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Resolves the data-type ID from the internal name, then matches its type name against
        /// "Number" case-insensitively through mvarHyDrawGenData.
        /// </summary>
        public bool IsNumericProperty(string InternalName)
        {
            string Value = "Number";
            int PropDataType = GetPropertyDataTypeID(InternalName);
            if (Operators.CompareString(mvarHyDrawGenData.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Compares directly with EnumDataType.eNumber, with no lookup.
        /// </summary>
        public bool IsNumericPropertyByDataType(int oDataType)
        {
            int Value = (int)HyDrawSystem.PropertySpec.EnumDataType.eNumber;
            if (Value == oDataType)
                return true;
            return false;
        }

        /// <summary>
        /// Same as the name-based numeric check, but the type name comes from the caller's
        /// HyDrawGenData instance.
        /// </summary>
        public bool IsNumericProperty(ref HyDrawGenData dataHyDraw, string InternalName)
        {
            string Value = "Number";
            int PropDataType = GetPropertyDataTypeID(InternalName);
            if (Operators.CompareString(dataHyDraw.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Matches the property's type name against "Yes/No" after lower-casing both sides, so
        /// "YES/NO" also qualifies.
        /// </summary>
        public bool IsYesNoProperty(string InternalName)
        {
            string Value = "Yes/No";
            int PropDataType = GetPropertyDataTypeID(InternalName);
            if (Operators.CompareString(mvarHyDrawGenData.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Yes/No check that uses the supplied HyDrawGenData for the type-name lookup.
        /// </summary>
        public bool IsYesNoProperty(ref HyDrawGenData dataHyDraw, string InternalName)
        {
            string Value = "Yes/No";
            int PropDataType = GetPropertyDataTypeID(InternalName);
            if (Operators.CompareString(dataHyDraw.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Compares the value directly with EnumDataType.eYesNo.
        /// </summary>
        public bool IsYesNoProperty(int DataType)
        {
            int Value = (int)HyDrawSystem.PropertySpec.EnumDataType.eYesNo;
            if (Value == DataType)
                return true;
            return false;
        }

        /// <summary>
        /// Looks up the data-type ID by numeric property ID instead of internal name, then compares
        /// the type name with "Number" through the supplied data object.
        /// </summary>
        public bool IsNumericProperty(ref HyDrawGenData dataHyDraw, int PropID)
        {
            string Value = "Number";
            int PropDataType = GetPropertyDataTypeID(PropID);
            if (Operators.CompareString(dataHyDraw.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Looks up the data type by property ID and compares through mvarHyDrawGenData.
        /// </summary>
        public bool IsNumericProperty(int PropID)
        {
            string Value = "Number";
            int PropDataType = GetPropertyDataTypeID(PropID);
            if (Operators.CompareString(mvarHyDrawGenData.GetPropertyTypeByID(PropDataType).ToLower(), Value.ToLower(), false) == 0)
                return true;
            return false;
        }

        /// <summary>
        /// The caller's property collection is processed in order. Mandatory properties are
        /// length-checked and appended to the pending SET clause. The others are written through
        /// UpdatePropertyValueNew when a definition row exists, or through UpdatePropertyValue
        /// otherwise. The first failing check returns false before the final Update Components
        /// statement runs. Any exception produces a modal message box and a false result, with the
        /// message copied into strMsg.
        /// </summary>
        public bool UpdateComponentData(HyDrawSystem.Properties oCompData, int IDModelCode, ref string strMsg, HyDrawSystem.Utilities.EnumUnitType UnitType, bool HyDrawCall = false, bool IsHyDrawUseSQL = false)
        {
            HyDrawSystem.PropertySpec oCompProperty;
            string oSQLInitial;
            DataTable dtPropDetails;
            string oSQLEnd;
            string oSQLFinal;
            int I, loopTo;
            string strLength;
            DataTable dtFieldLength;
            bool MyUpdateComponentDataReturn;
            try
            {
                // These instance fields are assigned on every call and are not restored on exit,
                // so they keep this call's flags for later calls on the same object.
                IsHyDrawCall = HyDrawCall;
                UseSQLInHyDraw = IsHyDrawUseSQL;

                //----------------------
                //2.0 updating components
                //----------------------
                oSQLInitial = "Update Components Set ";
                // Collects "column = value" assignments for the Components table. Only the
                // mandatory-property branch appends to it.
                string oSQL = "";
                // The property definitions are loaded once per call and then searched by
                // InternalName for each property, instead of being queried once per property.
                dtPropDetails = GetProperties();
                {
                    var withBlock = oCompData;
                    for (I = 0, loopTo = withBlock.PropertyCount - 1; I <= loopTo; I++)
                    {
                        oCompProperty = withBlock.get_Item(I);
                        // updating Mandatory properties
                        if (oCompProperty.InternalName == "ModelCode" | oCompProperty.InternalName == "Manufacturer" | oCompProperty.InternalName == "Description" | oCompProperty.InternalName == "BaseModel")
                        {
                            // The column's CHARACTER_MAXIMUM_LENGTH becomes the text limit. When
                            // no metadata row comes back, 255 is used instead.
                            dtFieldLength = GetComponentsLength("Components", oCompProperty.InternalName);
                            if (dtFieldLength is object && dtFieldLength.Rows.Count > 0)
                            {
                                strLength = Conversions.ToString(dtFieldLength.Rows[0]["CHARACTER_MAXIMUM_LENGTH"]);
                            }
                            else
                            {
                                strLength = "255";
                            }

                            int fieldSize = Conversions.ToInteger(strLength);

                            // A property cannot be passed by ref, so Name is copied into a local,
                            // passed by ref, and written back afterwards. Any change the callee
                            // makes to the display name then lands on the property object.
                            bool localUpdateMandatoryProperty() { string argDisplayName = oCompProperty.Name; var ret = UpdateMandatoryProperty(oCompProperty.InternalName, IDModelCode.ToString(), oCompProperty.Value, ref oSQL, ref argDisplayName, (int)oCompProperty.Datatype, fieldSize); oCompProperty.Name = argDisplayName; return ret; }

                            // A true result moves on to the next property. A false result, such as
                            // text over the column limit, stops the whole update before the
                            // Components statement is built.
                            if (localUpdateMandatoryProperty())
                                continue;
                            return false;
                        }

                        // Only for HyDraw calls, number and currency values are rewritten through
                        // ConvertCommaDecimalToDot before unit conversion. The rewrite is stored
                        // back on the property object, so the caller's collection also holds the
                        // converted text.
                        if (HyDrawCall)
                        {
                            if (withBlock.get_Item(I).Datatype == HyDrawSystem.PropertySpec.EnumDataType.eNumber || withBlock.get_Item(I).Datatype == HyDrawSystem.PropertySpec.EnumDataType.eCurrency)
                            {
                                withBlock.get_Item(I).Value = ConvertCommaDecimalToDot(withBlock.get_Item(I).Value);
                            }
                        }

                        // Single quotes are doubled because the name sits inside a DataTable
                        // filter literal. A null InternalName concatenates as empty and filters on
                        // InternalName =''.
                        var r = dtPropDetails.Select("InternalName ='" + oCompProperty.InternalName?.Replace("'", "''") + "'");
                        if (r.Length > 0)
                        {
                            // The value is converted from the caller's unit system to the database
                            // unit before being passed as text, together with the matched
                            // definition rows. A false result aborts the update the same way a
                            // mandatory-property failure does.
                            bool localUpdatePropertyValueNew() { string argDisplayName = oCompProperty.Name; var ret = UpdatePropertyValueNew(r, oCompProperty.InternalName, IDModelCode.ToString(), Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(oCompProperty.InternalName, oCompProperty.Value, UnitType)), (int)oCompProperty.Datatype, ref argDisplayName); oCompProperty.Name = argDisplayName; return ret; }

                            if (localUpdatePropertyValueNew())
                                continue;
                            return false;
                        }

                        // Fallback for properties with no definition row. The raw value is passed
                        // without unit conversion, and the result does not affect the return
                        // value.
                        UpdatePropertyValue(oCompProperty.InternalName, IDModelCode.ToString(), oCompProperty.Value, (int)oCompProperty.Datatype);
                    }
                }

                // For example, with oSQL "ModelCode ='A1',ManufacturerID =7" and ID 12, the final
                // text is "Update Components Set ModelCode ='A1',ManufacturerID =7 Where
                // ModelCodeID = 12".
                oSQLEnd = " Where ModelCodeID = " + IDModelCode.ToString();
                oSQLFinal = oSQLInitial + oSQL + oSQLEnd;
                // The bool returned by the execute call is not read. The method reports true once
                // the statement has been issued without an exception.
                TransactedCommandExicuteNonQuery(oSQLFinal);
                MyUpdateComponentDataReturn = true;
            }
            catch (Exception ex)
            {
                // The exception text is combined with a localized suffix. It is both returned
                // through strMsg and shown in an application-modal box before false is returned.
                strMsg = ex.Message + "  " + oResManager.GetString("ErrorOccurredWhileUpdatingComponentProperties");
                Interaction.MsgBox(strMsg, MsgBoxStyle.ApplicationModal, oResManager.GetString("SaveToLibrary"));
                MyUpdateComponentDataReturn = false;
            }

            return MyUpdateComponentDataReturn;
        }
        // DELETE Comps PROPERTY DETAILS

        public bool DeleteCompTypelink(int compTypeID)
        {
            // Removes every property link of the component type in one statement.
            string oSQl = "Delete From ComponentProperties Where ComponentTypeID = " + compTypeID.ToString();
            return TransactedCommandExicuteNonQuery(oSQl);
        }

        /// <summary>
        /// Removes a single model-property link between one component type and one property.
        /// </summary>
        public bool DeleteModelPropertyCompTypelink(int compTypeID, int propertyID)
        {
            string oSQl = "Delete From ComponentProperties Where ComponentTypeID = " + compTypeID.ToString() + " and PropertyID = " + propertyID.ToString();
            return TransactedCommandExicuteNonQuery(oSQl);
        }

        /// <summary>
        /// Same single-link delete, but against the design-property link table.
        /// </summary>
        public bool DeleteDesignPropertyCompTypelink(int compTypeID, int propertyID)
        {
            string oSQl = "Delete From ComponentDesignProperties Where ComponentTypeID = " + compTypeID.ToString() + " and PropertyID = " + propertyID.ToString();
            return TransactedCommandExicuteNonQuery(oSQl);
        }

        /// <summary>
        /// Removes the accessories owned by this model, meaning rows where it appears as
        /// ModelCodeID.
        /// </summary>
        public bool DeleteAllAccessoryLinks(int modelCodeID)
        {
            string oSQl = "Delete From ComponentAccessories where ModelCodeID = " + modelCodeID.ToString();
            return TransactedCommandExicuteNonQuery(oSQl);
        }

        /// <summary>
        /// Deletion order is: symbol links, rows where this model is someone's accessory, each
        /// non-mandatory property's linked-table rows, its own accessory rows, document links, CAD
        /// links, and finally the Components row. Each step commits separately and only the last
        /// step's result is returned. strMsg is not assigned.
        /// </summary>
        public bool DeleteCompData(int modelCodeID, ref string strMsg)
        {
            if (isCompDataLinkedToSymbol(modelCodeID))
                DeleteModelCodeSymbolLink(modelCodeID);
            // Clears rows where this model is referenced as AccessoryModelCodeID, meaning as an
            // accessory of other models. The model's own accessory list is cleared later by
            // DeleteAllAccessoryLinks.
            if (IsAcceessoryLinkedToAnyModel(modelCodeID))
                DeleteAccessoryToModelLink(modelCodeID);
            int cmpTypeId = GetCompTypeIdByModelCodeID(modelCodeID.ToString());
            // The property list comes from the model's component type, so every property defined
            // for that type is visited, whether or not this model has a value for it.
            var dtPropertiesSpecialTable = GetComponentModelProperties(cmpTypeId);
            string propName = string.Empty;

            for (int k = 0, loopTo = dtPropertiesSpecialTable.Rows.Count - 1; k <= loopTo; k++)
            {
                // Column index 1 of each row is taken as the internal property name and
                // upper-cased.
                propName = dtPropertiesSpecialTable.Rows[k][1].ToString().ToUpper();
                // The four mandatory values are columns of Components itself. They have no linked
                // table and disappear with the final row delete.
                if (propName.ToUpper() != "MODELCODE" & propName.ToUpper() != "MANUFACTURER" & propName.ToUpper() != "DESCRIPTION" & propName.ToUpper() != "BASEMODEL") // Mandatory Properties were not deleteable
                {
                    // A (string, int) argument pair binds to the DeletePropertyLink(object,
                    // object) overload. That overload deletes this model's rows from the
                    // property's linked table.
                    DeletePropertyLink(propName, modelCodeID);
                }
            }

            // delete accessories
            DeleteAllAccessoryLinks(modelCodeID);

            // delete links to docs
            DeleteAllDocsLink(modelCodeID);
            // Delete App CAD addresses
            var oGemodata = new FenvoRa.GeometryData(string.Empty, null, 0);
            // The geometry helper is built with an empty string, null and 0 only to remove CAD
            // file links for the model, and it is disposed right after.
            oGemodata.DeleteAllCADFileLink(modelCodeID);
            oGemodata.Dispose();

            // Only this final delete decides the method's result.
            return DeleteModelCodeByModelCodeID(modelCodeID);
        }

        public bool DeleteAllDocsLink(int modelCodeID)
        {
            // Removes every document link of the model. The Document rows themselves are left in
            // place.
            string oSQL = "Delete From ComponentDocuments Where ModelCodeID = " + modelCodeID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Unlike the other overload, this one takes the property names from the caller's
        /// collection and does not remove document or CAD links before deleting the Components row.
        /// </summary>
        public bool DeleteCompData(int modelCodeID, HyDrawSystem.Properties oCompData, ref string strMsg)
        {
            if (isCompDataLinkedToSymbol(modelCodeID))
                DeleteModelCodeSymbolLink(modelCodeID);
            if (IsAcceessoryLinkedToAnyModel(modelCodeID))
                DeleteAccessoryToModelLink(modelCodeID);
            string propName = string.Empty;
            for (int k = 0, loopTo = oCompData.PropertyCount - 1; k <= loopTo; k++)
            {
                // Names are upper-cased so they can be compared with the upper-case mandatory
                // names on the next line.
                propName = oCompData.get_Item(k).InternalName.ToUpper();
                if (propName.ToUpper() != "MODELCODE" & propName.ToUpper() != "MANUFACTURER" & propName.ToUpper() != "DESCRIPTION" & propName.ToUpper() != "BASEMODEL") // Mandatory Properties were not deleteable
                {
                    DeletePropertyLink(propName, modelCodeID);
                }
            }

            // delete accessories
            DeleteAllAccessoryLinks(modelCodeID);

            return DeleteModelCodeByModelCodeID(modelCodeID);
        }

        /// <summary>
        /// The ID arrives as object and is joined with ConcatenateObject, so its string form is
        /// used as-is. For example, 12 gives "Delete From Components where ModelCodeID = 12".
        /// </summary>
        bool DeleteModelCodeByModelCodeID(object modelCodeID)
        {
            string oSQL;
            oSQL = Conversions.ToString(Operators.ConcatenateObject("Delete From Components where ModelCodeID = ", modelCodeID));
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Reads the property's attribute row to find its linked table, then deletes every row of
        /// the model from that table. An unknown property yields no row and the method returns
        /// false without running SQL.
        /// </summary>
        public bool DeletePropertyLink(object InternalName, object modelCodeID)
        {
            string LinkedTableName = string.Empty;
            string InternalFieldName = string.Empty;
            var dtProperty = GetPropertyAttributes(Conversions.ToString(InternalName));
            if (dtProperty is object && dtProperty.Rows.Count > 0)
            {
                LinkedTableName = dtProperty.Rows[0]["LinkedTableName"].ToString();
                InternalFieldName = dtProperty.Rows[0]["InternalFieldName"].ToString();
                string TableName = dtProperty.Rows[0]["TableName"].ToString();
                if (LinkedTableName is object)
                {
                    string oSQL = Conversions.ToString(Operators.ConcatenateObject("Delete From " + LinkedTableName + " Where modelCodeID = ", modelCodeID));
                    return TransactedCommandExicuteNonQuery(oSQL);
                }
            }

            return false;
        }

        /// <summary>
        /// Same delete as DeletePropertyLink, but driven by rows already selected by the caller. r
        /// must be a DataRow[], or the cast throws InvalidCastException.
        /// </summary>
        public bool DeletePropertyLinkNew(object r, object modelCodeID)
        {
            string LinkedTableName = string.Empty;
            string InternalFieldName = string.Empty;
            var dtProperty = (DataRow[])r;
            if (dtProperty is object && dtProperty.Length > 0)
            {
                LinkedTableName = dtProperty[0]["LinkedTableName"].ToString();
                InternalFieldName = dtProperty[0]["InternalFieldName"].ToString();
                string TableName = dtProperty[0]["TableName"].ToString();
                if (LinkedTableName is object)
                {
                    string oSQL = Conversions.ToString(Operators.ConcatenateObject("Delete From " + LinkedTableName + " Where modelCodeID = ", modelCodeID));
                    return TransactedCommandExicuteNonQuery(oSQL);
                }
            }

            return false;
        }

        /// <summary>
        /// A component type that is still in use is refused with a localized message in StrMsg.
        /// Otherwise its property links and then its ComponentTypes row are deleted in one
        /// transaction. Both deletes must succeed before the commit, and either failure rolls both
        /// back.
        /// </summary>
        public bool DeleteCompType(int compId, ref string StrMsg)
        {
            OleDbTransaction oTrans;
            string sqlCompTye;
            if (!IsComponentTypeUsed(compId))
            {
                try
                {
                    // If a transaction cannot be started, the method returns false before any
                    // statement runs.
                    oTrans = oConn.BeginTransaction();
                }
                catch (Exception)
                {
                    return false;
                }

                // Link rows are removed before the type row, inside the same transaction, so the
                // type and its property links go together or not at all.
                sqlCompTye = "Delete From ComponentProperties where componentTypeID=" + compId.ToString();
                if (CommandExicuteNonQuery(sqlCompTye, oTrans) == true)
                {
                    sqlCompTye = "Delete From ComponentTypes where componentTypeID=" + compId.ToString();
                    if (CommandExicuteNonQuery(sqlCompTye, oTrans) == true)
                    {
                        oTrans.Commit();
                        oTrans.Dispose();
                        return true;
                    }
                    else
                    {
                        oTrans.Rollback();
                        oTrans.Dispose();
                        return false;
                    }
                }
                else
                {
                    oTrans.Rollback();
                    oTrans.Dispose();
                    return false;
                }
            }
            else
            {
                StrMsg = oResManager.GetString("ComponentTypeLinkedToAModelCannotBeDeleted");
                return false;
            }
        }

        /// <summary>
        /// The internal name, ID, table names and master-list flag are all resolved before the
        /// transaction opens. Inside it, the method deletes component-type links (only when some
        /// exist), the Properties row, the linked value table, and the master table when the
        /// property has a master list. Any failed step rolls back and returns false.
        /// </summary>
        public bool DeleteModelProperty(string displayName, ref string strMsg)
        {
            string internalName = GetPropertyInternalName(displayName);
            int PropertyId = GetPropertyID(displayName);
            string LinkedTableName = string.Empty;
            string InternalFieldName = string.Empty;
            // Besides returning the master table name, GetTableName fills LinkedTableName and
            // InternalFieldName through the ref arguments. The linked name is needed for the Drop
            // Table further down.
            string TableName = GetTableName(internalName, ref LinkedTableName, ref InternalFieldName);
            var dtPropertyData = GetLinkedComponentTypeIDsForModelProperty(PropertyId);
            bool isMaterList = IsPRopertyHasMasterList(internalName);
            try
            {
                OleDbTransaction oTrans = null;
                oTrans = oConn.BeginTransaction();
                // The ComponentProperties delete is skipped when no component type uses the
                // property, so a property with no links goes straight to the Properties delete.
                if (dtPropertyData is object && dtPropertyData.Rows.Count > 0)
                {
                    string sqlCompProp = "Delete From ComponentProperties Where PropertyID = " + PropertyId.ToString();
                    if (!CommandExicuteNonQuery(sqlCompProp, oTrans))
                    {
                        oTrans.Rollback();
                        oTrans.Dispose();
                        return false;
                    }
                }

                string sqlProp = "Delete From Properties Where PropertyID = " + PropertyId.ToString();
                // Delete The Propertty From the Component Model Properties Table
                if (CommandExicuteNonQuery(sqlProp, oTrans))
                {
                    // The table holding the per-model values of this property is dropped inside
                    // the same transaction as the row deletes.
                    string linkTableName = "Drop Table " + LinkedTableName;
                    if (CommandExicuteNonQuery(linkTableName, oTrans))
                    {
                        if (isMaterList)
                        {
                            // Only properties with a master list have a separate value table to
                            // drop.
                            string masterTable = "Drop Table " + TableName;
                            if (CommandExicuteNonQuery(masterTable, oTrans))
                            {
                                oTrans.Commit();
                                return true;
                            }
                            else
                            {
                                oTrans.Rollback();
                                oTrans.Dispose();
                                return false;
                            }
                        }
                        else
                        {
                            oTrans.Commit();
                            return true;
                        }
                    }
                    else
                    {
                        oTrans.Rollback();
                        oTrans.Dispose();
                        return false;
                    }
                }
                else
                {
                    oTrans.Rollback();
                    oTrans.Dispose();
                    return false;
                }
            }
            catch (Exception)
            {
                // An exception anywhere in the sequence, including BeginTransaction, yields false,
                // and strMsg is left unassigned.
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as DeleteModelProperty, but for design properties, and drops no
        /// tables. There is no try/catch here, so an exception from BeginTransaction or an execute
        /// call reaches the caller.
        /// </summary>
        public bool DeleteDesignProperty(string displayName, ref string strMsg)
        {
            int PropertyId = GetDesignPropertyID(displayName);
            var dtPropertyData = GetLinkedComponentTypeIDsForDesignProperty(PropertyId);
            OleDbTransaction oTrans = null;
            oTrans = oConn.BeginTransaction();
            if (dtPropertyData is object && dtPropertyData.Rows.Count > 0)
            {
                // Link rows go first so the DesignProperties row is never deleted while links
                // remain in the same committed change.
                string sqlCompProp = "Delete From ComponentDesignProperties Where PropertyID = " + PropertyId.ToString();
                if (!CommandExicuteNonQuery(sqlCompProp, oTrans))
                {
                    oTrans.Rollback();
                    oTrans.Dispose();
                    return false;
                }
            }

            string sql = "Delete From DesignProperties Where PropertyID = " + PropertyId.ToString();
            if (CommandExicuteNonQuery(sql, oTrans))
            {
                oTrans.Commit();
                oTrans.Dispose();
                return true;
            }
            else
            {
                oTrans.Rollback();
                oTrans.Dispose();
                return false;
            }
        }

        /// <summary>
        /// Removes the property from every component type. The execute result is discarded because
        /// the method returns nothing.
        /// </summary>
        public void DeletePropertyLink(int propId)
        {
            string sql = "Delete From ComponentProperties Where PropertyID=" + propId.ToString();
            TransactedCommandExicuteNonQuery(sql);
        }

        /// <summary>
        /// Deletes rows where this ID is the accessory, regardless of which model owns the link.
        /// </summary>
        public bool DeleteAccessoryToModelLink(int AccessoryID)
        {
            string oSQL = "Delete From ComponentAccessories Where AccessoryModelCodeID = " + AccessoryID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Removes exactly one owner-to-accessory pairing.
        /// </summary>
        public bool DeleteAccessoryLink(int modelCodeID, int AccessoryID)
        {
            string oSQL = "Delete From ComponentAccessories Where ModelCodeID = " + modelCodeID.ToString() + " and AccessoryModelCodeID = " + AccessoryID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Removes every symbol link of the model across all libraries.
        /// </summary>
        public bool DeleteModelCodeSymbolLink(int modelCodeID)
        {
            string oSQL = "Delete From SymbolComponentLink Where ModelCodeID = " + modelCodeID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Narrows the delete to one symbol in one library. The symbol name is quoted through
        /// MComponent.AddQuotes.
        /// </summary>
        public bool DeleteModelCodeSymbolLink(int modelCodeID, string SymbolName, int LibraryID)
        {
            string oSQL = "Delete From SymbolComponentLink Where ModelCodeID = " + modelCodeID.ToString() + " and LibraryId = " + LibraryID.ToString() + " and SymbolName =" + FenvoRa.MComponent.AddQuotes(SymbolName);
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Removes the symbol's links to every model within the given library.
        /// </summary>
        public bool DeleteModelCodeSymbolLink(string SymbolName, int LibraryID)
        {
            string oSQL = "Delete From SymbolComponentLink Where  LibraryId = " + LibraryID.ToString() + " and SymbolName =" + FenvoRa.MComponent.AddQuotes(SymbolName);
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Removes one model-to-document link and leaves the Document row itself.
        /// </summary>
        public bool DeleteDocsLink(int modelCodeID, int DocsID)
        {
            string oSQL = "Delete From ComponentDocuments Where ModelCodeID = " + modelCodeID.ToString() + " and DocumentID = " + DocsID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Deletes document subfolders that are not in use, then root folders that are not in use.
        /// Subfolders are pruned first, so each root-folder usage check runs after unused
        /// subfolders are already gone. A null table from either lookup skips that pass.
        /// </summary>
        public void CleanRootFolders()
        {
            var dtSubFolder = GetDocumentSubFolders();
            if (dtSubFolder is object)
            {
                for (int i = 0, loopTo = dtSubFolder.Rows.Count - 1; i <= loopTo; i++)
                {
                    int subFolderId = Conversions.ToInteger(dtSubFolder.Rows[i]["SubFolderID"]);
                    if (!isDocumentSubFolderUsed(subFolderId))
                    {
                        DeleteDocsSubFolder(subFolderId);
                    }
                }
            }

            var dtRootFolder = GetDocumentRootFolders();
            if (dtRootFolder is object)
            {
                for (int i = 0, loopTo1 = dtRootFolder.Rows.Count - 1; i <= loopTo1; i++)
                {
                    int folderId = Conversions.ToInteger(dtRootFolder.Rows[i]["FolderID"]);
                    if (!isDocumentRootFolderUsed(folderId))
                    {
                        DeleteDocsRootFolder(folderId);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes only the Document row. Links in ComponentDocuments are handled by DeleteDocsLink
        /// and DeleteAllDocsLink.
        /// </summary>
        public bool DeleteDocument(int DocsID)
        {
            string sql = "Delete From Document Where DocumentID = " + DocsID.ToString();
            return TransactedCommandExicuteNonQuery(sql);
        }

        /// <summary>
        /// Quotes are doubled for the SQL literal, so A'B becomes 'A''B'. A null name throws
        /// NullReferenceException.
        /// </summary>
        public bool DeleteManufacturer(string manufacturer)
        {
            string sql = "Delete From Manufacturer Where Manufacturer ='" + manufacturer.Replace("'", "''") + "'";
            return TransactedCommandExicuteNonQuery(sql);
        }

        /// <summary>
        /// Resolves the cavity's ID in its master table, then counts rows in the linked table whose
        /// column is the table name plus "ID". With the table named CavityName, that column is
        /// CavityNameID. Any count above zero shows a modal message and blocks the delete.
        /// </summary>
        public bool DeleteCavity(string Name)
        {
            string LinkedTableName = string.Empty;
            string InternalFieldName = string.Empty;
            string TableName = GetTableName("CavityName", ref LinkedTableName, ref InternalFieldName);
            int cavityId = GetMasterPropertyID(TableName, InternalFieldName, Name);
            string strCount = "Select Count( *) From " + LinkedTableName + " Where " + TableName + "ID =" + cavityId.ToString();
            if (GetIntegerValueUsingCommandExecuteScalar(strCount) > 0)
            {
                Interaction.MsgBox(oResManager.GetString("CavityLinkedToAModelCannotBeDeleted"), MsgBoxStyle.ApplicationModal, oResManager.GetString("ManageCavities"));
                return false;
            }

            // A null name becomes an empty literal, so the delete targets CavityName = ''.
            string sql = "Delete From CavityName Where CavityName ='" + Name?.Replace("'", "''") + "'";
            return TransactedCommandExicuteNonQuery(sql);
        }

        /// <summary>
        /// Generalizes DeleteCavity to any master-list property. A value still referenced by a
        /// model is refused with a message box, and otherwise the value's row is deleted from the
        /// master table.
        /// </summary>
        public bool DeletePropertyValueFromMaster(string internalName, string valueData)
        {
            string LinkedTableName = string.Empty;
            string InternalFieldName = string.Empty;
            string TableName = GetTableName(internalName, ref LinkedTableName, ref InternalFieldName);
            int iD = GetMasterPropertyID(TableName, InternalFieldName, valueData);
            string strCount = "Select Count( *) From " + LinkedTableName + " Where " + TableName + "ID =" + iD.ToString();
            if (GetIntegerValueUsingCommandExecuteScalar(strCount) > 0)
            {
                Interaction.MsgBox(oResManager.GetString("ItemLinkedToAModelCannotBeDeleted"), MsgBoxStyle.ApplicationModal, oResManager.GetString("ManagePropertyList"));
                return false;
            }

            string oSQL = "Delete From " + TableName + " Where " + InternalFieldName + " = ";
            oSQL = oSQL + "'" + valueData.Replace("'", "''") + "'";
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// The old type name is resolved to its ID within the application first. Only the name
        /// column is rewritten, and all links keep pointing at the same ComponentTypeID.
        /// </summary>
        public bool UpdateComponentType(string newcompType, string oldcompType, int ApplicationId)
        {
            string oSQL;
            int oldCompTypeID = GetCompTypeIDFromCompType(oldcompType, ApplicationId);
            oSQL = "Update ComponentTypes Set ComponentType='" + newcompType?.Replace("'", "''") + "' Where ComponentTypeID = " + oldCompTypeID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Also updates the code and the symbol flag. The flag is written as the literal text
        /// produced by MComponent.GetBooleanValue.
        /// </summary>
        public bool UpdateComponentType(string newcompType, string oldcompType, string CompCode, bool hasSymbol, int ApplicationId)
        {
            string oSQL;
            int oldCompTypeID = GetCompTypeIDFromCompType(oldcompType, ApplicationId);
            oSQL = "Update ComponentTypes Set ComponentType='" + newcompType?.Replace("'", "''") + "', ComponentCode = '" + CompCode?.Replace("'", "''") + "', Hassymbol = " + FenvoRa.MComponent.GetBooleanValue(hasSymbol).ToString() + " Where ComponentTypeID = " + oldCompTypeID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Additionally moves the type to another group and sets IsSubSystems, all in one Update
        /// statement keyed by the old type's ID.
        /// </summary>
        public bool UpdateComponentType(string newcompType, int compGroupId, string oldcompType, string CompCode, bool hasSymbol, int ApplicationId, bool IsSubSystems)
        {
            string oSQL;
            int oldCompTypeID = GetCompTypeIDFromCompType(oldcompType, ApplicationId);
            oSQL = "Update ComponentTypes Set ComponentType='" + newcompType?.Replace("'", "''") + "', ComponentCode = '" + CompCode?.Replace("'", "''") + "', Hassymbol = " + FenvoRa.MComponent.GetBooleanValue(hasSymbol).ToString() + ", ComponentTypeGroupID = " + compGroupId.ToString() + ", IsSubSystems = " + FenvoRa.MComponent.GetBooleanValue(IsSubSystems).ToString() + " Where ComponentTypeID = " + oldCompTypeID.ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Builds an assignment without executing it. The value's quotes are doubled, the length is
        /// checked, and a condition is formed for ModelCode, Manufacturer (as ManufacturerID) or
        /// another named column. It is then appended to oSQL with a comma when oSQL already holds
        /// text. The modelCodeID argument does not appear in the generated text.
        /// </summary>
        public bool UpdateMandatoryProperty(string PropertyInternalName, string modelCodeID, string oValue, ref string oSQL, [Optional, DefaultParameterValue("")] ref string displayName, int datatype = 0, int maxValue = 0)
        {
            int returnId;
            const string TableName = "Manufacturer";
            string strCondition = string.Empty;

            // The length check below runs on the escaped text. For example, "it's" is 4
            // characters, becomes "it''s", and is counted as 5.
            oValue = oValue.Replace("'", "''");
            // Number and Yes/No values skip the limit. With the default maxValue of 0, any
            // non-empty text of another type fails, so callers pass the column size, such as 255
            // from the metadata fallback.
            if ((oValue.Length > maxValue) & (datatype != (int)HyDrawSystem.PropertySpec.EnumDataType.eNumber) & (datatype != (int)HyDrawSystem.PropertySpec.EnumDataType.eYesNo))
            {
                Interaction.MsgBox(oResManager.GetString("TextLengthOf") + displayName + oResManager.GetString("ExceedsTheCharacterLimitOf") + maxValue.ToString() + ".", MsgBoxStyle.ApplicationModal, oResManager.GetString("SaveToLibrary"));
                return false;
            }

            if (PropertyInternalName.ToUpper() == "MODELCODE")
            {
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    // With the SQL library, the N prefix marks a Unicode literal in SQL Server.
                    strCondition = "ModelCode =N'" + oValue + "'";
                }
                else
                {
                    strCondition = "ModelCode ='" + oValue + "'";
                }
            }
            else if (PropertyInternalName.ToUpper() == "MANUFACTURER")
            {
                // The manufacturer name is stored as a key. Its ID is looked up in the
                // Manufacturer master table and written to ManufacturerID.
                returnId = GetMasterPropertyID(TableName, "Manufacturer", oValue);
                strCondition = "ManufacturerID =" + returnId.ToString();
            }
            else if (FenvoRa.MComponent.UseSQLLibrary)
            {
                strCondition = PropertyInternalName + " =N'" + oValue + "'";
            }
            else
            {
                strCondition = PropertyInternalName + " ='" + oValue + "'";
            }

            // The first assignment goes in without a leading comma. Later ones are
            // comma-separated, for example "ModelCode ='A1',Description ='X'".
            if (string.IsNullOrEmpty(oSQL.Trim()))
            {
                oSQL = oSQL + strCondition;
            }
            else
            {
                oSQL = oSQL + "," + strCondition;
            }

            return true;
        }

        /// <summary>
        /// Immediate variant that builds and runs a complete Update Components statement for one
        /// column. int.Parse normalizes the ID text, so " 12" becomes "12", and non-numeric input
        /// throws FormatException. A null value is written as an empty literal.
        /// </summary>
        public bool UpdateMandatoryProperty(string PropertyInternalName, string modelCodeID, string oValue)
        {
            int returnId;
            const string TableName = "Manufacturer";
            string oSQL = string.Empty;
            modelCodeID = int.Parse(modelCodeID).ToString();
            oValue = oValue?.Replace("'", "''");
            if (PropertyInternalName.ToUpper() == "MODELCODE")
            {
                if (FenvoRa.MComponent.UseSQLLibrary)
                {
                    oSQL = "Update Components Set ModelCode =N'" + oValue + "' Where ModelCodeID=" + modelCodeID;
                }
                else
                {
                    oSQL = "Update Components Set ModelCode ='" + oValue + "' Where ModelCodeID=" + modelCodeID;
                }
            }
            else if (PropertyInternalName.ToUpper() == "MANUFACTURER")
            {
                returnId = GetMasterPropertyID(TableName, "Manufacturer", oValue);
                oSQL = "Update Components Set ManufacturerID =" + returnId.ToString() + " Where ModelCodeID=" + modelCodeID;
            }
            else if (FenvoRa.MComponent.UseSQLLibrary)
            {
                oSQL = "Update Components Set " + PropertyInternalName + " =N'" + oValue + "' Where ModelCodeID=" + modelCodeID;
            }
            else
            {
                oSQL = "Update Components Set " + PropertyInternalName + " ='" + oValue + "' Where ModelCodeID=" + modelCodeID;
            }

            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// int.Parse rejects a non-numeric model ID with a FormatException before any SQL is run.
        /// </summary>
        public bool UpdateModelApplication(string modelCodeID, int ApplicationID)
        {
            string oSQL = "Update Components Set ApplicationID =" + ApplicationID.ToString() + " Where ModelCodeID=" + int.Parse(modelCodeID).ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Reassigns the model to another component type by ID. The ID text is parsed and
        /// re-formatted the same way.
        /// </summary>
        public bool UpdateModelComponentType(string modelCodeID, int ComponentTypeID)
        {
            string oSQL = "Update Components Set ComponentTypeID =" + ComponentTypeID.ToString() + " Where ModelCodeID=" + int.Parse(modelCodeID).ToString();
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Renames the cavity and sets its DefinedBy category in one statement, matching the row by
        /// its old name.
        /// </summary>
        public bool UpdateCavityName(string oldName, string newName, string category)
        {
            string oSQL = "Update CavityName Set CavityName ='" + newName?.Replace("'", "''") + "', DefinedBy ='" + category?.Replace("'", "''") + "' Where CavityName ='" + oldName?.Replace("'", "''") + "'";
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// Rewrites the manufacturer name in the master row. Models reference it through
        /// ManufacturerID, so they follow the new name.
        /// </summary>
        public bool UpdateManufacturer(string oldManufacturer, string newManufacturer)
        {
            string oSQL = "Update Manufacturer Set Manufacturer ='" + newManufacturer.Replace("'", "''") + "' Where Manufacturer ='" + oldManufacturer.Replace("'", "''") + "'";
            return TransactedCommandExicuteNonQuery(oSQL);
        }

        /// <summary>
        /// When the old value exists in the property's master table, it is renamed in place.
        /// Otherwise the new value is inserted as a fresh master entry through
        /// InsertMasterPropertyValue.
        /// </summary>
        public bool UpdateMasterPropertyValue(string internalName, string oldPropertyValue, string newPropertyValue)
        {
            string LinkedTableName = string.Empty;
            string InternalFieldName = string.Empty;
            string TableName = GetTableName(internalName, ref LinkedTableName, ref InternalFieldName);
            if (IsMasterPropertyValueExists(TableName, InternalFieldName, oldPropertyValue))
            {
                string oSQL = "Update " + TableName + " Set " + InternalFieldName + " = '" + newPropertyValue.Replace("'", "''") + "' Where " + InternalFieldName + " = '" + oldPropertyValue.Replace("'", "''") + "'";
                return TransactedCommandExicuteNonQuery(oSQL);
            }
            else
            {
                return InsertMasterPropertyValue(internalName, newPropertyValue);
            }
        }
    }
}
