using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface IApplicationDescriptor
	{
		string ApplicationName { get; }
		string ApplicationNameNoSpace { get; }
		string ApplicationTag { get; }
		ApplicationType ApplicationType { get; }
		string DefaultExtension { get; }
		string[] DefaultFilter { get; }
		IImage ApplicationLarge { get; }
		IImage ApplicationSmall { get; }
		IImage ApplicationTrayIcon { get; }
		IImage DashboardApplicationLarge { get; }
		string WebSiteHome { get; }
		string WebSiteHelp { get; }
		string WebSiteForum { get; }
		string WebSiteFeatures { get; }
		string WebSiteDownload { get; }
		string WebSiteChangeHistory { get; }
		string UpdateFeedUrl { get; }
		string UpdateFeedBetaUrl { get; }
		Daldevel.RemoteDesktopManager.Business.ClientPlatform ClientPlatform { get; }
		Daldevel.RemoteDesktopManager.Business.ClientApplication ClientApplication { get; }
	}
}
