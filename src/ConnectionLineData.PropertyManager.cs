/*
 * Reads and writes the connection property catalog in an OleDb database through the shared
 * connection oConn. There are two parallel table sets: ConnectionProperty with
 * LinkConnectionProperty, and ConnectionDesignProperty with LinkConnectionDesignProperty, where
 * each link row attaches a property to a connection type with a SortKey. Reads go through one
 * scalar helper chain that turns an empty result or any failure into 0, an empty string or false.
 * Writes go through TransactedCommandExicuteNonQuery, which wraps each statement in its own
 * transaction. Property lists for a connection type are built by joining property and link tables
 * in SortKey order, and unit helpers on mvarHyDrawGenData rescale numeric DataTable columns and
 * line weights.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using FenvoRa;
using HyDrawGenData = FenroVel.HyDrawGenData;
namespace FenroVel;

public partial class ConnectionLineData : IDisposable
{
    #region Connection Property Manager
    // Connection Property level methods
    public string GetDesignPropertyDisplayName(int PropertyId)
    {
        // The numeric ID is concatenated into the SQL text, while the string overload below
        // matches InternalName through a "?" parameter instead. Both read
        // ConnectionDesignProperty. An unknown ID yields an empty string, because ExecuteScalar
        // returns null when no row matches and the string helper maps null to empty.
        var sqlCommandText = "Select DisplayName From ConnectionDesignProperty Where PropertyId = " + Conversions.ToString(PropertyId);
        return GetStringValueUsingCommandExecuteScalar(sqlCommandText);
    }

    public string GetDesignPropertyDisplayName(string oInternalName)
    {
        var sqlCommandText = "Select DisplayName From ConnectionDesignProperty Where InternalName = ?";
        return GetStringValueUsingCommandExecuteScalar(sqlCommandText, oInternalName);
    }

    public int GetDesignPropertyID(string displayname)
    {
        // The lookup is by display name in the design table. The result is 0 both when no row
        // matches and when the query fails, so callers cannot tell those two cases apart.
        var sqlCommandText = "Select PropertyID From ConnectionDesignProperty Where DisplayName = ?";
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, displayname);
    }

    public int GetPropertyID(string displayname)
    {
        // This is the same lookup as GetDesignPropertyID but against ConnectionProperty, so the
        // two methods can return different IDs for the same display name.
        var sqlCommandText = "Select PropertyID From ConnectionProperty Where DisplayName = ?";
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, displayname);
    }

    public int GetPropertyIDByInternalName(string InternalName)
    {
        var sqlCommandText = "Select PropertyID From ConnectionProperty Where InternalName = ?";
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, InternalName);
    }

    public int GetPropertyUnitCategoryID(string InternalName)
    {
        // UnitCategory comes back as 0 when the column is NULL, the property is unknown or the
        // query fails. GetPropertyUnits treats 0 as meaning there is no unit.
        var sqlCommandText = "Select UnitCategory From ConnectionProperty Where InternalName = ?";
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, InternalName);
    }

    public int GetDesignPropertyUnitCategoryID(string InternalName)
    {
        var sqlCommandText = "Select UnitCategory From ConnectionDesignProperty Where InternalName = ?";
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, InternalName);
    }

    public string GetDesignPropertyUnits(string InternalName, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        // Category 0 short-circuits to an empty string without asking mvarHyDrawGenData. For any
        // other category, the default unit of that category for the given UnitType is returned,
        // for example category 3 with a metric UnitType gives whatever GetDefaultUnit reports for
        // that pair.
        var PropertyUnitCategoryId = GetDesignPropertyUnitCategoryID(InternalName);
        if (PropertyUnitCategoryId != 0)
        {
            var PropertyUnits = mvarHyDrawGenData.GetDefaultUnit(PropertyUnitCategoryId, UnitType);
            return PropertyUnits;
        }
        else return string.Empty;
    }

    public string GetPropertyUnits(string InternalName, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        // This mirrors GetDesignPropertyUnits but reads the category from ConnectionProperty.
        var PropertyUnitCategoryId = GetPropertyUnitCategoryID(InternalName);
        if (PropertyUnitCategoryId != 0)
        {
            var PropertyUnits = mvarHyDrawGenData.GetDefaultUnit(PropertyUnitCategoryId, UnitType);
            return PropertyUnits;
        }
        else return string.Empty;
    }

    private short GetMaxDesignPropertyID()
    {
        // On an empty table, Max returns DBNull and Convert.ToInt32 throws. The integer helper
        // then returns 0, so the first generated internal name ends in 1.
        var sqlCommandText = "Select Max(PropertyID) from ConnectionDesignProperty";
        return (short)GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
    }

    private short GetMaxPropertyID()
    {
        // This is the ConnectionProperty counterpart used by the InsertProperty overloads that
        // generate names. It has the same empty-table result of 0.
        var sqlCommandText = "Select Max(PropertyID) from ConnectionProperty";
        return (short)GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
    }

    public int GetConnectionPropertyMaxSortKey(int compTypeId)
    {
        // This runs the same query as GetMaxSortKey but returns an int without narrowing to short.
        // A connection type with no linked properties gives 0.
        var sqlCommandText = "Select MAX(SortKey) from LinkConnectionProperty  where ConnectionTypeId=" + Conversions.ToString(compTypeId);
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
    }

    public short GetMaxSortKey(int connTypeID)
    {
        // Max over no matching rows is DBNull, which the helper turns into 0 before the cast to
        // short.
        var sqlCommandText = "Select Max(SortKey) from LinkConnectionProperty Where ConnectionTypeId =" + Conversions.ToString(connTypeID);
        return (short)GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
    }

    public short GetMaxDesignPropSortKey(int connTypeID)
    {
        // This is the design-link counterpart of GetMaxSortKey and reads
        // LinkConnectionDesignProperty.
        var sqlCommandText = "Select Max(SortKey) from LinkConnectionDesignProperty Where ConnectionTypeId =" + Conversions.ToString(connTypeID);
        return (short)GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
    }

    public int GetSortKey(int connTypeID, int PropertyID)
    {
        // The result is 0 when the type/property pair has no link row, which is indistinguishable
        // from a stored SortKey of 0.
        var sqlCommandText = "Select SortKey From LinkConnectionProperty Where ConnectionTypeId =" + Conversions.ToString(connTypeID) + " and PropertyID = " + Conversions.ToString(PropertyID);
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
    }

    public int GetDesignSortKey(int connTypeID, int PropertyID)
    {
        // This is the same pair lookup against the design link table.
        var sqlCommandText = "Select SortKey From LinkConnectionDesignProperty Where ConnectionTypeId =" + Conversions.ToString(connTypeID) + " and PropertyID = " + Conversions.ToString(PropertyID);
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
    }

    public bool IsConnPropManadatory(string propertyDisplayName)
    {
        // An unknown display name makes ExecuteScalar return null, and Convert.ToBoolean(null) is
        // false. A missing property therefore reads as not mandatory.
        var sqlCommandText = "Select MandatoryItem from ConnectionProperty where displayName=?";
        return GetBooleanValueUsingCommandExecuteScalar(sqlCommandText, propertyDisplayName);
    }

    public bool IsConnDesignPropManadatory(string propertyDisplayName)
    {
        // This is the design-table version, with the same false result for a missing or NULL
        // MandatoryItem.
        var sqlCommandText = "Select MandatoryItem from ConnectionDesignProperty where displayName=?";
        return GetBooleanValueUsingCommandExecuteScalar(sqlCommandText, propertyDisplayName);
    }

    public bool isPropertyExists(string displayName)
    {
        // Count(*) always returns a row, so a result of 0 means no match. A failed query also
        // yields 0 through the helper and so reads as "does not exist".
        var sqlCommandText = "Select Count(*) From ConnectionProperty Where DisplayName = ?";
        var ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, displayName);
        if (ret == 0)
            return false;
        return true;
    }

    public bool isPropertyExistsByInternalName(string InternalName)
    {
        // This is the same existence test keyed on InternalName rather than DisplayName.
        var sqlCommandText = "Select Count(*) From ConnectionProperty Where InternalName = ?";
        var ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, InternalName);
        if (ret == 0)
            return false;
        return true;
    }

    public bool isConnectionTypeExists(string ConnectionType)
    {
        // This checks the ConnectionType table by the ConnectionType column value, not by internal
        // name.
        var sqlCommandText = "Select Count(*) From ConnectionType Where ConnectionType = ?";
        var ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, ConnectionType);
        if (ret == 0)
            return false;
        return true;
    }

    public bool IsPropertyLinkedToConnectionType(int connTypeID, int propertyID)
    {
        // This counts link rows for the exact type/property pair. Any count above zero, including
        // duplicates, gives true.
        var sqlCommandText = "Select Count(*) From LinkConnectionProperty Where ConnectionTypeId = " + Conversions.ToString(connTypeID) + " and propertyID = " + Conversions.ToString(propertyID);
        var ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        if (ret == 0)
            return false;
        return true;
    }

    public bool IsDesignPropertyLinkedToConnectionType(int connTypeID, int propertyID)
    {
        // This is the same pair test against LinkConnectionDesignProperty.
        var sqlCommandText = "Select Count(*) From LinkConnectionDesignProperty Where ConnectionTypeId = " + Conversions.ToString(connTypeID) + " and propertyID = " + Conversions.ToString(propertyID);
        var ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText);
        if (ret == 0)
            return false;
        return true;
    }

    public bool isDesignPropertyExists(string displayName)
    {
        // This is the design-table counterpart of isPropertyExists, matched by display name.
        var sqlCommandText = "Select Count(*) From ConnectionDesignProperty Where DisplayName = ?";
        var ret = GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, displayName);
        if (ret == 0)
            return false;
        return true;
    }

    private int GetIntegerValueUsingCommandExecuteScalar(string sqlCommandText, params object[] parameters)
    {
        // Convert.ToInt32(null) returns 0, while DBNull or non-numeric text throws and is caught
        // below. Every failure path ends as 0, for example Max over an empty table.
        var obj = GetValueUsingCommandExecuteScalar(sqlCommandText, parameters);
        try
        {
            return Convert.ToInt32(obj);
        }
        catch (Exception)
        {
            return 0;
        }
    }

    private string GetStringValueUsingCommandExecuteScalar(string sqlCommandText, params object[] parameters)
    {
        // A missing row gives null, which maps to empty. A NULL column gives DBNull, whose
        // ToString is also empty, so both cases look alike to callers.
        var obj = GetValueUsingCommandExecuteScalar(sqlCommandText, parameters);
        if (obj is null)
            return string.Empty;
        return obj.ToString();
    }

    private bool GetBooleanValueUsingCommandExecuteScalar(string sqlCommandText, params object[] parameters)
    {
        // Null converts to false directly. DBNull or text that is not a boolean throws and is
        // caught, so it also gives false.
        var obj = GetValueUsingCommandExecuteScalar(sqlCommandText, parameters);
        try
        {
            return Convert.ToBoolean(obj);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private object?GetValueUsingCommandExecuteScalar(string sqlCommandText, params object[] parameters)
    {
        OleDbCommand sqlComm;
        try
        {
            // The command runs on the shared oConn and returns the first column of the first row.
            sqlComm = new OleDbCommand(sqlCommandText, oConn);
            AddCommandParameters(sqlComm, parameters);
            // Any exception, including bad SQL or a connection problem, is swallowed and turned
            // into null. The typed wrappers above then map null to their own defaults.
            return sqlComm.ExecuteScalar();
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            sqlComm = null;
        }
    }

    private static void AddCommandParameters(OleDbCommand sqlComm, object[] parameters)
    {
        // A params call with no extra arguments passes an empty array, so this guard only matters
        // when null is passed explicitly.
        if (parameters is null)
            return;
        // OleDb binds parameters by position, not by name, so values must be added in the same
        // order as the "?" placeholders in the text. A null value is replaced by an empty string
        // before binding.
        foreach (var parameter in parameters)
            sqlComm.Parameters.AddWithValue("?", parameter ?? string.Empty);
    }

    #region Update Operations

    public bool UpdateSortKey(int connTypeID, int PropertyID, int sortKey)
    {
        string sqlCommandText;
        // Each call commits on its own. Renumbering several rows is therefore a series of separate
        // transactions, and a failure partway through leaves the earlier updates committed.
        sqlCommandText = "Update LinkConnectionProperty Set SortKey=" + Conversions.ToString(sortKey) + " Where ConnectionTypeId =" + Conversions.ToString(connTypeID) + " and PropertyID = " + Conversions.ToString(PropertyID);
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    public bool UpdateDesignSortKey(int connTypeID, int PropertyID, int sortKey)
    {
        string sqlCommandText;
        // This is the same single-row SortKey update for the design link table.
        sqlCommandText = "Update LinkConnectionDesignProperty Set SortKey=" + Conversions.ToString(sortKey) + " Where ConnectionTypeId =" + Conversions.ToString(connTypeID) + " and PropertyID = " + Conversions.ToString(PropertyID);
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    #endregion
    #endregion

    #region Connection Property Update Manager

    #region Insertion Operations

    public bool InsertProperty(string internalName, string DisplayName, int dataType, int UnitcategoryID, bool isDisplay)
    {
        // The caller supplies the internal name here. The flag is written as the text of whatever
        // MComponent.GetBooleanValue returns for isDisplay.
        var sqlcommandtext = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + Conversions.ToString(dataType) + "," + Conversions.ToString(UnitcategoryID) + "," + Conversions.ToString(MComponent.GetBooleanValue(isDisplay)) + ")";
        return TransactedCommandExicuteNonQuery(sqlcommandtext);
    }

    public bool InsertProperty(string DisplayName, int dataType, int UnitcategoryID, bool isDisplay)
    {
        // The internal name is built from the current highest ID plus one. For example, a highest
        // PropertyID of 7 gives "ConnectionProperty8", and an empty table gives
        // "ConnectionProperty1".
        var internalName = "ConnectionProperty" + Conversions.ToString(GetMaxPropertyID() + 1);
        var sqlcommandtext = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + Conversions.ToString(dataType) + "," + Conversions.ToString(UnitcategoryID) + "," + Conversions.ToString(MComponent.GetBooleanValue(isDisplay)) + ")";
        return TransactedCommandExicuteNonQuery(sqlcommandtext);
    }

    public string InsertProperty()
    {
        // This inserts a placeholder row with data type 1, unit category 0 and DisplayProperty
        // off. With a highest ID of 4, the internal name is "Property5" and the display name is
        // the "Property" resource text followed by " 5".
        var internalName = "Property" + Conversions.ToString(GetMaxPropertyID() + 1);
        var DisplayName = oResManager.GetString("Property") + " " + Conversions.ToString(GetMaxPropertyID() + 1);
        var sqlcommandtext = "Insert Into ConnectionProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + Conversions.ToString(1) + "," + Conversions.ToString(0) + "," + Conversions.ToString(MComponent.GetBooleanValue(false)) + ")";
        // The generated display name is returned so the caller can address the new row. An empty
        // string means the insert failed.
        if (TransactedCommandExicuteNonQuery(sqlcommandtext))
            return DisplayName;
        else return string.Empty;
    }

    public string InsertDesignProperty()
    {
        // This is the design-table placeholder, named "DesignProperty" plus the next number, with
        // the same defaults as InsertProperty().
        var internalName = "DesignProperty" + Conversions.ToString(GetMaxDesignPropertyID() + 1);
        var DisplayName = oResManager.GetString("DesignProperty") + " " + Conversions.ToString(GetMaxDesignPropertyID() + 1);
        var sqlcommandtext = "Insert Into ConnectionDesignProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + Conversions.ToString(1) + "," + Conversions.ToString(0) + "," + Conversions.ToString(MComponent.GetBooleanValue(false)) + ")";
        if (TransactedCommandExicuteNonQuery(sqlcommandtext))
            return DisplayName;
        else return string.Empty;
    }

    public bool InsertDesignProperty(string DisplayName, int dataType, int UnitcategoryID, bool isDisplay)
    {
        // The design-table internal name is generated the same way, for example "DesignProperty3"
        // when the highest design ID is 2.
        var internalName = "DesignProperty" + Conversions.ToString(GetMaxDesignPropertyID() + 1);
        var sqlcommandtext = "Insert Into ConnectionDesignProperty(InternalName,DisplayName,PropertydataType,UnitCategory,DisplayProperty) Values(" + MComponent.AddQuotes(internalName) + "," + MComponent.AddQuotes(DisplayName) + "," + Conversions.ToString(dataType) + "," + Conversions.ToString(UnitcategoryID) + "," + Conversions.ToString(MComponent.GetBooleanValue(isDisplay)) + ")";
        return TransactedCommandExicuteNonQuery(sqlcommandtext);
    }

    #endregion

    #region Deletion Operations

    public bool DeleteProperty(string DisplayName)
    {
        // Every row with this display name is deleted. The statement itself touches only
        // ConnectionProperty, and link rows are handled by DeleteConnectionPropertylink.
        var sqlCommandText = "Delete From ConnectionProperty Where DisplayName = " + MComponent.AddQuotes(DisplayName);
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    public bool DeleteDesignProperty(string DisplayName)
    {
        // This deletes from ConnectionDesignProperty by display name in the same way.
        var sqlCommandText = "Delete From ConnectionDesignProperty Where DisplayName = " + MComponent.AddQuotes(DisplayName);
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    #endregion

    #region Update Operations

    public bool UpdatePropertyDisplayName(string internalName, string displayName)
    {
        var sqlCommandText = "Update ConnectionProperty Set ";
        var parameters = new List<object>();
        // The DisplayName assignment and its value are added only for a non-empty name, so the
        // parameter list stays in placeholder order.
        if (!string.IsNullOrEmpty(displayName))
        {
            sqlCommandText += "DisplayName = ? ";
            parameters.Add(displayName);
        }

        // The internalName value is appended last to match the final "?" in the WHERE clause.
        sqlCommandText += " Where InternalName = ?";
        parameters.Add(internalName);
        return TransactedCommandExicuteNonQuery(sqlCommandText, parameters.ToArray());
    }

    public bool UpdateDesignPropertyDisplayName(string internalName, string displayName)
    {
        var sqlCommandText = "Update ConnectionDesignProperty Set ";
        var parameters = new List<object>();
        if (!string.IsNullOrEmpty(displayName))
        {
            // This builds the same statement shape for ConnectionDesignProperty, with values
            // appended in placeholder order.
            sqlCommandText += "DisplayName = ? ";
            parameters.Add(displayName);
        }

        sqlCommandText += " Where InternalName = ?";
        parameters.Add(internalName);
        return TransactedCommandExicuteNonQuery(sqlCommandText, parameters.ToArray());
    }

    public bool UpdateLineWeightForAll(double LineWeight)
    {
        // There is no WHERE clause, so every connection type gets the same weight. The value is
        // stored as quoted text from double.ToString(), which follows the current culture's
        // decimal separator.
        var sqlCommandText = "Update ConnectionType Set LineWeight  = '" + LineWeight.ToString() + "'";
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    public bool UpdateConnectionLine(string internalName, string ConnectionName, string colorStr, string lineType, double LineWeight, string LineLayer, int ApplicationID = 1)
    {
        // The row is matched by InternalName, and all six columns are overwritten in one
        // statement. ApplicationID defaults to 1 when the caller omits it.
        var sqlCommandText = "Update ConnectionType Set ConnectionType = " + MComponent.AddQuotes(ConnectionName) + ", Color = " + MComponent.AddQuotes(colorStr) + " , LinePattern = " + MComponent.AddQuotes(lineType) + " , LineWeight = '" + LineWeight.ToString() + "' , Layer = " + MComponent.AddQuotes(LineLayer) + " , ApplicationID = " + Conversions.ToString(ApplicationID) + " Where InternalName = " + MComponent.AddQuotes(internalName);
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    #endregion

    #endregion

    #region Toolbox Property Connection Manager

    #region Insertion Operations

    public bool LinkPropertytoConnectionType(int connTypeID, int propertyID, int SortKey)
    {
        // This inserts one link row. No existence check happens here, and
        // IsPropertyLinkedToConnectionType answers that question separately.
        var sqlCommandText = "Insert Into LinkConnectionProperty(ConnectionTypeId,PropertyID,SortKey) Values(" + Conversions.ToString(connTypeID) + "," + Conversions.ToString(propertyID) + "," + Conversions.ToString(SortKey) + ")";
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    public bool LinkDesignPropertyToConnectionType(int connTypeID, int propertyID, int SortKey)
    {
        // This is the design-link insert with the caller-chosen SortKey.
        var sqlCommandText = "Insert Into LinkConnectionDesignProperty(ConnectionTypeId,PropertyID,SortKey) Values(" + Conversions.ToString(connTypeID) + "," + Conversions.ToString(propertyID) + "," + Conversions.ToString(SortKey) + ")";
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    #endregion

    #region Deletion Operations

    public bool DeleteConnectionPropertylink(int connTypeID, int propertyID)
    {
        // Only the link row is removed, so the property definition stays in ConnectionProperty for
        // other connection types.
        var sqlCommandText = "Delete From LinkConnectionProperty Where ConnectionTypeId = " + Conversions.ToString(connTypeID) + " and PropertyID = " + Conversions.ToString(propertyID);
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    public bool DeleteConnectionDesignPropertylink(int connTypeID, int propertyID)
    {
        // This removes only the design link row for the pair.
        var sqlCommandText = "Delete From LinkConnectionDesignProperty Where ConnectionTypeId = " + Conversions.ToString(connTypeID) + " and PropertyID = " + Conversions.ToString(propertyID);
        return TransactedCommandExicuteNonQuery(sqlCommandText);
    }

    #endregion

    #region Update Operations

    private bool TransactedCommandExicuteNonQuery(string sqlCommandText, OleDbTransaction oledbtrans)
    {
        try
        {
            // The command joins the caller's transaction, so commit or rollback is the caller's
            // job and nothing is ended here.
            var sqlComm = new OleDbCommand(sqlCommandText, oConn)
            {
                Transaction = oledbtrans
            };
            sqlComm.ExecuteNonQuery();
        }
        catch (OleDbException)
        {
            // Only OleDbException becomes false. Any other exception propagates to the caller.
            return false;
        }

        return true;
    }

    /// <summary>
    ///  This method will Exceute the 'SqlCommandText' and Rolls back the transaction if there is any exception while executing the sql command text.
    /// </summary>
    private bool TransactedCommandExicuteNonQuery(string sqlCommandText, params object[] parameters)
    {
        OleDbCommand sqlComm;
        OleDbTransaction sqlTrans = null;
        try
        {
            // Each call opens its own transaction on oConn and commits right after the statement.
            // Consecutive calls are therefore not atomic as a group.
            sqlTrans = oConn.BeginTransaction();
            sqlComm = new OleDbCommand(sqlCommandText, oConn);
            sqlComm.Transaction = sqlTrans;
            // Parameters are bound in array order against the "?" placeholders, and a call without
            // extra arguments binds none.
            AddCommandParameters(sqlComm, parameters);
            sqlComm.ExecuteNonQuery();
            sqlTrans.Commit();
        }
        catch (OleDbException)
        {
            // Only an OleDbException reaches this rollback. Other exception types skip it and
            // propagate after the finally block disposes the transaction.
            sqlTrans.Rollback();
            return false;
        }
        finally
        {
            sqlTrans.Dispose();
        }

        return true;
    }

    private bool CommandExicuteNonQuery(string sqlCommandText, OleDbTransaction oledbtrans)
    {
        try
        {
            // This behaves the same as the transaction-taking overload of
            // TransactedCommandExicuteNonQuery. It runs in the caller's transaction, returns false
            // on OleDbException and does not commit.
            var sqlComm = new OleDbCommand(sqlCommandText, oConn)
            {
                Transaction = oledbtrans
            };
            sqlComm.ExecuteNonQuery();
        }
        catch (OleDbException)
        {
            return false;
        }

        return true;
    }
    #endregion

    #endregion
    #region "Connection Property Calls from Application"

    #region "Connection Property Calls"

    // Function to get all properties associated with the connection type
    public HyDrawSystem.Properties GetConnectionProperties(string ConnectionTypeIntName, HyDrawSystem.Utilities.EnumUnitType unitType)
    {
        // The connection type is resolved from its internal name to the numeric ID used in the
        // link table.
        int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
        string sqlcommandtext;
        // Only properties that have a link row for this type appear, ordered by the link's
        // SortKey.
        sqlcommandtext = "SELECT InternalName, DisplayName,PropertyDataType, DisplayProperty, UnitCategory, SortKey FROM ConnectionProperty, LinkConnectionProperty WHERE ConnectionProperty.PropertyId = LinkConnectionProperty.PropertyID and LinkConnectionProperty.ConnectionTypeId = " + Conversions.ToString(ConnectionTypeID) + " order by sortkey";
        var dt = FillUsingAdapterAndReturnDataTable(sqlcommandtext, "ConnectionProperties");
        var oHyPropColl = new HyDrawSystem.Properties();
        {
            // withBlock and withBlock1 are both just aliases of the same DataTable.
            var withBlock = dt;
            {
                var withBlock1 = withBlock;
                for (int i = 0, loopTo = withBlock1.Rows.Count - 1; i <= loopTo; i++)
                {
                    var oProp = new HyDrawSystem.PropertySpec();
                    // Each row becomes one PropertySpec whose Name is the raw DisplayName, with no
                    // unit suffix in this method.
                    oProp.InternalName = Conversions.ToString(withBlock1.Rows[i]["InternalName"]);
                    oProp.Name = Conversions.ToString(withBlock1.Rows[i]["DisplayName"]);
                    oProp.Displayable = Conversions.ToBoolean(withBlock1.Rows[i]["DisplayProperty"]);
                    oProp.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(withBlock1.Rows[i]["PropertyDataType"]);
                    oProp.UnitCategory = Conversions.ToInteger(withBlock1.Rows[i]["UnitCategory"]);
                    // The specs carry definitions only, so Visible starts false and Value starts
                    // empty for every property.
                    oProp.Visible = false;
                    oProp.SortKey = Conversions.ToInteger(withBlock1.Rows[i]["SortKey"]);
                    oProp.Value = string.Empty;
                    oHyPropColl.AddProperty(oProp);
                    oProp = null;
                }
            }
        }

        return oHyPropColl;
    }

    public HyDrawSystem.Properties GetConnectionPropertiesForApps(string ConnectionTypeIntName, HyDrawSystem.Utilities.EnumUnitType unitType)
    {
        // This uses the same query and row mapping as GetConnectionProperties, producing a list of
        // definitions in SortKey order.
        int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
        string sqlcommandtext;
        sqlcommandtext = "SELECT InternalName, DisplayName,PropertyDataType, DisplayProperty, UnitCategory, SortKey FROM ConnectionProperty, LinkConnectionProperty WHERE ConnectionProperty.PropertyId = LinkConnectionProperty.PropertyID and LinkConnectionProperty.ConnectionTypeId = " + Conversions.ToString(ConnectionTypeID) + " order by sortkey";
        var dt = FillUsingAdapterAndReturnDataTable(sqlcommandtext, "ConnectionProperties");
        var oHyPropColl = new HyDrawSystem.Properties();
        {
            var withBlock = dt;
            {
                var withBlock1 = withBlock;
                for (int i = 0, loopTo = withBlock1.Rows.Count - 1; i <= loopTo; i++)
                {
                    var oProp = new HyDrawSystem.PropertySpec();
                    oProp.InternalName = Conversions.ToString(withBlock1.Rows[i]["InternalName"]);
                    oProp.Name = Conversions.ToString(withBlock1.Rows[i]["DisplayName"]);
                    oProp.Displayable = Conversions.ToBoolean(withBlock1.Rows[i]["DisplayProperty"]);
                    oProp.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(withBlock1.Rows[i]["PropertyDataType"]);
                    oProp.UnitCategory = Conversions.ToInteger(withBlock1.Rows[i]["UnitCategory"]);
                    oProp.Visible = false;
                    oProp.SortKey = Conversions.ToInteger(withBlock1.Rows[i]["SortKey"]);
                    oProp.Value = string.Empty;
                    oHyPropColl.AddProperty(oProp);
                    oProp = null;
                }
            }
        }

        return oHyPropColl;
    }

    public HyDrawSystem.Properties GetConnectionDesignPropertiesForApps(string ConnectionTypeIntName, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
        string sqlcommandtext;
        // This is the same join over the design tables, giving design properties linked to the
        // type in SortKey order.
        sqlcommandtext = "SELECT InternalName, DisplayName,PropertyDataType, DisplayProperty, UnitCategory, SortKey FROM ConnectionDesignProperty, LinkConnectionDesignProperty WHERE ConnectionDesignProperty.PropertyId = LinkConnectionDesignProperty.PropertyID and LinkConnectionDesignProperty.ConnectionTypeId = " + Conversions.ToString(ConnectionTypeID) + " order by sortkey";
        var dt = FillUsingAdapterAndReturnDataTable(sqlcommandtext, "ConnectionDesignProperties");
        var oHyPropColl = new HyDrawSystem.Properties();
        {
            var withBlock = dt;
            {
                var withBlock1 = withBlock;
                for (int i = 0, loopTo = withBlock1.Rows.Count - 1; i <= loopTo; i++)
                {
                    var oProp = new HyDrawSystem.PropertySpec();
                    oProp.InternalName = Conversions.ToString(withBlock1.Rows[i]["InternalName"]);
                    oProp.Name = Conversions.ToString(withBlock1.Rows[i]["DisplayName"]);
                    oProp.Displayable = Conversions.ToBoolean(withBlock1.Rows[i]["DisplayProperty"]);
                    oProp.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(withBlock1.Rows[i]["PropertyDataType"]);
                    oProp.UnitCategory = Conversions.ToInteger(withBlock1.Rows[i]["UnitCategory"]);
                    oProp.Visible = false;
                    oProp.SortKey = Conversions.ToInteger(withBlock1.Rows[i]["SortKey"]);
                    oProp.Value = string.Empty;
                    oHyPropColl.AddProperty(oProp);
                    oProp = null;
                }
            }
        }

        return oHyPropColl;
    }

    public HyDrawSystem.Properties GetConnectionDesignProperties(string ConnectionTypeIntName, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        // This differs from GetConnectionDesignPropertiesForApps only in how Name is built for
        // numeric properties.
        int ConnectionTypeID = GetConnectionTypeID(ConnectionTypeIntName);
        string sqlcommandtext;
        sqlcommandtext = "SELECT InternalName, DisplayName,PropertyDataType, DisplayProperty, UnitCategory, SortKey FROM ConnectionDesignProperty, LinkConnectionDesignProperty WHERE ConnectionDesignProperty.PropertyId = LinkConnectionDesignProperty.PropertyID and LinkConnectionDesignProperty.ConnectionTypeId = " + Conversions.ToString(ConnectionTypeID) + " order by sortkey";
        var dt = FillUsingAdapterAndReturnDataTable(sqlcommandtext, "ConnectionDesignProperties");
        var oHyPropColl = new HyDrawSystem.Properties();
        {
            var withBlock = dt;
            {
                var withBlock1 = withBlock;
                for (int i = 0, loopTo = withBlock1.Rows.Count - 1; i <= loopTo; i++)
                {
                    var oProp = new HyDrawSystem.PropertySpec();
                    oProp.InternalName = Conversions.ToString(withBlock1.Rows[i]["InternalName"]);
                    oProp.Name = Conversions.ToString(withBlock1.Rows[i]["DisplayName"]);
                    oProp.Displayable = Conversions.ToBoolean(withBlock1.Rows[i]["DisplayProperty"]);
                    oProp.Datatype = (HyDrawSystem.PropertySpec.EnumDataType)Conversions.ToInteger(withBlock1.Rows[i]["PropertyDataType"]);
                    oProp.UnitCategory = Conversions.ToInteger(withBlock1.Rows[i]["UnitCategory"]);
                    // Only Number properties get a unit suffix, and every other type keeps the
                    // plain display name.
                    if (oProp.Datatype == HyDrawSystem.PropertySpec.EnumDataType.Number)
                    {
                        int oUnitCat = Conversions.ToInteger(withBlock1.Rows[i]["UnitCategory"]);
                        string unit = mvarHyDrawGenData.GetDefaultUnit(oUnitCat, UnitType);
                        // A default unit that is empty or only whitespace leaves the name
                        // unchanged.
                        if (string.IsNullOrEmpty(unit.Trim()))
                        {
                            oProp.Name = Conversions.ToString(withBlock1.Rows[i]["DisplayName"]);
                        }
                        else
                        {
                            // This builds DisplayName + " {" + unit + "}". For example, "Length"
                            // with the default unit "mm" becomes "Length {mm}".
                            oProp.Name = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.ConcatenateObject(withBlock1.Rows[i]["DisplayName"], " {"), unit), "}"));
                        }
                    }
                    else
                    {
                        oProp.Name = Conversions.ToString(withBlock1.Rows[i]["DisplayName"]);
                    }

                    oProp.Visible = false;
                    oProp.SortKey = Conversions.ToInteger(withBlock1.Rows[i]["SortKey"]);
                    oProp.Value = string.Empty;
                    oHyPropColl.AddProperty(oProp);
                    oProp = null;
                }
            }
        }

        return oHyPropColl;
    }

    #endregion

    #region Unit Convertion for DataTable Values

    private void ChangeLineWeightToCurntUnit(ref DataTable oTempTable, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        int Precision = 0;
        // The factor is taken from the Length unit category for the current data unit type against
        // UnitType. When it is exactly 1.0, the table is left untouched.
        double factor = GetDBUnitToCurntUnitConFactorForLength(mvarHyDrawGenData, ref Precision, UnitType);
        if (factor != 1.0d)
        {
            for (int i = 0, loopTo = oTempTable.Rows.Count - 1; i <= loopTo; i++)
            {
                // Empty cells and text that does not parse are skipped. Parsing uses the current
                // culture.
                if (!string.IsNullOrEmpty(oTempTable.Rows[i]["LineWeight"].ToString()))
                {
                    if (double.TryParse(oTempTable.Rows[i]["LineWeight"].ToString(), out double dblVal))
                    {
                        // A stored value of exactly 9999 is left as it is.
                        if (dblVal != Conversions.ToDouble("9999"))
                        {
                            // The value is multiplied and rounded to the target precision. For
                            // example, 0.5 times a factor of 25.4 at precision 1 becomes 12.7.
                            oTempTable.Rows[i]["LineWeight"] = Math.Round(dblVal * factor, Precision);
                        }
                    }
                }
            }
        }
    }

    private void ChangeTableValuesToCurntUnit(ref DataTable oTempTable, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        // A null table is ignored, and the ref parameter is never reassigned.
        if (oTempTable is object)
        {
            int Precision = 0;
            double factor;
            {
                var withBlock = oTempTable;
                {
                    var withBlock1 = withBlock;
                    int loopTo = withBlock1.Columns.Count - 1;
                    for (int i = 0; i <= loopTo; i++)
                    {
                        // Each column name is treated as a ConnectionProperty internal name. Only
                        // columns whose data type is Number are rescaled.
                        string pname = withBlock1.Columns[i].ColumnName;
                        if (IsNumericProperty(ref mvarHyDrawGenData, pname))
                        {
                            // Precision is overwritten for every numeric column, so each column is
                            // rounded with its own unit's precision.
                            factor = GetDBUnitToCurntUnitConFactor(mvarHyDrawGenData, ref Precision, pname, UnitType);
                            if (factor != 1.0d)
                            {
                                {
                                    var withBlock2 = withBlock;
                                    int loopTo1 = withBlock2.Rows.Count - 1;
                                    for (int j = 0; j <= loopTo1; j++)
                                    {
                                        if (!string.IsNullOrEmpty(withBlock2.Rows[j][i].ToString()))
                                        {
                                            // Empty and unparseable cells keep their text. Parsed
                                            // values are replaced by the rounded product.
                                            if (double.TryParse(withBlock2.Rows[j][i].ToString(), out double dblVal))
                                            {
                                                withBlock2.Rows[j][i] = Math.Round(dblVal * factor, Precision);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private double GetCurntUnitToDBUnitConFactor(HyDrawGenData oHyDrawData, ref int Precision, string PropertyName, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        // The UI unit is the category default for UnitType and the selected unit is the default
        // for the current data unit type. Precision comes from the selected unit, and the factor
        // is requested from the UI unit to the selected unit.
        var SelectedUnitType = mvarHyDrawGenData.GetCurrentDataUnitType();
        int CategoryID = GetPropertyUnitCategoryID(PropertyName);
        int UIUnitID = mvarHyDrawGenData.GetDefaultUnitID(CategoryID, UnitType);
        int SelectedUnitID = mvarHyDrawGenData.GetDefaultUnitID(CategoryID, SelectedUnitType);
        Precision = mvarHyDrawGenData.GetUnitPrecision(SelectedUnitID);
        return mvarHyDrawGenData.GetUnitConversionFactor(UIUnitID, SelectedUnitID);
    }

    private double GetDBUnitToCurntUnitConFactor(HyDrawGenData oHyDrawData, ref int Precision, string PropertyName, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        // The unit IDs are passed in the reverse order from GetCurntUnitToDBUnitConFactor, and
        // precision comes from the UnitType unit. ChangeTableValuesToCurntUnit multiplies stored
        // values by this factor.
        var SelectedUnitType = oHyDrawData.GetCurrentDataUnitType();
        int CategoryID = GetPropertyUnitCategoryID(PropertyName);
        int UIUnitID = oHyDrawData.GetDefaultUnitID(CategoryID, UnitType);
        int SelectedUnitID = oHyDrawData.GetDefaultUnitID(CategoryID, SelectedUnitType);
        Precision = oHyDrawData.GetUnitPrecision(UIUnitID);
        return oHyDrawData.GetUnitConversionFactor(SelectedUnitID, UIUnitID);
    }

    public int GetPropertyDataTypeID(string InternalName)
    {
        // The data type ID is 0 when the property is unknown or the column is NULL.
        var sqlCommandText = "Select PropertyDataType From ConnectionProperty where InternalName =?";
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, InternalName);
    }

    /// <summary>
    /// Function to get the Property Datatype from InternalName
    /// </summary>
    /// <param name="InternalName">InternalName of the Property</param>
    /// <returns>PropertyDataType ID</returns>
    public int GetDesignPropertyDataTypeID(string InternalName)
    {
        // This reads PropertyDataType from the design table by internal name, with the same 0
        // fallback.
        var sqlCommandText = "Select PropertyDataType From ConnectionDesignProperty where InternalName =?";
        return GetIntegerValueUsingCommandExecuteScalar(sqlCommandText, InternalName);
    }

    public bool IsNumericProperty(ref HyDrawGenData dataHyDraw, string InternalName)
    {
        var validType = "Number";
        // The ID is turned into a type name by dataHyDraw and compared case-insensitively, so
        // "number" and "NUMBER" both count as numeric.
        int dataTypeID = GetPropertyDataTypeID(InternalName);
        if (dataHyDraw.GetPropertyTypeByID(dataTypeID).ToLower() == validType.ToLower())
        {
            return true;
        }

        return false;
    }

    private double GetDBUnitToCurntUnitConFactorForLength(HyDrawGenData oHyDrawData, ref int Precision, HyDrawSystem.Utilities.EnumUnitType UnitType)
    {
        var SelectedUnitType = oHyDrawData.GetCurrentDataUnitType();
        // The category is looked up by the internal name "Length", so this factor does not depend
        // on any property row.
        int CategoryID = oHyDrawData.GetUnitCategoryIDByInterName("Length");
        int UIUnitID = oHyDrawData.GetDefaultUnitID(CategoryID, UnitType);
        int SelectedUnitID = oHyDrawData.GetDefaultUnitID(CategoryID, SelectedUnitType);
        Precision = oHyDrawData.GetUnitPrecision(UIUnitID);
        return oHyDrawData.GetUnitConversionFactor(SelectedUnitID, UIUnitID);
    }

    #endregion

    #endregion
}
