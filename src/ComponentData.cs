/*
 * Opens and holds an OLE DB connection to component data. The connection goes either to a
 * ComponentData.mdb file in a data folder or to a catalog on a SQL server, chosen by settings the
 * constructor copies into shared MComponent fields from a passed utility object or from a new
 * CUtility. Query methods build SQL text, double single quotes in the values, and pass the text to
 * FillUsingAdapterAndReturnDataTable on the open connection. When opening fails, the constructor
 * returns early and never creates the HyDrawGenData helper, so callers should check
 * ErrorInDataConnection before querying. Dispose and the finalizer run the same cleanup.
 */
using FenvoRa;
using System;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using HyDrawLibraryManager_Utility;
using Microsoft.VisualBasic;
using VestLocalization;
using Microsoft.VisualBasic.CompilerServices;

namespace FenroVel {
public partial class ComponentData : System.IDisposable {
	/// <summary>
	/// RefreshConnection replaces this connection, and CloseConnection sets it to null.
	/// </summary>
	public OleDbConnection oConn;
	/// <summary>
	/// Built once by the constructor and reused by RefreshConnection to reopen the same source.
	/// </summary>
	private string connectionString;

	public string datapath;
    public string ComponentDataField;
	private HyDrawGenData mvarHyDrawGenData;
	private bool mvarErrorInConnection;
	private string Caption = "HyDraw Data Manager";
	private string DataFolderPath;

	private bool disposed;
	VestLocalization.ResManager oResManager = new VestLocalization.ResManager();

	const string EmptyCavityInternalName = "EmptyCavity";
	const string InterfaceInternalName = "Interface";
	/// <summary>
	/// The helper disposal and the connection close sit outside the disposing check, so they run on
	/// the finalizer path as well as on Dispose().
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposed) {
			if (disposing) {
				disposed = true;
			}
		}
		
		if (mvarHyDrawGenData != null) {
			mvarHyDrawGenData.Dispose();
		}

