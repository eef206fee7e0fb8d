/*
 * Reads and edits, through SQL text, which connection properties (model, design and display) are
 * linked to which physical line types and connection types. The readers for apps get a line type
 * ID from a localized resource string ("Pipe", "DrillHole" or "Wire"). They join it with a
 * connection type ID and turn each returned row into a PropertySpec that starts hidden with an
 * empty value. The readers used when the physical connection changes look the line type up by
 * name, and if nothing comes back they retry against a second name column. The other methods
 * insert, delete, count or update link rows one statement at a time and return the helper's
 * result.
 */
using System;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using FenvoRa;
using HyDrawSystem;
using HyDrawSystem.Utilities;
using VestLocalization;
using Microsoft.VisualBasic.CompilerServices;

namespace FenroVel
{
    public partial class ConnectionLineData: IDisposable
    {
        #region "Methods-Connection Types"

        #region " External Connection Types"

        /// <summary>
        /// Builds the model property list for a connection type on the line type named by the
        /// localized "Pipe" string. The WHERE clause joins ConnectionProperty to its line type
        /// links and to LinkedConnectionLineWithLineType. A property is returned only if it is
        /// linked to that line type and the line type is also linked to the connection type.
        /// Distinct collapses rows the join repeats.
        /// </summary>
        public Properties GetConnectionModelPropertiesForAppsExternal(string ConnectionTypeIntName, EnumUnitType unitType)
        {
            // The line type is found by the resource text for "Pipe", not by a fixed ID, so the
            // resource string must match a line type known to GetLineTypeID.
            int LineTypeID = GetLineTypeID(oResManager.GetString("Pipe"));
            int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
            // Both IDs are integers and are concatenated straight into the SQL text. The five
            // selected columns are the ones the loop below reads by name.
            string strCommandText = "SELECT distinct InternalName,DisplayName,PropertyDataType,DisplayProperty,UnitCategory FROM ConnectionProperty,LinkedPhysicalConnectionModelProperties,LinkedConnectionLineWithLineType WHERE ConnectionProperty.PropertyId = LinkedPhysicalConnectionModelProperties.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnectionTypeID + " and LinkedConnectionLineWithLineType.LineTypeID=" + LineTypeID;
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionModelPropertiesExternal");
            var properties = new Properties();

            // When the query returns no rows the loop body never runs and an empty Properties is
            // returned.
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                // The stored integer is cast directly to the enum, and C# accepts any integer in
                // such a cast, so a value with no named member still becomes a Datatype.
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                // Every property starts hidden with an empty string value, whatever its
                // DisplayProperty column says; that column only sets Displayable.
                property.Visible = false;
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }

            return properties;
        }

        #endregion
        #region " Internal Connection Types"

        /// <summary>
        /// Uses the same query and row mapping as the external reader, but for the line type named
        /// by the "DrillHole" resource string and with a different table name passed to the fill
        /// helper.
        /// </summary>
        public Properties GetConnectionModelPropertiesForAppsInternal(string ConnectionTypeIntName, EnumUnitType unitType)
        {
            int LineTypeID = GetLineTypeID(oResManager.GetString("DrillHole"));
            int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
            string strCommandText = "SELECT distinct InternalName,DisplayName,PropertyDataType,DisplayProperty,UnitCategory FROM ConnectionProperty,LinkedPhysicalConnectionModelProperties,LinkedConnectionLineWithLineType WHERE ConnectionProperty.PropertyId = LinkedPhysicalConnectionModelProperties.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnectionTypeID + " and LinkedConnectionLineWithLineType.LineTypeID=" + LineTypeID;
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionModelPropertiesInternal");
            var properties = new Properties();

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                property.Visible = false;
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }

