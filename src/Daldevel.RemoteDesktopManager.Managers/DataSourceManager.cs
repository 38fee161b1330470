using System;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class DataSourceManager
	{
		private static DataSourceUserSettings userSettings;
		private static Guid userSettingsID;

		public static event EventHandler DataSourceChanged;

		#region Properties

		/// <summary>
		/// The current data source; setting it raises DataSourceChanged unless DisableDataSourceChanged is set.
		/// </summary>
		public static BaseConnectionDataSource DataSource
		{
			get { return ConnectionManager.DataSource; }
			set
			{
				if (ConnectionManager.DataSource == value)
				{
					return;
				}

				ConnectionManager.DataSource = value;
				ConnectionManager.IsReady = false;
				userSettings = null;

				if (!DisableDataSourceChanged && DataSourceChanged != null)
				{
					DataSourceChanged(null, EventArgs.Empty);
				}
			}
		}

		public static BaseConnectionDataSource CurrentDataSource
		{
			get { return DataSource; }
		}

		public static BaseConnectionDataSource[] DataSources
		{
			get { return OptionManager.Options.DataSources; }
		}

		public static DataSourceSettings DataSourceSettings
		{
			get { return ConnectionManager.DataSourceSettings; }
		}

		public static string DataSourceID
		{
			get { return DataSource != null ? DataSource.ID.ToString() : string.Empty; }
		}

		/// <summary>
		/// The identifier of the data source's database, the one the links to its entries carry.
		/// </summary>
		public static string DBID
		{
			get { return DataSourceID; }
		}

		public static bool DisableDataSourceChanged { get; set; }

		/// <summary>The current data source keeps the former versions of its settings.</summary>
		public static bool AllowDataSourceSettingsHistory
		{
			get { return DataSource != null && DataSource.AllowDataSourceSettingsHistory; }
		}

		public static DataSourceState? PreviousDataSourceState { get; set; }

		/// <summary>
		/// A source on a server (several users, security) rather than a file of this computer.
		/// </summary>
		public static bool IsAdvancedDataSource
		{
			get
			{
				if (DataSource == null)
				{
					return false;
				}

				switch (DataSource.DataSourceType)
				{
					case DataSourceType.SQLite:
					case DataSourceType.Json:
					case DataSourceType.Dropbox:
					case DataSourceType.Unknown:
						return false;
					default:
						return true;
				}
			}
		}

		public static bool IsReadOnly
		{
			get { return DataSource != null && DataSource.IsReadOnly; }
		}

		public static bool IsLocked
		{
			get { return DataSource != null && DataSource.IsLocked; }
		}

		public static bool IsReady
		{
			get { return ConnectionManager.IsReady; }
		}

		public static bool IsReadyOrOffline
		{
			get { return ConnectionManager.IsReadyOrOffline; }
		}

		/// <summary>
		/// The user's own settings for the current data source (vault accounts...), kept encrypted on this computer.
		/// </summary>
		public static DataSourceUserSettings UserSettings
		{
			get
			{
				var id = DataSource != null ? DataSource.ID : Guid.Empty;

				if (userSettings == null || userSettingsID != id)
				{
					userSettingsID = id;
					userSettings = LoadUserSettings(id) ?? new DataSourceUserSettings();
				}

				return userSettings;
			}
		}

		#endregion

		#region Methods

		public static BaseConnectionDataSource FindDataSource(Guid id)
		{
			return DataSources.FirstOrDefault(d => d.ID == id);
		}

		public static BaseConnectionDataSource FindDataSource(string id)
		{
			Guid guid;
			return Guid.TryParse(id, out guid) ? FindDataSource(guid) : null;
		}

		public static BaseConnectionDataSource FindDataSourceByDBID(string dbid)
		{
			return FindDataSource(dbid);
		}

		public static BaseConnectionDataSource FindDataSourceByDataSourceID(string dataSourceID)
		{
			return FindDataSource(dataSourceID);
		}

		public static string FindDataSourceIDByDBID(string dbid)
		{
			var dataSource = FindDataSourceByDBID(dbid);
			return dataSource != null ? dataSource.ID.ToString() : null;
		}

		public static bool IsDataSourceOnline(BaseConnectionDataSource dataSource)
		{
			if (dataSource == null)
			{
				return false;
			}

			return !dataSource.SupportPingOnline || dataSource.PingOnline();
		}

		public static bool CanSaveDataSourcePassword(BaseConnectionDataSource dataSource)
		{
			return dataSource != null && !dataSource.AlwaysAskForPassword;
		}

		/// <summary>
		/// Shows the entries of the current data source again (after entries changed), with their saved view state.
		/// </summary>
		public static void ShowConnections()
		{
			if (Kernel.UIService != null)
			{
				Kernel.UIService.RefreshAllConnectionView(true, false);
			}
		}

		/// <summary>
		/// Opens the current data source (at the start, the default one, which the quit marks as the last used when the
		/// options ask to reopen it; else the first configured one) through the loader of ConnectionManager: its login,
		/// its edition and trial checks, its master key, its settings and entries, offline when it can't be reached.
		/// </summary>
		public static void SelectDataSource()
		{
			var dataSource = DataSource ?? DataSources.FirstOrDefault(d => d.IsDefault) ?? DataSources.FirstOrDefault();

			if (dataSource == null)
			{
				return;
			}

			DataSource = dataSource;
			ConnectionManager.RefreshConnections();
		}

		/// <summary>
		/// The version limits of the data source's settings: false (and a message) when this version may not use it.
		/// </summary>
		public static bool ApplyPolicies(DataSourceSettings dataSourceSettings)
		{
			if (dataSourceSettings == null)
			{
				return true;
			}

			var application = Kernel.ApplicationService;
			Version running;

			if (application == null || !Version.TryParse(application.Version, out running))
			{
				return true;
			}

			Version limit;
			if (dataSourceSettings.CheckMinimalVersionMac && Version.TryParse(dataSourceSettings.RDMMinimalVersionMac, out limit) && running < limit)
			{
				ShowPolicyMessage(dataSourceSettings.MinimalMacVersionMessage, "This data source requires version " + limit + " or later.");
				return false;
			}

			if (dataSourceSettings.CheckMaximalVersionMac && Version.TryParse(dataSourceSettings.RDMMaximalVersionMac, out limit) && running > limit)
			{
				ShowPolicyMessage(null, "This data source accepts versions up to " + limit + ".");
				return false;
			}

			return true;
		}

		/// <summary>
		/// The policies of the current data source's settings that bind this computer: no offline cache when the
		/// administrator forbids it.
		/// </summary>
		public static void ProcesDataSourceSettingsPolicies()
		{
			var settings = DataSourceSettings;

			if (DataSource == null || settings == null)
			{
				return;
			}

			if (!settings.AllowOfflineMode && DataSource.OfflineMode != OfflineMode.OfflineNotSupported)
			{
				DataSource.OfflineMode = OfflineMode.Disabled;
			}
		}

		/// <summary>
		/// Shows the system message of the data source's settings once; a changed message is shown again.
		/// </summary>
		public static void ProcessDataSourceSystemMessage(DataSourceSettings dataSourceSettings, IDataSource dataSource)
		{
			if (dataSourceSettings == null || dataSource == null || string.IsNullOrEmpty(dataSourceSettings.SystemMessage))
			{
				return;
			}

			if (DataSource == null || DataSource.ID != dataSource.ID || UserSettings.SeenSystemMessage == dataSourceSettings.SystemMessage)
			{
				return;
			}

			if (Kernel.UIService != null)
			{
				Kernel.UIService.ShowMessage(dataSourceSettings.SystemMessage, dataSource.Name);
			}

			UserSettings.SeenSystemMessage = dataSourceSettings.SystemMessage;
			SaveUserSettings();
		}

		/// <summary>
		/// The serial that the data source's settings hand to the users.
		/// </summary>
		public static string ProcessDataSourceSettingSerial()
		{
			return DataSourceSettings != null ? DataSourceSettings.Serial : null;
		}

		/// <summary>
		/// The credentials that the PowerShell module hands to a data source it opens. The cmdlets run in their own
		/// host, not in this application, so none are ever handed here.
		/// </summary>
		public static DataSourceCredentials FindPowerShellCredentials(string dataSourceID)
		{
			return null;
		}

		/// <summary>Forgets what was kept in memory for the session of that data source (the user's settings).</summary>
		public static void RemoveSessionState(string dataSourceID)
		{
			if (DataSource != null && string.Equals(DataSource.ID.ToString(), dataSourceID, StringComparison.OrdinalIgnoreCase))
			{
				userSettings = null;
			}
		}

		public static void SaveUserSettings()
		{
			if (DataSource == null || userSettings == null)
			{
				return;
			}

			var xml = SerializationManager.SaveObjectToString(userSettings);
			File.WriteAllText(UserSettingsFileName(DataSource.ID), EncryptionManager.EncryptBasic(xml, UserSettingsKey(DataSource.ID)));
		}

		public static void Tick()
		{
			if (DataSource != null)
			{
				DataSource.Tick();
			}
		}

		private static void ShowPolicyMessage(string message, string fallback)
		{
			var text = string.IsNullOrEmpty(message) ? fallback : message;
			LogManager.LogInfo(text);

			if (Kernel.UIService != null)
			{
				Kernel.UIService.ShowErrorMessage(text);
			}
		}

		private static DataSourceUserSettings LoadUserSettings(Guid id)
		{
			var fileName = UserSettingsFileName(id);

			if (!File.Exists(fileName))
			{
				return null;
			}

			try
			{
				return SerializationManager.LoadObjectFromString<DataSourceUserSettings>(EncryptionManager.DecryptBasic(File.ReadAllText(fileName), UserSettingsKey(id)), false);
			}
			catch (Exception ex)
			{
				LogManager.LogDebug(ex);
				return null;
			}
		}

		private static string UserSettingsFileName(Guid id)
		{
			var directory = Path.Combine(FileManager.LocalApplicationDirectory, "UserSettings");
			Directory.CreateDirectory(directory);
			return Path.Combine(directory, id.ToString("N") + ".settings");
		}

		private static string UserSettingsKey(Guid id)
		{
			return Environment.UserName + "/" + id.ToString("N");
		}

		#endregion
	}
}
