namespace FenroVel
{
    using System;
    using System.Windows.Forms;
    using System.Data;
    using System.Data.OleDb;

    public partial class ComponentData : IDisposable {

        /// <summary>
        /// This Sub creates an entry for the properites in Properties Table and creates the tables to hold the vlaues in the Database like the ModelCodeID and Property Name
        /// </summary>
        public string InsertModelProperty(string DataType, int UnitCategoryID, bool CreateMasterValueTable, string Name = "")
        {

			string sqlString = null;
			int lastPropertyIndex = GetLastModelPropertyIDUsed() + 1;

            //Remove any space or punctuation characters as table names cannot have them
            string PropertyName = "Property" + lastPropertyIndex;
            if (!string.IsNullOrEmpty(Name.Trim())) {
                PropertyName = System.Text.RegularExpressions.Regex.Replace(Name, @"\W", string.Empty);
            }
            else {
                Name = oResManager.GetString("Property") + " " + lastPropertyIndex;
            }
			string MastTableName = PropertyName;
            string CompTableName = "Component" + MastTableName;

			int propTypeID = mvarHyDrawGenData.GetPropDataTypeID(DataType);
			int unitID = UnitCategoryID;

            //Since we now use a good list of default properites, the DataType variable passed are based on these properties. Since we do not coose the specific properity we need a method or common way to get the data type of the
            //Model properties. Certain data type must be converted to a data base type, example. Text would be converted to varchar or string. All these are implemented in the if condition below
            if (DataType == "Text") {
                DataType = FenvoRa.MComponent.GetDataType("TEXT(100)");
            }
            else if (DataType == "Yes/No") {
                DataType = FenvoRa.MComponent.GetDataType("LOGICAL");
            }

            OleDbTransaction myTrans = null;
            try {
				myTrans = oConn.BeginTransaction();
			} catch (Exception Ex) {
				return string.Empty;
			}

            //Need to insert the property in to the Properties table
            sqlString = "Insert Into Properties(InternalName,DisplayName,PropertyDataType,UnitCategory,AllowEdit,DisplayProperty,UserData,InternalFieldName,ExternalFieldName,TableName,LinkedTableName, UseMasterList)";
			if ( FenvoRa.MComponent.UseSQLLibrary) {
                sqlString = sqlString + " Values(" + FenvoRa.MComponent.AddQuotes(PropertyName) + ",N" + FenvoRa.MComponent.AddQuotes(Name) + "," + propTypeID + "," + unitID + ", " + FenvoRa.MComponent.GetBooleanValue(true) + " , " + FenvoRa.MComponent.GetBooleanValue(false) + " , " + FenvoRa.MComponent.GetBooleanValue(false) + " ," + FenvoRa.MComponent.AddQuotes(PropertyName) + "," + FenvoRa.MComponent.AddQuotes(PropertyName) + "," + FenvoRa.MComponent.AddQuotes(MastTableName) + "," + FenvoRa.MComponent.AddQuotes(CompTableName) + "," + FenvoRa.MComponent.GetBooleanValue(CreateMasterValueTable) + ")";
			} else {
                sqlString = sqlString + " Values(" + FenvoRa.MComponent.AddQuotes(PropertyName) + "," + FenvoRa.MComponent.AddQuotes(Name) + "," + propTypeID + "," + unitID + ", " + FenvoRa.MComponent.GetBooleanValue(true) + " , " + FenvoRa.MComponent.GetBooleanValue(false) + " , " + FenvoRa.MComponent.GetBooleanValue(false) + " ," + FenvoRa.MComponent.AddQuotes(PropertyName) + "," + FenvoRa.MComponent.AddQuotes(PropertyName) + "," + FenvoRa.MComponent.AddQuotes(MastTableName) + "," + FenvoRa.MComponent.AddQuotes(CompTableName) + "," + FenvoRa.MComponent.GetBooleanValue(CreateMasterValueTable) + ")";
			}

			if (CommandExicuteNonQuery(sqlString, myTrans)) {
                //Just create the Table in the database to hold the values
                if (CreateMasterValueTable) {
                    sqlString = "CREATE TABLE " + CompTableName + " (ModelCodeID " + FenvoRa.MComponent.GetDataType("long") + " PRIMARY KEY," + PropertyName + "ID " + FenvoRa.MComponent.GetDataType("long") + ")";
				} else {
                    sqlString = "CREATE TABLE " + CompTableName + " (ModelCodeID " + FenvoRa.MComponent.GetDataType("long") + "  PRIMARY KEY," + PropertyName + " " + DataType + " )";
				}
				if (CommandExicuteNonQuery(sqlString, myTrans)) {
                    if (CreateMasterValueTable) {
                        sqlString = "CREATE TABLE " + MastTableName + "(" + PropertyName + "ID " + FenvoRa.MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY,   " + PropertyName + " " + DataType + " )";
						if (CommandExicuteNonQuery(sqlString, myTrans)) {
							sqlString = "Update LastUsedPropertyID Set LastModelPropId = " + lastPropertyIndex + " Where LastModelPropId = " + (lastPropertyIndex - 1);
							CommandExicuteNonQuery(sqlString, myTrans);
							myTrans.Commit();
							myTrans.Dispose();
                            return Name;
						} else {
							myTrans.Rollback();
							myTrans.Dispose();
							return string.Empty;
						}
					} else {
						sqlString = "Update LastUsedPropertyID Set LastModelPropId = " + lastPropertyIndex + " Where LastModelPropId = " + (lastPropertyIndex - 1);
						CommandExicuteNonQuery(sqlString, myTrans);
						myTrans.Commit();
						myTrans.Dispose();
                        return Name;
					}
				} else {
					myTrans.Rollback();
					myTrans.Dispose();
					return string.Empty;
				}
			} else {
				myTrans.Rollback();
				myTrans.Dispose();
				return string.Empty;
			}
		}