		CloseConnection();
	}
	/// <summary>
	/// Setting oConn to null after Close lets a repeated call skip the close. ReleaseObjectPool
	/// still runs on every call and lets the OLE DB pool be freed once its last connection is
	/// released.
	/// </summary>
	public void CloseConnection()
	{
		try {
			if (oConn != null) {
				oConn.Close();
				oConn = null;
			}
			OleDbConnection.ReleaseObjectPool();
			Log("After ComponentData Con Close");
		} catch (Exception ex) {
		}
	}

	/// <summary>
	/// Drops the current connection and opens a new one from the stored connectionString. Any
	/// failure is caught and leaves mvarErrorInConnection unchanged.
	/// </summary>
	public void RefreshConnection()
	{
		try {
			if (oConn != null) {
				if (oConn.State != ConnectionState.Closed) {
					oConn.Close();
				}
				oConn.Dispose();
			}
			oConn = new OleDbConnection(connectionString);
			oConn.Open();

		} catch (Exception ex) {
		}
	}

	~ComponentData() {
		Dispose(false);
	}

	public void Dispose() {
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// Probes for the DisplayProperties table. An OleDbException, such as one for a missing table,
	/// maps to false, and any other exception type propagates to the caller.
	/// </summary>
	public bool isDataAlreadyMigrated {
		get {
			string qryCompData = "select * from DisplayProperties";
			OleDbCommand cmdCompData = default(OleDbCommand);
			try {
				cmdCompData = new OleDbCommand(qryCompData, oConn);
				cmdCompData.ExecuteScalar();
				cmdCompData = null;
				return true;
			} catch (OleDbException ex) {
				return false;
			}
		}
	}

	public bool ErrorInDataConnection {
		get {
			return mvarErrorInConnection;
		}
	}

    /// <summary>
    /// HydrawUtility is read late-bound through dynamic, so any object with the five SQL properties
    /// used below will do. showMsg only matters when a SQL catalog is missing (see the general
    /// catch).
    /// </summary>
    public ComponentData(string DataFolder = "", object HydrawUtility = null, short showMsg = 0) {
        // Default catalog name, which stays in place unless a utility object supplies
        // SQLComponentData.
        ComponentDataField = "ComponentData";
        try {
            if (HydrawUtility == null) {
                MComponent.outility = new CUtility();
                MComponent.UseSQLLibrary = MComponent.outility.UseSQLLibrary;
                MComponent.SQLServerName = MComponent.outility.SQLServerName;
                MComponent.SQLUserName = MComponent.outility.SQLUserName;
                MComponent.SQLPassword = MComponent.outility.SQLPassword;
                ComponentDataField = MComponent.outility.SQLComponentData;
            }
            else {
                // Sets a static CUtility flag whenever the caller supplies its own utility object.
                CUtility.DontCopyFiles = true;
                MComponent.UseSQLLibrary = Conversions.ToBoolean(((dynamic)HydrawUtility).UseSQLLibrary);
                MComponent.SQLServerName = Conversions.ToString(((dynamic)HydrawUtility).SQLServerName);
                MComponent.SQLUserName = Conversions.ToString(((dynamic)HydrawUtility).SQLUserName);
                MComponent.SQLPassword = Conversions.ToString(((dynamic)HydrawUtility).SQLPassword);

                ComponentDataField = Conversions.ToString(((dynamic)HydrawUtility).SQLComponentData);
            }
        } catch (Exception ex) {
            // If reading the settings fails, falls back to .mdb file mode with empty SQL settings.
            // ComponentDataField keeps any value already assigned.
            Log("Component data Read Utility = " + ex.Message);
            MComponent.UseSQLLibrary = false;
            MComponent.SQLServerName = "";
            MComponent.SQLUserName = "";
            MComponent.SQLPassword = "";
        }

        string SQLUserName = null;
        string SQLPassword = null;
        try {
            if (!MComponent.UseSQLLibrary) {
                // An empty or whitespace folder falls back to the shared
                // MComponent.DataFodlerPath, and a non-empty one is stored back there for later
                // instances. For example, "D:\Lib" gives datapath "D:\Lib\ComponentData.mdb".
                if (string.IsNullOrWhiteSpace(DataFolder)) {
                    DataFolder = MComponent.DataFodlerPath;
                }
                DataFolderPath = DataFolder;
                if (!string.IsNullOrEmpty(DataFolder.Trim())) {
                    MComponent.DataFodlerPath = DataFolder;
                }

                datapath = DataFolder + "\\ComponentData.mdb";
                connectionString = "Provider=" + MComponent.outility.AccessProvider + ";Data Source=" + datapath;
            }
            else {
                // The SQL user name and password are held encrypted in MComponent. The decrypted
                // values stay in locals used by the connection string and by the existence check
                // in the general catch.
                MComponent.SetEncryptor();
                SQLUserName = MComponent.DecryptText(MComponent.SQLUserName);
                SQLPassword = MComponent.DecryptText(MComponent.SQLPassword);

                connectionString = "Provider= " + MComponent.outility.SQLProvider + " ;Data Source=" + MComponent.SQLServerName + ";Initial Catalog=" + ComponentDataField + ";User ID=" + SQLUserName + ";Password=" + SQLPassword + ";";
            }


            oConn = new OleDbConnection(connectionString);
            oConn.Open();
        } catch (InvalidOperationException ex) {
            // ConnErrorMsgShown is shared, so once any instance has shown a connection message,
            // later failures only set the error flag.
            if (!MComponent.ConnErrorMsgShown) {
                MComponent.ConnErrorMsgShown = true;
                // The text names the missing database engine whose bitness matches the current
                // process.
                if (MComponent.is64BitProcess)
                    Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201064BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                else
                    Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201032BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"), MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
            }
            mvarErrorInConnection = true;
            return;
        } catch (SEHException ex) {
            if (!MComponent.ConnErrorMsgShown) {
                MComponent.ConnErrorMsgShown = true;
                if (MComponent.is64BitProcess) {
                    string message;
                    // In a 64-bit process, Is32BitAccess picks between two driver-mismatch texts.
                    // A 32-bit process shows the exception's own message instead.
                    if (MComponent.Is32BitAccess())
                        message = oResManager.GetString("YouAreUsing32BitMicrosoftAccessDriverIn64BitOperatingSystemPleaseReconfigure64BitMicrosoftAccessDriverAndTryAgain");
                    else
                        message = oResManager.GetString("PleaseMakeSure32BitMicrosoftOfficeIsNotInstalledAsThisWillCauseConfigurationInconsistenciesWithThe64BitMicrosoftAccessDriverUsedInTheProgram");
                    Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + Environment.NewLine + message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
                }
                else
                    Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + ex.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
            }
            mvarErrorInConnection = true;
            return;
        } catch (Exception ex) {
            // In SQL mode, a missing catalog can end the constructor quietly, with no log, no
            // message and ErrorInDataConnection left false. With showMsg 0 this happens only when
            // the name differs from PrevLibName, so a second attempt on the same missing catalog
            // falls through to the message. With showMsg 1 it happens every time, and other values
            // always fall through. Because the code uses &, CheckDBExistence runs even when the
            // names match.
            if (MComponent.UseSQLLibrary) {
                if (showMsg == 0) {
                    if (!string.Equals(PrevLibName, ComponentDataField) & Public_Module.CheckDBExistence(ComponentDataField, SQLUserName, SQLPassword) == false) {
                        PrevLibName = ComponentDataField;
                        return;
                    }
                }
                else if (showMsg == 1 & Public_Module.CheckDBExistence(ComponentDataField, SQLUserName, SQLPassword) == false) {
                    PrevLibName = ComponentDataField;
                    return;
                }
            }
            Log("ex" + ex.Message);
            Log(ex.StackTrace.ToString() + " ERROR in Component Data Open");
            if (!MComponent.ConnErrorMsgShown) {
                MComponent.ConnErrorMsgShown = true;
                Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + Environment.NewLine + ex.Message, MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
            }
            mvarErrorInConnection = true;
            return;
        }
        // Reached only after the connection opened, so a failed instance has no HyDrawGenData
        // helper.
        mvarHyDrawGenData = new HyDrawGenData(DataFolder, HydrawUtility);
    }

    #region"GetComponentInfo Method"

    /// <summary>
    /// Joins Components to Manufacturer through the WHERE clause. compTypeId is converted to a
    /// number and 0 skips its filter. For example, ApplicationID 3, compTypeId "0" and empty
    /// manufacturer and modelCode give only the application and join conditions. In SQL mode the N
    /// prefix marks literals as Unicode.
    /// </summary>
    public DataTable GetComponentMindata(int ApplicationID, string compTypeId, string manufacturer, string modelCode) {
        string qry = "Select ModelCodeID, ModelCode, BaseModel, Description, Manufacturer FROM Components, Manufacturer WHERE  Components.ApplicationID= " + ApplicationID.ToString();
        if (Conversions.ToDouble(compTypeId) != 0) {
            qry += " And ComponentTypeID= " + compTypeId;
        }
        qry += " And Components.ManufacturerID=Manufacturer.ManufacturerID";
        if (!string.IsNullOrEmpty(manufacturer)) {
            if (MComponent.UseSQLLibrary) {
                qry += " And manufacturer.Manufacturer=N'" + EscapeQuotes(manufacturer) + "'";
            }
            else {
                qry += " and manufacturer.Manufacturer='" + EscapeQuotes(manufacturer) + "'";
            }
        }
        if (!string.IsNullOrEmpty(modelCode)) {
            if (MComponent.UseSQLLibrary) {
                qry += " and ModelCode = N'" + EscapeQuotes(modelCode) + "'";
            }
            else {
                qry += " and ModelCode = '" + EscapeQuotes(modelCode) + "'";
            }
        }
        return FillUsingAdapterAndReturnDataTable(qry, "ComponentData");
    }

    /// <summary>
    /// Has no application filter. An empty modelCode compares against the literal '' rather than
    /// skipping the condition.
    /// </summary>
    public DataTable GetMandatoryModelData(string modelCode) {
        string qry = "Select ModelCodeID, ModelCode ,BaseModel, Description, Manufacturer FROM Components,Manufacturer Where ";
        qry += " Components.ManufacturerID=Manufacturer.ManufacturerID";
        if (MComponent.UseSQLLibrary) {
            qry += " and ModelCode = N'" + EscapeQuotes(modelCode) + "'";
        }
        else {
            qry += " and ModelCode = '" + EscapeQuotes(modelCode) + "'";
        }
        return FillUsingAdapterAndReturnDataTable(qry, "ComponentData");
    }

    /// <summary>
    /// Both arguments must be non-null because Trim is called on them. Name is a prefix match, so
    /// "ab" becomes LIKE 'ab%', and it is combined with Definedby when both are given.
    /// </summary>
    public DataTable GetCavities(string Definedby = "", string Name = "") {
        string qry = "Select CavityNameID, CavityName ,Definedby as Category FROM CavityName";
        if (!string.IsNullOrEmpty(Definedby.Trim())) {
            qry += " where Definedby = '" + EscapeQuotes(Definedby) + "'";
            if (!string.IsNullOrEmpty(Name.Trim())) {
                qry += " and CavityName Like '" + EscapeQuotes(Name) + "%'";
            }
        }
        else {
            if (!string.IsNullOrEmpty(Name.Trim())) {
                qry += " where CavityName Like '" + EscapeQuotes(Name) + "%'";
            }
        }
        return FillUsingAdapterAndReturnDataTable(qry, "Cavity");
    }

    public DataTable GetCavitiesDefinedBy() {
        string qry = "Select distinct Definedby as Category FROM CavityName";
        return FillUsingAdapterAndReturnDataTable(qry, "Cavity");
    }
    #endregion

    #region "Private functions"

    /// <summary>
    /// Doubles each single quote so the value can sit inside a SQL literal, for example it's
    /// becomes it''s. A null input returns null, which adds nothing when concatenated.
    /// </summary>
    private static string EscapeQuotes(string value) {
        return value == null ? null : value.Replace("'", "''");
    }

    private DataTable GetLinkedModelCodeID() {
        string qry = "SELECT distinct ModelCodeID From SymbolComponentLink ";
        return FillUsingAdapterAndReturnDataTable(qry, "ModelCodeID");
    }
    private DataTable GetLinkedModelCodeIDByModelFamily(string BaseModel) {
        // Quoting of BaseModel is left to MComponent.AddQuotes rather than EscapeQuotes.
        string qry = "SELECT distinct SL.ModelCodeID From SymbolComponentLink SL,Components C where C.ModelCodeID=SL.ModelCodeID and C.BaseModel=" + MComponent.AddQuotes(BaseModel);
        return FillUsingAdapterAndReturnDataTable(qry, "ModelCodeID");
    }
    private DataTable GetLinkedModelCodeIDByPartNumber(string PartNumber) {
        // Exact match on the trimmed part number. GetModelCodeIDOfPartNumber below is the
        // prefix-match variant.
        string qry = "SELECT ModelCodeID from ComponentPartNumber where PartNumber='" + EscapeQuotes(PartNumber.Trim()) + "'";
        return FillUsingAdapterAndReturnDataTable(qry, "ModelCodeID");
    }
    private DataTable GetModelCodeIDOfPartNumber(string oPartNumber) {
        string qry = "SELECT ModelCodeID from ComponentPartNumber where PartNumber LIKE'" + EscapeQuotes(oPartNumber.Trim()) + "%'";
        return FillUsingAdapterAndReturnDataTable(qry, "ModelCodeID");
    }
    /// <summary>
    /// Adds a DataSheet column and fills it from GetLinkDocs for the ModelCodeIDs read from the
    /// first column of each row. The column is added only when the table has rows. For each
    /// returned link, only the first matching row gets the path, and rows without a link keep
    /// DBNull.
    /// </summary>
    private void PopulateDataSheet(ref DataTable compDataTable) {
        if (compDataTable != null && compDataTable.Rows.Count > 0) {
            compDataTable.Columns.Add("DataSheet", Type.GetType("System.String"));
            int[] intArray = new int[compDataTable.Rows.Count];
            for (int i = 0, loopTo = compDataTable.Rows.Count - 1; i <= loopTo; i++)
                intArray[i] = Conversions.ToInteger(compDataTable.Rows[i][0]);
            string strPath = string.Empty;
            var dt = GetLinkDocs(intArray);
            if (dt != null && dt.Rows.Count > 0) {
                for (int i = 0, loopTo1 = dt.Rows.Count - 1; i <= loopTo1; i++) {
                    string mcid = Conversions.ToString(dt.Rows[i]["ModelCodeID"]);
                    var drs = compDataTable.Select("ModelCodeID='" + mcid + "'");
                    if (drs.Length > 0) {
                        int idx = compDataTable.Rows.IndexOf(drs[0]);
                        strPath = GetDataSheetFilePath(dt.Rows[i]);
                        compDataTable.Rows[idx]["DataSheet"] = strPath;
                    }
                }
            }
        }
    }
    #endregion
}
}
