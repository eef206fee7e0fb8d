/*
 * Builds SQL text by string concatenation and runs it through the shared connection `oConn` and
 * helpers such as FillUsingAdapterAndReturnDataTable. The queries look up components, accessories,
 * common properties and component type groups. Each user-supplied string has its single quotes
 * doubled before it is placed in a literal, and MComponent.UseSQLLibrary decides whether string
 * literals get an N prefix. The second half changes the schema and seeds data: it creates and
 * fills the ComponentTypeGroup table from a Migration XML file, adds ComponentTypeGroupID and ID
 * columns when they are absent, and links component types to groups. isDataAlreadyMigratedIn700
 * probes whether that migration has already happened.
 */
using System;
using FenvoRa;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        #region GetData

        #region Components

        // To get list of components as per component type, manufacturers and part number or symbol

        public System.Data.DataTable GetLinkedCompDataByPartNumber(int compTypeId, string[] manufacturers, string PartNumber, string symbolName, int libraryID, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            // Components and Manufacturer are joined in the WHERE clause rather than with JOIN
            // syntax, so every table added to the FROM list needs its own matching condition
            // below.
            string Query = "Select Components.ModelCodeID, ModelCode , Description, Manufacturer, BaseModel FROM Components,Manufacturer";

            // Get the Part Number if Part Number is Not Blank
            if (!string.IsNullOrEmpty((PartNumber.Trim())))
            {
                // ComponentPartNumber enters the FROM list only when PartNumber is non-blank. Its
                // join condition is added further down under the same test, and the two must stay
                // paired or the query becomes a cross join.
                Query += ",ComponentPartNumber";
            }

            Query = Query + " WHERE ComponentTypeID= " + compTypeId + "and Components.ManufacturerID=Manufacturer.ManufacturerID";
            // PartNumber is trimmed before the blank test, so a whitespace-only part number adds
            // neither the table nor the filter. A null PartNumber throws here.
            if (!string.IsNullOrEmpty((PartNumber.Trim())))
            {
                Query += " and Components.ModelCodeID=ComponentPartNumber.ModelCodeID";
                // When UseSQLLibrary is set, the literal gets the N prefix, making it a national
                // (Unicode) character literal. Otherwise a plain quoted literal is used. Every
                // string filter in this file follows this same split.
                if (MComponent.UseSQLLibrary)
                {
                    // The trailing % turns LIKE into a prefix match, and doubled quotes keep the
                    // literal closed. For example, a part number of " AB'1 " becomes LIKE
                    // N'AB''1%'.
                    Query = Query + " and ComponentPartNumber.PartNumber LIKE N'" + PartNumber.Trim().Replace("'", "''") + "%'";
                }

                else
                {
                    Query = Query + " and ComponentPartNumber.PartNumber LIKE'" + PartNumber.Trim().Replace("'", "''") + "%'";
                }
            }

            // DG stays null until the query fills it.
            System.Data.DataTable DG = default(System.Data.DataTable);
            // With a single manufacturer, the filter is added only when that entry is non-blank.
            // An empty array adds no manufacturer filter at all.
            if (manufacturers.Length == 1)
            {
                if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
                {
                    if (MComponent.UseSQLLibrary)
                    {
                        Query = Query + " and manufacturer.Manufacturer=N'" + manufacturers[0].Replace("'", "''") + "'";
                    }
                    else
                    {
                        Query = Query + " and manufacturer.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";
                    }
                }
            }
            else if (manufacturers.Length > 1)
            {
                if (MComponent.UseSQLLibrary)
                {
                    Query = Query + " and manufacturer.Manufacturer IN (N'" + manufacturers[0].Replace("'", "''") + "'";
                }
                else
                {
                    Query = Query + " and manufacturer.Manufacturer IN ('" + manufacturers[0].Replace("'", "''") + "'";
                }
                // The loop starts at 1 because element 0 already opened the list above. Each later
                // name is prefixed with a comma.
                for (int i = 1; i <= manufacturers.Length - 1; i++)
                {
                    if (MComponent.UseSQLLibrary)
                    {
                        Query = Query + ",N'" + manufacturers[i].Replace("'", "''") + "'";
                    }
                    else
                    {
                        Query = Query + ",'" + manufacturers[i].Replace("'", "''") + "'";
                    }
                }
                Query += ")";
            }

            // A non-blank symbolName limits the results to model codes linked to that symbol,
            // which GetLinkedModelCodeID returns.
            if (!string.IsNullOrEmpty((symbolName.Trim())))
            {
                Microsoft.VisualBasic.Collection ModelCodeCol = default(Microsoft.VisualBasic.Collection);
                ModelCodeCol = GetLinkedModelCodeID(symbolName);
                Query += " and Components.ModelCodeID IN (";
                // The VB Collection is indexed from 1, so the loop runs from 1 through Count and
                // puts a comma before every item except the first. For example, items 12 and 15
                // give "IN (12,15)".
                if (ModelCodeCol != null && ModelCodeCol.Count != 0)
                {
                    for (int I = 1; I <= ModelCodeCol.Count; I++)
                    {
                        if (I != 1)
                        {
                            Query += ",";
                        }
                        Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Query + ModelCodeCol[I]);
                    }
                }
                else
                {
                    // When no model codes are linked, the list becomes IN (NULL). That matches no
                    // row, so a symbol with no links returns an empty result instead of an
                    // unfiltered one.
                    Query += "NULL";
                }
                Query += ")";
            }

            DG = FillUsingAdapterAndReturnDataTable(Query, "ComponentData");

            // The enrichment steps run only when rows came back. Both take the table by ref, so
            // they can replace the table this method returns.
            if (DG.Rows.Count > 0)
            {
                PopulateOptionalProperties(ref DG, compTypeId, false);

                PopulateDataSheet(ref DG);
            }

            return DG;
        }

        // To get list of accessories of a component type
        public System.Data.DataTable GetAccessories(int ComponentTypeId, string[] manufacturers, string modelCode, string[] SearchCriteria, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SearchCondition, bool AsComponent, bool ByModelCode)
        {
            // Temp holds the SELECT…WHERE head, and Query collects extra conditions that are
            // appended to Temp just before execution.
            string Query = string.Empty;
            string Temp = "";
            // ByModelCode chooses between a prefix match on Components.ModelCode and a prefix
            // match on ComponentPartNumber.PartNumber. In both cases the search text comes from
            // modelCode.
            if (ByModelCode)
            {
                Temp = "SELECT ModelCodeID, ModelCode,BaseModel, Manufacturer, Description,ComponentTypeId";
                Temp += " FROM Components, manufacturer";
                Temp += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID ";
                // In this branch modelCode is not trimmed, so a whitespace-only value still adds a
                // LIKE filter. Its condition goes into Query, not Temp.
                if (!string.IsNullOrEmpty(modelCode))
                {
                    if (MComponent.UseSQLLibrary)
                    {
                        Query = Query + " and ModelCode Like N'" + modelCode.Replace("'", "''") + "%'";
                    }
                    else
                    {
                        Query = Query + " and ModelCode Like '" + modelCode.Replace("'", "''") + "%'";
                    }
                }
            }
            else
            {
                // In the part-number branch, ComponentPartNumber is joined in, so a component with
                // several part numbers can appear once per part number.
                Temp = "SELECT Components.ModelCodeID,ComponentPartNumber.PartNumber, ModelCode,BaseModel, Manufacturer, Description,ComponentTypeId";
                Temp += " FROM Components, manufacturer,ComponentPartNumber ";
                Temp += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID and Components.ModelCodeID = ComponentPartNumber.ModelCodeID";
                // In this branch modelCode is trimmed before both the blank test and the LIKE
                // literal.
                if (!string.IsNullOrEmpty(modelCode.Trim()))
                {
                    if (MComponent.UseSQLLibrary)
                    {
                        Temp = Temp + " and ComponentPartNumber.PartNumber LIKE N'" + modelCode.Trim().Replace("'", "''") + "%'";
                    }
                    else
                    {
                        Temp = Temp + " and ComponentPartNumber.PartNumber LIKE'" + modelCode.Trim().Replace("'", "''") + "%'";
                    }
                }
            }


            System.Data.DataTable DT_Components = default(System.Data.DataTable);
            // Manufacturer filtering follows the same rules as GetLinkedCompDataByPartNumber: one
            // blank entry or an empty array adds nothing, and several entries form an IN list.
            if (manufacturers.Length == 1)
            {
                if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
                {
                    if (MComponent.UseSQLLibrary)
                    {
                        Temp = Temp + " and manufacturer.Manufacturer=N'" + manufacturers[0].Replace("'", "''") + "'";
                    }
                    else
                    {
                        Temp = Temp + " and manufacturer.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";
                    }
                }
            }
            else if (manufacturers.Length > 1)
            {
                if (MComponent.UseSQLLibrary)
                {
                    Temp = Temp + " and manufacturer.Manufacturer IN (N'" + manufacturers[0].Replace("'", "''") + "'";
                }
                else
                {
                    Temp = Temp + " and manufacturer.Manufacturer IN ('" + manufacturers[0].Replace("'", "''") + "'";
                }
                for (int i = 1; i <= manufacturers.Length - 1; i++)
                {
                    if (MComponent.UseSQLLibrary)
                    {
                        Temp = Temp + ",N'" + manufacturers[i].Replace("'", "''") + "'";
                    }
                    else
                    {
                        Temp = Temp + ",'" + manufacturers[i].Replace("'", "''") + "'";
                    }
                }
                Temp += ")";
            }

            // A nonzero ComponentTypeId restricts the query to that one type. Zero means the query
            // should cover all candidate types for the application.
            if (ComponentTypeId != 0)
            {
                Query = Query + " and ComponentTypeId = " + ComponentTypeId;
            }
            else
            {
                // For type 0, an IN list is built from the first column of a component type table.
                // AsComponent decides whether that table comes from GetComponentTypesWithSymbol or
                // from GetComponentTypeAcce.
                Query = Query + " and ComponentTypeId IN (" + ComponentTypeId;
                System.Data.DataTable CompTypeTble = new System.Data.DataTable();
                if (AsComponent)
                {
                    CompTypeTble = GetComponentTypesWithSymbol(ApplicationID, false);
                }
                else
                {
                    CompTypeTble = GetComponentTypeAcce(ApplicationID);
                }
                for (int i = 0; i <= CompTypeTble.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Query + CompTypeTble.Rows[i][0]);
                    }
                    else
                    {
                        Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Query + Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(",", CompTypeTble.Rows[i][0]));
                    }
                }
                Query = Query + ")";
            }
            // At this point Query always holds at least the component type condition, so this test
            // always passes.
            if (!string.IsNullOrEmpty(Query))
            {
                Temp += Query;
            }
            DT_Components = FillUsingAdapterAndReturnDataTable(Temp, "ComponentData");

            // A null result from the fill helper is passed on as null, and search properties are
            // skipped.
            if (DT_Components == null)
            {
                return null;
            }

            // Search properties are added only when a single type was requested and SearchCriteria
            // is not null. In the all-types case the rows come back without them.
            if (ComponentTypeId != 0)
            {
                if (SearchCriteria != null)
                {
                    AddSearchProperties(ref DT_Components, SearchCriteria, UnitType, SearchCondition, false, "");
                }
            }

            return DT_Components;
        }

        // To Get Components List As AccessoryList
        public System.Data.DataTable GetComponentListAsAccessory(int ComponentTypeId, string manufacturers, string modelCode, string[] SearchCriteria, int ApplicationID, HyDrawSystem.Utilities.EnumUnitType UnitType, string[] SearchCondition)
        {
            string Query = string.Empty;
            // This works like the ByModelCode path of GetAccessories, except that it takes a
            // single manufacturer name and always draws the candidate types from
            // GetComponentTypesWithSymbol.
            string Temp = "SELECT ModelCodeID, ModelCode,BaseModel, Manufacturer, Description,ComponentTypeId";
            Temp += " FROM Components, manufacturer";
            Temp += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID ";
            // A blank manufacturer name adds no filter. A null one throws on Trim.
            if (!string.IsNullOrEmpty(manufacturers.Trim()))
            {
                if (MComponent.UseSQLLibrary)
                {
                    Temp = Temp + " and manufacturer.Manufacturer=N'" + manufacturers.Replace("'", "''") + "'";
                }
                else
                {
                    Temp = Temp + " and manufacturer.Manufacturer='" + manufacturers.Replace("'", "''") + "'";
                }
            }

            System.Data.DataTable DT_Components = default(System.Data.DataTable);
            if (ComponentTypeId != 0)
            {
                Query = Query + " and ComponentTypeId = " + ComponentTypeId;
            }
            else
            {
                // Type 0 expands to an IN list built from the first column of
                // GetComponentTypesWithSymbol for the application.
                Query = Query + " and ComponentTypeId IN (" + ComponentTypeId;
                System.Data.DataTable CompTypeTble = new System.Data.DataTable();
                CompTypeTble = GetComponentTypesWithSymbol(ApplicationID, false);
                for (int i = 0; i <= CompTypeTble.Rows.Count - 1; i++)
                {
                    if (i == 0)
                    {
                        Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Query + CompTypeTble.Rows[i][0]);
                    }
                    else
                    {
                        Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Query + Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(",", CompTypeTble.Rows[i][0]));
                    }
                }
                Query = Query + ")";
            }

            // The model code is matched as a prefix and is not trimmed. Its condition goes after
            // the type condition.
            if (!string.IsNullOrEmpty(modelCode))
            {
                if (MComponent.UseSQLLibrary)
                {
                    Query = Query + " and ModelCode Like N'" + modelCode.Replace("'", "''") + "%'";
                }
                else
                {
                    Query = Query + " and ModelCode Like '" + modelCode.Replace("'", "''") + "%'";
                }
            }
            if (!string.IsNullOrEmpty(Query))
            {
                Temp += Query;
            }
            // The ORDER BY must come last, so it is appended only after every WHERE condition has
            // been added to Temp.
            Temp += " order by Manufacturer";
            DT_Components = FillUsingAdapterAndReturnDataTable(Temp, "ComponentData");

            if (DT_Components == null)
            {
                return null;
            }

            // As in GetAccessories, search properties are added only for a specific type with
            // non-null criteria.
            if (ComponentTypeId != 0)
            {
                if (SearchCriteria != null)
                {
                    AddSearchProperties(ref DT_Components, SearchCriteria, UnitType, SearchCondition, false, "");
                }

            }

            return DT_Components;

        }

        // To get linked Accessory of same component type
        public System.Data.DataTable GetLinkedAccessoryofSameComponentType(int ModelCodeID)
        {
            // This lists the accessories linked to ModelCodeID, together with their component type
            // and the quantity from ComponentAccessories.
            string Query = "Select ModelCode, ComponentTypeID , ComponentAccessories.Qty From Components, ComponentAccessories Where Components.ModelCodeID = ComponentAccessories.AccessoryModelCodeID And  ComponentAccessories.ModelCodeID =" + ModelCodeID + " ";
            // The subquery keeps only component types that occur more than once among this model's
            // accessories. For example, accessory types {3, 3, 5} return just the two type-3 rows.
            Query = Query + "And ComponentTypeID In (Select  Components.ComponentTypeID from Components, ComponentAccessories Where   Components.ModelCodeID = ComponentAccessories.AccessoryModelCodeID And  ComponentAccessories.ModelCodeID = " + ModelCodeID + " ";
            Query += "GROUP BY Components.ComponentTypeID Having Count(Components.ComponentTypeID) >1)";

            return FillUsingAdapterAndReturnDataTable(Query, "LinkedAccessory");
        }
        // To get linked Accessory
        public System.Data.DataTable GetLinkedAccessory(int ModelCodeID)
        {
            // This uses the same join as the method above but has no grouping filter, so it
            // returns every linked accessory with its quantity.
            string Query = "Select ModelCode, ComponentTypeID , ComponentAccessories.Qty From Components, ComponentAccessories Where Components.ModelCodeID = ComponentAccessories.AccessoryModelCodeID And  ComponentAccessories.ModelCodeID =" + ModelCodeID + " ";
            return FillUsingAdapterAndReturnDataTable(Query, "LinkedAccessory");
        }
        #endregion
        #region ComponentProperties
        // To get the properties common to all the given component types

        public System.Data.DataTable GetAccesCommonProperties(System.Data.DataTable CompIDTable)
        {
            // The method returns the properties that every component type in CompIDTable shares,
            // by intersecting each type's property list in turn.
            string Query;
            System.Data.DataTable Temptable;
            // An empty CompIDTable leaves this as a table with no columns and no rows.
            System.Data.DataTable BackUpTableForIteration = new System.Data.DataTable();
            for (int i = 0; i <= CompIDTable.Rows.Count - 1; i++)
            {
                // Each pass reads the property rows for one ComponentTypeID.
                Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject("Select Properties.PropertyID , Properties.DisplayName ,Properties.InternalName From Properties" + " INNER JOIN ComponentProperties ON Properties.PropertyID=ComponentProperties.PropertyID" + " where ComponentProperties.ComponentTypeID = ", CompIDTable.Rows[i]["ComponentTypeID"]), ""));
                Temptable = FillUsingAdapterAndReturnDataTable(Query, "ModelProperties");
                // The first fetched table becomes the running result as the same object, not a
                // copy. If that first type has no properties, the result has columns but no rows
                // and stays empty.
                if (BackUpTableForIteration.Columns.Count == 0)
                {
                    BackUpTableForIteration = Temptable;
                }
                else
                {
                    try
                    {
                        // Rows are walked from the end, so RemoveAt does not shift rows that have
                        // not been checked yet. A PropertyID missing from the current type's list
                        // is removed. For example, {1,2,3} followed by {2,3,4} leaves {2,3}.
                        for (int j = BackUpTableForIteration.Rows.Count - 1; j >= 0; j -= 1)
                        {
                            string Filter = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject("PropertyID =", BackUpTableForIteration.Rows[j][0]));
                            System.Data.DataRow[] FilRows = Temptable.Select(Filter);
                            // No rows than deletd that property from main table
                            if (FilRows.Length == 0)
                            {
                                BackUpTableForIteration.Rows.RemoveAt(j);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return BackUpTableForIteration;
        }
        #endregion

        #region ComponentType Group Handling for Phase 1

        public System.Data.DataTable GetAllComponentType(int ApplicationId, bool HasSymbol)
        {
            // MComponent.GetBooleanValue supplies the boolean literal for HasSymbol. The results
            // are sorted by ComponentType name.
            string Query = "Select ComponentTypeID,ComponentType From ComponentTypes Where ApplicationID = " + ApplicationId + " And HasSymbol = " + MComponent.GetBooleanValue(HasSymbol);
            Query += " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(Query, "ComponentType");
        }

        public System.Data.DataTable GetComponentTypeGroup(int ApplicationId, bool IsAccessory, bool IsSubSystem)
        {


            string Query;
            // ApplicationId 1 filters on IsHydraulic, 2 on IsPneumatic, and any other value on
            // IsElectrical. IsAccessory and IsSubSystems must also match the flags passed in.
            if (ApplicationId == 1)
            {
                Query = "Select ID,GroupDisplayName From ComponentTypeGroup Where IsHydraulic =" + MComponent.GetBooleanValue(true) + " AND IsAccessory = " + MComponent.GetBooleanValue(IsAccessory) + " AND IsSubSystems=" + MComponent.GetBooleanValue(IsSubSystem);
                Query += " order by GroupDisplayName";
            }

            else if (ApplicationId == 2)
            {
                Query = "Select ID,GroupDisplayName From ComponentTypeGroup Where IsPneumatic =" + MComponent.GetBooleanValue(true) + " AND IsAccessory = " + MComponent.GetBooleanValue(IsAccessory) + " AND IsSubSystems=" + MComponent.GetBooleanValue(IsSubSystem);
                Query += " order by GroupDisplayName";
            }

            else
            {
                Query = "Select ID,GroupDisplayName From ComponentTypeGroup Where IsElectrical =" + MComponent.GetBooleanValue(true) + " AND IsAccessory = " + MComponent.GetBooleanValue(IsAccessory) + " AND IsSubSystems=" + MComponent.GetBooleanValue(IsSubSystem);
                Query += " order by GroupDisplayName";
            }
            return FillUsingAdapterAndReturnDataTable(Query, "GroupDisplayName");
        }

        public System.Data.DataTable GetComponentTypeGroup()
        {
            // This overload reads the group list from the Migration XML file under the global
            // settings path, not from the database.
            System.Data.DataSet GroupTable = new System.Data.DataSet();
            HyDrawLibraryManager_Utility.CUtility objutil = new HyDrawLibraryManager_Utility.CUtility();
            GroupTable.ReadXml(objutil.GlobalSettingsPath + "\\Migration\\ComponentTypeGroup.xml");
            objutil = null;

            // Tables[1] is the second table that the DataSet builds from the XML, which is where
            // the group rows are expected. The view sorts them by display name and ToTable keeps
            // five columns in the order listed.
            System.Data.DataView DV1 = new System.Data.DataView(GroupTable.Tables[1]);
            DV1.Sort = "GroupDisplayName ASC";
            System.Data.DataTable DTGroupTable = DV1.ToTable(false, "GroupDisplayName", "IsAccessory", "IsHydraulic", "IsPneumatic", "IsElectrical");
            return DTGroupTable;
        }

        public string GetComponentTypeGroupName(string ComponentType)
        {
            // The group display name is resolved through the type's ComponentTypeGroupID. A null
            // ComponentType adds nothing between the quotes, so the query compares against an
            // empty literal.
            string QueryX = "SELECT GroupDisplayName from ComponentTypeGroup " + " INNER JOIN ComponentTypes ON ComponentTypeGroup.ID=ComponentTypes.ComponentTypeGroupID" + " where ComponentTypes.ComponentType ='" + ComponentType?.Replace("'", "''") + "'";
            return GetStringValueUsingCommandExecuteScalar(QueryX);
        }

        public string GetComponentTypeGroupName(string ComponentType, int ApplicationID, bool IsAccessory)
        {
            // HasSymbol is matched against the inverse of IsAccessory, so accessory types are
            // those without a symbol. The lookup is also limited to one ApplicationID.
            string QueryX = "SELECT GroupDisplayName from ComponentTypeGroup " + " INNER JOIN ComponentTypes ON ComponentTypeGroup.ID=ComponentTypes.ComponentTypeGroupID" + " where ComponentTypes.ComponentType ='" + ComponentType?.Replace("'", "''") + "'" + " And ComponentTypes.HasSymbol = " + MComponent.GetBooleanValue(!IsAccessory) + " And ComponentTypes.ApplicationID = " + ApplicationID;
            return GetStringValueUsingCommandExecuteScalar(QueryX);
        }

        public string GetComponentTypeGroupInternalName(string ComponentType)
        {
            // This uses the same join as GetComponentTypeGroupName but returns GroupInternalName.
            string QueryX = "SELECT GroupInternalName from ComponentTypeGroup " + " INNER JOIN ComponentTypes ON ComponentTypeGroup.ID=ComponentTypes.ComponentTypeGroupID" + " where ComponentTypes.ComponentType ='" + ComponentType?.Replace("'", "''") + "'";
            return GetStringValueUsingCommandExecuteScalar(QueryX);
        }

        public string GetComponentTypeGroupFromCompGroupInternalName(string ComponentGroup)
        {
            // The lookup is by GroupDisplayName, and the method returns the matching
            // GroupInternalName.
            string QueryX = "SELECT GroupInternalName from ComponentTypeGroup " + " Where GroupDisplayName ='" + ComponentGroup?.Replace("'", "''") + "'";
            return GetStringValueUsingCommandExecuteScalar(QueryX);
        }

        public string GetCompTypeGroupNameByID(int ID)
        {
            // The ID is an int, so it is concatenated without quotes.
            string QueryX = "SELECT GroupInternalName from ComponentTypeGroup " + " Where ID =" + ID;
            return GetStringValueUsingCommandExecuteScalar(QueryX);
        }
        public bool UpdateDatabaseForComponentTypeGroup()
        {
            string Query;

            Microsoft.Office.Interop.Access.Dao.Database pobjDAODatabase;
            Microsoft.Office.Interop.Access.Dao.Field pobjDAOField1;
            Microsoft.Office.Interop.Access.Dao.Field pobjDAOField2;
            Microsoft.Office.Interop.Access.Dao.Field pobjDAOField3;
            Microsoft.Office.Interop.Access.Dao.Field pobjDAOField4;
            Microsoft.Office.Interop.Access.Dao.Property CProid;
            Microsoft.Office.Interop.Access.Dao.DBEngine objDAOEngine = new Microsoft.Office.Interop.Access.Dao.DBEngineClass();
            System.Data.OleDb.OleDbCommand oCmd = new System.Data.OleDb.OleDbCommand();
            // GetSchema's restriction array filters on the third slot, the table name, so an empty
            // result means ComponentTypeGroup does not exist yet.
            System.Data.DataTable UserTable = oConn.GetSchema("Tables", new string[] { null, null, "ComponentTypeGroup", null });

            if (UserTable.Rows.Count == 0)
            {
                // Column types come from MComponent.GetDataType. GroupInternalName is UNIQUE, so
                // seeding cannot insert two groups with the same internal name.
                Query = "CREATE TABLE ComponentTypeGroup (ID " + MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY, GroupInternalName " + MComponent.GetDataType("TEXT(100)") + " UNIQUE , GroupDisplayName " + MComponent.GetDataType("TEXT(100)") + ",IsHydraulic " + MComponent.GetDataType("YESNO") + ",IsPneumatic " + MComponent.GetDataType("YESNO") + ", IsElectrical " + MComponent.GetDataType("YESNO") + ", IsAccessory " + MComponent.GetDataType("YESNO") + ")";
                oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
                oCmd.ExecuteNonQuery();
                // The DAO database at datapath is opened only after the OleDb CREATE TABLE has
                // run, because the TableDefs lookups below need the new table to exist.
                pobjDAODatabase = objDAOEngine.OpenDatabase(datapath, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                pobjDAOField1 = pobjDAODatabase.TableDefs["ComponentTypeGroup"].Fields["IsHydraulic"];
                // Each of the four yes/no fields gets a DisplayControl property of type dbInteger
                // with the value 106, appended through DAO.
                CProid = pobjDAOField1.CreateProperty("DisplayControl", Microsoft.Office.Interop.Access.Dao.DataTypeEnum.dbInteger, 106);
                pobjDAOField1.Properties.Append(CProid);
                pobjDAOField2 = pobjDAODatabase.TableDefs["ComponentTypeGroup"].Fields["IsPneumatic"];
                CProid = pobjDAOField2.CreateProperty("DisplayControl", Microsoft.Office.Interop.Access.Dao.DataTypeEnum.dbInteger, 106);
                pobjDAOField2.Properties.Append(CProid);
                pobjDAOField3 = pobjDAODatabase.TableDefs["ComponentTypeGroup"].Fields["IsElectrical"];
                CProid = pobjDAOField3.CreateProperty("DisplayControl", Microsoft.Office.Interop.Access.Dao.DataTypeEnum.dbInteger, 106);
                pobjDAOField3.Properties.Append(CProid);
                pobjDAOField4 = pobjDAODatabase.TableDefs["ComponentTypeGroup"].Fields["IsAccessory"];
                CProid = pobjDAOField4.CreateProperty("DisplayControl", Microsoft.Office.Interop.Access.Dao.DataTypeEnum.dbInteger, 106);
                pobjDAOField4.Properties.Append(CProid);
            }
            // Seeding runs whether or not the table was just created. It inserts only groups that
            // are missing, so calling this again on an existing table only tops it up.
            InsertValuesInComponentTypeGroupTable();
            oCmd.Dispose();
            oCmd = null;
            UserTable.Dispose();
            UserTable = null;
            pobjDAODatabase = null;
            pobjDAOField4 = null;
            pobjDAOField3 = null;
            pobjDAOField1 = null;
            pobjDAOField2 = null;
            objDAOEngine = null;
            return true;
        }

        public bool InsertValuesInComponentTypeGroupTable()
        {
            System.Data.DataSet GroupTable = new System.Data.DataSet();
            string Query;
            int Count;

            System.Data.OleDb.OleDbCommand oCmd = new System.Data.OleDb.OleDbCommand();
            HyDrawLibraryManager_Utility.CUtility objutil = new HyDrawLibraryManager_Utility.CUtility();
            // The groups come from the same Migration XML file that GetComponentTypeGroup reads.
            GroupTable.ReadXml(objutil.GlobalSettingsPath + "\\Migration\\ComponentTypeGroup.xml");
            objutil = null;

            System.Data.DataView DV1 = new System.Data.DataView(GroupTable.Tables[1]);
            DV1.Sort = "GroupInternalName ASC";
            // The projection fixes the column order to match the INSERT column list, because the
            // loop reads values by index 0 through 5.
            System.Data.DataTable DTGroupTable = DV1.ToTable(false, "GroupInternalName", "GroupDisplayName", "IsHydraulic", "IsPneumatic", "IsElectrical", "IsAccessory");
            for (int i = 0; i <= DTGroupTable.Rows.Count - 1; i += 1)
            {
                // Each group is first counted by GroupInternalName, so rows already in the table
                // are not inserted again.
                Query = "Select Count (*) From ComponentTypeGroup where GroupInternalName = '" + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(DTGroupTable.Rows[i][0].ToString().Replace("'", "''"), "' "));
                oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
                Count = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(oCmd.ExecuteScalar());
                if (Count == 0)
                {
                    // The two names are quoted with their single quotes doubled. The four flag
                    // values are inserted unquoted, exactly as they appear in the XML.
                    Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject("Insert into ComponentTypeGroup(GroupInternalName,GroupDisplayName,IsHydraulic,IsPneumatic,IsElectrical,IsAccessory) Values('", DTGroupTable.Rows[i][0].ToString().Replace("'", "''")), "', '"), DTGroupTable.Rows[i][1].ToString().Replace("'", "''")), "', "), DTGroupTable.Rows[i][2]), ", "), DTGroupTable.Rows[i][3]), ", "), DTGroupTable.Rows[i][4]), ", "), DTGroupTable.Rows[i][5]), ") "));
                    oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
                    oCmd.ExecuteNonQuery();
                }
            }
            GroupTable.Dispose();
            GroupTable = null;
            DV1.Dispose();
            DV1 = null;
            Query = null;
            DTGroupTable.Dispose();
            DTGroupTable = null;
            oCmd.Dispose();
            oCmd = null;
            return true;
        }

        public bool InsertComponentGroupIDInComponentTable()
        {
            try
            {
                string Query = "SELECT ComponentType from ComponentTypes";
                System.Data.DataTable AllCompTypes = new System.Data.DataTable();
                System.Data.OleDb.OleDbCommand oCmd = new System.Data.OleDb.OleDbCommand();
                System.Data.OleDb.OleDbDataAdapter tAdapter = new System.Data.OleDb.OleDbDataAdapter(Query, oConn);
                // All component type names and all groups are loaded first, and then every type is
                // compared against every group.
                tAdapter.Fill(AllCompTypes);

                Query = "SELECT ID , GroupDisplayName from ComponentTypeGroup";
                System.Data.DataTable AllCompGroup = new System.Data.DataTable();
                tAdapter = new System.Data.OleDb.OleDbDataAdapter(Query, oConn);
                tAdapter.Fill(AllCompGroup);

                for (int i = 0; i <= AllCompTypes.Rows.Count - 1; i += 1)
                {
                    for (int j = 0; j <= AllCompGroup.Rows.Count - 1; j += 1)
                    {
                        // The comparison is a case-insensitive substring test: a type whose name
                        // contains a group's display name is assigned to that group. If several
                        // groups match, each update runs in turn, so the last matching group in
                        // AllCompGroup wins.
                        if (AllCompTypes.Rows[i][0].ToString().ToUpper().Contains(AllCompGroup.Rows[j][1].ToString().ToUpper()))
                        {
                            Query = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject(Microsoft.VisualBasic.CompilerServices.Operators.ConcatenateObject("Update ComponentTypes set ComponentTypeGroupID = ", AllCompGroup.Rows[j][0]), " Where ComponentType = '"), AllCompTypes.Rows[i][0].ToString().Replace("'", "''")), "'"));
                            oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
                            oCmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // The method returns false on every path, both after the updates and after a swallowed
            // exception.
            return false;
        }

        public bool AddColumnToTableComponentTypes()
        {
            // Reading TOP 1 * is enough to get the table's column list, even when the table has no
            // rows.
            string Query = "Select TOP 1 * from ComponentTypes";
            System.Data.DataTable CompTypeTable = new System.Data.DataTable();
            System.Data.OleDb.OleDbDataAdapter tAdapter = new System.Data.OleDb.OleDbDataAdapter(Query, oConn);
            tAdapter.Fill(CompTypeTable);
            //Retrieve the correct index of  column
            int Index = CompTypeTable.Columns.IndexOf("ComponentTypeGroupID");

            System.Data.OleDb.OleDbCommand oCmd = new System.Data.OleDb.OleDbCommand();
            // The column is added only when it is missing, so repeated calls leave the schema
            // unchanged.
            if (Index == -1)
            {
                Query = "ALTER TABLE ComponentTypes ADD ComponentTypeGroupID " + MComponent.GetDataType("NUMBER");
                oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
                oCmd.ExecuteNonQuery();
                oCmd.Dispose();
                oCmd = null;
                tAdapter.Dispose();
                tAdapter = null;
                CompTypeTable.Dispose();
                CompTypeTable = null;
            }
            return true;
        }

        public bool InsertValuesOfCompGroupId(string ComponentType, string ComponentGroup)
        {

            // The group ID is looked up by display name with ExecuteScalar.
            string Query = "Select ID from ComponentTypeGroup Where GroupDisplayName= '" + ComponentGroup?.Replace("'", "''") + "'";
            System.Data.OleDb.OleDbCommand oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
            int ID = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(oCmd.ExecuteScalar());
            // The component type is written inside double quotes here, so embedded double quotes
            // are doubled, unlike the single-quote handling used elsewhere in this file.
            Query = "Update ComponentTypes set ComponentTypeGroupID = " + ID + " Where ComponentType=  \"" + ComponentType?.Replace("\"", "\"\"") + "\"";
            oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
            oCmd.ExecuteNonQuery();
            oCmd.Dispose();
            oCmd = null;
            System.GC.Collect();
            return true;
        }

        public bool UpdateComponentTypesForMultiSelection(string CompTypeName, int CompGroup, int ApplicationId)
        {
            string Query;

            // The type name is resolved to its ID within the given application before the update.
            // The update runs through TransactedCommandExicuteNonQuery, and its result is
            // returned.
            int CompTypeId = GetCompTypeIDFromCompType(CompTypeName, ApplicationId);
            Query = "Update ComponentTypes Set ComponentTypeGroupID=" + CompGroup + " Where ComponentTypeID = " + CompTypeId;
            return TransactedCommandExicuteNonQuery(Query, "", 0, 0);
        }
        #endregion

        #region NewLib12

        public bool AddColumnInTableCompAccessories()
        {
            // This uses the same TOP 1 column probe as AddColumnToTableComponentTypes, here
            // checking ComponentAccessories for an ID column.
            string Query = "Select TOP 1 * from ComponentAccessories";
            System.Data.DataTable CompAcceTable = new System.Data.DataTable();
            System.Data.OleDb.OleDbDataAdapter tAdapter = new System.Data.OleDb.OleDbDataAdapter(Query, oConn);
            tAdapter.Fill(CompAcceTable);
            int Index = CompAcceTable.Columns.IndexOf("ID");

            System.Data.OleDb.OleDbCommand oCmd = new System.Data.OleDb.OleDbCommand();
            if (Index == -1)
            {
                // The ID column is added as a COUNTER only when it is absent.
                Query = "ALTER TABLE ComponentAccessories ADD ID " + MComponent.GetDataType("COUNTER");
                oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
                oCmd.ExecuteNonQuery();
                oCmd.Dispose();
                oCmd = null;
                tAdapter.Dispose();
                tAdapter = null;
                CompAcceTable.Dispose();
                CompAcceTable = null;
            }

            return true;
        }

        #endregion

        #region Data Integrity

        public bool isDataAlreadyMigratedIn700()
        {

            // Selecting ComponentTypeGroupID fails when that column does not exist, so a
            // successful scalar read is taken as a sign that the migration is already done.
            string Query = "select ComponentTypeGroupID From ComponentTypes";
            System.Data.OleDb.OleDbCommand oCmd = null;
            try
            {
                // The connection is opened if it is closed and is left open afterwards.
                if (oConn.State == System.Data.ConnectionState.Closed)
                {
                    oConn.Open();
                }
                oCmd = new System.Data.OleDb.OleDbCommand(Query, oConn);
                oCmd.ExecuteScalar();
                return true;
            }
            catch (System.Data.OleDb.OleDbException)
            {
                return false;
            }
            finally
            {
                if (oCmd != null)
                {
                    oCmd.Dispose();
                }
                oCmd = null;
            }
        }
        #endregion

        #endregion
    }
}
