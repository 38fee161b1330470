// IApplicationDescriptor: what the application service tells of the running product (names, images, web pages).
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public interface IApplicationDescriptor
	{
		IImage ApplicationLarge { get; }

		string ApplicationName { get; }

		string ApplicationNameNoSpace { get; }

		IImage ApplicationSmall { get; }

		string ApplicationTag { get; }

		IImage ApplicationTrayIcon { get; }

		ApplicationType ApplicationType { get; }

		IImage DashboardApplicationLarge { get; }

		string DefaultExtension { get; }

		string DefaultFilter { get; }

		string UpdateFeedBetaUrl { get; }

		string UpdateFeedUrl { get; }

		string WebSiteChangeHistory { get; }

		string WebSiteDownload { get; }

		string WebSiteFeatures { get; }

		string WebSiteForum { get; }

		string WebSiteHelp { get; }

		string WebSiteHome { get; }
	}
}
