namespace Daldevel.RemoteDesktopManager.Services
{
	public class AutoOpenService : IAutoOpenService
	{
		public string ServiceName => "Auto Open Service";
	}

	public class BackupService : IBackupService
	{
		public string ServiceName => "Backup Service";
	}

	public class ConnectionDefinitionService : IConnectionDefinitionService
	{
		public string ServiceName => "Connection Definition Service";
	}

	public class ConnectionStringService : IConnectionStringService
	{
		public string ServiceName => "Connection String Service";
	}

	public class ConsoleService : IConsoleService
	{
		public string ServiceName => "Console Service";
	}

	public class CountryService : ICountryService
	{
		public string ServiceName => "Country Service";
	}

	public class DataSourceAuthenticationService : IDataSourceAuthenticationService
	{
		public string ServiceName => "Data Source Authentication Service";
	}

	public class DropBoxService : IDropBoxService
	{
		public string ServiceName => "DropBox Service";
	}

	public class NameIDService : INameIDService
	{
		public string ServiceName => "Name ID Service";
	}

	public class PingService : IPingService
	{
		public string ServiceName => "Ping Service";
	}

	public class RDMSService : IRDMSService
	{
		public string ServiceName => "RDMS Service";
	}

	public class TrayNotifierService : ITrayNotifierService
	{
		public string ServiceName => "Tray Notifier Service";

		/// <summary>The user clicked a notice of the program: the program comes to the front, or its entries are read again.</summary>
		public void ExecuteNotificationAction(NotificationAction action)
		{
			switch (action)
			{
				case NotificationAction.ActivateApplication:
					AppKit.NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
					break;
				case NotificationAction.RefreshConnections:
					if (Daldevel.RemoteDesktopManager.Managers.ConnectionManager.RefreshConnections() && Kernel.UIService != null)
					{
						Kernel.UIService.RefreshView();
					}

					break;
			}
		}
	}

	public class ZohoVaultService : IZohoVaultService
	{
		public string ServiceName => "Zoho Vault Service";
	}
}
