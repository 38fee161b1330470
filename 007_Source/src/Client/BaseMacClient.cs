// The client's start: registers the services of the program, then runs the application.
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
