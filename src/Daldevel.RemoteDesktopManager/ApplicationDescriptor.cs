using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public enum ApplicationType
	{
		RemoteDesktopManager,
		Agent,
		BRAROVANConsole,
		DaldevelHub,
	}

	public abstract class ApplicationDescriptor : IApplicationDescriptor
	{
		public abstract string ApplicationName { get; }

		public string ApplicationNameNoSpace => ApplicationName.Replace(" ", string.Empty);

		public abstract ApplicationType ApplicationType { get; }

		public abstract string ApplicationTag { get; }

		public abstract string DefaultExtension { get; }

		public string[] DefaultFilter => new[] { DefaultExtension.TrimStart('.') };

		public abstract IImage ApplicationLarge { get; }

		public abstract IImage ApplicationSmall { get; }

		public virtual IImage ApplicationTrayIcon => ApplicationSmall;

		public virtual IImage DashboardApplicationLarge => ApplicationLarge;

		public abstract string WebSiteHome { get; }

		public virtual string WebSiteHelp => WebSiteHome + "help/";

		public virtual string WebSiteForum => WebSiteHome + "forum/";

		public virtual string WebSiteFeatures => WebSiteHome + "features/";

		public virtual string WebSiteDownload => WebSiteHome + "download/";

		public virtual string WebSiteChangeHistory => WebSiteHome + "history/";

		public virtual string UpdateFeedUrl => WebSiteHome + "update/" + ApplicationTag.ToLowerInvariant() + ".xml";

		public virtual string UpdateFeedBetaUrl => WebSiteHome + "update/" + ApplicationTag.ToLowerInvariant() + "-beta.xml";

		/// <summary>This client runs on macOS (the Mac client of the family).</summary>
		public virtual Business.ClientPlatform ClientPlatform => Business.ClientPlatform.Mac;

		public virtual Business.ClientApplication ClientApplication
		{
			get
			{
				switch (ApplicationType)
				{
					case ApplicationType.Agent:
						return Business.ClientApplication.Agent;
					case ApplicationType.BRAROVANConsole:
						return Business.ClientApplication.Console;
					case ApplicationType.DaldevelHub:
						return Business.ClientApplication.Hub;
					default:
						return Business.ClientApplication.RemoteDesktopManager;
				}
			}
		}
	}
}