        /// <summary>
        /// This Sub updates the entry for the properites in Properties Table and creates the tables to hold the vlaues in the Database like the ModelCodeID and Property Name
        /// </summary>
        public string CreateModelPropTables(string DataType, bool CreateMasterList, string Name)
        {

			string sqlString = null;
			int lastPropertyIndex = GetLastModelPropertyIDUsed() + 1;

            string PropertyName = "Property" + lastPropertyIndex;
            if (! string.IsNullOrEmpty(Name.Trim())) {
                PropertyName = System.Text.RegularExpressions.Regex.Replace(Name, @"\W", string.Empty);
            }
            string MastTableName = PropertyName;
            string CompTableName = "Component" + MastTableName;

			OleDbTransaction myTrans = null;
            try {
				myTrans = oConn.BeginTransaction();
			} catch (Exception Ex) {
				return string.Empty;
			}
			//Since we now use a good list of default properites, the DataType variable passed are based on these properties. Since we do not coose the specific properity we need a method or common way to get the data type of the
			//Model properties. Certain data type must be converted to a data base type, example. Text would be converted to varchar or string. All these are implemented in the if condition below
			if (DataType == "Text") {
                DataType = FenvoRa.MComponent.GetDataType("TEXT(100)");
			}
            else if (DataType == "Yes/No") {
                DataType = FenvoRa.MComponent.GetDataType("LOGICAL");
            }

            //Need to set the table names of the property in the Properties table
            sqlString = "Update  Properties set TableName = '" + PropertyName + "' , LinkedTableName = 'Component" + PropertyName + "' Where InternalName = '" + PropertyName + "'";

            if (CommandExicuteNonQuery(sqlString, myTrans)) {
                if (CreateMasterList) {
                    sqlString = "CREATE TABLE " + CompTableName + " (ModelCodeID " + FenvoRa.MComponent.GetDataType("long") + "  PRIMARY KEY," + PropertyName + "ID " + FenvoRa.MComponent.GetDataType("long") + " )";
                } else {
                    sqlString = "CREATE TABLE " + CompTableName + " (ModelCodeID " + FenvoRa.MComponent.GetDataType("long") + "  PRIMARY KEY," + PropertyName + " " + DataType + " )";
                }
                if (CommandExicuteNonQuery(sqlString, myTrans)) {
					if ((CreateMasterList)) {
                        sqlString = "CREATE TABLE " + MastTableName + " (" + PropertyName + "ID   " + FenvoRa.MComponent.GetDataType("COUNTER") + " CONSTRAINT PrimaryKey PRIMARY KEY,   " + PropertyName + " " + DataType + " )";
						if (CommandExicuteNonQuery(sqlString, myTrans)) {
							myTrans.Commit();
							myTrans.Dispose();
                            return PropertyName;
						} else {
							myTrans.Rollback();
							myTrans.Dispose();
							return string.Empty;
						}
					} else {
						myTrans.Commit();
						myTrans.Dispose();
                        return PropertyName;
					}
				} else {
					myTrans.Rollback();
					myTrans.Dispose();
					return string.Empty;
				}
			} else {
				myTrans.Rollback();
				myTrans.Dispose();
				return string.Empty;
			}
		}

