/*
 * Answers existence, count and lookup questions about components, properties, component types,
 * documents and document folders by building SQL text and running it on the shared OleDb
 * connection oConn. Most reads go through GetValueUsingCommandExecuteScalar, and its typed
 * wrappers turn a null result or a failed conversion into 0, false or an empty string, so callers
 * see "not found" and "query failed" the same way. Text values are quoted with EscapeSqlText or
 * MComponent.AddQuotes and numeric strings with SqlNumber before they are joined into the SQL.
 * Most updates and deletes go through TransactedCommandExicuteNonQuery, while
 * UpdateDatabaseForDisplayProperties creates three display tables in one transaction and then
 * fills them from existing properties. ChangeRootFolder and AddPropertyToAllComponentTypes chain
 * several of these lookups and writes into larger operations.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using HyDrawSystem;
using FenroVel;
using HyDrawSystem.Utilities;
using VestLocalization;
using FenvoRa;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        /// <summary>
        /// Returns every ModelCodeID whose BaseModel matches exactly, in a table named
        /// "ModelCodeID". When MComponent.UseSQLLibrary is set, the literal gets the N prefix,
        /// which marks it as national (Unicode) text. Otherwise it is a plain quoted literal. In
        /// both branches quotes inside the value are doubled first.
        /// </summary>
        public DataTable getModelCodeIDbyBaseModel(string BaseModel)
        {
            string Sql;
            if (MComponent.UseSQLLibrary)
            {
                Sql = "Select ModelCodeID from Components Where BaseModel" + " =N'" + EscapeSqlText(BaseModel) + "'";
            }
            else
            {
                Sql = "Select ModelCodeID from Components Where BaseModel" + " ='" + EscapeSqlText(BaseModel) + "'";
            }
            return FillUsingAdapterAndReturnDataTable(Sql, "ModelCodeID");
        }
        /// <summary>
        /// MAX over a type with no linked properties yields a database NULL. Convert.ToInt32 throws
        /// on DBNull, and the integer helper catches that and returns 0. So an empty type gives 0,
        /// and AddPropertyToAllComponentTypes, which adds one, places the first property at sort
        /// key 1.
        /// </summary>
        public int GetMaxSortKey(int compTypeId)
        {
            string Sql = "Select MAX(SortKey) from componentProperties "
          + " where ComponentTypeID=" + compTypeId.ToString();
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Works like GetMaxSortKey but reads componentDesignProperties. A component type without
        /// design properties therefore also yields 0.
        /// </summary>
        public int GetMaxDesignPropertySortKey(int compTypeId)
        {
            string Sql = "Select MAX(SortKey) from componentDesignProperties "
                + " where ComponentTypeID=" + compTypeId.ToString();
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Reads the PropertyDataType code stored for a model property. It returns 0 when the
        /// internal name is unknown, the column is NULL or the query fails.
        /// </summary>
        public int GetPropertyDataTypeID(string InternalName)
        {
            string Sql = "Select PropertyDataType From Properties where InternalName" + " ='" + EscapeSqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Design-property counterpart of GetPropertyDataTypeID. It reads DesignProperties and
        /// gives the same 0 result when nothing is found.
        /// </summary>
        public int GetDesignPropertyDataTypeID(string InternalName)
        {
            string Sql = "Select PropertyDataType From DesignProperties where InternalName" + " ='" + EscapeSqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Convert.ToBoolean maps the count to a flag: 0 gives false and any nonzero count gives
        /// true, so duplicate file names still read as true.
        /// </summary>
        public bool isDocumentExists(string fileName)
        {
            string Sql = "Select Count(*) From Document Where FileName" + " ='" + EscapeSqlText(fileName) + "'";
            return GetBooleanValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// The path is quoted with MComponent.AddQuotes rather than EscapeSqlText. The count is
        /// compared with zero here, which has the same effect as the boolean helper.
        /// </summary>
        internal bool isDocumentRootFolderExists(string folderPath)
        {
            string Sql = "Select Count(*) From DocumentMainFolders Where FolderPath" + " = " + MComponent.AddQuotes(folderPath);
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Reads the isWebFolder flag of the matching root folder. When no row matches,
        /// ExecuteScalar returns null and Convert.ToBoolean(null) gives false, so an unregistered
        /// path is treated as a local folder.
        /// </summary>
        internal bool isWebFolder(string folderPath)
        {
            string Sql = "Select isWebFolder From DocumentMainFolders Where FolderPath" + " = " + MComponent.AddQuotes(folderPath);
            return GetBooleanValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// A root folder counts as used as soon as any subfolder row points at its FolderID,
        /// whether or not that subfolder holds documents.
        /// </summary>
        public bool isDocumentRootFolderUsed(int FolderID)
        {
            string Sql = "Select Count(*) From DocumentSubFolders Where FolderID = " + FolderID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// A subfolder counts as used when at least one Document row still points at it.
        /// </summary>
        public bool isDocumentSubFolderUsed(int SubFolderID)
        {
            string Sql = "Select Count(*) From Document Where SubFolderID = " + SubFolderID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Returns 0 when no description matches. IsDocsDescriptionUsed passes that 0 straight into
        /// its document count.
        /// </summary>
        public int GetDocsDescriptionId(string category)
        {
            string Sql = "Select DescriptionID From DocumentDescription Where Description" + " = " + MComponent.AddQuotes(category);
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Returns 0 for an unknown file name, and also for a failed query, because of the integer
        /// helper.
        /// </summary>
        public int GetDocumentID(string FileName)
        {
            string Sql = "Select DocumentID From Document Where FileName" + " ='" + EscapeSqlText(FileName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Conversions.ToInteger turns the string into a number before any SQL runs, so text that
        /// is not numeric throws here and nothing is deleted. The result of the delete is not
        /// passed back. The method returns 0 whenever it completes.
        /// </summary>
        public int DeleteDocumentIDFromModelCodeID(string ModeCodeID)
        {
            string Sql = "Delete From ComponentDocuments Where ModelCodeID=" + Conversions.ToInteger(ModeCodeID).ToString();
            TransactedCommandExicuteNonQuery(Sql, "", 0, 0);
            return 0;
        }
        /// <summary>
        /// Returns all columns of the document links for one model, in a table named
        /// "ComponentDocument". The string ID is converted the same way as in the delete above.
        /// </summary>
        public DataTable GetDocumentIDFromModelCodeID(string ModeCodeID)
        {

            string Sql = "Select * From ComponentDocuments Where ModelCodeID=" + Conversions.ToInteger(ModeCodeID).ToString();
            return FillUsingAdapterAndReturnDataTable(Sql, "ComponentDocument");
        }
        /// <summary>
        /// A subfolder is matched by its name together with its root FolderID. The same name under
        /// two different roots therefore gives two different IDs, which ChangeRootFolder depends
        /// on.
        /// </summary>
        public int GetDocSubFolderID(string SubFolder, int RootFolderID)
        {
            string Sql = "Select SubFolderID From DocumentSubFolders Where FolderName ='" + EscapeSqlText(SubFolder) + "' and FolderID=" + RootFolderID.ToString();
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Returns 0 when the path is not registered as a root folder.
        /// </summary>
        public int GetDocsMainFolderID(string mainFolderPath)
        {
            string Sql = "Select FolderID From DocumentMainFolders Where FolderPath" + " ='" + EscapeSqlText(mainFolderPath) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Reads the UnitCategory code of a model property, or 0 when the property is not found.
        /// </summary>
        public int GetPropertyUnitCategoryID(string InternalName)
        {
            string Sql = "Select UnitCategory From Properties where InternalName" + " ='" + EscapeSqlText(InternalName) + "'";
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// This reader and the two below it return false when the property is missing, because a
        /// null scalar converts to false. A missing property is therefore not mandatory, not
        /// editable and has no master list.
        /// </summary>
        public bool IsPropertyMandatory(string InternalName)
        {
            string Sql = "Select MandatoryItem from Properties where InternalName='" + EscapeSqlText(InternalName) + "'";
            return GetBooleanValueUsingCommandExecuteScalar(Sql);
        }
        public bool IsPropertyEditable(string InternalName)
        {
            string Sql = "Select allowedit from Properties where InternalName='" + EscapeSqlText(InternalName) + "'";
            return GetBooleanValueUsingCommandExecuteScalar(Sql);
        }
        public bool IsPRopertyHasMasterList(string InternalName)
        {
            string Sql = "Select UseMasterList from Properties where InternalName='" + EscapeSqlText(InternalName) + "'";
            return GetBooleanValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// The SQL already filters on the type name. The string comparison then checks the returned
        /// name again, case-insensitively. When no row exists, the string helper returns an empty
        /// string and the comparison gives false.
        /// </summary>
        public bool CompTypeExists(string ComponentType, int ApplicationID)
        {
            string Sql = "Select ComponentType";
            Sql += " from ComponentTypes";
            Sql = Sql + " where ApplicationID=" + ApplicationID.ToString();
            Sql = Sql + " and componenttype=" + MComponent.AddQuotes(ComponentType);
            string componentType = GetStringValueUsingCommandExecuteScalar(Sql);
            // Only the argument is trimmed here; the value read back was already trimmed by
            // GetStringValueUsingCommandExecuteScalar. For example, " valve " and a stored "Valve"
            // both become "VALVE" and match.
            if (ComponentType.ToUpperInvariant().Trim() == componentType.ToUpperInvariant())
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Counts DesignProperties rows with this internal name. The boolean helper turns any
        /// nonzero count into true.
        /// </summary>
        public bool isDesignProperty(string internalName)
        {
            string Sql = "Select Count (*) From DesignProperties Where InternalName" + " = " + MComponent.AddQuotes(internalName);
            return GetBooleanValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// ExecuteScalar returns the first column of the first row. If LastUsedPropertyID holds
        /// more than one row, only the first row's value is seen.
        /// </summary>
        private int GetLastModelPropertyIDUsed()
        {
            string Sql = "Select LastModelPropId From LastUsedPropertyID";
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Reads LastDesignPropId in the same way, returning 0 when the value is missing or NULL.
        /// </summary>
        private int GetLastDesignPropertyIDUsed()
        {
            string Sql = "Select LastDesignPropId From LastUsedPropertyID";
            return GetIntegerValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Resolves the type name to its ID with GetCompTypeIDFromCompType, then counts link rows
        /// for that type and property.
        /// </summary>
        public bool IsPropertyLinkedToComponentType(string ComponentType, int PropertyID, int ApplicationID)
        {
            int CompTypeID = GetCompTypeIDFromCompType(ComponentType, ApplicationID);
            string Sql = "Select Count(*) From ComponentProperties where " + " ComponentTypeID =" + CompTypeID.ToString() + "and PropertyID =" + PropertyID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// A component type counts as used when any component row still refers to it.
        /// </summary>
        public bool IsComponentTypeUsed(int compID)
        {
            string Sql = "Select Count(*) From Components where " + " ComponentTypeID =" + compID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Matches the text against GroupInternalName, not against a display name.
        /// </summary>
        public bool IsComponentTypeGrpExist(string ComponentType)
        {
            string Sql = "Select Count(*) From ComponentTypeGroup where " + " GroupInternalName = '" + EscapeSqlText(ComponentType) + "' ";
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// ApplicationID arrives as text and goes through SqlNumber. Text that is not a number
        /// becomes NULL, and "ApplicationID = NULL" matches no row in SQL, so the table comes back
        /// empty instead of the query failing.
        /// </summary>
        public DataTable GetAllComponentTypes(string ApplicationID)
        {
            string sql = "Select ComponentType From ComponentTypes where ApplicationID =" + SqlNumber(ApplicationID);
            return FillUsingAdapterAndReturnDataTable(sql, "ComponentDocument");
        }
        /// <summary>
        /// Because of SqlNumber, an ApplicationID that is not numeric gives "= NULL", and the
        /// method returns false.
        /// </summary>
        public bool IsComponentTypeExist(string ComponentType, string ApplicationID)
        {
            string Sql = "Select Count(*) From ComponentTypes where " + " ComponentType = '" + EscapeSqlText(ComponentType) + "' and ApplicationID =" + SqlNumber(ApplicationID);
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// A model property counts as used when any component type links to it in
        /// ComponentProperties.
        /// </summary>
        public bool IsPropertyUsed(int PropertyID)
        {
            string Sql = "Select Count(*) From ComponentProperties where " + " PropertyID = " + PropertyID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Overload that takes IDs directly and skips the name lookup.
        /// AddPropertyToAllComponentTypes calls it once per component type.
        /// </summary>
        public bool IsPropertyLinkedToComponentType(int comptypeID, int PropertyID)
        {
            string Sql = "Select Count(*) From ComponentProperties where " + " ComponentTypeID =" + comptypeID.ToString() + " and PropertyID = " + PropertyID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reports whether any component type has a ComponentDisplayProperties row for this
        /// property ID.
        /// </summary>
        public bool IsDisplayPropertyUsed(int PropertyID)
        {
            string sql = "Select Count(*) From ComponentDisplayProperties where "
                + " PropertyID = " + PropertyID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(sql);
            if (output == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// A design property counts as used when any component type links to it.
        /// </summary>
        public bool IsDesignPropertyUsed(int PropertyID)
        {
            string Sql = "Select Count(*) From ComponentDesignProperties where "
                + "PropertyID = " + PropertyID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Resolves the type name within the application, then delegates to the ID overload below.
        /// </summary>
        public bool IsDesignPropertyLinkedToComponentType(string ComponentType, int PropertyID, int ApplicationID)
        {
            int CompTypeID = GetCompTypeIDFromCompType(ComponentType, ApplicationID);
            return IsDesignPropertyLinkedToComponentType(CompTypeID, PropertyID);
        }
        public bool IsDesignPropertyLinkedToComponentType(int comptypeID, int PropertyID)
        {
            string Sql = "Select Count(*) From ComponentDesignProperties where " + " ComponentTypeID =" + comptypeID.ToString() + " and PropertyID = " + PropertyID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// TableName and FiledName are placed into the SQL exactly as given, so they must be real
        /// table and column names. Only Value is escaped.
        /// </summary>
        internal bool IsMasterPropertyValueExists(string TableName, string FiledName, string Value)
        {
            string sql = "Select Count( *) from " + TableName + " Where " + FiledName + " = '" + EscapeSqlText(Value) + "'";
            int count = GetIntegerValueUsingCommandExecuteScalar(sql);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// GetTableName returns the master table and fills two ref outputs. Only tableFieldName is
        /// used as the column to search; FieldName is not read afterwards.
        /// </summary>
        internal bool IsMasterPropertyValueExists(string internalName, string PropertyValue)
        {
            string FieldName = string.Empty;
            string tableFieldName = string.Empty;
            string TableName = GetTableName(internalName, ref FieldName, ref tableFieldName);
            return IsMasterPropertyValueExists(TableName, tableFieldName, PropertyValue);
        }
        /// <summary>
        /// Looks for an exact Manufacturer match, returning true for one or more rows.
        /// </summary>
        public bool IsManufacturerExists(string manufacturer)
        {
            string sql = "Select Count( *) from Manufacturer Where Manufacturer = '" + EscapeSqlText(manufacturer) + "'";
            int count = GetIntegerValueUsingCommandExecuteScalar(sql);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Looks for an exact match in CavityName.CavityName.
        /// </summary>
        public bool IsCavityExists(string Name)
        {
            string sql = "Select Count( *) from CavityName Where CavityName = '" + EscapeSqlText(Name) + "'";
            int count = GetIntegerValueUsingCommandExecuteScalar(sql);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Runs two queries: it first looks up the description ID, then counts documents that carry
        /// it. An unknown category gives ID 0, so the count is taken over documents whose
        /// DescriptionId is 0.
        /// </summary>
        public bool IsDocsDescriptionUsed(string CategoryName)
        {
            int DescriptionID = GetDocsDescriptionId(CategoryName);
            string sql = "Select Count( *) from Document Where DescriptionId = " + DescriptionID.ToString();
            int count = GetIntegerValueUsingCommandExecuteScalar(sql);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Counts BaseModel rows whose Components column equals the given text.
        /// </summary>
        private bool IsModelFamilyExists(string ModelFamily)
        {
            string sql = "Select Count( *) from BaseModel Where Components = '" + EscapeSqlText(ModelFamily) + "'";
            int count = GetIntegerValueUsingCommandExecuteScalar(sql);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Any ID above zero from getModelCodeIDbyModelCode counts as existing; 0 or a negative
        /// value counts as missing.
        /// </summary>
        public bool IsModelCodeExists(string ModelCode)
        {
            int ModelCodeID = getModelCodeIDbyModelCode(ModelCode);
            if (ModelCodeID > 0)
            {
                return true;
            }
            else
            {
                return false;
            }


        }
        /// <summary>
        /// Counts Description rows whose Components column equals the given text.
        /// </summary>
        private bool IsDescriptionExists(string description)
        {
            string sql = "Select Count( *) from Description Where Components = '" + EscapeSqlText(description) + "'";
            int count = GetIntegerValueUsingCommandExecuteScalar(sql);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// A model code counts as linked when at least one SymbolComponentLink row refers to it.
        /// </summary>
        private bool isCompDataLinkedToSymbol(int ModelCodeID)
        {

            string Sql = "Select Count(*) From SymbolComponentLink where " + "ModelCodeID = " + ModelCodeID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Matches on AccessoryModelCodeID. It asks whether this model is used as an accessory of
        /// some other model, not whether it owns accessories.
        /// </summary>
        private bool IsAcceessoryLinkedToAnyModel(int ModelCodeID)
        {
            string Sql = "Select Count(*) From ComponentAccessories where " + "AccessoryModelCodeID = " + ModelCodeID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True only when this exact document and model pair already has a link row.
        /// </summary>
        public bool IsDocumentLinkedToModel(int DocumentID, int ModelCodeID)
        {
            string Sql = "Select Count(*) From ComponentDocuments where " + "DocumentID = " + DocumentID.ToString() + " and ModelCodeID = " + ModelCodeID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;

        }
        /// <summary>
        /// Checks for a ComponentDocuments row by its own ID rather than by document or model.
        /// </summary>
        public bool isComponentDocFileIDExist(int ComponenetDocFileID)
        {
            string Sql = "Select Count(*) From ComponentDocuments Where ID=" + ComponenetDocFileID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Changes the SortOrder of the single ComponentDocuments row whose ID is
        /// ComponentDocFileID. It returns the success flag from TransactedCommandExicuteNonQuery.
        /// </summary>
        public bool UpdateLinkDocData(string DocumentID, int ModelCodeID, int ComponentDocFileID, int SortOrder)
        {
            string Sql = "Update ComponentDocuments set SortOrder = " + SortOrder.ToString() + " Where ID =" + ComponentDocFileID.ToString();
            return TransactedCommandExicuteNonQuery(Sql, "", 0, 0);
        }

        /// <summary>
        /// True only when this accessory is already linked to this model. The pair is matched as
        /// AccessoryModelCodeID plus ModelCodeID.
        /// </summary>
        public bool IsAcceessoryLinkedToModel(int AccessoryID, int ModelCodeID)
        {
            string Sql = "Select Count(*) From ComponentAccessories where " + "AccessoryModelCodeID = " + AccessoryID.ToString() + " and ModelCodeID = " + ModelCodeID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The table name is inserted as given. The result is true when that table holds any row
        /// for the model code.
        /// </summary>
        private bool IsPropertyLinkedToModelCode(string TableName, int ModelCodeID)
        {
            string Sql = "Select Count( *) From " + TableName + " Where ModelCodeID =" + ModelCodeID.ToString();
            return GetBooleanValueUsingCommandExecuteScalar(Sql);
        }
        /// <summary>
        /// Uses the same rule as IsModelCodeExists: a positive ID from getModelCodeIDbyPartNumber
        /// means the part number exists.
        /// </summary>
        public bool IsPartNumberExists(string PartNumber)
        {
            int ModelCodeID = getModelCodeIDbyPartNumber(PartNumber);
            if (ModelCodeID > 0)
            {
                return true;
            }
            else
            {
                return false;
            }


        }
        /// <summary>
        /// Checks whether a document description text is already registered.
        /// </summary>
        public bool IsDocDescriptionExists(string Description)
        {
            string sql = "Select Count( *) from DocumentDescription Where Description = '" + EscapeSqlText(Description) + "'";
            return GetBooleanValueUsingCommandExecuteScalar(sql);
        }
        /// <summary>
        /// Display names may contain non-ASCII text, so in SQL library mode the N prefix keeps the
        /// comparison on Unicode text.
        /// </summary>
        public bool IsModelPropertyDisplayNameExists(string displayName)
        {
            string sql;
            if (MComponent.UseSQLLibrary)
            {
                sql = "Select Count(*) From Properties Where DisplayName = N'" + EscapeSqlText(displayName) + "'";
            }
            else
            {
                sql = "Select Count(*) From Properties Where DisplayName = '" + EscapeSqlText(displayName) + "'";
            }
            return GetBooleanValueUsingCommandExecuteScalar(sql);
        }
        /// <summary>
        /// Unlike the display-name check, this internal-name check always uses a plain literal with
        /// no N prefix.
        /// </summary>
        public bool IsModelPropertyExists(string InternalName)
        {
            string sql = "Select Count(*) From Properties Where InternalName = '" + EscapeSqlText(InternalName) + "'";
            return GetBooleanValueUsingCommandExecuteScalar(sql);
        }
        /// <summary>
        /// Design-property counterpart of IsModelPropertyDisplayNameExists, with the same N prefix
        /// choice.
        /// </summary>
        internal bool isDesignPropertyDisplayNameExists(string displayName)
        {
            string sql;
            if (MComponent.UseSQLLibrary)
            {
                sql = "Select Count(*) From DesignProperties Where DisplayName = N'" + EscapeSqlText(displayName) + "'";
            }
            else
            {
                sql = "Select Count(*) From DesignProperties Where DisplayName = '" + EscapeSqlText(displayName) + "'";
            }
            return GetBooleanValueUsingCommandExecuteScalar(sql);
        }
        /// <summary>
        /// Doubling each single quote keeps the text inside one quoted SQL literal: O'Ring becomes
        /// O''Ring, which the database reads back as O'Ring. A null value stays null, and when
        /// concatenated into the SQL it adds no characters.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }
        /// <summary>
        /// "42" gives "42". " 7 " gives "7", because TryParse allows surrounding whitespace by
        /// default. Null, empty, non-numeric or out-of-range text gives the keyword NULL, so only
        /// an integer or NULL ever reaches the SQL.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            if (int.TryParse(value, out number))
            {
                return number.ToString();
            }
            return "NULL";
        }
        /// <summary>
        /// A null scalar converts to 0 without an exception. DBNull and text that is not numeric
        /// throw and are caught as 0. A result of 0 can therefore mean a real zero, no row, a NULL
        /// column or a failed query.
        /// </summary>
        private int GetIntegerValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object objValue = GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return System.Convert.ToInt32(objValue);
            }
            catch (Exception)
            {

                return 0;
            }
        }
        /// <summary>
        /// Null, meaning no row or a failed query, becomes an empty string. DBNull.ToString() is
        /// also empty, so a NULL column gives the same result. Any other value is trimmed.
        /// </summary>
        private string GetStringValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object objValue = GetValueUsingCommandExecuteScalar(sqlCommandText);
            if (objValue == null)
            {
                return string.Empty;
            }
            return objValue.ToString().Trim();
        }
        /// <summary>
        /// Nonzero numbers and the text "True" become true. A null scalar gives false. DBNull and
        /// other text throw and are caught as false.
        /// </summary>
        private bool GetBooleanValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            object objValue = GetValueUsingCommandExecuteScalar(sqlCommandText);
            try
            {
                return System.Convert.ToBoolean(objValue);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the SQL on oConn without assigning a transaction. ExecuteScalar returns the first
        /// column of the first row, or null when there are no rows. Every exception is turned into
        /// null. The finally block disposes the command after the return value has been taken.
        /// </summary>
        private object GetValueUsingCommandExecuteScalar(string sqlCommandText)
        {
            OleDbCommand cmd = null;
            try
            {
                cmd = new OleDbCommand(sqlCommandText, oConn);
                return cmd.ExecuteScalar();
            }
            catch (Exception e)
            {
                return null;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }
                cmd = null;
            }

        }
        /// <summary>
        /// Passes the request on to mvarHyDrawGenData and returns its unit type unchanged.
        /// </summary>
        public EnumUnitType GetCurrentDataUnitType()
        {
            EnumUnitType eUnitType = mvarHyDrawGenData.GetCurrentDataUnitType();
            return eUnitType;
        }
        /// <summary>
        /// Yes/No properties get the two localized words instead of stored values. For other
        /// properties, the values from GetModelPropertyValues are returned. A failure, a null table
        /// or an empty table gives null.
        /// </summary>
        public string[] GetPropertyHistoryList(string PropInternalName, DataTable oProperties)
        {
            string[] strHistory;
            if (IsYesNoProperty(PropInternalName))
            {

                strHistory = new string[2];
                strHistory[0] = oResManager.GetString("Yes");
                strHistory[1] = oResManager.GetString("No");
                return strHistory;
            }
            DataTable oTable = null;
            try
            {
                oTable = GetModelPropertyValues(PropInternalName, oProperties);
            }
            catch (Exception e)
            {
                return null;
            }
            if (oTable != null)
            {
                int L = 0;
                // L and U mark the half-open range of rows copied, L up to but not including U.
                int U = oTable.Rows.Count;
                if (U > 5)
                {
                    if (!IsPRopertyHasMasterList(PropInternalName))
                    {
                        // Only properties without a master list are cut down to their last five
                        // rows. For example, 8 rows give L = 3, so rows 3 to 7 are returned. With
                        // a master list, all 8 are returned.
                        L = U - 5;
                    }
                }

                if (oTable.Rows.Count > 0)
                {
                    // The array length is U - L, which is 5 in the trimmed case and the full row
                    // count otherwise. Only the first column of each row is read.
                    strHistory = new string[(U - 1) - L + 1];
                    int i = 0;
                    for (int ctr = L; ctr <= U - 1; ctr++)
                    {
                        strHistory[i] = Conversions.ToString(oTable.Rows[ctr][0]);
                        i += 1;
                    }
                    return strHistory;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }



        }
        /// <summary>
        /// The data type is read from the first row of oProperties outside the try block. The table
        /// must therefore have at least one row with a PropertyDataType column. Unlike the history
        /// list, every value row is returned.
        /// </summary>
        public string[] GetPropertySelectionList(string PropInternalName, DataTable oProperties)
        {

            string[] strHistory;
            int PropertyDataType = Conversions.ToInteger(oProperties.Rows[0]["PropertyDataType"]);
            if (IsYesNoProperty(PropertyDataType))
            {
                strHistory = new string[2];
                strHistory[0] = oResManager.GetString("Yes");
                strHistory[1] = oResManager.GetString("No");
                return strHistory;
            }

            DataTable oTable = null;

            try
            {
                oTable = GetModelPropertyValues(PropInternalName, oProperties);
            }
            catch (Exception ex)
            {
                return null;
            }


            if (oTable != null)
            {

                int L = 0;
                int U = oTable.Rows.Count;
                if (oTable.Rows.Count > 0)
                {
                    strHistory = new string[(U - 1) - L + 1];

                    int i = 0;
                    for (int ctr = L; ctr <= U - 1; ctr++)
                    {
                        strHistory[i] = Conversions.ToString(oTable.Rows[ctr][0]);
                        i += 1;
                    }
                    return strHistory;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }


        }
        /// <summary>
        /// IsSubSystem takes precedence over Accessories. The subsystem and default branches both
        /// call GetComponentTypesWithSymbol, passing the flag on. Any exception while loading
        /// leaves the table null, and the method then returns null.
        /// </summary>
        public string[] GetComponentTypeList(int applicationID, bool Accessories, bool IsSubSystem)
        {
            string[] strComponentTypeList;
            DataTable oDataTable = null;
            try
            {
                if (IsSubSystem)
                {
                    oDataTable = GetComponentTypesWithSymbol(applicationID, IsSubSystem);
                }
                else if (Accessories)
                {
                    oDataTable = GetComponentTypeAcce(applicationID);
                }
                else
                {
                    oDataTable = GetComponentTypesWithSymbol(applicationID, IsSubSystem);
                }
            }
            catch (Exception ex)
            {

            }

            if (oDataTable != null)
            {
                if (oDataTable.Rows.Count > 0)
                {
                    strComponentTypeList = new string[oDataTable.Rows.Count + 1];
                    for (int i = 0; i <= oDataTable.Rows.Count - 1; i++)
                    {
                        // Column 1 of each row is read, so the loaded table must hold the type
                        // name in its second column.
                        strComponentTypeList[i] = Conversions.ToString(oDataTable.Rows[i][1]);
                    }
                    return strComponentTypeList;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Matches the subfolder name under one root. ChangeRootFolder uses it to decide between
        /// merging and moving.
        /// </summary>
        private bool isDocumentSubFolderExists(string SubfolderPath, int RootFolderID)
        {
            string Sql = "Select Count(*) From DocumentSubFolders Where FolderName" + " = " + MComponent.AddQuotes(SubfolderPath) + " And FolderID =" + RootFolderID.ToString();
            int output = GetIntegerValueUsingCommandExecuteScalar(Sql);
            if (output == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Returns only the FolderName column of the subfolders under one root folder.
        /// </summary>
        private DataTable GetSubFolders(int RootFolderID)
        {
            string strSql = "Select FolderName " + " FROM DocumentSubFolders Where FolderID =" + RootFolderID.ToString();
            return FillUsingAdapterAndReturnDataTable(strSql, "SubFolders");
        }
        /// <summary>
        /// Points every document in the old subfolder at the new one in a single statement.
        /// </summary>
        private bool UpdateDocumentSubFolderID(int oldFSubolderID, int newSubFolderID)
        {
            string strsql;
            strsql = "Update Document set SubFolderID=" + newSubFolderID.ToString() + " Where SubFolderID=" + oldFSubolderID.ToString();
            return TransactedCommandExicuteNonQuery(strsql, "", 0, 0);
        }
        /// <summary>
        /// Moves the subfolders of one root under another, matching them by name. Suppose the old
        /// root has "Pumps" and "Valves" and the new root already has "Pumps". The old Pumps
        /// documents move to the new Pumps ID and the old Pumps row is deleted, while the Valves
        /// row is given the new FolderID. The old root folder row itself is not removed.
        /// </summary>
        public bool ChangeRootFolder(string oldFolderPath, string newFolderPath)
        {
            int oldFolderId = GetDocsMainFolderID(oldFolderPath);
            int newFolderId = GetDocsMainFolderID(newFolderPath);

            // The subfolder names are read once into a DataTable before the loop, so the moves and
            // deletes inside the loop do not change what is iterated.
            DataTable subFoldertable = GetSubFolders(oldFolderId);
            for (int i = 0; i <= subFoldertable.Rows.Count - 1; i++)
            {
                string subfolder = subFoldertable.Rows[i][0].ToString();
                if (isDocumentSubFolderExists(subfolder, newFolderId))
                {
                    int newSubFolderID = GetDocSubFolderID(subfolder, newFolderId);
                    // The old subfolder ID is looked up by name under the old root. The new ID
                    // comes from the same name under the new root.
                    int oldSubFolderID = GetDocSubFolderID(subfolder, oldFolderId);
                    // Documents are pointed at the surviving subfolder before the old subfolder
                    // row is deleted, so no document is left referring to a removed subfolder.
                    UpdateDocumentSubFolderID(oldSubFolderID, newSubFolderID);
                    DeleteDocsSubFolder(oldSubFolderID);
                }
                else
                {
                    // This update is keyed on the root folder and the subfolder name, so it moves
                    // only the current subfolder of the old root.
                    string strSQL = "Update DocumentSubFolders set FolderID=" + newFolderId.ToString() + " Where FolderID=" + oldFolderId.ToString() + " And FolderName = " + MComponent.AddQuotes(subfolder);
                    TransactedCommandExicuteNonQuery(strSQL, "", 0, 0);
                }
            }
            return true;
        }
        /// <summary>
        /// With WithpropertyID 0, the property is appended to every component type after its
        /// highest sort key; for example, a maximum of 12 gives 13. Otherwise it is placed right
        /// after WithpropertyID, for example after key 4 at key 5, and only in types that already
        /// contain that property. Types without it are skipped.
        /// </summary>
        public void AddPropertyToAllComponentTypes(int ApplicationID, int PropertyID, int WithpropertyID = 0)
        {
            DataTable oTable = GetComponentTypesWithSymbol(ApplicationID, false);
            // If the type list cannot be loaded, nothing is linked and nothing is reported.
            if (oTable == null)
            {
                return;
            }
            if (oTable.Rows.Count > 0)
            {
                for (int i = 0; i <= oTable.Rows.Count - 1; i++)
                {
                    if (WithpropertyID == 0)
                    {
                        int MaxSortKey = GetMaxSortKey(Conversions.ToInteger(oTable.Rows[i]["ComponentTypeID"]));
                        LinkPropertytoComponentType(Conversions.ToInteger(oTable.Rows[i]["ComponentTypeID"]), PropertyID, MaxSortKey + 1);
                    }
                    else
                    {
                        if (IsPropertyLinkedToComponentType(Conversions.ToInteger(oTable.Rows[i]["ComponentTypeID"]), WithpropertyID))
                        {
                            int PropertySortKey = GetModelPropertySortKey(Conversions.ToInteger(oTable.Rows[i]["ComponentTypeID"]), WithpropertyID);
                            LinkPropertytoComponentType(Conversions.ToInteger(oTable.Rows[i]["ComponentTypeID"]), PropertyID, PropertySortKey + 1);
                        }
                    }

                }
            }

        }
        /// <summary>
        /// Name-based overload. A null or empty WithProperty leaves WithPropertyID at 0, which
        /// selects append mode. Otherwise both names are resolved with GetPropertyID.
        /// </summary>
        public void AddPropertyToAllComponentTypes(int ApplicationID, string PropertyName, string WithProperty = "")
        {
            int PropertyID = GetPropertyID(PropertyName);
            int WithPropertyID = 0;
            if (!string.IsNullOrEmpty(WithProperty))
            {
                WithPropertyID = GetPropertyID(WithProperty);
            }

            AddPropertyToAllComponentTypes(ApplicationID, PropertyID, WithPropertyID);
        }
        public static void Log(string str)
        {
        }
        /// <summary>
        /// Columns 1, 3, 4 and 5 of the row are the file name, subfolder, main folder and web flag.
        /// Local paths are joined with backslashes and web paths with forward slashes, adding a
        /// separator only where one is missing. For example, main C:\Docs, subfolder Pumps and file
        /// a.pdf give C:\Docs\Pumps\a.pdf.
        /// </summary>
        internal static string GetDataSheetFilePath(DataRow oRowArr)
        {
            string strDataSheetFile = string.Empty;
            string strRemFolder = string.Empty;

            string DSFileName = Conversions.ToString(oRowArr[1]);
            string DSFolder = Conversions.ToString(oRowArr[2]);
            string DSSubFolder = Conversions.ToString(oRowArr[3]);
            string DSMainFolder = Conversions.ToString(oRowArr[4]);
            bool UseInternetPath = Conversions.ToBoolean(oRowArr[5]);

            if (!UseInternetPath)
            {
                if (!DSSubFolder.StartsWith("\\"))
                {
                    // A subfolder without a leading separator gets one added. An empty subfolder
                    // yields the main folder plus a single separator, and the check below does not
                    // add a second one.
                    strDataSheetFile = DSMainFolder + @"\" + DSSubFolder;
                }
                else
                {
                    strDataSheetFile = DSMainFolder + DSSubFolder;
                }

                if (!strDataSheetFile.EndsWith("\\"))
                {
                    strDataSheetFile += "\\";
                }
            }
            else
            {
                // Same joining rules as the local branch, using forward slashes for a web folder.
                if (!DSSubFolder.StartsWith("/"))
                {
                    strDataSheetFile = DSMainFolder + "/" + DSSubFolder;
                }
                else
                {
                    strDataSheetFile = DSMainFolder + DSSubFolder;
                }

                if (!strDataSheetFile.EndsWith("/"))
                {
                    strDataSheetFile += "/";
                }

            }

            strDataSheetFile += DSFileName;

            return strDataSheetFile;
        }
        /// <summary>
        /// Creates the DisplayProperties, DisplayPropertyInfo and ComponentDisplayProperties tables
        /// in that order inside one transaction. A failure at any step rolls back and returns
        /// false. Column types are taken from MComponent.GetDataType for the generic names used
        /// here. After a successful commit, the tables are filled from the existing model
        /// properties and then the design properties.
        /// </summary>
        public bool UpdateDatabaseForDisplayProperties()
        {
            string Sql = "CREATE TABLE DisplayProperties (PropertyID " +
 MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY, InternalName " +
 MComponent.GetDataType("TEXT(100)") + " UNIQUE, DisplayName " +
 MComponent.GetDataType("TEXT(100)") + ")";
            // The same transaction object is passed to each CREATE statement so that all three
            // either commit or roll back together.
            OleDbTransaction other = null;
            try
            {
                other = this.oConn.BeginTransaction();
            }
            catch (Exception ex)
            {
                // If no transaction can be started, the method returns false before any table is
                // created.
                return false;
            }

            if (this.CommandExicuteNonQuery(Sql, other))
            {
                Sql = "CREATE TABLE DisplayPropertyInfo (DisplayPropID " +
                        MComponent.GetDataType("long") + ", PropertyID " +
                        MComponent.GetDataType("long") + ", isDesignProperty " +
                        MComponent.GetDataType("LOGICAL") + ", Prefix " +
                        MComponent.GetDataType("TEXT(20)") + ", Suffix " +
                        MComponent.GetDataType("TEXT(20)") + ", ShowUnit " +
                        MComponent.GetDataType("LOGICAL") + ", PropIndex " +
                        MComponent.GetDataType("Integer") + " )";
                if (CommandExicuteNonQuery(Sql, other))
                {
                    Sql = "CREATE TABLE ComponentDisplayProperties (ComponentTypeID " +
 MComponent.GetDataType("long") + ", PropertyID  " +
 MComponent.GetDataType("long") + ", isVisible " +
 MComponent.GetDataType("LOGICAL") + ")";

                    if (CommandExicuteNonQuery(Sql, other))
                    {
                        // The commit and dispose come before the fill steps, so the three tables
                        // remain created even if a later fill step fails.
                        other.Commit();
                        other.Dispose();
                        AddDisplayPropertiesForModelProperty();
                        AddDisplayPropertiesForDesignProperty();

                        return true;
                    }
                    else
                    {
                        other.Rollback();
                        other.Dispose();
                        return false;
                    }

                }
                else
                {
                    other.Rollback();
                    other.Dispose();
                    return false;
                }
            }
            else
            {
                other.Rollback();
                other.Dispose();
                return false;
            }
        }
        /// <summary>
        /// Works through each displayable design property in turn. It adds a DisplayProperties row,
        /// reads back its ID by display name, adds the DisplayPropertyInfo row with
        /// isDesignProperty set, then adds a visible display row for every component type that has
        /// the property. The first failing step returns false, and rows written before that point
        /// are kept.
        /// </summary>
        private bool AddDisplayPropertiesForDesignProperty()
        {
            DataTable oTable = GetDisplayableDesignProperties();
            foreach (DataRow row in oTable.Rows)
            {
                int PropertyID = Conversions.ToInteger(row["PropertyID"]);
                string InternalName = Conversions.ToString(row["InternalName"]);
                string DisplayName = Conversions.ToString(row["DisplayName"]);
                int PropertyDataType = Conversions.ToInteger(row["PropertyDataType"]);
                bool YesNoProperty = false;
                // A PropertyDataType of 2 sets the YesNoProperty flag passed to
                // AddDisplayPropertyInfo; every other type leaves it false.
                if (PropertyDataType == 2)
                {
                    YesNoProperty = true;
                }
                if (Conversions.ToBoolean(AddDisplayProperty(DisplayName, InternalName)) == false)
                {
                    return false;
                }
                else
                {
                    // The new row's ID is looked up by display name right after the insert, so
                    // this relies on the display name identifying the row just added.
                    int DisplayPropertyID = GetDisplayPropertyID(DisplayName);
                    if (Conversions.ToBoolean(AddDisplayPropertyInfo(DisplayPropertyID, PropertyID, true, string.Empty, string.Empty, YesNoProperty, 1)) == false)
                    {
                        return false;
                    }
                    else
                    {
                        // Each component type that has this design property gets a visible
                        // ComponentDisplayProperties row for the new display property.
                        DataTable componentTable = GetComponentsWithDesignProperty(PropertyID);
                        foreach (DataRow oRow in componentTable.Rows)
                        {
                            int componentTypeId = Conversions.ToInteger(oRow["ComponentTypeId"]);
                            if (Conversions.ToBoolean(AddComponentDisplayProperty(DisplayPropertyID, componentTypeId, true)) == false)
                            {
                                return false;
                            }
                        }
                    }
                }

            }
            return true;
        }
        /// <summary>
        /// Model-property counterpart of AddDisplayPropertiesForDesignProperty. It writes
        /// isDesignProperty as false and finds component types through GetComponentsWithProperty.
        /// UpdateDatabaseForDisplayProperties runs it before the design-property pass.
        /// </summary>
        private bool AddDisplayPropertiesForModelProperty()
        {
            DataTable ModelPropertyTable = GetDisplayableModelProperties();
            foreach (DataRow row in ModelPropertyTable.Rows)
            {
                int PropertyID = Conversions.ToInteger(row["PropertyID"]);
                string InternalName = Conversions.ToString(row["InternalName"]);
                string DisplayName = Conversions.ToString(row["DisplayName"]);
                int PropertyDataType = Conversions.ToInteger(row["PropertyDataType"]);
                bool YesNoProperty = false;
                if (PropertyDataType == 2)
                {
                    YesNoProperty = true;
                }
                // The result of AddDisplayProperty is read as a boolean. False stops the whole
                // pass and returns false.
                if (Conversions.ToBoolean(AddDisplayProperty(DisplayName, InternalName)) == false)
                {
                    return false;
                }
                else
                {
                    int DisplayPropertyID = GetDisplayPropertyID(DisplayName);
                    if (Conversions.ToBoolean(AddDisplayPropertyInfo(DisplayPropertyID, PropertyID, false, string.Empty, string.Empty, YesNoProperty, 1)) == false)
                    {
                        return false;
                    }
                    else
                    {
                        DataTable componentTable = GetComponentsWithProperty(PropertyID);
                        foreach (DataRow oRow in componentTable.Rows)
                        {
                            int componentTypeId = Conversions.ToInteger(oRow["ComponentTypeId"]);
                            if (Conversions.ToBoolean(AddComponentDisplayProperty(DisplayPropertyID, componentTypeId, true)) == false)
                            {
                                return false;
                            }
                        }
                    }
                }

            }
            return true;
        }
    }
}
