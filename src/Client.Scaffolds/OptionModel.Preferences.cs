namespace Client.Scaffolds
{
	using System;
	using System.Linq;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public partial class OptionModel
	{
		private static NSArray EnumNames<T>() where T : struct
		{
			return NSArray.FromStrings(Enum.GetNames(typeof(T)));
		}

		private void ChangeEnum<T>(string key, string name, Action<T> set) where T : struct
		{
			if (Enum.TryParse(name, out T value))
			{
				this.Change(key, () => set(value));
			}
		}

		#region Proxy

		private ProxyOption Proxy
		{
			get
			{
				if (this.Options.DefaultProxy == null)
				{
					this.Options.DefaultProxy = new ProxyOption();
				}

				return this.Options.DefaultProxy;
			}
		}

		[Export("ProxySettingTypes")]
		public NSArray ProxySettingTypes => EnumNames<ProxySettingType>();

		[Export("ProxySettingType")]
		public string ProxySettingType
		{
			get { return this.Proxy.ProxySettingType.ToString(); }
			set { this.ChangeEnum<ProxySettingType>("ProxySettingType", value, v => this.Proxy.ProxySettingType = v); }
		}

		[Export("ProxyAddress")]
		public string ProxyAddress
		{
			get { return this.Proxy.Address; }
			set { this.Change("ProxyAddress", () => this.Proxy.Address = value); }
		}

		[Export("ProxyPort")]
		public int ProxyPort
		{
			get { return this.Proxy.Port; }
			set { this.Change("ProxyPort", () => this.Proxy.Port = value); }
		}

		[Export("ProxyBypassOnLocal")]
		public bool ProxyBypassOnLocal
		{
			get { return this.Proxy.BypassOnLocal; }
			set { this.Change("ProxyBypassOnLocal", () => this.Proxy.BypassOnLocal = value); }
		}

		#endregion

		#region Custom variables

		[Export("CustomVariables")]
		public OptionVariableModel[] CustomVariables
		{
			get { return (this.Options.VariablesArray ?? new VariableOption[0]).Select(v => new OptionVariableModel(v)).ToArray(); }
			set
			{
				this.Change("CustomVariables", () => this.Options.VariablesArray = (value ?? new OptionVariableModel[0])
					.Where(m => m != null)
					.Select(m => m.VariableOption)
					.ToArray());
			}
		}

		#endregion

		#region Context menu

		[Export("ContextMenuIncludeFavorite")]
		public bool ContextMenuIncludeFavorite
		{
			get { return this.Options.ContextMenuIncludeFavorite; }
			set { this.Change("ContextMenuIncludeFavorite", () => this.Options.ContextMenuIncludeFavorite = value); }
		}

		[Export("ContextMenuIncludePlayList")]
		public bool ContextMenuIncludePlayList
		{
			get { return this.Options.ContextMenuIncludePlayList; }
			set { this.Change("ContextMenuIncludePlayList", () => this.Options.ContextMenuIncludePlayList = value); }
		}

		[Export("ContextMenuIncludeProperties")]
		public bool ContextMenuIncludeProperties
		{
			get { return this.Options.ContextMenuIncludeProperties; }
			set { this.Change("ContextMenuIncludeProperties", () => this.Options.ContextMenuIncludeProperties = value); }
		}

		[Export("UseOldEditContextMenu")]
		public bool UseOldEditContextMenu
		{
			get { return this.Options.UseOldEditContextMenu; }
			set { this.Change("UseOldEditContextMenu", () => this.Options.UseOldEditContextMenu = value); }
		}

		#endregion

		#region Tray icon

		[Export("ShowOnlyFavoriteInTrayIcon")]
		public bool ShowOnlyFavoriteInTrayIcon
		{
			get { return this.Options.ShowOnlyFavoriteInTrayIcon; }
			set { this.Change("ShowOnlyFavoriteInTrayIcon", () => this.Options.ShowOnlyFavoriteInTrayIcon = value); }
		}

		[Export("ShowCredentialInTrayIcon")]
		public bool ShowCredentialInTrayIcon
		{
			get { return this.Options.ShowCredentialInTrayIcon; }
			set { this.Change("ShowCredentialInTrayIcon", () => this.Options.ShowCredentialInTrayIcon = value); }
		}

		[Export("TrayiconIncludeSessions")]
		public bool TrayiconIncludeSessions
		{
			get { return this.Options.TrayiconIncludeSessions; }
			set { this.Change("TrayiconIncludeSessions", () => this.Options.TrayiconIncludeSessions = value); }
		}

		[Export("TrayiconIncludeOpenedSessions")]
		public bool TrayiconIncludeOpenedSessions
		{
			get { return this.Options.TrayiconIncludeOpenedSessions; }
			set { this.Change("TrayiconIncludeOpenedSessions", () => this.Options.TrayiconIncludeOpenedSessions = value); }
		}

		[Export("TrayiconIncludeMRU")]
		public bool TrayiconIncludeMRU
		{
			get { return this.Options.TrayiconIncludeMRU; }
			set { this.Change("TrayiconIncludeMRU", () => this.Options.TrayiconIncludeMRU = value); }
		}

		[Export("TrayiconIncludeQuickConnect")]
		public bool TrayiconIncludeQuickConnect
		{
			get { return this.Options.TrayiconIncludeQuickConnect; }
			set { this.Change("TrayiconIncludeQuickConnect", () => this.Options.TrayiconIncludeQuickConnect = value); }
		}

		[Export("TrayiconIncludeDataSources")]
		public bool TrayiconIncludeDataSources
		{
			get { return this.Options.TrayiconIncludeDataSources; }
			set { this.Change("TrayiconIncludeDataSources", () => this.Options.TrayiconIncludeDataSources = value); }
		}

		#endregion

		#region Tab bar

		[Export("AutoCloseTabOnDisconnect")]
		public bool AutoCloseTabOnDisconnect
		{
			get { return this.Options.AutoCloseTabOnDisconnect; }
			set { this.Change("AutoCloseTabOnDisconnect", () => this.Options.AutoCloseTabOnDisconnect = value); }
		}

		[Export("AutoFocusTabOnItemSelect")]
		public bool AutoFocusTabOnItemSelect
		{
			get { return this.Options.AutoFocusTabOnItemSelect; }
			set { this.Change("AutoFocusTabOnItemSelect", () => this.Options.AutoFocusTabOnItemSelect = value); }
		}

		[Export("ShowTabsOnUndockedWindows")]
		public bool ShowTabsOnUndockedWindows
		{
			get { return this.Options.ShowTabsOnUndockedWindows; }
			set { this.Change("ShowTabsOnUndockedWindows", () => this.Options.ShowTabsOnUndockedWindows = value); }
		}

		[Export("TabNavigationShortcutRemoteOverride")]
		public bool TabNavigationShortcutRemoteOverride
		{
			get { return this.Options.TabNavigationShortcutRemoteOverride; }
			set { this.Change("TabNavigationShortcutRemoteOverride", () => this.Options.TabNavigationShortcutRemoteOverride = value); }
		}

		#endregion

		#region Session type

		[Export("DefaultOpenEmbedded")]
		public bool DefaultOpenEmbedded
		{
			get { return this.Options.DefaultOpenEmbedded; }
			set { this.Change("DefaultOpenEmbedded", () => this.Options.DefaultOpenEmbedded = value); }
		}

		[Export("AllowMultipleConnectionPerSession")]
		public bool AllowMultipleConnectionPerSession
		{
			get { return this.Options.AllowMultipleConnectionPerSession; }
			set { this.Change("AllowMultipleConnectionPerSession", () => this.Options.AllowMultipleConnectionPerSession = value); }
		}

		[Export("ReconnectOnDoubleClick")]
		public bool ReconnectOnDoubleClick
		{
			get { return this.Options.ReconnectOnDoubleClick; }
			set { this.Change("ReconnectOnDoubleClick", () => this.Options.ReconnectOnDoubleClick = value); }
		}

		[Export("MultiOpenConnectionWarning")]
		public bool MultiOpenConnectionWarning
		{
			get { return this.Options.MultiOpenConnectionWarning; }
			set { this.Change("MultiOpenConnectionWarning", () => this.Options.MultiOpenConnectionWarning = value); }
		}

		[Export("MultiOpenConnectionWarningCount")]
		public int MultiOpenConnectionWarningCount
		{
			get { return this.Options.MultiOpenConnectionWarningCount; }
			set { this.Change("MultiOpenConnectionWarningCount", () => this.Options.MultiOpenConnectionWarningCount = value); }
		}

		#endregion

		#region Credentials

		[Export("CredentialCopyOptions")]
		public NSArray CredentialCopyOptions => EnumNames<CredentialCopyOptionMode>();

		[Export("CredentialCopyOption")]
		public string CredentialCopyOption
		{
			get { return this.Options.CredentialCopyOption.ToString(); }
			set { this.ChangeEnum<CredentialCopyOptionMode>("CredentialCopyOption", value, v => this.Options.CredentialCopyOption = v); }
		}

		[Export("LoadCredentialsInSessions")]
		public bool LoadCredentialsInSessions
		{
			get { return this.Options.LoadCredentialsInSessions; }
			set { this.Change("LoadCredentialsInSessions", () => this.Options.LoadCredentialsInSessions = value); }
		}

		#endregion

		#region SSH shell

		private TerminalOption Terminal
		{
			get
			{
				if (this.Options.Terminal == null)
				{
					this.Options.Terminal = new TerminalOption();
				}

				return this.Options.Terminal;
			}
		}

		[Export("DefaultBooleans")]
		public NSArray DefaultBooleans => EnumNames<DefaultBoolean>();

		[Export("TerminalInteractiveAuth")]
		public string TerminalInteractiveAuth
		{
			get { return this.Terminal.InteractiveAuthOnTerminal.ToString(); }
			set { this.ChangeEnum<DefaultBoolean>("TerminalInteractiveAuth", value, v => this.Terminal.InteractiveAuthOnTerminal = v); }
		}

		[Export("TerminalLogOverwriteModes")]
		public NSArray TerminalLogOverwriteModes => EnumNames<TerminalLogOverwriteMode>();

		[Export("TerminalLogOverwriteMode")]
		public string TerminalLogOverwriteMode
		{
			get { return this.Terminal.LogOverwriteMode.ToString(); }
			set { this.ChangeEnum<TerminalLogOverwriteMode>("TerminalLogOverwriteMode", value, v => this.Terminal.LogOverwriteMode = v); }
		}

		[Export("TerminalCopyModes")]
		public NSArray TerminalCopyModes => EnumNames<TerminalCopyMode>();

		[Export("TerminalCopyMode")]
		public string TerminalCopyMode
		{
			get { return this.Options.TerminalCopyMode.ToString(); }
			set { this.ChangeEnum<TerminalCopyMode>("TerminalCopyMode", value, v => this.Options.TerminalCopyMode = v); }
		}

		#endregion

		#region Browser extensions

		[Export("HttpBrowserLinkerRDMPort")]
		public int HttpBrowserLinkerRDMPort
		{
			get { return this.Options.HttpBrowserLinkerRDMPort; }
			set { this.Change("HttpBrowserLinkerRDMPort", () => this.Options.HttpBrowserLinkerRDMPort = value); }
		}

		[Export("HttpBrowserLinkerPVMPort")]
		public int HttpBrowserLinkerPVMPort
		{
			get { return this.Options.HttpBrowserLinkerPVMPort; }
			set { this.Change("HttpBrowserLinkerPVMPort", () => this.Options.HttpBrowserLinkerPVMPort = value); }
		}

		#endregion

		#region Tools

		[Export("DefaultMailToSubject")]
		public string DefaultMailToSubject
		{
			get { return this.Options.DefaultMailToSubject; }
			set { this.Change("DefaultMailToSubject", () => this.Options.DefaultMailToSubject = value); }
		}

		[Export("DefaultMailToBody")]
		public string DefaultMailToBody
		{
			get { return this.Options.DefaultMailToBody; }
			set { this.Change("DefaultMailToBody", () => this.Options.DefaultMailToBody = value); }
		}

		[Export("DisableTypingMacroOptimization")]
		public bool DisableTypingMacroOptimization
		{
			get { return this.Options.DisableTypingMacroOptimization; }
			set { this.Change("DisableTypingMacroOptimization", () => this.Options.DisableTypingMacroOptimization = value); }
		}

		[Export("DisableExecuteTypingMacroBalloon")]
		public bool DisableExecuteTypingMacroBalloon
		{
			get { return this.Options.DisableExecuteTypingMacroBalloon; }
			set { this.Change("DisableExecuteTypingMacroBalloon", () => this.Options.DisableExecuteTypingMacroBalloon = value); }
		}

		#endregion

		#region Remote management

		[Export("AMTWebSecurityTypes")]
		public NSArray AMTWebSecurityTypes => EnumNames<IntelAMTWebSecurityType>();

		[Export("AMTWebSecurityType")]
		public string AMTWebSecurityType
		{
			get { return this.Options.AMTWebSecurityType.ToString(); }
			set { this.ChangeEnum<IntelAMTWebSecurityType>("AMTWebSecurityType", value, v => this.Options.AMTWebSecurityType = v); }
		}

		[Export("AutoRefreshVMwareHostSystem")]
		public bool AutoRefreshVMwareHostSystem
		{
			get { return this.Options.AutoRefreshVMwareHostSystem; }
			set { this.Change("AutoRefreshVMwareHostSystem", () => this.Options.AutoRefreshVMwareHostSystem = value); }
		}

		[Export("AutoRefreshAwsVirtualMachines")]
		public bool AutoRefreshAwsVirtualMachines
		{
			get { return this.Options.AutoRefreshAwsVirtualMachines; }
			set { this.Change("AutoRefreshAwsVirtualMachines", () => this.Options.AutoRefreshAwsVirtualMachines = value); }
		}

		#endregion

		#region Remote tools

		[Export("PingBeforeLoadFromInventory")]
		public bool PingBeforeLoadFromInventory
		{
			get { return this.Options.PingBeforeLoadFromInventory; }
			set { this.Change("PingBeforeLoadFromInventory", () => this.Options.PingBeforeLoadFromInventory = value); }
		}

		[Export("PreResolveHostname")]
		public bool PreResolveHostname
		{
			get { return this.Options.PreResolveHostname; }
			set { this.Change("PreResolveHostname", () => this.Options.PreResolveHostname = value); }
		}

		#endregion

		#region Advanced

		[Export("DebugLevels")]
		public NSArray DebugLevels => EnumNames<DebugLevel>();

		[Export("DebugLevel")]
		public string DebugLevel
		{
			get { return this.Options.DebugLevel.ToString(); }
			set { this.ChangeEnum<DebugLevel>("DebugLevel", value, v => this.Options.DebugLevel = v); }
		}

		[Export("DisableStackTrace")]
		public bool DisableStackTrace
		{
			get { return this.Options.DisableStackTrace; }
			set { this.Change("DisableStackTrace", () => this.Options.DisableStackTrace = value); }
		}

		[Export("DisableAppleScript")]
		public bool DisableAppleScript
		{
			get { return this.Options.DisableAppleScript; }
			set { this.Change("DisableAppleScript", () => this.Options.DisableAppleScript = value); }
		}

		[Export("DisableDragAndDrop")]
		public bool DisableDragAndDrop
		{
			get { return this.Options.DisableDragAndDrop; }
			set { this.Change("DisableDragAndDrop", () => this.Options.DisableDragAndDrop = value); }
		}

		[Export("DisableCustomImages")]
		public bool DisableCustomImages
		{
			get { return this.Options.DisableCustomImages; }
			set { this.Change("DisableCustomImages", () => this.Options.DisableCustomImages = value); }
		}

		#endregion
	}
}