        /// <summary>
        /// This Sub creates an entry for the design properites in DesignProperties Table
        /// </summary>
        public string InsertDesignProperty(string DataType, int UnitCategoryID)
        {

			string sqlString = null;
			int lastPropertyIndex = GetLastDesignPropertyIDUsed() + 1;

            string PropertyName = "DesignProperty" + lastPropertyIndex;
            string Name = oResManager.GetString("DesignProperty") + " " + lastPropertyIndex;

			int propTypeID = mvarHyDrawGenData.GetPropDataTypeID(DataType);

			OleDbTransaction myTrans = null;
            try {
				myTrans = oConn.BeginTransaction();
			} catch (Exception Ex) {
				return string.Empty;
			}

            //Need to insert the datainto the PropTable
            sqlString = "Insert Into DesignProperties(InternalName,DisplayName,PropertyDataType,UnitCategory,AllowEdit,DisplayProperty)";
			if ( FenvoRa.MComponent.UseSQLLibrary) {
                sqlString = sqlString + " Values(" + FenvoRa.MComponent.AddQuotes(PropertyName) + ",N" + FenvoRa.MComponent.AddQuotes(Name) + "," + propTypeID + "," + UnitCategoryID + ", " + FenvoRa.MComponent.GetBooleanValue(true) + ", " + FenvoRa.MComponent.GetBooleanValue(false) + ")";
			} else {
                sqlString = sqlString + " Values(" + FenvoRa.MComponent.AddQuotes(PropertyName) + "," + FenvoRa.MComponent.AddQuotes(Name) + "," + propTypeID + "," + UnitCategoryID + ", " + FenvoRa.MComponent.GetBooleanValue(true) + ", " + FenvoRa.MComponent.GetBooleanValue(false) + ")";
			}

			if (CommandExicuteNonQuery(sqlString, myTrans)) {
				sqlString = "Update LastUsedPropertyID Set LastDesignPropID = " + lastPropertyIndex + " Where LastDesignPropID = " + (lastPropertyIndex - 1);
				CommandExicuteNonQuery(sqlString, myTrans);
				myTrans.Commit();
				myTrans.Dispose();
                return Name;
			} else {
				myTrans.Rollback();
				myTrans.Dispose();
				return string.Empty;
			}
		}

        /// <summary>
        /// Links an accessory to a model, or updates its quantity when it is already linked.
        /// </summary>
        public bool InsertAccessoryLink(int modelCodeID, int AccessoryID, int Qty = 1) {

			if (IsAcceessoryLinkedToModel(AccessoryID, modelCodeID)) {
				UpdateAccessoryQty(modelCodeID, AccessoryID, Qty);
			} else {
				string SQLString = "Insert Into ComponentAccessories(ModelCodeID,AccessoryModelCodeID, Qty) Values(" + modelCodeID + "," + AccessoryID + "," + Qty + ")";
				const string DisplayName = "";
				const int dataType = 0;
				const int maxLength = 0;
				return TransactedCommandExicuteNonQuery(SQLString, DisplayName, dataType, maxLength);
			}
			return false;

		}


		public bool InsertDocsLink(int modelCodeID, int DocsID, int ComponentDocFileID, int Index)
        {

			if (! IsDocumentLinkedToModel(DocsID, modelCodeID)) {
				string SQLString = "Insert into ComponentDocuments (ModelCodeID,DocumentID,SortOrder) Values(" + modelCodeID + "," + DocsID + "," + Index + ")";
				const string DisplayName = "";
				const int dataType = 0;
				const int maxLength = 0;
				return TransactedCommandExicuteNonQuery(SQLString, DisplayName, dataType, maxLength);
			} else {
				UpdateLinkDocData(DocsID.ToString(), modelCodeID, ComponentDocFileID, Index);
				return false;
			}

		}


		public bool InsertDocuments(string FileName, string description, string subFolder, string mainFolder, bool isWebFolder)
        {

			FileName = FileName.Replace("'", "''");

			int descriptionID = InsertDocsDescription(description);
			int mainFolderID = InsertDocsMainFolder(mainFolder, isWebFolder);
			int subFolderID = InsertDocsSubFolder(subFolder, mainFolderID);
			string sqlString = null;
			if ( FenvoRa.MComponent.UseSQLLibrary) {
				sqlString = "Insert Into Document(FileName,DescriptionID,SubFolderId) Values(N'" + FileName + "'," + descriptionID + "," + subFolderID + ")";
			} else {
				sqlString = "Insert Into Document(FileName,DescriptionID,SubFolderId) Values('" + FileName + "'," + descriptionID + "," + subFolderID + ")";
			}
			const string DisplayName = "";
			const int dataType = 0;
			const int maxLength = 0;
			return TransactedCommandExicuteNonQuery(sqlString, DisplayName, dataType, maxLength);
		}


