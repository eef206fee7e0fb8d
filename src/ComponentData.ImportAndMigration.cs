/*
 * Imports and migrates component data. It splits component type groups by medium, reads model
 * property definitions from an Access file, writes imported property values, registers documents,
 * groups and properties, and detects and runs the migration. Most writes are built as SQL text
 * with apostrophes doubled and are sent through TransactedCommandExicuteNonQuery, while reads go
 * through scalar or adapter helpers. All of them share the class's oConn connection.
 * FillUsingAdapterAndReturnDataTableImport closes it and reopens it on the Access file at a given
 * path, so later work on oConn targets that file. UpdatetoCAD2018 shows the update dialog only
 * when IsDataAlreadyMigratedInCAD2018 finds no IsSubsystems column in ComponentTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using HyDrawSystem;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Office.Interop.Access.Dao;
using VestLocalization;
using FenroVel;
using FenvoRa;
using System.IO;

namespace FenroVel
{
    public partial class ComponentData: IDisposable
    {
        /// <summary>
        /// Splits one component type group row by medium. The first recognised code among H, P and
        /// E converts the existing group in place. Each later recognised code creates a sibling
        /// group, named as the original plus the code, and moves the matching application's
        /// component types onto it. Example: codes {"H","E"} with row GroupInternalName "Valves"
        /// and ID 7. "Valves" gets MediumCode 'H'. Then "ValvesE" is inserted, its ID (say 42) is
        /// read back, and ComponentTypes with group 7 and ApplicationID 3 are repointed to 42.
        /// </summary>
        private void AddNewRowsForMultipleComponentGroupType(Collection componentGroups, DataRow row)
        {
            string sqlString;
            // Stays false until the first recognised code has updated the original row; from then
            // on every recognised code inserts a new group instead. Codes other than H, P and E
            // leave it unchanged.
            bool check = false;

            foreach (string componentGroup in componentGroups)
            {
                // A null entry is compared as an empty string, so it matches no case and is
                // skipped.
                switch (componentGroup ?? "")
                {
                    case "H":
                        {
                            if (check == true)
                            {
                                // The new group copies the display name and the accessory and
                                // subsystem flags from the source row. It sets only IsHydraulic,
                                // and appends H both to the internal name and as MediumCode.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("INSERT INTO ComponentTypeGroup (GroupInternalName,GroupDisplayName,IsHydraulic,IsPneumatic,IsElectrical,IsAccessory,IsSubSystems,MediumCode) VALUES('", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "H','"), EscapeSqlText(Conversions.ToString(row["GroupDisplayName"]))), "',"), MComponent.GetBooleanValue(true)), ","), MComponent.GetBooleanValue(false)), ","), MComponent.GetBooleanValue(false)), ","), MComponent.GetBooleanValue(Conversions.ToBoolean(row["IsAccessory"]))), ","), MComponent.GetBooleanValue(Conversions.ToBoolean(row["IsSubSystems"]))), ",'H')"));
                                TransactedCommandExicuteNonQuery(sqlString);
                                // The ID is read back by the suffixed internal name, so this name
                                // must match the one built in the insert above.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("SELECT ID FROM ComponentTypeGroup WHERE GroupInternalName ='", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "H'"));
                                int CmptGroupId;
                                CmptGroupId = Conversions.ToInteger(GetValueUsingCommandExecuteScalar(sqlString));
                                // Only component types of application 1 that still point at the
                                // source group's ID move to the new group; row["ID"] is spliced in
                                // unquoted as the group key.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("UPDATE ComponentTypes SET ComponentTypeGroupID=" + CmptGroupId + " WHERE ComponentTypeGroupID=", row["ID"]), " AND ApplicationID= 1"));
                                TransactedCommandExicuteNonQuery(sqlString);
                            }
                            else
                            {
                                // The first hydraulic code keeps the source row and its ID, so its
                                // component types need no repointing; only MediumCode and the
                                // other two medium flags change.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("UPDATE ComponentTypeGroup Set MediumCode='H', IsPneumatic=" + MComponent.GetBooleanValue(false) + ", IsElectrical=" + MComponent.GetBooleanValue(false) + " WHERE GroupInternalName='", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "'"));
                                TransactedCommandExicuteNonQuery(sqlString);
                                check = true;
                            }

                            break;
                        }

                    // Pneumatic code: same steps as the hydraulic case, with IsPneumatic set, P as
                    // suffix and MediumCode, and application 2's component types moved.
                    case "P":
                        {
                            if (check == true)
                            {
                                // The inserted pneumatic group copies display name, accessory and
                                // subsystem flags from the source row, with only IsPneumatic true.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("INSERT INTO ComponentTypeGroup (GroupInternalName,GroupDisplayName,IsHydraulic,IsPneumatic,IsElectrical,IsAccessory,IsSubSystems,MediumCode) VALUES('", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "P','"), EscapeSqlText(Conversions.ToString(row["GroupDisplayName"]))), "',"), MComponent.GetBooleanValue(false)), ","), MComponent.GetBooleanValue(true)), ","), MComponent.GetBooleanValue(false)), ","), MComponent.GetBooleanValue(Conversions.ToBoolean(row["IsAccessory"]))), ","), MComponent.GetBooleanValue(Conversions.ToBoolean(row["IsSubSystems"]))), ",'P')"));
                                TransactedCommandExicuteNonQuery(sqlString);
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("SELECT ID FROM ComponentTypeGroup WHERE GroupInternalName ='", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "P'"));
                                int CmptGroupId;
                                CmptGroupId = Conversions.ToInteger(GetValueUsingCommandExecuteScalar(sqlString));
                                // Repoints only application 2 types still on the source group ID
                                // to the newly inserted P group.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("UPDATE ComponentTypes SET ComponentTypeGroupID=" + CmptGroupId + " WHERE ComponentTypeGroupID=", row["ID"]), " AND ApplicationID= 2"));
                                TransactedCommandExicuteNonQuery(sqlString);
                            }
                            else
                            {
                                // The first pneumatic code keeps the source row, clearing
                                // IsHydraulic and IsElectrical and setting MediumCode to P.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("UPDATE ComponentTypeGroup Set MediumCode='P', IsHydraulic=" + MComponent.GetBooleanValue(false) + ", IsElectrical=" + MComponent.GetBooleanValue(false) + " WHERE GroupInternalName='", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "'"));
                                TransactedCommandExicuteNonQuery(sqlString);
                                check = true;
                            }

                            break;
                        }

                    // Electrical code: same steps with IsElectrical set, E as suffix and
                    // MediumCode, and application 3's component types moved.
                    case "E":
                        {
                            if (check == true)
                            {
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject("INSERT INTO ComponentTypeGroup (GroupInternalName,GroupDisplayName,IsHydraulic,IsPneumatic,IsElectrical,IsAccessory,IsSubSystems,MediumCode) VALUES('", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "E','"), EscapeSqlText(Conversions.ToString(row["GroupDisplayName"]))), "',"), MComponent.GetBooleanValue(false)), ","), MComponent.GetBooleanValue(false)), ","), MComponent.GetBooleanValue(true)), ","), MComponent.GetBooleanValue(Conversions.ToBoolean(row["IsAccessory"]))), ","), MComponent.GetBooleanValue(Conversions.ToBoolean(row["IsSubSystems"]))), ",'E')"));
                                TransactedCommandExicuteNonQuery(sqlString);
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("SELECT ID FROM ComponentTypeGroup WHERE GroupInternalName ='", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "E'"));
                                int CmptGroupId;
                                CmptGroupId = Conversions.ToInteger(GetValueUsingCommandExecuteScalar(sqlString));
                                // Repoints only application 3 types still on the source group ID
                                // to the newly inserted E group.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("UPDATE ComponentTypes SET ComponentTypeGroupID=" + CmptGroupId + " WHERE ComponentTypeGroupID=", row["ID"]), " AND ApplicationID= 3"));
                                TransactedCommandExicuteNonQuery(sqlString);
                            }
                            else
                            {
                                // The first electrical code keeps the source row, clearing
                                // IsHydraulic and IsPneumatic and setting MediumCode to E.
                                sqlString = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("UPDATE ComponentTypeGroup Set MediumCode='E', IsHydraulic=" + MComponent.GetBooleanValue(false) + ", IsPneumatic=" + MComponent.GetBooleanValue(false) + " WHERE GroupInternalName='", EscapeSqlText(Conversions.ToString(row["GroupInternalName"]))), "'"));
                                TransactedCommandExicuteNonQuery(sqlString);
                                check = true;
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Looks up a group's MediumCode by internal name. The return type is object, but every
        /// path yields a string: a null scalar result and any exception both give an empty string.
        /// </summary>
        public object GetMediumCode(string componentGroup)
        {
            string sqlString;
            try
            {
                string mediumCode = string.Empty;
                // Apostrophes in the name are doubled so it stays inside the SQL literal; a null
                // name adds nothing, so the query matches an empty internal name.
                sqlString = "SELECT MediumCode FROM ComponentTypeGroup WHERE GroupInternalName ='" + componentGroup?.Replace("'", "''") + "'";
                mediumCode = Conversions.ToString(GetValueUsingCommandExecuteScalar(sqlString));
                if (mediumCode is null)
                    return string.Empty;
                else
                    return mediumCode;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// To Get The Comoponent Code From Component Type Name
        /// </summary>
        /// <param name="ComponentType">Component Type Name</param>
        /// <returns>Componene Code Value From ComponentTypeName</returns>
        public string GetComponentCodeFromComponentType(string ComponentType)
        {
            // Apostrophes are doubled to keep the name inside the literal; a null type name
            // produces a comparison against an empty string.
            string oSQl = "Select ComponentCode From ComponentTypes Where ComponentType = '" + ComponentType?.Replace("'", "''") + "'";
            return GetStringValueUsingCommandExecuteScalar(oSQl);
        }
        /// <summary>
        /// Drops the two named zero-length check constraints on the Prefix and Suffix columns of
        /// DisplayPropertyInfo. Each statement first checks sys.objects in the dbo schema, so it
        /// does nothing when the constraint is already gone and can be run repeatedly. The
        /// sys.objects catalog and IF EXISTS form are SQL Server syntax.
        /// </summary>
        public void RemoveZeroLengthConstraints()
        {
            string s;
            //Removing Any Zero length Constraint created in Error on Database
            s = "If EXISTS(SELECT * FROM sys.objects so JOIN sys.schemas sc ON so.schema_id = sc.schema_id WHERE so.name = N'SSMA_CC$DisplayPropertyInfo$Prefix$disallow_zero_length' AND sc.name = N'dbo' AND type in (N'C'))";
            s += "ALTER TABLE DisplayPropertyInfo DROP CONSTRAINT [SSMA_CC$DisplayPropertyInfo$Prefix$disallow_zero_length]";
            TransactedCommandExicuteNonQuery(s);
            s = "If EXISTS(SELECT * FROM sys.objects so JOIN sys.schemas sc ON so.schema_id = sc.schema_id WHERE so.name = N'SSMA_CC$DisplayPropertyInfo$Suffix$disallow_zero_length' AND sc.name = N'dbo' AND type in (N'C'))";
            s += "ALTER TABLE DisplayPropertyInfo DROP CONSTRAINT [SSMA_CC$DisplayPropertyInfo$Suffix$disallow_zero_length]";
            TransactedCommandExicuteNonQuery(s);
        }

        /// <summary>
        /// Get Model Code Properties List For Importing Parts From Another DB
        /// </summary>
        /// <param name="CompleteModelcode">Model Code As String</param>
        /// <param name="unitType">Units Of Presentation</param>
        /// <param name="modelcodeID">If Model Code Already Exists</param>
        /// <param name="compTypeID">Valve. Electical Connector Etc,.</param>
        /// <returns>Property List Filled With Values For Model Code</returns>
        public HyDrawSystem.Properties GetModelPropertiesImport(string CompleteModelcode, HyDrawSystem.Utilities.EnumUnitType unitType, int modelcodeID, int compTypeID,string path)
        {
            // Builds the property list for one imported model from the property definitions in the
            // Access file at path. Each definition becomes a PropertySpec; numeric types carry
            // their default unit in the name. MODELCODE takes the full model code, and other
            // properties take stored custom data for modelcodeID after unit conversion.
            var oProperties = new HyDrawSystem.Properties();
            // A model code of only whitespace counts as empty and gives an empty list, as does a
            // component type ID of 0.
            if (string.IsNullOrEmpty(CompleteModelcode.Trim()))
                return oProperties;          // returning the empty properties list

            if (compTypeID == 0)
                return oProperties;       // returning empty properties list

            // Getting Model Properties for ValveId And add it to properties as a propertyspec.
            DataTable oDataTable;
            // Reading the definitions reopens the shared connection on the file at path, so later
            // work through oConn uses that file.
            oDataTable = GetComponentModelPropertiesImport(compTypeID,path);
            for (int oIndex = 0, loopTo = oDataTable.Rows.Count - 1; oIndex <= loopTo; oIndex++)
            {
                var oProperty = new PropertySpec();
                // Adding InternalName, Displayable, Visible values.
                oProperty.InternalName = Conversions.ToString(oDataTable.Rows[oIndex]["InternalName"]);
                oProperty.Displayable = Conversions.ToBoolean(oDataTable.Rows[oIndex]["DisplayProperty"]);
                oProperty.Visible = Conversions.ToBoolean(oDataTable.Rows[oIndex]["IsVisible"]);
                oProperty.SortKey = Conversions.ToInteger(oDataTable.Rows[oIndex]["SortKey"]);


                // depends upon DataType Present Value
                oProperty.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(oDataTable.Rows[oIndex]["PropertyDataType"]);
                oProperty.UnitCategory = Conversions.ToInteger(oDataTable.Rows[oIndex]["UnitCategory"]);
                // Numeric properties show their unit in braces: DisplayName "Pressure" with
                // default unit "bar" becomes "Pressure {bar}"; a blank unit leaves the display
                // name alone.
                if (oProperty.Datatype == HyDrawSystem.PropertySpec.EnumDataType.edtNumeric)
                {
                    int UnitCategory = Conversions.ToInteger(oDataTable.Rows[oIndex]["UnitCategory"]);
                    // The default unit depends on the property's unit category and the requested
                    // unit type.
                    string sUnit = mvarHyDrawGenData.GetDefaultUnit(UnitCategory, unitType);
                    if (string.IsNullOrEmpty(sUnit.Trim()))
                        oProperty.Name = Conversions.ToString(oDataTable.Rows[oIndex]["DisplayName"]);
                    else
                        oProperty.Name = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(oDataTable.Rows[oIndex]["DisplayName"], " {"), sUnit), "}"));
                }
                else
                {
                    oProperty.Name = Conversions.ToString(oDataTable.Rows[oIndex]["DisplayName"]);
                }

                // setting up PropertySpec.Value

                switch (oProperty.InternalName.ToUpper() ?? "")
                {
                    case "MODELCODE":
                        {
                            oProperty.Value = CompleteModelcode;
                            break;
                        }

                    default:
                        {
                            // Getting property Value from custom property table.
                            string sCustPropData;
                            // An empty result leaves Value as it was, so the spec keeps its
                            // default value.
                            sCustPropData = GetCustPropDataByModelCodeID(modelcodeID.ToString(), oProperty.InternalName);
                            if (!string.IsNullOrEmpty(sCustPropData))
                            {
                                // Stored data is passed through
                                // ConvertValueFromCurntUnitToDataBaseUnit with the requested unit
                                // type before it becomes the value.
                                oProperty.Value = Conversions.ToString(ConvertValueFromCurntUnitToDataBaseUnit(oProperty.InternalName, sCustPropData, unitType));
                            }
                            break;
                        }
                }

                // Records the value the spec starts with once it has been filled.
                oProperty.InitalValue = oProperty.Value;
                oProperties.AddProperty(oProperty);
                oProperty = null;
            } // for
            return oProperties;
        }

        /// <summary>
        /// Gets the Property
        /// ComponentTypeID, InternalName,DisplayName,DisplayProperty,UseMasterList, PropertyDataType, UnitCategory, PropertyGroups.SortKey, PropertyGroups.IsVisible
        /// FROM Properties, ComponentModelProperties, Property_Groups Where 
        /// ComponentProperties.ComponentTypeId
        /// </summary>
        /// <param name="comTypeId">ComponentTypeId on Which Component Properties are to be Retrived</param>
        /// <returns>Datatable having componentproperties with propertytype unitcategory namely propertyid, internalname,displayname,
        /// displayableproperty,
        /// usemasterlist,propertydatatype,unitcategory,displayproperty in order as given above</returns>
        public DataTable GetComponentModelPropertiesImport(int comTypeId,string Path)
        {
            // Reads the definitions of every property assigned to a component type from the Access
            // file at Path. It joins Properties and ComponentProperties on PropertyId in the WHERE
            // clause and orders by SortKey. Any exception yields null instead of a table.
            try
            {
                string sqlString;
                // Getting Internal Name And Name of all Model Properties For This ValveID;
                sqlString = "Select ComponentProperties.PropertyID, InternalName,DisplayName,DisplayProperty,UseMasterList, PropertyDataType, UnitCategory, ComponentProperties.SortKey,ComponentProperties.IsVisible,MandatoryItem,TableName,LinkedTableName,InternalFieldName FROM Properties, ComponentProperties Where ComponentProperties.ComponentTypeId=" + comTypeId.ToString();
                sqlString = sqlString + " And ComponentProperties.PropertyId=Properties.PropertyId order by sortkey";
                // The returned columns follow the select list, and GetModelPropertiesImport reads
                // them by name.
                return FillUsingAdapterAndReturnDataTableImport(sqlString, "ModelProperties",Path);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// only returns the information. Doesn't makes any Database change.
        /// </summary>
        /// <param name="sqlselectCommand">Select Command that you wish to Fire</param>
        /// <param name="TableName">Name Of DataTable that you wish to return</param>
        /// <returns>Data Table</returns>
        private DataTable FillUsingAdapterAndReturnDataTableImport(string sqlselectCommand, string TableName,string Path)
        {
            // Replaces the shared oConn with a new connection on the Access file at Path, using
            // the provider from MComponent.outility, and leaves it open after returning, so every
            // later user of oConn reaches this file. An OleDbException during the fill is
            // swallowed, and the table is returned as filled so far, possibly empty.
            string oConnectionstring;
            oConnectionstring = "Provider=" + MComponent.outility.AccessProvider + ";Data Source=" + Path;
            // The old connection is closed before the field is overwritten; opening the new one
            // can throw, and that is not caught here.
            oConn.Close();
            oConn = new OleDbConnection(oConnectionstring);
            oConn.Open();

            var oTable = new DataTable(TableName);
            try
            {
                // The adapter is disposed after filling, but the connection stays open in oConn.
                using (OleDbDataAdapter adapter = new OleDbDataAdapter(sqlselectCommand, oConn))
                {
                    adapter.Fill(oTable);
                }
                return oTable;
            }

            catch (OleDbException e)
            {
            }
            return oTable;
        }

        /// <summary>
        /// Writes one imported property value for a model code. GetTableName returns the property's
        /// table and, through oColName, the table that holds per-model values. Master-list
        /// properties store the ID of the matching master value; other properties store the value
        /// itself, formatted by type. An UPDATE is used when the model code already has a row in
        /// that table, otherwise an INSERT. Returns whether the command succeeded, or false when a
        /// numeric or currency value fails validation.
        /// </summary>
        public bool UpdatePropertyValueImport(string InternalName, string modelCodeID, string oValue)
        {
            // Apostrophes are doubled once here, before any branch, so every quoted literal built
            // below stays closed.
            oValue = oValue.Replace("'", "''");
            string oColName = string.Empty;
            string CmdText = string.Empty;
            string tableName = string.Empty;
            string TableName = GetTableName(InternalName, ref oColName, ref tableName);

            if (IsPRopertyHasMasterList(InternalName))
            {
                // The master value ID is looked up from the escaped value and written into the
                // column named InternalName plus ID, so Voltage becomes VoltageID.
                int MasterPropertyID = GetMasterPropertyID(TableName, tableName, oValue);
                int ModelValueID = 0;
                // Round-trips the ID through an integer so it is spliced as a plain invariant
                // number; a non-numeric ID throws here.
                modelCodeID = Conversions.ToInteger(modelCodeID).ToString(CultureInfo.InvariantCulture);
                if (IsPropertyLinkedToModelCode(oColName, Conversions.ToInteger(modelCodeID)))
                {
                    CmdText = "Update " + oColName + " Set " + InternalName + "ID = " + MasterPropertyID.ToString() + " Where ModelCodeID = " + modelCodeID;
                    if (TransactedCommandExicuteNonQuery(CmdText))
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
                    // A master-list property with no row yet gets a new row holding the model code
                    // and the master value ID.
                    CmdText = "Insert into " + oColName + "(ModelCodeID," + InternalName + "ID) Values(" + modelCodeID + "," + MasterPropertyID.ToString() + ")";
                    if (TransactedCommandExicuteNonQuery(CmdText))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                modelCodeID = Conversions.ToInteger(modelCodeID).ToString(CultureInfo.InvariantCulture);
                if (IsPropertyLinkedToModelCode(oColName, Conversions.ToInteger(modelCodeID)))
                {
                    // Yes/No values are reduced to Yes or No: here the trimmed value must equal
                    // the localized Yes text exactly, and anything else becomes No.
                    if (IsYesNoProperty(InternalName))
                    {
                        // for checking which string contains the value of the Boolean. might be Yes No or On Or off Or Active Inactive
                        if ((oResManager.GetString("Yes") ?? "") == (oValue.Trim() ?? ""))
                        {
                            oValue = "Yes";
                        }
                        else
                        {
                            oValue = "No";
                        }

                        // Yes and No are spliced into the UPDATE without quotes.
                        CmdText = "Update " + oColName + " Set " + InternalName + " = " + oValue + " Where ModelCodeID = " + modelCodeID;
                    }
                    else if (IsNumericProperty(InternalName))
                    {
                        // Commas become dots, so a value typed with a decimal comma, such as 12,5,
                        // is written as 12.5.
                        if (oValue.Contains(","))
                        {
                            oValue = oValue.Replace(",", ".");
                        }

                        if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," && oValue.Contains(","))
                        {
                            CmdText = "Update " + oColName + " Set " + InternalName + " = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
                        }
                        else
                        {
                            // Unquoted numbers must parse in invariant culture; otherwise nothing
                            // is written and false is returned. For example, 12.5 passes but 12..5
                            // fails.
                            if (!IsNumericLiteral(oValue))
                            {
                                return false;
                            }

                            CmdText = "Update " + oColName + " Set " + InternalName + " = " + oValue + " Where ModelCodeID = " + modelCodeID;
                        }
                    }
                    else if (IsPropertyCurencyType(InternalName))
                    {
                        if (oValue.Contains(","))
                        {
                            oValue = oValue.Replace(",", ".");
                        }

                        // Currency values are quoted when the current culture uses a decimal
                        // comma; otherwise they are validated and written unquoted like numbers.
                        if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                        {
                            CmdText = "Update " + oColName + " Set " + InternalName + " = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
                        }
                        else
                        {
                            if (!IsNumericLiteral(oValue))
                            {
                                return false;
                            }

                            CmdText = "Update " + oColName + " Set " + InternalName + " = " + oValue + " Where ModelCodeID = " + modelCodeID;
                        }
                    }
                    else
                    {
                        // Any other property type is written as a quoted text literal.
                        CmdText = "Update " + oColName + " Set " + InternalName + " = '" + oValue + "' Where ModelCodeID = " + modelCodeID;
                    }

                    if (TransactedCommandExicuteNonQuery(CmdText))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (IsYesNoProperty(InternalName))
                {
                    // From here on the model code has no row in the value table, so each type is
                    // inserted together with ModelCodeID. This comparison with the localized Yes
                    // text ignores case, so yes, YES and Yes all store Yes.
                    if ((oResManager.GetString("Yes").ToUpperInvariant() ?? "") == (oValue.Trim().ToUpperInvariant() ?? ""))
                    {
                        oValue = "Yes";
                    }
                    else
                    {
                        oValue = "No";
                    }

                    CmdText = "Insert into " + oColName + "(ModelCodeID," + InternalName + ") Values(" + modelCodeID + "," + oValue + ")";
                }
                else if (IsNumericProperty(InternalName))
                {
                    // Same decimal-comma conversion as in the update path, e.g. 3,75 becomes 3.75.
                    if (oValue.Contains(","))
                    {
                        oValue = oValue.Replace(",", ".");
                    }

                    if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == "," && oValue.Contains(","))
                    {
                        CmdText = "Insert into " + oColName + "(ModelCodeID," + InternalName + ") Values(" + modelCodeID + ",'" + oValue + "')";
                    }
                    else
                    {
                        // An invalid number aborts with false before any INSERT is run.
                        if (!IsNumericLiteral(oValue))
                        {
                            return false;
                        }

                        CmdText = "Insert into " + oColName + "(ModelCodeID," + InternalName + ") Values(" + modelCodeID + "," + oValue + ")";
                    }
                }
                else if (IsPropertyCurencyType(InternalName))
                {
                    if (oValue.Contains(","))
                    {
                        oValue = oValue.Replace(",", ".");
                    }

                    // On a decimal-comma culture the converted currency value is inserted as a
                    // quoted string, so 9,99 becomes '9.99'.
                    if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                    {
                        CmdText = "Insert into " + oColName + "(ModelCodeID," + InternalName + ") Values(" + modelCodeID + ",'" + oValue + "')";
                    }
                    else
                    {
                        if (!IsNumericLiteral(oValue))
                        {
                            return false;
                        }

                        CmdText = "Insert into " + oColName + "(ModelCodeID," + InternalName + ") Values(" + modelCodeID + "," + oValue + ")";
                    }
                }
                else
                {
                    // Text values are inserted quoted; they were already escaped at the top of the
                    // method.
                    CmdText = "Insert into " + oColName + "(ModelCodeID," + InternalName + ") Values(" + modelCodeID + ",'" + oValue + "')";
                }

                if (TransactedCommandExicuteNonQuery(CmdText))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Accepts what double.TryParse takes with NumberStyles.Float in invariant culture: an
        /// optional sign, surrounding white space, a dot decimal point and an exponent. So 1e3 and
        /// -0.5 pass while 1,000 fails. NaN and infinities are rejected, including values that
        /// parse to infinity, so only finite numbers are written unquoted.
        /// </summary>
        private static bool IsNumericLiteral(string value)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) && !(double.IsNaN(number) || double.IsInfinity(number));
        }

        /// <summary>
        /// Registers a document. The description, main folder and sub folder are inserted first to
        /// get their IDs, then the Document row links the file name to them. The sub folder needs
        /// the main folder's ID, so that order must hold. The return value reflects only the final
        /// Document insert.
        /// </summary>
        public bool InsertDocumentsCopy(string FileName, string description, string subFolder, string mainFolder, bool isWebFolder)
        {
            int DescriptionID;
            DescriptionID = InsertDocsDescription(description);
            int SubFolderId;
            int MainFolderId;
            MainFolderId = InsertDocsMainFolder(mainFolder, isWebFolder);
            SubFolderId = InsertDocsSubFolder(subFolder, MainFolderId);
            string CmdText;
            CmdText = "Insert Into Document(FileName,DescriptionID,SubFolderId) Values('" + FileName?.Replace("'", "''") + "'," + DescriptionID.ToString() + "," + SubFolderId.ToString() + ")";
            bool returnValue;
            returnValue = TransactedCommandExicuteNonQuery(CmdText);
            return returnValue;
        }

        /// <summary>
        /// Get Component Group based on Component Group's Internal Name
        /// </summary>
        /// <param name="GrpItnname">Internal Name of Component Group for which data is to be retrived</param>
        /// <returns>ID of Component Group or 0 in case of error</returns>
        public int GetIdByComponentTypeGroupInternalName(string GrpItnname)
        {
            // Runs the lookup directly on oConn, outside any transaction. When no group matches,
            // the null scalar converts to 0, the same value that any exception returns.
            try
            {
                string SqlString;
                SqlString = "Select ID FROM ComponentTypeGroup where GroupInternalName='" + GrpItnname?.Replace("'", "''") + "'";
                OleDbCommand cmd;
                cmd = new OleDbCommand(SqlString, oConn);
                return Conversions.ToInteger(cmd.ExecuteScalar());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// get CompType Id from CompTypeGroup Id
        /// </summary>
        /// <param name="CmpGrpId">Id Of the Record from ComponentTypeGroup</param>
        /// <returns>ID's of Matching Records from ComponentTypes in Datatable form, in case of error an empty Datatable</returns>
        public DataTable GetCompTypeIdByCompTypeGroupId(int CmpGrpId)
        {
            // The result has one ComponentTypeID column with a row for each type in the group; any
            // exception gives an empty table.
            try
            {
                string SqlString;
                SqlString = "Select ComponentTypeID FROM ComponentTypes where ComponentTypeGroupID=" + CmpGrpId.ToString();
                OleDbCommand cmd;
                cmd = new OleDbCommand(SqlString, oConn);
                DataTable oTable;
                oTable = FillUsingAdapterAndReturnDataTable(SqlString, "tempTable");
                return oTable;
            }
            catch
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Inserts one Properties row inside its own transaction on oConn. The internal name is
        /// reused for InternalFieldName and ExternalFieldName. AllowEdit is set true and
        /// DisplayProperty and UserData false, and CreateMasterValueTable is spliced unquoted into
        /// UseMasterList. Returns null after a commit, and an empty DataTable when the transaction
        /// cannot start or the insert fails and is rolled back.
        /// </summary>
        public DataTable InsertModelProperty(string internalName, string Name, int dataTypeID, int unitID, string tableName, string linkTableName, string CreateMasterValueTable)
        {
            string SqlString;
            SqlString = "Insert Into Properties(InternalName,DisplayName,PropertyDataType,UnitCategory," + "AllowEdit,DisplayProperty,UserData,InternalFieldName,ExternalFieldName,TableName,LinkedTableName, UseMasterList)";

            OleDbTransaction objTransaction = null;
            try
            {
                objTransaction = oConn.BeginTransaction();
            }
            catch (Exception e)
            {
                return new DataTable();
            }

            try
            {
                // With the SQL library the display name gets an N prefix so SQL Server reads it as
                // a Unicode literal; the other branch is identical apart from that.
                if (MComponent.UseSQLLibrary)
                {
                    SqlString = SqlString + " Values(" + MComponent.AddQuotes(internalName) + ",N" + MComponent.AddQuotes(Name) + "," + dataTypeID.ToString() + "," + unitID.ToString() + ", " + MComponent.GetBooleanValue(true) + " , " + MComponent.GetBooleanValue(false) + " , " + MComponent.GetBooleanValue(false) + " ," + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(tableName) + "," + MComponent.AddQuotes(linkTableName) + "," + CreateMasterValueTable + ")";
                }
                else
                {
                    SqlString = SqlString + " Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(Name) + "," + dataTypeID.ToString() + "," + unitID.ToString() + ", " + MComponent.GetBooleanValue(true) + " , " + MComponent.GetBooleanValue(false) + " , " + MComponent.GetBooleanValue(false) + " ," + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(tableName) + "," + MComponent.AddQuotes(linkTableName) + "," + CreateMasterValueTable + ")";
                }
                // The command runs on the transaction opened above, so the commit or rollback that
                // follows decides whether the row stays.
                CommandExicuteNonQuery(SqlString, objTransaction);
                objTransaction.Commit();
            }
            catch
            {
                objTransaction.Rollback();
                return new DataTable();
            }
            finally
            {
                // Disposed in finally, so the transaction object is released whether commit or
                // rollback ran.
                objTransaction.Dispose();
            }

            return null;
        }

        /// <summary>
        /// Treats the database as migrated when ComponentTypes has an IsSubsystems column. Opens
        /// oConn if it is closed and leaves it open. Only OleDbException is mapped to false; other
        /// exceptions propagate.
        /// </summary>
        public bool IsDataAlreadyMigratedInCAD2018()
        {
            string sqlString = "select * From ComponentTypes";
            try
            {
                if (oConn.State == ConnectionState.Closed)
                {
                    oConn.Open();
                }

                DataTable dt;
                // All rows are read, but only dt.Columns is inspected for the check.
                dt = FillUsingAdapterAndReturnDataTable(sqlString, "tempTable");
                if (dt.Columns.Contains("IsSubsystems"))  // Showing Database is already migrated to CAD2018
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (OleDbException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the database is already migrated or when the update dialog ends with
        /// any result but Cancel; only Cancel returns false. oPath is passed to the dialog
        /// unchanged.
        /// </summary>
        public bool UpdatetoCAD2018(string oPath = "")
        {
            if (!IsDataAlreadyMigratedInCAD2018())
            {
                FUpdateData FUpdateData = new FUpdateData(oPath);
                DialogResult result = FUpdateData.ShowDialog();
                if (result == DialogResult.Cancel)
                {
                    FUpdateData = null;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a group with the given medium flags, escaping both names. MediumCode is not set
        /// here, unlike the rows written by AddNewRowsForMultipleComponentGroupType.
        /// </summary>
        public bool InsertComponentGroup(string Name, string InternalName, bool IsHydraulics, bool IsPhneumatic, bool IsElectrical, bool IsAccessory, bool IsSubSystem)
        {
            string oSQl = "INSERT INTO ComponentTypeGroup (GroupInternalName,GroupDisplayName,IsHydraulic,IsPneumatic,IsElectrical,IsAccessory,IsSubSystems) Values('" + InternalName?.Replace("'", "''") + "','" + Name?.Replace("'", "''") + "'," + MComponent.GetBooleanValue(IsHydraulics) + "," + MComponent.GetBooleanValue(IsPhneumatic) + ", " + MComponent.GetBooleanValue(IsElectrical) + ", " + MComponent.GetBooleanValue(IsAccessory) + "," + MComponent.GetBooleanValue(IsSubSystem) + ")";
            if (TransactedCommandExicuteNonQuery(oSQl))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns InternalName, UnitCategory and DisplayName for the given internal names. A
        /// single name gives an equality test and several give an IN list; with the SQL library
        /// each literal gets an N prefix.
        /// </summary>
        public DataTable GetPropertyUnitCategoryIDFromInternalName(string[] InternalName)
        {
            var oSqlString = "Select InternalName,UnitCategory,DisplayName From Properties where";
            if (InternalName.Length == 1)
            {
                if (!string.IsNullOrEmpty(InternalName[0].Trim()))
                {
                    if (MComponent.UseSQLLibrary)
                    {
                        oSqlString = oSqlString + " InternalName = N'" + InternalName[0].Replace("'", "''") + "'";
                    }
                    else
                    {
                        oSqlString = oSqlString + " InternalName='" + InternalName[0].Replace("'", "''") + "'";
                    }
                }
            }
            else if (InternalName.Length > 1)
            {
                if (MComponent.UseSQLLibrary)
                {
                    // The first name always opens the IN list; from the second on, null or blank
                    // names are skipped. Example: {"Pressure","","Flow"} yields IN
                    // ('Pressure','Flow').
                    oSqlString = oSqlString + " InternalName IN (N'" + InternalName[0]?.Replace("'", "''") + "'";
                }
                else
                {
                    oSqlString = oSqlString + " InternalName IN ('" + InternalName[0]?.Replace("'", "''") + "'";
                }

                for (int i = 1, loopTo = InternalName.Length - 1; i <= loopTo; i++)
                {
                    if (InternalName[i] != null && !string.IsNullOrEmpty(InternalName[i].Trim()))
                    {
                        if (MComponent.UseSQLLibrary)
                        {
                            oSqlString = oSqlString + ",N'" + InternalName[i].Replace("'", "''") + "'";
                        }
                        else
                        {
                            oSqlString = oSqlString + ",'" + InternalName[i].Replace("'", "''") + "'";
                        }
                    }
                }

                oSqlString += ")";
            }

            return FillUsingAdapterAndReturnDataTable(oSqlString, "Properties");
        }
    }
}