            return properties;

        }

        #endregion
        #region " Command Connection Type"

        /// <summary>
        /// Design-property counterpart for "DrillHole". It reads ConnectionDesignProperty through
        /// LinkedPhysicalConnectionDesignProperties instead of the model property tables. The join
        /// on LinkedConnectionLineWithLineType is the same, and each row becomes the same hidden,
        /// empty PropertySpec.
        /// </summary>
        public Properties GetConnectionDesignPropertiesForAppsInternal(string ConnectionTypeIntName, EnumUnitType unitType)
        {
            int LineTypeID = GetLineTypeID(oResManager.GetString("DrillHole"));
            int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
            string strCommandText = "SELECT distinct InternalName,DisplayName,PropertyDataType,DisplayProperty,UnitCategory FROM ConnectionDesignProperty,LinkedPhysicalConnectionDesignProperties,LinkedConnectionLineWithLineType WHERE ConnectionDesignProperty.PropertyId = LinkedPhysicalConnectionDesignProperties.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnectionTypeID + " and LinkedConnectionLineWithLineType.LineTypeID=" + LineTypeID;
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionDesignPropertiesInternal");
            var properties = new Properties();

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                property.Visible = false;
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }

            return properties;

        }

        /// <summary>
        /// Design properties for the "Pipe" line type. Apart from the resource key and the table
        /// name it matches the drill-hole design reader above.
        /// </summary>
        public Properties GetConnectionDesignPropertiesForAppsExternal(string ConnectionTypeIntName, EnumUnitType unitType)
        {
            int LineTypeID = GetLineTypeID(oResManager.GetString("Pipe"));
            int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
            string strCommandText = "SELECT distinct InternalName,DisplayName,PropertyDataType,DisplayProperty,UnitCategory FROM ConnectionDesignProperty,LinkedPhysicalConnectionDesignProperties,LinkedConnectionLineWithLineType WHERE ConnectionDesignProperty.PropertyId = LinkedPhysicalConnectionDesignProperties.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnectionTypeID + " and LinkedConnectionLineWithLineType.LineTypeID=" + LineTypeID;
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionDesignPropertiesExternal");
            var properties = new Properties();

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                property.Visible = false;
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }

            return properties;

        }


        #endregion

        /// <summary>
        /// Returns the display properties linked to the "DrillHole" line type, provided that line
        /// type is linked to connection type ConnID. The local ConnectionTypeID holds the result of
        /// GetLineTypeID and is matched against LineTypeID in the query, while ConnID is matched
        /// against ConnectionTypeID.
        /// </summary>
        public System.Data.DataTable GetConnectionLinkedDisplayPropertiesInternal(int ConnID)
        {
            int ConnectionTypeID = GetLineTypeID(oResManager.GetString("DrillHole"));
            string strQuery = "SELECT distinct ConnectionDisplayProperties.PropertyID,ConnectionDisplayProperties.InternalName,ConnectionDisplayProperties.DisplayName FROM ConnectionDisplayProperties,LinkedPhysicalConnectionDisplayProperties,LinkedConnectionLineWithLineType WHERE ConnectionDisplayProperties.PropertyId = LinkedPhysicalConnectionDisplayProperties.PropertyID and LinkedPhysicalConnectionDisplayProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnID + " and LinkedConnectionLineWithLineType.LineTypeID=" + ConnectionTypeID;
            // The filled table is returned as is, with PropertyID, InternalName and DisplayName
            // columns, and no PropertySpec conversion.
            return FillUsingAdapterAndReturnDataTable(strQuery, "ConnectionDisplayPropertiesInternal");
        }

        /// <summary>
        /// Same display query as the internal variant, for the line type named by the "Pipe"
        /// resource string.
        /// </summary>
        public System.Data.DataTable GetConnectionLinkedDisplayPropertiesExternal(int ConnID)
        {
            int ConnectionTypeID = GetLineTypeID(oResManager.GetString("Pipe"));
            string strQuery = "SELECT distinct ConnectionDisplayProperties.PropertyID,ConnectionDisplayProperties.InternalName,ConnectionDisplayProperties.DisplayName FROM ConnectionDisplayProperties,LinkedPhysicalConnectionDisplayProperties,LinkedConnectionLineWithLineType WHERE ConnectionDisplayProperties.PropertyId = LinkedPhysicalConnectionDisplayProperties.PropertyID and LinkedPhysicalConnectionDisplayProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnID + " and LinkedConnectionLineWithLineType.LineTypeID=" + ConnectionTypeID;
            return FillUsingAdapterAndReturnDataTable(strQuery, "ConnectionDisplayPropertiesExternal");
        }

        #region "Electrical"
        /// <summary>
        /// Model properties for the "Wire" line type, built the same way as for pipes and drill
        /// holes, including hidden, empty PropertySpecs.
        /// </summary>
        public Properties GetConnectionModelPropertiesForAppsElectrical(string ConnectionTypeIntName, EnumUnitType unitType)
        {
            int LineTypeID = GetLineTypeID(oResManager.GetString("Wire"));
            int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
            string strCommandText = "SELECT distinct InternalName,DisplayName,PropertyDataType,DisplayProperty,UnitCategory FROM ConnectionProperty,LinkedPhysicalConnectionModelProperties,LinkedConnectionLineWithLineType WHERE ConnectionProperty.PropertyId = LinkedPhysicalConnectionModelProperties.PropertyID and LinkedPhysicalConnectionModelProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnectionTypeID + " and LinkedConnectionLineWithLineType.LineTypeID=" + LineTypeID;
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionModelPropertiesElectrical");
            var properties = new Properties();
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                property.Visible = false;
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }
            return properties;
        }
        /// <summary>
        /// Design properties for the "Wire" line type, read through the design property tables with
        /// the same connection-type join as the other app readers.
        /// </summary>
        public Properties GetConnectionDesignPropertiesForAppsNewElectrical(string ConnectionTypeIntName, EnumUnitType unitType)
        {
            int LineTypeID = GetLineTypeID(oResManager.GetString("Wire"));
            int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
            string strCommandText = "SELECT distinct InternalName,DisplayName,PropertyDataType,DisplayProperty,UnitCategory FROM ConnectionDesignProperty,LinkedPhysicalConnectionDesignProperties,LinkedConnectionLineWithLineType WHERE ConnectionDesignProperty.PropertyId = LinkedPhysicalConnectionDesignProperties.PropertyID and LinkedPhysicalConnectionDesignProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnectionTypeID + " and LinkedConnectionLineWithLineType.LineTypeID=" + LineTypeID;
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionDesignPropertiesElectrical");
            var properties = new Properties();

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                property.Visible = false;
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }

            return properties;
        }
        /// <summary>
        /// Display properties for the "Wire" line type, returned only when that line type is linked
        /// to connection type ConnID.
        /// </summary>
        public System.Data.DataTable GetConnectionLinkedDisplayPropertiesNewElectrical(int ConnID)
        {
            int ConnectionTypeID = GetLineTypeID(oResManager.GetString("Wire"));
            string strQuery = "SELECT distinct ConnectionDisplayProperties.PropertyID,ConnectionDisplayProperties.InternalName,ConnectionDisplayProperties.DisplayName FROM ConnectionDisplayProperties,LinkedPhysicalConnectionDisplayProperties,LinkedConnectionLineWithLineType WHERE ConnectionDisplayProperties.PropertyId = LinkedPhysicalConnectionDisplayProperties.PropertyID and LinkedPhysicalConnectionDisplayProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID and LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnID + " and LinkedConnectionLineWithLineType.LineTypeID=" + ConnectionTypeID;
            return FillUsingAdapterAndReturnDataTable(strQuery, "ConnectionDisplayPropertiesElectrical");
        }

        #endregion
        #endregion

        #region "Connection Type - Physical Connection Type Change"

        #region "On Change Property"

        /// <summary>
        /// Lists the model properties linked to a line type given by name, ordered by the link's
        /// SortKey. Unlike the app readers, no connection type link is required. The line type ID
        /// comes from a subquery on ConnectionLineType.
        /// </summary>
        public Properties GetConnectionModelPropertiesForPhysicalConnectionChanged(EnumUnitType unitType, string LineType)
        {
            // Distinct also covers SortKey, so a property linked to the line type twice with
            // different sort keys comes back as two rows.
            string strCommandText = "SELECT distinct InternalName,DisplayName,PropertyDataType,DisplayProperty,UnitCategory,LinkedPhysicalConnectionModelProperties.SortKey FROM ConnectionProperty,LinkedPhysicalConnectionModelProperties";
            strCommandText += " WHERE ConnectionProperty.PropertyId = LinkedPhysicalConnectionModelProperties.PropertyID And LinkedPhysicalConnectionModelProperties.LineTypeID=";
            // Apostrophes are doubled so a name such as a'b stays inside the SQL string literal. A
            // null LineType makes the ?. yield null, which concatenates as empty text, so the
            // subquery then compares against ''.
            string str2 = "(Select LineTypeID From ConnectionLineType where LineTypeInternalName ='" + LineType?.Replace("'", "''") + "')";
            strCommandText = strCommandText + str2;
            // Ordering by SortKey fixes the order in which AddProperty receives the properties.
            strCommandText += " order by LinkedPhysicalConnectionModelProperties.SortKey";
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionModelPropertiesPhysicalConnectionChanged");

            // Fallback when no rows come back: the same text is run again with
            // LineTypeInternalName renamed to LineType, so the name is matched against that column
            // instead. The rename touches only the subquery, the one place the column name
            // appears.
            if (dt == null || dt.Rows.Count == 0)
            {
                strCommandText = strCommandText.Replace("LineTypeInternalName", "LineType");
                dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionModelPropertiesPhysicalConnectionChanged");
            }

            var properties = new Properties();
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                property.Visible = false;
                // Only the readers used when the physical connection changes copy SortKey onto the
                // PropertySpec; the app readers above leave it at its default.
                property.SortKey = Conversions.ToInteger(dt.Rows[i]["SortKey"]);
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }
            return properties;
        }

        /// <summary>
        /// Design-property counterpart of the model reader above. It uses the same name subquery
        /// with doubled apostrophes, the same SortKey order and the same LineType fallback, reading
        /// from ConnectionDesignProperty and its link table.
        /// </summary>
        public Properties GetConnectionDesignPropertiesForPhysicalConnectionChanged(EnumUnitType unitType, string LineType)
        {
            string strCommandText = "Select distinct InternalName, DisplayName, PropertyDataType, DisplayProperty, UnitCategory, LinkedPhysicalConnectionDesignProperties.SortKey FROM ConnectionDesignProperty, LinkedPhysicalConnectionDesignProperties ";
            strCommandText = strCommandText + " WHERE ConnectionDesignProperty.PropertyId = LinkedPhysicalConnectionDesignProperties.PropertyID And LinkedPhysicalConnectionDesignProperties.LineTypeID=";
            string str2 = "(Select LineTypeID From ConnectionLineType where LineTypeInternalName ='" + LineType?.Replace("'", "''") + "')";
            strCommandText = strCommandText + str2;
            strCommandText = strCommandText + " order by LinkedPhysicalConnectionDesignProperties.SortKey";
            var dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionDesignPropertiesPhysicalConnectionChanged");
            if (dt == null || dt.Rows.Count == 0)
            {
                strCommandText = strCommandText.Replace("LineTypeInternalName", "LineType");
                dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionDesignPropertiesPhysicalConnectionChanged");
            }
            var properties = new Properties();
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                var property = new PropertySpec();
                property.InternalName = Conversions.ToString(dt.Rows[i]["InternalName"]);
                property.Name = Conversions.ToString(dt.Rows[i]["DisplayName"]);
                property.Displayable = Conversions.ToBoolean(dt.Rows[i]["DisplayProperty"]);
                property.Datatype = (PropertySpec.EnumDataType)Conversions.ToInteger(dt.Rows[i]["PropertyDataType"]);
                property.UnitCategory = Conversions.ToInteger(dt.Rows[i]["UnitCategory"]);
                property.Visible = false;
                property.SortKey = Conversions.ToInteger(dt.Rows[i]["SortKey"]);
                property.Value = string.Empty;
                properties.AddProperty(property);
                property = null;
            }

            return properties;
        }

        /// <summary>
        /// Display properties linked to a line type given by name. Quoting and the LineType
        /// fallback match the model and design readers, but no ordering is applied and the table is
        /// returned as filled.
        /// </summary>
        public System.Data.DataTable GetConnectionDisplayPropertiesPhysicalConnectionChanged(string LineType)
        {
            var dt = new System.Data.DataTable();
            string strCommandText = "Select distinct ConnectionDisplayProperties.PropertyID, ConnectionDisplayProperties.InternalName, ConnectionDisplayProperties.DisplayName FROM ConnectionDisplayProperties, LinkedPhysicalConnectionDisplayProperties WHERE ConnectionDisplayProperties.PropertyId = LinkedPhysicalConnectionDisplayProperties.PropertyID And LinkedPhysicalConnectionDisplayProperties.LineTypeID=";
            string str2 = "(Select LineTypeID From ConnectionLineType where LineTypeInternalName ='" + LineType?.Replace("'", "''") + "')";
            strCommandText = strCommandText + str2;
            dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionDisplayPropertiesPhysicalConnectionChanged");
            if (dt == null || dt.Rows.Count == 0)
            {
                strCommandText = strCommandText.Replace("LineTypeInternalName", "LineType");
                dt = FillUsingAdapterAndReturnDataTable(strCommandText, "ConnectionDisplayPropertiesPhysicalConnectionChanged");
            }

            return dt;
        }

        /// <summary>
        /// Like the app display readers, but takes the line type ID directly. Rows come back only
        /// when ConnID and LineTypeID are linked in LinkedConnectionLineWithLineType.
        /// </summary>
        public System.Data.DataTable GetConnectionLinkedDisplayPropertiesPhysicalConnectionChanged(int ConnID, int LineTypeID)
        {
            string strQuery = "Select distinct ConnectionDisplayProperties.PropertyID, ConnectionDisplayProperties.InternalName, ConnectionDisplayProperties.DisplayName FROM ConnectionDisplayProperties, LinkedPhysicalConnectionDisplayProperties, LinkedConnectionLineWithLineType WHERE ConnectionDisplayProperties.PropertyId = LinkedPhysicalConnectionDisplayProperties.PropertyID And LinkedPhysicalConnectionDisplayProperties.LineTypeID=LinkedConnectionLineWithLineType.LineTypeID And LinkedConnectionLineWithLineType.ConnectionTypeID=" + ConnID + " And LinkedConnectionLineWithLineType.LineTypeID=" + LineTypeID;

            return FillUsingAdapterAndReturnDataTable(strQuery, "ComponetDisplayProperties");
        }
        #endregion
        #endregion

        /// <summary>
        /// Returns every column and row of ConnectionLineType, with no filter and no ordering.
        /// </summary>
        public System.Data.DataTable GetLineTypes()
        {
            string strQuery = "Select * From ConnectionLineType";

            return FillUsingAdapterAndReturnDataTable(strQuery, "ConnectionLineTypes");
        }

        /// <summary>
        /// Removes one model-property link from a line type. The Not In subquery protects Material,
        /// NominalSize and RatedPressure: a request to unlink any of them matches no row, so
        /// nothing is deleted for them.
        /// </summary>
        public bool DeleteConnectionModelPropertylink(int LineTypeID, int propertyID)
        {
            string strCommandText = "DELETE FROM LinkedPhysicalConnectionModelProperties WHERE LineTypeID =" + LineTypeID + " And PropertyID =" + propertyID + " And PropertyID Not In (Select ConnectionProperty.PropertyID from ConnectionProperty where ConnectionProperty.InternalName In ('Material','NominalSize','RatedPressure'))";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Same delete as above, but only NominalSize and RatedPressure are protected, so Material
        /// can be unlinked here.
        /// </summary>
        public bool DeleteConnectionModelPropertylinkHose(int LineTypeID, int propertyID)
        {
            string strCommandText = "DELETE FROM LinkedPhysicalConnectionModelProperties WHERE LineTypeID =" + LineTypeID + " And PropertyID =" + propertyID + " And PropertyID Not In (Select ConnectionProperty.PropertyID from ConnectionProperty where ConnectionProperty.InternalName In ('NominalSize','RatedPressure'))";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Counts link rows for the pair. A count of 0 gives false; any positive count, including
        /// more than one row for a duplicated pair, gives true.
        /// </summary>
        public bool IsModelPropertyLinkedToLineType(int LineTypeID, int propertyID)
        {
            string strCommandText = "Select Count(*) From LinkedPhysicalConnectionModelProperties Where LineTypeID = " + LineTypeID + " and propertyID = " + propertyID + "";
            int result = GetIntegerValueUsingCommandExecuteScalar(strCommandText);
            if (result == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Inserts one link row with the given SortKey, which the model reader used when the
        /// physical connection changes orders by. No check for an existing pair is made here;
        /// IsModelPropertyLinkedToLineType reports whether one exists.
        /// </summary>
        public bool LinkModelPropertyToLineType(int LineTypeID, int propertyID, int oSortKey)
        {
            string strCommandText = "Insert Into LinkedPhysicalConnectionModelProperties(LineTypeID,PropertyID,SortKey) Values(" + LineTypeID + "," + propertyID + "," + oSortKey + ")";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Unlike the model-property delete, this one protects no property, so any linked design
        /// property can be removed.
        /// </summary>
        public bool DeleteConnectionTypeDesignPropertylink(int LineTypeID, int propertyID)
        {
            string strCommandText = "Delete From LinkedPhysicalConnectionDesignProperties Where LineTypeID = " + LineTypeID + " and PropertyID = " + propertyID + "";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Same count-to-bool test as for model properties, run on the design link table.
        /// </summary>
        public bool IsDesignPropertyLinkedToLineType(int LineTypeID, int propertyID)
        {
            string strCommandText = "Select Count(*) From LinkedPhysicalConnectionDesignProperties Where LineTypeID = " + LineTypeID + " and propertyID = " + propertyID + "";
            int result = GetIntegerValueUsingCommandExecuteScalar(strCommandText);
            if (result == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Inserts one design link with its SortKey, which the design reader used when the physical
        /// connection changes orders by. There is no existence check.
        /// </summary>
        public bool LinkDesignPropertyToLineType(int LineTypeID, int propertyID, int oSortKey)
        {
            string strCommandText = "Insert Into LinkedPhysicalConnectionDesignProperties(LineTypeID,PropertyID,SortKey) Values(" + LineTypeID + "," + propertyID + "," + oSortKey + ")";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Removes a display-property link. As with design links, no property is protected.
        /// </summary>
        public bool DeleteConnectionDisplayPropertylink(int LineTypeID, int propertyID)
        {
            string strCommandText = "Delete From LinkedPhysicalConnectionDisplayProperties Where LineTypeID = " + LineTypeID + " and PropertyID = " + propertyID + "";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Same count-to-bool test, run on the display link table.
        /// </summary>
        public bool IsDisplayPropertyLinkedToLineType(int LineTypeID, int propertyID)
        {
            string strCommandText = "Select Count(*) From LinkedPhysicalConnectionDisplayProperties Where LineTypeID = " + LineTypeID + " and propertyID = " + propertyID + "";
            int result = GetIntegerValueUsingCommandExecuteScalar(strCommandText);
            if (result == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Display links store an isVisible flag instead of a SortKey. The bool goes through
        /// MComponent.GetBooleanValue before it is written into the SQL text.
        /// </summary>
        public bool LinkDisplayPropertyToLineType(int LineTypeID, int propertyID, bool isVisible)
        {
            string strCommandText = "Insert Into LinkedPhysicalConnectionDisplayProperties(LineTypeID,PropertyID,isVisible) Values(" + LineTypeID + "," + propertyID + "," + MComponent.GetBooleanValue(isVisible) + ")";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Removes every line type link of the connection type in one statement. The return type is
        /// object but it carries the helper's result.
        /// </summary>
        public object DeleteFromLinkedConnectionLineWithLineType(int ConnectionTypeID)
        {
            string strCommandText = "Delete from LinkedConnectionLineWithLineType where ConnectionTypeID=" + ConnectionTypeID;
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Adds one connection-type-to-line-type link. The app readers and linked display readers
        /// join through this table, so a line type without such a link yields no properties for
        /// that connection type.
        /// </summary>
        public object InsertIntoLinkedConnectionLineWithLineType(int ConnectionTypeID, int LineTypeID)
        {
            string strCommandText = "Insert into LinkedConnectionLineWithLineType(ConnectionTypeID,LineTypeID) Values(" + ConnectionTypeID + "," + LineTypeID + ")";
            return TransactedCommandExicuteNonQuery(strCommandText);
        }

        /// <summary>
        /// Returns only the LineTypeId column of each link row for the connection type.
        /// </summary>
        public System.Data.DataTable GetLineTypesIDFromLinkedConnectionLineWithLineType(int ConnectionTypeID)
        {
            string strCommandText = "Select LineTypeId from LinkedConnectionLineWithLineType where ConnectionTypeID=" + ConnectionTypeID;

            return FillUsingAdapterAndReturnDataTable(strCommandText, "LineTypesID");
        }

        /// <summary>
        /// The value read is the ConnectionType column of the row whose InternalName matches. The
        /// name goes through MComponent.AddQuotes rather than being concatenated bare.
        /// </summary>
        public string GetConnectionDisplayName(string InternalName)
        {
            string strCommandText = "Select ConnectionType From ConnectionType Where InternalName = " + MComponent.AddQuotes(InternalName);
            return GetStringValueUsingCommandExecuteScalar(strCommandText);
        }

        public object IsConnTypeLinkedToPhysicalConnectionType(string ConnTypeID, int LineTypeID)
        {
            // The ID arrives as text. If it does not parse, TryParse leaves connTypeIdValue at 0
            // and the count is made for connection type 0.
            int.TryParse(ConnTypeID, out int connTypeIdValue);
            string strCommandText = "Select Count(*) from LinkedConnectionLineWithLineType where ConnectionTypeID=" + connTypeIdValue + " and LineTypeID=" + LineTypeID;

            // The count query is handed to the boolean scalar helper, and its result is returned
            // typed as object.
            return GetBooleanValueUsingCommandExecuteScalar(strCommandText);
        }

        /// <summary>
        /// Lists pipe or tube rows (LineID, Material, RatedPressure, NominalSize) for a line type
        /// given by name. The rows can be narrowed to one material and are ordered by
        /// RatedPressure.
        /// </summary>
        public System.Data.DataTable GetPipesOrTubes(string LineType, string Material)
        {
            var dt = new System.Data.DataTable();
            string strCommandText = "Select LineID,Material,RatedPressure,NominalSize From PipesNTubes,PipeNTubeMaterial";
            strCommandText += " where  PipesNTubes.MaterialID = PipeNTubeMaterial.MaterialID";
            strCommandText = strCommandText + " And  PipesNTubes.LineTypeID =(Select LineTypeID From ConnectionLineType where LineTypeInternalName =" + MComponent.AddQuotes(LineType) + ")";
            // Material is trimmed before the test, so it must not be null. An empty or
            // whitespace-only value skips the material filter, while a non-empty one is passed to
            // AddQuotes untrimmed.
            if (!string.IsNullOrEmpty(Material.Trim()))
            {
                strCommandText = strCommandText + " And  PipesNTubes.MaterialID = (Select MaterialID From PipeNTubeMaterial where Material =" + MComponent.AddQuotes(Material) + ")";
            }
            strCommandText += " order by RatedPressure";
            dt = FillUsingAdapterAndReturnDataTable(strCommandText, "PipesNTubes");
            // Same fallback as the readers used when the physical connection changes: only the
            // line type subquery's column becomes LineType, and the material filter and ordering
            // are kept.
            if (dt == null || dt.Rows.Count == 0)
            {
                strCommandText = strCommandText.Replace("LineTypeInternalName", "LineType");
                dt = FillUsingAdapterAndReturnDataTable(strCommandText, "PipesNTubes");
            }

            return dt;
        }

        /// <summary>
        /// Reports whether the connection's schema lists a table with this name. Any exception is
        /// reported as false.
        /// </summary>
        public bool CheckIfTableExists(string TableName)
        {
            // For the Tables schema collection the four restriction slots are catalog, schema,
            // table name and table type. Only slot 2 is set; the null slots place no restriction.
            string[] restrictions = new string[4];
            restrictions[2] = TableName;
            System.Data.DataTable dt = null;
            try
            {
                dt = oConn.GetSchema("Tables", restrictions);
                // The row count is read before the finally block disposes the table, so disposal
                // does not affect the returned value.
                return dt.Rows.Count > 0;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (dt != null)
                {
                    dt.Dispose();
                }
                // == PERFORM GARBAGE COLLECT SO FILE LOCK IS RELEASED ==
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Issues an UPDATE, not a DELETE. The ConnectionType row found by internalName gets a new
        /// display name, color, line pattern, line weight, layer and application ID, and
        /// ApplicationID is 1 when omitted.
        /// </summary>
        public object DeleteConnectionLine(string internalName, string ConnectionName, string colorStr, string lineType, double LineWeight, string LineLayer, int ApplicationID = 1)
        {
            // LineWeight is written inside quotes using the default double-to-string conversion,
            // while ApplicationID goes in as an unquoted integer.
            string qry = "Update ConnectionType Set ConnectionType = " + MComponent.AddQuotes(ConnectionName) + ", Color = " + MComponent.AddQuotes(colorStr) + " , LinePattern = " + MComponent.AddQuotes(lineType) + " , LineWeight = '" + LineWeight + "' , Layer = " + MComponent.AddQuotes(LineLayer) + " , ApplicationID = " + ApplicationID + " Where InternalName = " + MComponent.AddQuotes(internalName);

            return TransactedCommandExicuteNonQuery(qry);
        }

    }
}