		public int InsertDocsDescription(string description)
        {
			int docsDescriptionId = GetDocsDescriptionId(description);
			string sqlString = null;
			if (docsDescriptionId == 0) {
				string escapedDescription = (description ?? string.Empty).Replace("'", "''");
				if ( FenvoRa.MComponent.UseSQLLibrary) {
					sqlString = "Insert Into DocumentDescription(Description) Values(N'" + escapedDescription + "')";
				} else {
					sqlString = "Insert Into DocumentDescription(Description) Values('" + escapedDescription + "')";
				}
				TransactedCommandExicuteNonQuery(sqlString);
			}

			docsDescriptionId = GetDocsDescriptionId(description);
			return docsDescriptionId;

		}



		public bool UpdateAccessoryQty(int modelCodeID, int AccessoryID, int Qty = 1)
        {

			string SQLString = "Update ComponentAccessories set Qty = " + Qty + " where AccessoryModelCodeID = " + AccessoryID + " and ModelCodeID = " + modelCodeID;
			const string DisplayName = "";
			const int dataType = 0;
			const int maxLength = 0;
			return TransactedCommandExicuteNonQuery(SQLString, DisplayName, dataType, maxLength);
		}

		public bool UpdateDocsDescription(string oldDescription, string description)
        {

			string escapedDescription = (description ?? string.Empty).Replace("'", "''");
			string escapedOldDescription = (oldDescription ?? string.Empty).Replace("'", "''");
			string sqlString = "Update DocumentDescription Set Description ='" + escapedDescription + "' where Description ='" + escapedOldDescription + "'";
			const string DisplayName = "";
			const int dataType = 0;
			const int maxLength = 0;
			return TransactedCommandExicuteNonQuery(sqlString, DisplayName, dataType, maxLength);
		}

		public bool DeleteDocsDescription(string description)
        {

			string escapedDescription = (description ?? string.Empty).Replace("'", "''");
			string sqlString = "Delete from DocumentDescription where Description ='" + escapedDescription + "'";
			const string DisplayName = "";
			const int dataType = 0;
			const int maxLength = 0;
			return TransactedCommandExicuteNonQuery(sqlString, DisplayName, dataType, maxLength);
		}

		public bool DeleteDocsRootFolder(int FolderID)
        {

			string sqlString = "Delete from DocumentMainFolders Where FolderID=" + FolderID;
			return TransactedCommandExicuteNonQuery(sqlString);
		}

		public bool DeleteDocsSubFolder(int ID)
        {

			string sqlString = "Delete from DocumentSubFolders Where SubFolderID=" + ID;
			return TransactedCommandExicuteNonQuery(sqlString);
		}

		public bool DeleteDocsRootFolder(string mainFolderPath)
        {

			int mainFolderID = GetDocsMainFolderID(mainFolderPath);
			string sqlString = "Delete from DocumentMainFolders Where FolderID=" + mainFolderID;
			return TransactedCommandExicuteNonQuery(sqlString);
		}


        /// <summary>
        /// Inserts a root path into the DocumentsMainFolders table if the path is not already there 
        /// </summary>
        /// <param name="mainFolderPath">The path that will get inserted into the table</param>
        /// <param name="isWebFolder">Whether the path is a web folder</param>
        /// <returns>ID value of the record after insertion</returns>
        public int InsertDocsMainFolder(string mainFolderPath, bool isWebFolder)
        {

			int docsMainFolderID = GetDocsMainFolderID(mainFolderPath);
			if (docsMainFolderID == 0) {
				string sqlString = "Insert into DocumentMainFolders(FolderPath,isWebFolder) Values('" + mainFolderPath?.Replace("'", "''") + "'," + FenvoRa.MComponent.GetBooleanValue(isWebFolder) + ")";
				TransactedCommandExicuteNonQuery(sqlString);
			}
			docsMainFolderID = GetDocsMainFolderID(mainFolderPath);
			return docsMainFolderID;

		}


