using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Client.Scaffolds
{
	public class WindowsExplorerConfigurationModel : ObservableModel
	{
		public WindowsExplorerConfigurationModel(WindowsExplorerConfiguration configuration)
		{
			Configuration = configuration ?? new WindowsExplorerConfiguration();
		}

		public WindowsExplorerConfiguration Configuration { get; }

		[Export("Domain")]
		public string Domain
		{
			get { return Configuration.Domain; }
			set { Change("Domain", () => Configuration.Domain = value); }
		}

		[Export("Folder")]
		public string Folder
		{
			get { return Configuration.Folder; }
			set { Change("Folder", () => Configuration.Folder = value); }
		}

		[Export("Host")]
		public string Host
		{
			get { return Configuration.Host; }
			set { Change("Host", () => Configuration.Host = value); }
		}

		[Export("Password")]
		public string Password
		{
			get { return Configuration.Password; }
			set { Change("Password", () => Configuration.Password = value); }
		}

		[Export("UseRemote")]
		public bool UseRemote
		{
			get { return Configuration.UseRemote; }
			set { Change("UseRemote", () => Configuration.UseRemote = value); }
		}

		[Export("UserName")]
		public string UserName
		{
			get { return Configuration.UserName; }
			set { Change("UserName", () => Configuration.UserName = value); }
		}
	}
}
