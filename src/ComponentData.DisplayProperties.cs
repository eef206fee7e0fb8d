/*
 * Reads and writes display properties, their per-index info rows and their links to component
 * types, and lists the component types that are or are not linked to model and design properties.
 * Each method builds SQL text by string concatenation and passes it to a shared helper:
 * FillUsingAdapterAndReturnDataTable for row sets, GetIntegerValueUsingCommandExecuteScalar or
 * GetStringValueUsingCommandExecuteScalar for single values, and TransactedCommandExicuteNonQuery
 * for writes. When MComponent.UseSQLLibrary is true, several methods put the SQL Server N prefix
 * on user text so it is sent as a Unicode literal. Overloads that take an OleDbTransaction hand it
 * to the write helper, so a caller can group several inserts in one transaction. The
 * insert-with-sort-key methods shift existing sort keys before they insert, and the part-number
 * queries build IN lists from the results of earlier lookups.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using HyDrawSystem.Utilities;
using VestLocalization;
using FenvoRa;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        /// <summary>
        /// Returns every DisplayProperties row, sorted alphabetically by DisplayName, in a table
        /// named "DisplayProperties".
        /// </summary>
        public DataTable GetDisplayProperties()
        {
            string comText = "Select * FROM DisplayProperties order by DisplayName";
            return FillUsingAdapterAndReturnDataTable(comText, "DisplayProperties");
        }

        /// <summary>
        /// Removes the link between one component type and one display property. Both IDs are ints,
        /// so they are concatenated into the SQL without quoting.
        /// </summary>
        public bool DeleteDisplayPropertyCompTypelink(int compTypeID, int propertyID)
        {
            string comText = "Delete From ComponentDisplayProperties Where ComponentTypeID = " + compTypeID + " and PropertyID = " + propertyID;
            return TransactedCommandExicuteNonQuery(comText);

        }
        /// <summary>
        /// Removes the links of this property to every component type. DeleteDisplayProperty calls
        /// this before it deletes the property row itself.
        /// </summary>
        public bool DeleteDisplayPropertyCompTypelink(int propertyID)
        {
            string comText = "Delete From ComponentDisplayProperties Where PropertyID = " + propertyID;
            return TransactedCommandExicuteNonQuery(comText);

        }

        /// <summary>
        /// The WHERE clause joins the two tables. It returns PropertyID, InternalName, DisplayName
        /// and the link's IsVisible flag for one component type, sorted by DisplayName. Display
        /// properties with no link row for that type are not returned.
        /// </summary>
        public DataTable GetComponentDisplayProperties(int comTypeId)
        {
            string comText = "Select ComponentDisplayProperties.PropertyID, InternalName,DisplayName,ComponentDisplayProperties.IsVisible";
            comText += " FROM DisplayProperties, ComponentDisplayProperties Where ComponentDisplayProperties.ComponentTypeId=" + comTypeId;
            comText += " and ComponentDisplayProperties.PropertyId=DisplayProperties.PropertyId order by DisplayName";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponetDisplayProperties");
        }

        /// <summary>
        /// Finds a property's PropertyID from its display name. Single quotes are doubled so the
        /// name stays one SQL literal: O'Hara becomes 'O''Hara'. A null name makes the ?. call
        /// yield null, which C# concatenates as nothing, so the query compares against ''.
        /// </summary>
        public int GetDisplayPropertyID(string displayName)
        {
            string comtext = default;
            // The two branches differ only in the N prefix, which makes SQL Server read the
            // literal as Unicode text.
            if (MComponent.UseSQLLibrary == true)
            {
                comtext = "Select PropertyID From DisplayProperties Where DisplayName = N'" + displayName?.Replace("'", "''") + "'";
            }
            else
            {
                comtext = "Select PropertyID From DisplayProperties Where DisplayName = '" + displayName?.Replace("'", "''") + "'";
            }

            return GetIntegerValueUsingCommandExecuteScalar(comtext);
        }

        /// <summary>
        /// Same lookup as GetDisplayPropertyID, with the same quoting and N-prefix choice, but it
        /// returns InternalName instead of the ID.
        /// </summary>
        public string GetDisplayPropertyInternalName(string displayName)
        {
            string comtext = default;
            if (MComponent.UseSQLLibrary == true)
            {
                comtext = "Select InternalName From DisplayProperties where DisplayName =N'" + displayName?.Replace("'", "''") + "'";
            }
            else
            {
                comtext = "Select InternalName From DisplayProperties where DisplayName ='" + displayName?.Replace("'", "''") + "'";
            }

            return GetStringValueUsingCommandExecuteScalar(comtext);
        }

        /// <summary>
        /// Reverse lookup from internal name to display name. It uses a plain literal without the N
        /// prefix, whatever MComponent.UseSQLLibrary is set to.
        /// </summary>
        public string GetDisplayPropertyDisplayName(string InternalName)
        {
            string comtext = "Select DisplayName From DisplayProperties where  InternalName='" + InternalName?.Replace("'", "''") + "'";
            return GetStringValueUsingCommandExecuteScalar(comtext);
        }

        /// <summary>
        /// Inserts one link row inside the caller's transaction. isVisible is written through
        /// MComponent.GetBooleanValue. Nothing checks for an existing link first;
        /// IsDisplayPropertyLinkedToComponentType can be called beforehand to avoid inserting the
        /// same pair twice.
        /// </summary>
        public object LinkDisplayPropertyToComponent(int displayPropID, int ComponentTypeID, bool isVisible, OleDbTransaction oTrans)
        {
            string comText = "Insert Into ComponentDisplayProperties(ComponentTypeID,PropertyID,isVisible) Values(";
            comText += ComponentTypeID + "," + displayPropID + "," + MComponent.GetBooleanValue(isVisible) + ")";

            return TransactedCommandExicuteNonQuery(comText, oTrans);
        }
        /// <summary>
        /// Same insert as the overload above, but without a caller-supplied transaction.
        /// </summary>
        public object LinkDisplayPropertyToComponent(int displayPropID, int ComponentTypeID, bool isVisible)
        {
            string comText = "Insert Into ComponentDisplayProperties(ComponentTypeID,PropertyID,isVisible) Values(";
            comText += ComponentTypeID + "," + displayPropID + "," + MComponent.GetBooleanValue(isVisible) + ")";

            return TransactedCommandExicuteNonQuery(comText);
        }

        /// <summary>
        /// Builds exactly the same INSERT text as LinkDisplayPropertyToComponent without a
        /// transaction.
        /// </summary>
        public object AddComponentDisplayProperty(int displayPropID, int ComponentTypeID, bool isVisible)
        {
            string comText = "Insert Into ComponentDisplayProperties(ComponentTypeID,PropertyID,isVisible) Values(";
            comText += ComponentTypeID + "," + displayPropID + "," + MComponent.GetBooleanValue(isVisible) + ")";

            return TransactedCommandExicuteNonQuery(comText);
        }

        /// <summary>
        /// Adds one DisplayPropertyInfo row inside the caller's transaction. PropIndex orders the
        /// rows when GetDisplayPropertyInfo reads them back, and it is part of the key used by the
        /// update and delete methods below. In the first branch the N prefix is placed directly
        /// before whatever MComponent.AddQuotes returns for Prefix and Suffix.
        /// </summary>
        public object AddDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp, string Prefix, string Suffix, bool ShowUnit, int PropIndex, OleDbTransaction oTrans)
        {
            string comText = default;
            if (MComponent.UseSQLLibrary == true)
            {
                comText = "Insert Into DisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp) + ",N" + MComponent.AddQuotes(Prefix) + ",N" + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit) + "," + PropIndex + ")";
            }
            else
            {
                comText = "Insert Into DisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp) + "," + MComponent.AddQuotes(Prefix) + "," + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit) + "," + PropIndex + ")";
            }

            return TransactedCommandExicuteNonQuery(comText, oTrans);
        }

        /// <summary>
        /// Same insert as the transactional overload, run through the helper without a caller
        /// transaction.
        /// </summary>
        public object AddDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp, string Prefix, string Suffix, bool ShowUnit, int PropIndex)
        {
            string comText = default;
            if (MComponent.UseSQLLibrary == true)
            {
                comText = "Insert Into DisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp) + ",N" + MComponent.AddQuotes(Prefix) + ",N" + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit) + "," + PropIndex + ")";
            }
            else
            {
                comText = "Insert Into DisplayPropertyInfo(DisplayPropID,PropertyID,isDesignProperty,Prefix,Suffix,ShowUnit,PropIndex) Values(" + displayPropID + "," + PropertyID + "," + MComponent.GetBooleanValue(isDesignProp) + "," + MComponent.AddQuotes(Prefix) + "," + MComponent.AddQuotes(Suffix) + "," + MComponent.GetBooleanValue(ShowUnit) + "," + PropIndex + ")";
            }

            return TransactedCommandExicuteNonQuery(comText);
        }

        /// <summary>
        /// Adds a DisplayProperties row inside the caller's transaction. Only DisplayName gets the
        /// N prefix; InternalName never does. The insert lists no PropertyID and returns no key, so
        /// a caller that needs the new ID can look it up with GetDisplayPropertyID by display name.
        /// </summary>
        public object AddDisplayProperty(string Name, string IntName, OleDbTransaction oTrans)
        {
            string comText = default;
            if (MComponent.UseSQLLibrary == true)
            {
                comText = "Insert Into DisplayProperties(InternalName,DisplayName) Values(" + MComponent.AddQuotes(IntName) + ",N" + MComponent.AddQuotes(Name) + ")";
            }
            else
            {
                comText = "Insert Into DisplayProperties(InternalName,DisplayName) Values(" + MComponent.AddQuotes(IntName) + "," + MComponent.AddQuotes(Name) + ")";
            }
            return TransactedCommandExicuteNonQuery(comText, oTrans);
        }

        /// <summary>
        /// Same insert as the overload above, without a caller transaction.
        /// </summary>
        public object AddDisplayProperty(string Name, string IntName)
        {
            string comText = default;
            if (MComponent.UseSQLLibrary == true)
            {
                comText = "Insert Into DisplayProperties(InternalName,DisplayName) Values(" + MComponent.AddQuotes(IntName) + ",N" + MComponent.AddQuotes(Name) + ")";
            }
            else
            {
                comText = "Insert Into DisplayProperties(InternalName,DisplayName) Values(" + MComponent.AddQuotes(IntName) + "," + MComponent.AddQuotes(Name) + ")";
            }
            return TransactedCommandExicuteNonQuery(comText);
        }


        /// <summary>
        /// Changes only DisplayName for the given PropertyID. InternalName is left as it was, so
        /// GetDisplayPropertyDisplayName still finds the row by its internal name after a rename.
        /// </summary>
        public object UpdateDisplayProperty(string Name, int PropertyID)
        {
            string comText = default;
            if (MComponent.UseSQLLibrary == true)
            {
                comText = "Update DisplayProperties Set DisplayName =N" + MComponent.AddQuotes(Name) + " where PropertyID =" + PropertyID;
            }
            else
            {
                comText = "Update DisplayProperties Set DisplayName =" + MComponent.AddQuotes(Name) + " where PropertyID =" + PropertyID;
            }
            return TransactedCommandExicuteNonQuery(comText);
        }


        /// <summary>
        /// Lists the component types linked to a model property through ComponentProperties. The
        /// result table label is the same one used for the design-property query below.
        /// </summary>
        public DataTable GetComponentsWithProperty(int PropertyID)
        {
            string comText = "Select ComponentTypeId FROM  ComponentProperties Where PropertyId= " + PropertyID;
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentsWithDesignProperty");
        }

        /// <summary>
        /// Same as GetComponentsWithProperty, but it reads links from ComponentDesignProperties.
        /// </summary>
        public DataTable GetComponentsWithDesignProperty(int DesignPropertyID)
        {
            string comText = "Select ComponentTypeId FROM  ComponentDesignProperties Where PropertyId= " + DesignPropertyID;
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentsWithDesignProperty");
        }

        /// <summary>
        /// Counts the link rows for this pair. Any count other than zero, including a count above
        /// one for duplicate links, returns true.
        /// </summary>
        public bool IsDisplayPropertyLinkedToComponentType(int comptypeID, int PropertyID)
        {
            string comText = "Select Count(*) From ComponentDisplayProperties where  ComponentTypeID =" + comptypeID + " and PropertyID = " + PropertyID;
            int rowCount = GetIntegerValueUsingCommandExecuteScalar(comText);
            if (rowCount == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the whole link table, with no filter and no ordering.
        /// </summary>
        public DataTable GetComponentDisplayPropertiesNew()
        {
            string comText = "Select * From ComponentDisplayProperties";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentDisplayProperties");
        }

        /// <summary>
        /// Updates the info row identified by DisplayPropID and PropIndex. If no row matches,
        /// nothing is changed. Quotes in Prefix and Suffix are doubled, and a null value is written
        /// as ''.
        /// </summary>
        public object UpdateDisplayPropertyInfo(int displayPropID, int PropertyID, bool isDesignProp, string Prefix, string Suffix, bool ShowUnit, int PropIndex)
        {
            string comText = default;
            if (MComponent.UseSQLLibrary == true)
            {
                comText = "Update DisplayPropertyInfo Set PropertyID = " + PropertyID + ",isDesignProperty =" + MComponent.GetBooleanValue(isDesignProp) + ",Prefix ='" + Prefix?.Replace("'", "''") + "',Suffix ='" + Suffix?.Replace("'", "''") + "',ShowUnit =" + MComponent.GetBooleanValue(ShowUnit) + " where DisplayPropID = " + displayPropID + " and PropIndex =" + PropIndex;
            }
            else
            {
                comText = "Update DisplayPropertyInfo Set PropertyID = " + PropertyID + ",isDesignProperty =" + MComponent.GetBooleanValue(isDesignProp) + ",Prefix ='" + Prefix?.Replace("'", "''") + "',Suffix ='" + Suffix?.Replace("'", "''") + "',ShowUnit =" + MComponent.GetBooleanValue(ShowUnit) + " where DisplayPropID = " + displayPropID + " and PropIndex =" + PropIndex;
            }
            return TransactedCommandExicuteNonQuery(comText);
        }

        /// <summary>
        /// Deletes a display property by display name. If the ID lookup does not give a positive
        /// ID, the method returns false and deletes nothing.
        /// </summary>
        public bool DeleteDisplayProperty(string PropName)
        {

            int propID = GetDisplayPropertyID(PropName);
            if ((propID > 0))
            {
                // Dependent rows go first, so no link or info rows are left pointing at the
                // removed PropertyID. DeleteDisplayPropertyInfo matches on DisplayPropID, which
                // holds this same PropertyID. The results of these two deletes are ignored; only
                // the final delete decides the return value.
                DeleteDisplayPropertyCompTypelink(propID);
                DeleteDisplayPropertyInfo(propID);
                string comtext = "Delete From DisplayProperties where PropertyID = " + propID;
                return TransactedCommandExicuteNonQuery(comtext);
            }
            return false;
        }

        /// <summary>
        /// Deletes one info entry, identified by its display property and PropIndex.
        /// </summary>
        public bool DeleteDisplayPropertyInfo(int DisplayPropID, int PropertyIndex)
        {
            string comtext = "Delete From DisplayPropertyInfo where DisplayPropID = " + DisplayPropID + " and PropIndex =" + PropertyIndex;
            return TransactedCommandExicuteNonQuery(comtext);
        }

        /// <summary>
        /// Deletes every info entry of a display property, whatever its PropIndex.
        /// </summary>
        public bool DeleteDisplayPropertyInfo(int DisplayPropID)
        {
            string comtext = "Delete From DisplayPropertyInfo where DisplayPropID = " + DisplayPropID;
            return TransactedCommandExicuteNonQuery(comtext);
        }


        /// <summary>
        /// Treats any nonzero integer that the scalar helper returns for this query as meaning the
        /// row exists.
        /// </summary>
        public bool DisplayPropertyInfoExist(int DisplayPropID, int PropertyIndex)
        {
            string comText = "Select * From DisplayPropertyInfo where DisplayPropID = " + DisplayPropID + " and PropIndex =" + PropertyIndex;
            int rowCount = GetIntegerValueUsingCommandExecuteScalar(comText);
            if (rowCount == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Returns the info rows of one display property, ordered by the PropIndex written by
        /// AddDisplayPropertyInfo.
        /// </summary>
        public DataTable GetDisplayPropertyInfo(int displayPropID)
        {
            string comText = "Select * From DisplayPropertyInfo where DisplayPropID = " + displayPropID + " order by PropIndex";
            return FillUsingAdapterAndReturnDataTable(comText, "DisplayPropertyInfo");
        }


        /// <summary>
        /// Links a model property to a component type at a chosen place in the SortKey order. A
        /// BelowPropertyID of 0 appends the property at the end. Otherwise it is placed directly
        /// after BelowPropertyID.
        /// </summary>
        public bool InsertModelPropertyLinktoComponentType(int compTypeID, int propertyID, int BelowPropertyID)
        {
            //Get Max Sort Key
            string comText = default;
            int SortKey = default;
            if ((BelowPropertyID == 0))
            {
                // Appending: the new row gets the current maximum plus one. For example, with keys
                // 1, 2 and 3 it gets 4.
                SortKey = GetMaxSortKey(compTypeID);
            }
            else
            {
                // Inserting after an anchor: every row with a higher key moves up by one first, to
                // open the slot at anchor+1. For example, with keys 1, 2 and 3 and the anchor at
                // 2, the row at 3 becomes 4 and the new row takes 3. The table was read before the
                // updates, so each update uses the old key.
                SortKey = GetModelPropertySortKey(compTypeID, BelowPropertyID);
                DataTable ModelProperties = GetModelPropertiesBelowSortKey(compTypeID, SortKey);
                foreach (DataRow dr in ModelProperties.Rows)
                {
                    int prop = Conversions.ToInteger(dr["PropertyID"]);
                    int sort = Conversions.ToInteger(dr["SortKey"]);
                    //Update them
                    UpdateModelPropertySortKey(compTypeID, prop, sort + 1);
                }
            }

            // The new row's key is SortKey + 1 in both cases, so this insert has to come after the
            // shifting loop to avoid two rows sharing a key.
            comText = "Insert Into ComponentProperties(ComponentTypeId,PropertyID,SortKey) Values(" + compTypeID + "," + propertyID + "," + (SortKey + 1) + ")";
            return TransactedCommandExicuteNonQuery(comText);
        }

        /// <summary>
        /// Uses strictly greater than, so the anchor row at sortKey itself is not shifted by the
        /// insert method above.
        /// </summary>
        public DataTable GetModelPropertiesBelowSortKey(int compTypeID, int sortKey)
        {
            string comText = "Select PropertyID, SortKey  from ComponentProperties Where SortKey >" + sortKey + " and ComponentTypeID =" + compTypeID;
            return FillUsingAdapterAndReturnDataTable(comText, "ModelProperties");
        }

        /// <summary>
        /// The same placement logic as InsertModelPropertyLinktoComponentType, applied to
        /// ComponentDesignProperties and its own sort-key helpers.
        /// </summary>
        public bool InsertDesignPropertyLinktoComponentType(int compTypeID, int propertyID, int BelowPropertyID)
        {
            //Get Max Sort Key
            string comText = default;
            int SortKey = default;
            if ((BelowPropertyID == 0))
            {
                SortKey = GetMaxDesignPropertySortKey(compTypeID);
            }
            else
            {
                SortKey = GetDesignPropertySortKey(compTypeID, BelowPropertyID);
                DataTable ModelProperties = GetDesignPropertiesBelowSortKey(compTypeID, SortKey);
                foreach (DataRow dr in ModelProperties.Rows)
                {
                    int prop = Conversions.ToInteger(dr["PropertyID"]);
                    int sort = Conversions.ToInteger(dr["SortKey"]);
                    //Update them
                    UpdateDesignPropertySortKey(compTypeID, prop, sort + 1);
                }
            }

            comText = "Insert Into ComponentDesignProperties(ComponentTypeId,PropertyID,SortKey) Values(" + compTypeID + "," + propertyID + "," + (SortKey + 1) + ")";
            return TransactedCommandExicuteNonQuery(comText);
        }

        /// <summary>
        /// Design-property version of GetModelPropertiesBelowSortKey. It uses strictly greater
        /// than, and the result table label is "ModelProperties".
        /// </summary>
        public DataTable GetDesignPropertiesBelowSortKey(int compTypeID, int sortKey)
        {
            string comText = "Select PropertyID, SortKey from ComponentDesignProperties Where SortKey >" + sortKey + " and ComponentTypeID =" + compTypeID;
            return FillUsingAdapterAndReturnDataTable(comText, "ModelProperties");
        }

        /// <summary>
        /// Component types of one application, filtered on IsSubsystems, that have no
        /// ComponentProperties row for the model property. The NOT IN subquery does the exclusion,
        /// and the result is sorted by ComponentType name.
        /// </summary>
        public DataTable GetComponentTypesNotLinkedToModelPropertyWithSubSystem(int applicationID, int PropertyID, bool IsSubsystems)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes where ApplicationID = " + applicationID + " and IsSubsystems =" + MComponent.GetBooleanValue(IsSubsystems);
            comText += " and ComponentTypeID NOT IN (Select ComponentTypeID from ComponentProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Same as the method above, without the IsSubsystems filter.
        /// </summary>
        public DataTable GetComponentTypesNotLinkedToModelProperty(int applicationID, int PropertyID)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes where ApplicationID = " + applicationID;
            comText += " and ComponentTypeID NOT IN (Select ComponentTypeID from ComponentProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Complement of GetComponentTypesNotLinkedToModelPropertyWithSubSystem: IN instead of NOT
        /// IN, under the same filters.
        /// </summary>
        public DataTable GetComponentTypesLinkedToModelPropertyWithSubsystem(int applicationID, int PropertyID, bool IsSubSystem)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes where ApplicationID = " + applicationID + " and IsSubsystems =" + MComponent.GetBooleanValue(IsSubSystem);
            comText += " and ComponentTypeID  IN (Select ComponentTypeID from ComponentProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Component types of one application that do have a link to the model property, without
        /// the IsSubsystems filter.
        /// </summary>
        public DataTable GetComponentTypesLinkedToModelProperty(int applicationID, int PropertyID)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes where ApplicationID = " + applicationID;
            comText += " and ComponentTypeID  IN (Select ComponentTypeID from ComponentProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Adds a HasSymbol filter to the unlinked model-property list. Both flags go through
        /// MComponent.GetBooleanValue.
        /// </summary>
        public DataTable GetComponentTypesNotLinkedToModelPropertyWithSubsystemHasSymbol(int applicationID, int PropertyID, bool IsSubSystem, bool HasSymbol)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes where ApplicationID = " + applicationID + " and IsSubsystems =" + MComponent.GetBooleanValue(IsSubSystem) + " and HasSymbol =" + MComponent.GetBooleanValue(HasSymbol);
            comText += " and ComponentTypeID NOT IN (Select ComponentTypeID from ComponentProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Linked counterpart of the method above, using the same IsSubsystems and HasSymbol
        /// filters.
        /// </summary>
        public DataTable GetComponentTypesLinkedToModelPropertyWithSubsystemHasSymbol(int applicationID, int PropertyID, bool IsSubSystem, bool HasSymbol)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes where ApplicationID = " + applicationID + " and IsSubsystems =" + MComponent.GetBooleanValue(IsSubSystem) + " and HasSymbol =" + MComponent.GetBooleanValue(HasSymbol);
            comText += " and ComponentTypeID  IN (Select ComponentTypeID from ComponentProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// The design-property lists always require HasSymbol to be true, whatever the caller
        /// passes. Links are read from ComponentDesignProperties instead of ComponentProperties.
        /// </summary>
        public DataTable GetComponentTypesLinkedToDesignPropertyWithSubSystem(int applicationID, int PropertyID, bool IsSubSystem)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes  Where HasSymbol = " + MComponent.GetBooleanValue(true) + " and ApplicationID = " + applicationID + " and IsSubsystems =" + MComponent.GetBooleanValue(IsSubSystem);
            comText += " and ComponentTypeID IN (Select ComponentTypeID from ComponentDesignProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Linked design-property list for an application, without the IsSubsystems filter.
        /// </summary>
        public DataTable GetComponentTypesLinkedToDesignProperty(int applicationID, int PropertyID)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes  Where HasSymbol = " + MComponent.GetBooleanValue(true) + " and ApplicationID = " + applicationID;
            comText += " and ComponentTypeID IN (Select ComponentTypeID from ComponentDesignProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Unlinked design-property list, limited to symbol-bearing types with the given
        /// IsSubsystems value.
        /// </summary>
        public DataTable GetComponentTypesNotLinkedToDesignPropertyWithSubSystem(int applicationID, int PropertyID, bool IsSubsystems)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes  Where HasSymbol = " + MComponent.GetBooleanValue(true) + " and ApplicationID = " + applicationID + " and IsSubsystems =" + MComponent.GetBooleanValue(IsSubsystems);
            comText += " and ComponentTypeID NOT IN (Select ComponentTypeID from ComponentDesignProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Unlinked design-property list for an application, without the IsSubsystems filter.
        /// </summary>
        public DataTable GetComponentTypesNotLinkedToDesignProperty(int applicationID, int PropertyID)
        {
            string comText = "Select ComponentTypes.ComponentTypeID, ComponentTypes.ComponentType from ComponentTypes  Where HasSymbol = " + MComponent.GetBooleanValue(true) + " and ApplicationID = " + applicationID;
            comText += " and ComponentTypeID NOT IN (Select ComponentTypeID from ComponentDesignProperties where PropertyID = " + PropertyID;
            comText += " ) order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentTypes");
        }

        /// <summary>
        /// Counts unlinked component types across all applications, because there is no
        /// ApplicationID filter here.
        /// </summary>
        public int ComponentTypesNotLinkedToModelPropertyCount(int PropertyID)
        {
            string comText = "Select Count(*) from ComponentTypes where ComponentTypeID NOT IN";
            comText += " (Select ComponentTypeID from ComponentProperties where PropertyID = " + PropertyID;
            comText += " ) ";
            return GetIntegerValueUsingCommandExecuteScalar(comText);
        }

        /// <summary>
        /// Design-property count, limited to types whose HasSymbol is true and again not filtered
        /// by application.
        /// </summary>
        public int ComponentTypesNotLinkedToDesignPropertyCount(int PropertyID)
        {
            string comText = "Select Count(*) from ComponentTypes where  HasSymbol = " + MComponent.GetBooleanValue(true) + " and ComponentTypeID NOT IN";
            comText += " (Select ComponentTypeID from ComponentDesignProperties where PropertyID = " + PropertyID;
            comText += " ) ";
            return GetIntegerValueUsingCommandExecuteScalar(comText);
        }

        /// <summary>
        /// Every component type with its HasSymbol flag, sorted by name.
        /// </summary>
        public DataTable GetAllComponentType()
        {
            string comText = "Select ComponentTypeID,ComponentType,HasSymbol From ComponentTypes";
            comText += " order by ComponentType";
            return FillUsingAdapterAndReturnDataTable(comText, "ComponentType");
        }

        /// <summary>
        /// Finds the symbols linked to any model code that carries this part number. Distinct
        /// removes repeats when several model codes share a symbol and library.
        /// </summary>
        public DataTable GetSymbolNamesFromPartNumber(string PartNumber)
        {
            string comText = "Select Distinct SymbolName, LibraryID From symbolComponentLink ";
            comText += " Where ModelCodeId IN(Select ModelCodeID From ComponentPartNumber ";
            comText += " Where ComponentPartNumber.PartNumber = '" + PartNumber?.Replace("'", "''") + "')";

            return FillUsingAdapterAndReturnDataTable(comText, "SymbolName");
        }

        /// <summary>
        /// Wraps the single manufacturer in a one-element array and uses the array overload, so
        /// both overloads share one query path.
        /// </summary>
        public DataTable GetModelsLinkedByPartNumber(int ComponentTypeId, string manufacturer, string PartNumber, string[] SearchCriteria, int ApplicationID, EnumUnitType UnitType, string[] SearchCondition)
        {
            string[] manufacturers = new string[] { manufacturer };
            return GetModelsLinkedByPartNumber(ComponentTypeId, manufacturers, PartNumber, SearchCriteria, ApplicationID, UnitType, SearchCondition);
        }


        /// <summary>
        /// Finds the components whose model codes are linked to the part number, optionally
        /// filtered by manufacturer and component type. It can then extend the results through
        /// AddSearchProperties. The IN lists are built from the results of earlier lookups and
        /// appended after the manufacturer clause.
        /// </summary>
        public DataTable GetModelsLinkedByPartNumber(int ComponentTypeId, string[] manufacturers, string PartNumber, string[] SearchCriteria, int ApplicationID, EnumUnitType UnitType, string[] SearchCondition)
        {
            string subCom = string.Empty;
            string comText = "SELECT ModelCodeID, ModelCode, Manufacturer, Description,ComponentTypeId";
            comText += " FROM Components, manufacturer";
            comText += " WHERE Manufacturer.ManufacturerID = Components.ManufacturerID ";

            // Collects the linked model code IDs into a comma-separated IN list. For example, the
            // IDs 7 and 9 give " and ModelCodeID IN (7,9".
            subCom += " and ModelCodeID IN (";
            DataTable ModelCodes = GetLinkedModelCodeIDByPartNumber(PartNumber);
            for (int j = 0, loopTo = ModelCodes.Rows.Count - 1; j <= loopTo; j++)
            {
                if (j == 0)
                {
                    subCom = Conversions.ToString(subCom + ModelCodes.Rows[j][0]);
                }
                else
                {
                    subCom = Conversions.ToString(subCom + ("," + ModelCodes.Rows[j][0]));
                }
            }

            // With no linked model codes, the list becomes IN (NULL). A comparison with NULL is
            // never true in SQL, so the query returns no rows instead of failing on an empty list.
            if (ModelCodes.Rows.Count == 0)
            {
                subCom += "NULL";
            }
            subCom += ")";

            // A single manufacturer adds an equality filter, unless it is blank after trimming.
            // Several manufacturers become a quoted IN list, each with its quotes doubled. An
            // empty array adds no manufacturer filter.
            if (manufacturers.Length == 1)
            {
                if (!string.IsNullOrEmpty(manufacturers[0].Trim()))
                {
                    comText = comText + " and manufacturer.Manufacturer='" + manufacturers[0].Replace("'", "''") + "'";
                }
            }
            else if (manufacturers.Length > 1)
            {
                comText = comText + " and manufacturer.Manufacturer IN ('" + manufacturers[0]?.Replace("'", "''") + "'";
                for (int i = 1, loopTo1 = manufacturers.Length - 1; i <= loopTo1; i++)
                    comText = comText + ",'" + manufacturers[i]?.Replace("'", "''") + "'";
                comText += ")";
            }

            // A nonzero ComponentTypeId filters on that type alone. Zero builds an IN list from
            // the component types that GetComponentType returns for ApplicationID.
            if ((ComponentTypeId != 0))
            {
                subCom = subCom + " and ComponentTypeId = " + ComponentTypeId;
            }
            else
            {
                subCom = subCom + " and ComponentTypeId IN (" + ComponentTypeId;
                DataTable ComponentTypes = GetComponentType(ApplicationID);
                for (int j = 0, loopTo2 = ComponentTypes.Rows.Count - 1; j <= loopTo2; j++)
                {
                    if (j == 0)
                    {
                        subCom = Conversions.ToString(subCom + ComponentTypes.Rows[j][0]);
                    }
                    else
                    {
                        subCom = Conversions.ToString(subCom + ("," + ComponentTypes.Rows[j][0]));
                    }
                }

                subCom += ")";
            }

            if (!string.IsNullOrEmpty(subCom))
            {
                comText += subCom;
            }


            // A null table from the fill helper is passed on to the caller as null, before any
            // column work is done.
            DataTable dt = FillUsingAdapterAndReturnDataTable(comText, "ComponentData");
            if (dt == null)
            {
                return null;
            }
            // AddSearchProperties runs only when search criteria are supplied, and it can replace
            // or change dt through the ref argument.
            if (SearchCriteria is object)

            {
                AddSearchProperties(ref dt, SearchCriteria, UnitType, SearchCondition, true, PartNumber);
            }

            // Drops the column at index 0, which in the query above is ModelCodeID. This happens
            // after AddSearchProperties has run.
            dt.Columns.RemoveAt(0);
            return dt;
        }


        /// <summary>
        /// Converts the string type ID with Conversions.ToInteger, fetches the linked component
        /// data, and filters it only when rows came back. An empty result is returned unchanged.
        /// </summary>
        public DataTable GetLinkedCompDataForApplicatoionByPartNumber(string compTypeId, string manufacturer, string PartNumber, string symbolName, int libraryID, string[] SearchCriteria, string[] SearchCondtion, EnumUnitType UnitType)
        {
            DataTable dt = GetLinkedCompDataByPartNumber(Conversions.ToInteger(compTypeId), manufacturer, PartNumber, symbolName, libraryID, UnitType);
            if (dt.Rows.Count > 0)
            {
                FilterSearchResults(ref dt, SearchCriteria, SearchCondtion, PartNumber);
            }
            return dt;
        }

        /// <summary>
        /// Array-of-manufacturers version of the method above, with the same conversion and the
        /// same filtering only when rows are present.
        /// </summary>
        public DataTable GetLinkedCompDataForApplicatoionByPartNumber(string compTypeId, string[] manufacturers, string PartNumber, string symbolName, int libraryID, string[] SearchCriteria, string[] SearchCondtion, EnumUnitType UnitType)
        {
            DataTable dt = GetLinkedCompDataByPartNumber(Conversions.ToInteger(compTypeId), manufacturers, PartNumber, symbolName, libraryID, UnitType);
            if (dt.Rows.Count > 0)
            {
                FilterSearchResults(ref dt, SearchCriteria, SearchCondtion, PartNumber);
            }
            return dt;
        }


        /// <summary>
        /// Wraps the single manufacturer in a one-element array and passes everything else
        /// unchanged to the array overload.
        /// </summary>
        public DataTable GetLinkedCompDataByPartNumber(int compTypeId, string manufacturer, string PartNumber, string symbolName, int libraryID, EnumUnitType UnitType)
        {
            string[] manufacturers = new string[] { manufacturer };
            return GetLinkedCompDataByPartNumber(compTypeId, manufacturers, PartNumber, symbolName, libraryID, UnitType);
        }

    }

}
