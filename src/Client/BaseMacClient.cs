using AppKit;
using Daldevel.RemoteDesktopManager;

namespace Client
{
	public abstract class BaseMacClient
	{
		public abstract ApplicationDescriptor ApplicationDescriptor { get; }

		public abstract string ClientID { get; }

		protected virtual void OnRegisterServices()
		{
			ServiceContainer.Register(typeof(BaseKeyboardSimulator), new MacKeyboardSimulator());
			// The integrated add-ons' entry, VPN and import types, once a process (Load gives the add-ons their services)
			if (global::RemoteDesktopManager.AddOn.AddOnServices.Current == null)
				Daldevel.RemoteDesktopManager.Managers.AddOnManager.Load();
		}

		protected static void Startup<T>(string[] args) where T : BaseMacClient, new()
		{
			var client = new T();
			Daldevel.RemoteDesktopManager.Services.Application.ActiveClient = client;
			client.OnRegisterServices();
			NSApplication.Main(args);
		}
	}
}
