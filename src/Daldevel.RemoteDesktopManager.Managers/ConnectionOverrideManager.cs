using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>Which overrides an entry has.</summary>
	public enum ConnectionSettingOverrideMode
	{
		None,
		Global,
		Local,
		Hybrid,
	}

	public static class ConnectionOverrideManager
	{
		private static string userOverridesString;
		private static List<BaseConnectionOverride> userOverrides;
		private static List<BaseConnectionOverride> localOverrides;

		#region Properties

		/// <summary>The overrides of the current user as the data source saved them (its roaming setting).</summary>
		public static string ConnectionUserOverridesSaverString
		{
			get { return userOverridesString; }
			set
			{
				userOverridesString = value;
				userOverrides = null;
			}
		}

		/// <summary>A source with users keeps each user's overrides.</summary>
		public static bool ConnectionUserOverrideEnabled
		{
			get
			{
				var security = SecurityManager.SecurityDataSource;
				return security != null && security.IsUserSupported;
			}
		}

		/// <summary>A shared source lets this computer keep its own overrides.</summary>
		public static bool ConnectionLocalOverrideEnabled
		{
			get { return ConnectionManager.DataSource != null && ConnectionManager.DataSource.IsEnterpriseDataSource; }
		}

		private static string LocalFileName
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "ConnectionLocalOverrides.xml"); }
		}

		private static List<BaseConnectionOverride> UserOverrides
		{
			get
			{
				if (userOverrides == null)
				{
					userOverrides = string.IsNullOrEmpty(userOverridesString)
						? null
						: SerializationManager.LoadObjectFromString<List<BaseConnectionOverride>>(userOverridesString, false);
					userOverrides = userOverrides ?? new List<BaseConnectionOverride>();
				}

				return userOverrides;
			}
		}

		private static List<BaseConnectionOverride> LocalOverrides
		{
			get
			{
				if (localOverrides == null)
				{
					localOverrides = File.Exists(LocalFileName)
						? SerializationManager.LoadObjectFromFile<List<BaseConnectionOverride>>(LocalFileName, false)
						: null;
					localOverrides = localOverrides ?? new List<BaseConnectionOverride>();
				}

				return localOverrides;
			}
		}

		#endregion

		#region Methods

		/// <summary>Puts the override in place of the entry's former one in the store of that mode (none: removes it), and saves the store.</summary>
		public static void AddConnectionOverride(Connection connection, BaseConnectionOverride connectionOverride, OverrideMode overrideMode)
		{
			if (connection == null)
				return;

			var local = overrideMode == OverrideMode.Local;
			var list = local ? LocalOverrides : UserOverrides;
			list.RemoveAll(o => o.ConnectionID == connection.ID);

			if (connectionOverride != null)
			{
				connectionOverride.ConnectionID = connection.ID;
				list.Add(connectionOverride);
			}

			if (local)
			{
				SaveLocalOverrides();
			}
			else
			{
				SaveUserOverrides();
			}
		}

		/// <summary>Puts the entry's overrides of that mode in place of its host and credentials.</summary>
		public static void ApplyOverride(Connection connection, OverrideMode mode, bool applyCredentials = true)
		{
			if (connection == null)
				return;

			// The user's first, then this computer's, which wins.
			foreach (var connectionOverride in GetOverrides(connection, mode))
			{
				if (!string.IsNullOrEmpty(connectionOverride.Host))
				{
					connection.Host = connectionOverride.Host;
				}

				if (!applyCredentials)
					continue;

				if (!string.IsNullOrEmpty(connectionOverride.UserName))
				{
					connection.SetUserName(connectionOverride.UserName);
				}

				if (!string.IsNullOrEmpty(connectionOverride.Domain))
				{
					connection.SetDomain(connectionOverride.Domain);
				}

				if (!string.IsNullOrEmpty(connectionOverride.SafePassword))
				{
					connection.SetPassword(EncryptionManager.DecryptBasic(connectionOverride.SafePassword, connection.ID.ToString()));
				}
			}
		}

		/// <summary>Lets the user change the entry's override of that mode in the client's override editor.</summary>
		public static void EditConnectionOverride(Connection currentConnection, OverrideMode overrideMode)
		{
			if (currentConnection == null)
				return;

			// The editor is the client's (its UI service shows it); a client without one leaves the override as it is.
			var uiService = Kernel.UIService;
			var show = uiService == null ? null : uiService.GetType().GetMethod("ShowConnectionOverrideView");
			if (show == null)
			{
				LogManager.LogError("No editor for the overrides of an entry.");
				return;
			}

			var editMode = overrideMode == OverrideMode.Directories ? ConnectionOverrideMode.Directories : ConnectionOverrideMode.UserName;
			var current = GetConnectionOverride(currentConnection, overrideMode);
			var edited = (BaseConnectionOverride)show.Invoke(uiService, new object[] { currentConnection, current != null ? current.Clone() : null, editMode });
			if (edited != null)
			{
				AddConnectionOverride(currentConnection, edited, overrideMode);
			}
		}

		/// <summary>The entry's override of that mode; for Hybrid, this computer's if it has one, else the user's. Null when there is none.</summary>
		public static BaseConnectionOverride GetConnectionOverride(Connection connection, OverrideMode mode)
		{
			return connection == null ? null : GetOverrides(connection, mode).LastOrDefault();
		}

		public static ConnectionSettingOverrideMode GetOverrideMode(Connection connection)
		{
			var global = HasOverride(connection, OverrideMode.Global);
			var local = HasOverride(connection, OverrideMode.Local);
			if (global && local)
				return ConnectionSettingOverrideMode.Hybrid;
			if (local)
				return ConnectionSettingOverrideMode.Local;
			return global ? ConnectionSettingOverrideMode.Global : ConnectionSettingOverrideMode.None;
		}

		public static bool HasCredentialsOverride(Connection connection, OverrideMode mode = OverrideMode.Hybrid)
		{
			return connection != null && GetOverrides(connection, mode).Any(o => o.HasCredentials);
		}

		public static bool HasOverride(Connection connection, OverrideMode mode = OverrideMode.Hybrid)
		{
			return connection != null && GetOverrides(connection, mode).Any();
		}

		// The overrides of the entry that the mode takes, the user's before this computer's.
		private static IEnumerable<BaseConnectionOverride> GetOverrides(Connection connection, OverrideMode mode)
		{
			if (mode != OverrideMode.Local && ConnectionUserOverrideEnabled)
			{
				foreach (var o in UserOverrides.Where(o => o.ConnectionID == connection.ID))
					yield return o;
			}

			if (mode != OverrideMode.Global && mode != OverrideMode.Directories && ConnectionLocalOverrideEnabled)
			{
				foreach (var o in LocalOverrides.Where(o => o.ConnectionID == connection.ID))
					yield return o;
			}
		}

		private static void SaveUserOverrides()
		{
			userOverridesString = SerializationManager.SaveObjectToString(UserOverrides);
			var dataSource = ConnectionManager.DataSource;
			if (dataSource != null)
			{
				dataSource.SaveConnectionOverrides(userOverridesString);
			}
		}

		private static void SaveLocalOverrides()
		{
			try
			{
				SerializationManager.SaveObjectToFile(LocalFileName, LocalOverrides);
			}
			catch (Exception ex)
			{
				LogManager.LogError(ex);
			}
		}

		#endregion
	}
}
