using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IWebBrowserService : IService
	{
		Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenBrowser(string url);
		Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenBrowser(string url, WebBrowserApplication application);
		Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenBrowser(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.Business.WebConnection webConnection, string url, WebBrowserApplication webBrowserApplication, Daldevel.RemoteDesktopManager.OpenConnectionMode openConnectionMode);
	}
}
