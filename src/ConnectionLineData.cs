/*
 * Opens an OLE DB connection to a connection-line library and answers lookup queries against its
 * ConnectionType, ConnectionProperty and ConnectionDesignProperty tables. The library is either a
 * local .mdb file or a SQL Server catalog, depending on settings read from a utility object. The
 * constructor copies those settings into shared static fields on FenvoRa.MComponent, builds the
 * connection string, opens oConn, and creates a HyDrawGenData helper only when the open succeeds.
 * Every query runs directly on oConn. Table queries go through FillUsingAdapterAndReturnDataTable,
 * and single-value lookups go through the string and integer ExecuteScalar helpers.
 */
namespace FenroVel
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Runtime.InteropServices;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	using static System.Environment;
	using HyDrawSystem.Utilities;

	public partial class ConnectionLineData : IDisposable
	{

		/// <summary>
		/// Assigned in the constructor even when opening fails, and set to null by CloseConnection.
		/// </summary>
		public OleDbConnection oConn;

		/// <summary>
		/// In SQL mode this holds the decrypted user id and password.
		/// </summary>
		string connectionString;

		/// <summary>
		/// Set only in the .mdb branch of the constructor; it stays null when the SQL library is
		/// used.
		/// </summary>
		public string datapath;
		/// <summary>
		/// Stays null when the constructor returns early after a failed open, hence the null check
		/// in Dispose.
		/// </summary>
		private HyDrawGenData mvarHyDrawGenData;

		private VestLocalization.ResManager oResManager;

		#region Dispose Support

		private bool disposed;
		/// <summary>
		/// Whether called from Dispose() or the finalizer, this disposes the helper when present
		/// and closes the connection on every call. The disposed flag only records a Dispose(true)
		/// call.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					this.disposed = true;
				}
			}
			if (mvarHyDrawGenData is not null) mvarHyDrawGenData.Dispose();
			CloseConnection();

		}
		/// <summary>
		/// Nulls oConn after closing, so a second call skips the close. Any exception is swallowed,
		/// so this can be called from Dispose or the finalizer without throwing.
		/// </summary>
		public void CloseConnection()
		{
			try
			{
				if (oConn != null)
				{
					oConn.Close();
					oConn = null;
				}
				// Runs even when oConn was already null, releasing the pooled OLE DB resources.
				OleDbConnection.ReleaseObjectPool();
			}
			catch (Exception exp)
			{

			}
		}

		/// <summary>
		/// Runs only for instances never passed to Dispose(), because Dispose() suppresses
		/// finalization.
		/// </summary>
		~ConnectionLineData()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Probes for the ConnectionDisplayProperties table. An OleDbException, taken to mean the
		/// table is absent, gives false. Other exceptions, such as one from a null or unopened
		/// connection, are not caught.
		/// </summary>
		public bool isDataAlreadyMigrated
		{
			get
			{
				string sqlCommand = "select * from ConnectionDisplayProperties";
				try
				{
					OleDbCommand comm = new OleDbCommand(sqlCommand, oConn);
					// The returned value is discarded; only whether the query runs matters.
					comm.ExecuteScalar();
					comm = null;
					return true;
				}
				catch (OleDbException exp)
				{
					return false;
				}
			}
		}

		#endregion


		/// <summary>
		/// Catalog name used in the SQL connection string and compared with PrevLibName; the .mdb
		/// path does not use it.
		/// </summary>
		private string HyDrawData = string.Empty;

		/// <summary>
		/// DataFolder falls back to DataFodlerPath when blank. showMsg only affects the SQL branch
		/// of the generic failure handler. On any open failure the constructor returns early,
		/// leaving oConn unopened and mvarHyDrawGenData null.
		/// </summary>
		public ConnectionLineData(string DataFolder = "", object HydrawUtility = null, short showMsg = 0)
		{
			HyDrawData = "HyDrawData";

			oResManager = new VestLocalization.ResManager();

			string SQLPassword = null;
			string SQLUserName = null;

			try
			{
				if (HydrawUtility is null)
				{
					// Stores a new CUtility in the shared outility field, which both
					// connection-string branches below read for the provider name.
					FenvoRa.MComponent.outility = new HyDrawLibraryManager_Utility.CUtility();

					FenvoRa.MComponent.UseSQLLibrary = FenvoRa.MComponent.outility.UseSQLLibrary;
					FenvoRa.MComponent.SQLServerName = FenvoRa.MComponent.outility.SQLServerName;
					FenvoRa.MComponent.SQLUserName = FenvoRa.MComponent.outility.SQLUserName;
					FenvoRa.MComponent.SQLPassword = FenvoRa.MComponent.outility.SQLPassword;

					HyDrawData = FenvoRa.MComponent.outility.SQLHyDrawData;
				}
				else
				{
					// Late-bound reads, so any object exposing these property names works. A
					// missing property or failed conversion throws into the catch below.
					FenvoRa.MComponent.UseSQLLibrary = Conversions.ToBoolean(Interaction.CallByName(HydrawUtility, "UseSQLLibrary", CallType.Get));
					FenvoRa.MComponent.SQLServerName = Conversions.ToString(Interaction.CallByName(HydrawUtility, "SQLServerName", CallType.Get));
					FenvoRa.MComponent.SQLUserName = Conversions.ToString(Interaction.CallByName(HydrawUtility, "SQLUserName", CallType.Get));
					FenvoRa.MComponent.SQLPassword = Conversions.ToString(Interaction.CallByName(HydrawUtility, "SQLPassword", CallType.Get));
					HyDrawData = Conversions.ToString(Interaction.CallByName(HydrawUtility, "SQLHyDrawData", CallType.Get));
				}

			}
			catch
			{
				// A failure part-way through the reads still resets every SQL setting. HyDrawData
				// keeps its last assigned value.
				FenvoRa.MComponent.UseSQLLibrary = false;	// Defaults back to access data library
				FenvoRa.MComponent.SQLServerName = string.Empty;
				FenvoRa.MComponent.SQLUserName = string.Empty;
				FenvoRa.MComponent.SQLPassword = string.Empty;
			}

			if (FenvoRa.MComponent.UseSQLLibrary == false)
			{
				if (string.IsNullOrEmpty(DataFolder.Trim()))
					DataFolder = FenvoRa.MComponent.DataFodlerPath;

				// For example, a DataFolder of "Lib" gives "Lib\HyDrawData.mdb".
				datapath = DataFolder + @"\HyDrawData.mdb";
				connectionString = "Provider=" + FenvoRa.MComponent.outility.AccessProvider + ";Data Source=" + datapath;
			}
			else
			{
				// Must run before DecryptText, because the stored user name and password are
				// encrypted.
				FenvoRa.MComponent.SetEncryptor();

				SQLUserName = FenvoRa.MComponent.DecryptText(FenvoRa.MComponent.SQLUserName);
				SQLPassword = FenvoRa.MComponent.DecryptText(FenvoRa.MComponent.SQLPassword);

				connectionString = "Provider=" + FenvoRa.MComponent.outility.SQLProvider + ";Data Source=" + FenvoRa.MComponent.SQLServerName + ";Initial Catalog=" + HyDrawData + ";User id=" + SQLUserName + ";Password=" + SQLPassword + ";";
			}

			oConn = new OleDbConnection(connectionString);

			try
			{
				ComponentData.Log("ConnectionData Con Open");

				oConn.Open();

				// Logs the state as an integer; ConnectionState.Open is 1.
				ComponentData.Log("connection data Con Open = " + ((int)oConn.State).ToString());
			}
			catch (InvalidOperationException exp)
			{
				// ConnErrorMsgShown is a shared static flag, so only the first failure across all
				// instances shows a message; later ones return silently.
				if (!FenvoRa.MComponent.ConnErrorMsgShown)
				{
					FenvoRa.MComponent.ConnErrorMsgShown = true;

					if (FenvoRa.MComponent.is64BitProcess)
					{
						Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201064BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"),
										Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
					}
					else
					{
						Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + NewLine + oResManager.GetString("MicrosoftAccessDatabaseEngine201032BitVersionIsNotInstalledPleaseInstallTheAccessDatabaseEngineFromTheHydrawSetup"),
											Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
					}
				}

				return;
			}
			catch (System.Runtime.InteropServices.SEHException exp)
			{
				// In a 64-bit process the extra hint depends on Is32BitAccess. In a 32-bit process
				// the exception message is shown instead.
				if (!FenvoRa.MComponent.ConnErrorMsgShown)
				{
					{

						FenvoRa.MComponent.ConnErrorMsgShown = true;

						if (FenvoRa.MComponent.is64BitProcess)
						{
							string AddInfoMsg = string.Empty;

							if (FenvoRa.MComponent.Is32BitAccess())
							{
								AddInfoMsg = oResManager.GetString("YouAreUsing32BitMicrosoftAccessDriverIn64BitOperatingSystemPleaseReconfigure64BitMicrosoftAccessDriverAndTryAgain");
							}
							else
							{
								AddInfoMsg = oResManager.GetString("PleaseMakeSure32BitMicrosoftOfficeIsNotInstalledAsThisWillCauseConfigurationInconsistenciesWithThe64BitMicrosoftAccessDriverUsedInTheProgram");
							}

							Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + NewLine + NewLine + AddInfoMsg, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");

						}
						else
						{
							Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + NewLine + exp.Message, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
						}
					}
				}

				return;
			}
			catch (Exception ex)
			{
				// A missing SQL catalog can end the constructor without a message. With showMsg 0
				// it is silent only when the name differs from PrevLibName. For example, with
				// PrevLibName "A" and a missing catalog "B", PrevLibName becomes "B" and nothing
				// is shown, but a repeat for "B" falls through to the message. With showMsg 1 a
				// missing catalog is always silent.
				if (FenvoRa.MComponent.UseSQLLibrary)
				{
					if (showMsg == 0)
					{
						// The non-short-circuit & calls CheckDBExistence even when the names
						// match.
						if (!(PrevLibName.Equals(HyDrawData)) & !Public_Module.CheckDBExistence(HyDrawData, SQLUserName, SQLPassword))
						{
							PrevLibName = HyDrawData;
							return;
						}
					}
					else if (showMsg == 1 & !Public_Module.CheckDBExistence(HyDrawData, SQLUserName, SQLPassword))
					{
						PrevLibName = HyDrawData;
						return;
					}
				}

				if (!FenvoRa.MComponent.ConnErrorMsgShown)
				{
					FenvoRa.MComponent.ConnErrorMsgShown = true;

					Interaction.MsgBox(oResManager.GetString("FollowingErrorOccurredWhileCreatingDatabaseConnection") + NewLine + ex.Message, Microsoft.VisualBasic.MsgBoxStyle.ApplicationModal, "HyDraw Data Manager");
				}
				return;
			}

			// Reached only after a successful open.
			mvarHyDrawGenData = new HyDrawGenData(DataFolder, HydrawUtility,0);
		}


		#region Get Connection type related data from Connection Type Table
		/// <summary>
		/// Returns an empty table when nothing matches and null on an OleDbException.
		/// </summary>
		public DataTable GetConnectionTypeData(string internalName)
		{
			string sqlSelectCommand = "Select * From ConnectionType Where InternalName = " + FenvoRa.MComponent.AddQuotes(internalName);

			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionTypeData");
		}

		public DataTable GetConnectionTypeData(int ConnectionTypeID)
		{
			string sqlSelectCommand = "Select * From ConnectionType Where ConnectionTypeID = " + ConnectionTypeID.ToString();

			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionTypeData");
		}

		public DataTable GetDesignProperties()
		{
			string sqlSelectCommand = "Select * From ConnectionDesignProperty";
			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionDesignProperty");
		}

		public DataTable GetProperties()
		{
			string sqlSelectCommand = "Select * From ConnectionProperty";
			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionProperty");
		}

		public DataTable GetConnectionTypes()
		{
			string sqlSelectCommand = "Select * From ConnectionType";

			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionType");
		}

		/// <summary>
		/// DISTINCT yields one row per line pattern value.
		/// </summary>
		public DataTable GetConnectionPattern()
		{
			string sqlSelectCommand = "Select distinct Linepattern From ConnectionType";

			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionPattern");
		}

		public DataTable GetConnectionLayers()
		{
			string sqlSelectCommand = "Select distinct Layer From ConnectionType";

			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionLayer");
		}

		/// <summary>
		/// Same rows as GetConnectionTypes(), with line weights converted in place by
		/// ChangeLineWeightToCurntUnit for the given unit.
		/// </summary>
		public DataTable GetConnectionTypes(HyDrawSystem.Utilities.EnumUnitType UnitType)
		{
			string sqlSelectCommand = "Select * From ConnectionType";

			DataTable dt = FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionType");

			ChangeLineWeightToCurntUnit(ref dt, UnitType);

			return dt;
		}

		/// <summary>
		/// Returns the stored line weights unconverted; UnitType does not affect the result.
		/// </summary>
		public DataTable GetConnectionTypesForAPPS(HyDrawSystem.Utilities.EnumUnitType UnitType)
		{
			string sqlSelectCommand = "Select * From ConnectionType";

			DataTable dt = FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionType");

			return dt;
		}

		//'get connection property table
		public DataTable GetConnectionPropertyTable(int connectionTypeId)
		{
			// Returns only DisplayName for properties linked to the type, ordered by sortkey.
			string sqlSelectCommand = "SELECT DisplayName FROM ConnectionProperty, LinkConnectionProperty WHERE ConnectionProperty.PropertyId = LinkConnectionProperty.PropertyID and LinkConnectionProperty.ConnectionTypeId = " + connectionTypeId.ToString() + " order by sortkey";

			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionProperty");
		}

		public DataTable GetConnectionDesignPropertyTable(int connectionTypeId)
		{
			string sqlSelectCommand = "SELECT DisplayName FROM ConnectionDesignProperty, LinkConnectionDesignProperty WHERE ConnectionDesignProperty.PropertyId = LinkConnectionDesignProperty.PropertyID and LinkConnectionDesignProperty.ConnectionTypeId = " + connectionTypeId.ToString() + " order by sortkey";

			return FillUsingAdapterAndReturnDataTable(sqlSelectCommand, "ConnectionvProperty");
		}

		/// <summary>
		/// DataAdapter.Fill opens a closed connection itself and restores its state afterwards.
		/// Only OleDbException is turned into a null result; other exceptions propagate.
		/// </summary>
		private DataTable FillUsingAdapterAndReturnDataTable(string sqlselectCommand, string TableName)
		{
			DataTable dt = new DataTable(TableName);
			try
			{
				{
					using (OleDbDataAdapter adp = new OleDbDataAdapter(sqlselectCommand, oConn))
					{
						adp.Fill(dt);
					}
					return dt;
				}
			}
			catch (OleDbException exp)
			{
				return null;
			}
		}

		/// <summary>
		/// The caller owns the returned reader and must close it. Any exception gives null.
		/// </summary>
		private OleDbDataReader GetDataReaderReader(string sqlCommandText)
		{
			OleDbCommand comm;

			try
			{
				comm = new OleDbCommand(sqlCommandText, oConn);
				OleDbDataReader dr = comm.ExecuteReader();

				return dr;
			}
			catch (Exception exp)
			{
				return null;
			}
			finally
			{
				comm = null;
			}
		}
		#endregion


		#region GetConnection
		/// <summary>
		/// Matches on the ConnectionType column, which holds the display name.
		/// </summary>
		public string GetConnectionInternalName(string displayName)
		{
			string sqlCommand = "Select InternalName From ConnectionType Where ConnectionType = " + FenvoRa.MComponent.AddQuotes(displayName);

			return GetStringValueUsingCommandExecuteScalar(sqlCommand);
		}

		/// <summary>
		/// The result comes from GetIntegerValueUsingCommandExecuteScalar.
		/// </summary>
		public int GetConnectionTypeID(string InternalName)
		{
			string sqlCommand = "Select ConnectionTypeId From ConnectionType Where InternalName = " + FenvoRa.MComponent.AddQuotes(InternalName);

			return GetIntegerValueUsingCommandExecuteScalar(sqlCommand);
		}

		public string GetPropertyDisplayName(int PropertyID)
		{
			string sqlCommand = "Select DisplayName From ConnectionProperty Where PropertyID = " + PropertyID.ToString();

			return GetStringValueUsingCommandExecuteScalar(sqlCommand);
		}

		public string GetPropertyDisplayName(string InternalName)
		{
			string sqlCommand = "Select DisplayName From ConnectionProperty Where InternalName = " + FenvoRa.MComponent.AddQuotes(InternalName);

			return GetStringValueUsingCommandExecuteScalar(sqlCommand);
		}

		public string GetPropertyInternalName(string displayName)
		{
			string sqlCommand = "Select InternalName From ConnectionProperty Where displayName = " + FenvoRa.MComponent.AddQuotes(displayName);
			return GetStringValueUsingCommandExecuteScalar(sqlCommand);
		}

		public string GetPropertyInternalName(int PropertyID)
		{
			string sqlCommand = "Select InternalName From ConnectionProperty where PropertyID =" + PropertyID.ToString();
			return GetStringValueUsingCommandExecuteScalar(sqlCommand);
		}

		public string GetDesignPropertyInternalName(string displayName)
		{
			string sqlCommand = "Select InternalName From ConnectionDesignProperty Where displayName = " + FenvoRa.MComponent.AddQuotes(displayName);
			return GetStringValueUsingCommandExecuteScalar(sqlCommand);
		}

		public string GetDesignPropertyInternalName(int PropertyID)
		{
			string sqlCommand = "Select InternalName From ConnectionDesignProperty Where PropertyID =" + PropertyID.ToString();
			return GetStringValueUsingCommandExecuteScalar(sqlCommand);
		}

		#endregion
	}

}