        /// <summary>
        /// Updates a root path in the DocumentsMainFolders table if the path is there 
        /// </summary>
        /// <returns>True if the update succeeded</returns>
        public bool UpdateDocsMainFolder(string OldFolderPath, string NewFolderPath)
        {

			int docsMainFolderID = GetDocsMainFolderID(OldFolderPath);
			if (docsMainFolderID != 0) {
				string escapedNewFolderPath = (NewFolderPath ?? string.Empty).Replace("'", "''");
				string escapedOldFolderPath = (OldFolderPath ?? string.Empty).Replace("'", "''");
				string sqlString = "Update DocumentMainFolders Set FolderPath ='" + escapedNewFolderPath + "' where FolderPath ='" + escapedOldFolderPath + "'";
				const string DisplayName = "";
				const int dataType = 0;
				const int maxLength = 0;
				return TransactedCommandExicuteNonQuery(sqlString, DisplayName, dataType, maxLength);
			}
			return false;
		}

        /// <summary>
        /// Inserts a sub folder into the DocumentsSubFolders table if the path is not already there 
        /// </summary>
        /// <param name="SubFolder">The path that will get inserted into the table</param>
        /// <param name="mainFolderID">The ID of the root path in the DocumentsMainFolders Table</param>
        /// <returns>ID value of the record after insertion</returns>
        public int InsertDocsSubFolder(string SubFolder, int mainFolderID)
        {

			int docsSubFolderID = GetDocSubFolderID(SubFolder, mainFolderID);
			if ((docsSubFolderID == 0)) {
				string sqlString = "Insert into DocumentSubFolders(FolderName,FolderID) Values('" + SubFolder?.Replace("'", "''") + "'," + mainFolderID + ")";
				TransactedCommandExicuteNonQuery(sqlString);
			}

			docsSubFolderID = GetDocSubFolderID(SubFolder, mainFolderID);
			return docsSubFolderID;

		}

		private bool TransactedCommandExicuteNonQuery(string sqlCommandText, OleDbTransaction oledbtrans)
        {
			try {
				OleDbCommand tempOleDbCommand = new OleDbCommand(sqlCommandText, oConn);
				tempOleDbCommand.Transaction = oledbtrans;
                tempOleDbCommand.ExecuteNonQuery();
                return true;
            } catch (OleDbException) {
                return false;
            }
		}

		private bool TransactedCommandExicuteNonQuery(string sqlCommandText, string displayName = "", int dataType = 0, int maxLength = 0)
        {
			OleDbTransaction myTrans = null;
			try {
				OleDbCommand tempOleDbCommand;
				if (oConn.State == ConnectionState.Closed) {
					oConn.Open();
				}
				myTrans = oConn.BeginTransaction();
				tempOleDbCommand = new OleDbCommand(sqlCommandText, oConn);
				tempOleDbCommand.Transaction = myTrans;
				tempOleDbCommand.ExecuteNonQuery();
				myTrans.Commit();
				myTrans.Dispose();

                return true;

            } catch (OleDbException oleDbex) {
                if (!string.IsNullOrEmpty(displayName) & dataType != 0) {
                    if (oleDbex.ErrorCode == -2147217833 || oleDbex.ErrorCode == -2147217913) {
                        MessageBox.Show(oResManager.GetString("TextLengthOf") +  displayName + oResManager.GetString("ExceedsTheCharacterLimitOf") + maxLength + "." , oResManager.GetString("SaveToLibrary"), MessageBoxButtons.OK);
                    } else if (oleDbex.ErrorCode == -2147217900) {
						myTrans.Rollback();
						myTrans.Dispose();
						return true;
					}
                }
                myTrans?.Rollback();
                myTrans?.Dispose();

                return false;

            }
		}

		private bool CommandExicuteNonQuery(string sqlCommandText, OleDbTransaction oledbtrans)
        {
			try {
				OleDbCommand tempOleDbCommand = new OleDbCommand(sqlCommandText, oConn);
				tempOleDbCommand.Transaction = oledbtrans;
                tempOleDbCommand.ExecuteNonQuery();
                return true;
            } catch (OleDbException) {
                return false;
            }

		}

        /// <summary>
        /// this function saves the accessories to the library database.This function is called from the Save-As and Save dialog functions. The calling sub passed the accessory control and other parameters
        /// which are used to set the values of accessories in the database.
        /// </summary>
        public bool SaveAccessories(HyDrawSystem.Accessories oAccesris, string Application, HyDrawSystem.Utilities.EnumUnitType UnitType) {
			if (oAccesris != null && oAccesris.Count > 0) {
				foreach (HyDrawSystem.Accessory oAccessory in oAccesris) {
					SaveAccessory(oAccessory, Application, UnitType);
				}
			}
			return false;
		}

	}

}
