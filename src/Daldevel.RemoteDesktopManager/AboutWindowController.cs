using System;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AboutWindowController")]
	public class AboutWindowController : BaseWindowController
	{
		#region Constructors

		public AboutWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AboutWindowController(NSCoder coder) : base(coder)
		{
		}

		public AboutWindowController() : base("AboutWindow")
		{
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSTextField lblApplicationName { get; set; }

		[Outlet]
		private NSTextField lblVersion { get; set; }

		[Outlet]
		private NSTextField lblWebSite { get; set; }

		#endregion

		#region Properties

		[Export("applicationName")]
		public string ApplicationName
		{
			get { return ApplicationManager.Descriptor.ApplicationName; }
		}

		[Export("version")]
		public string Version
		{
			get { return ApplicationManager.Version; }
		}

		[Export("webSite")]
		public string WebSite
		{
			get { return ApplicationManager.Descriptor.WebSiteHome; }
		}

		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (lblApplicationName != null)
			{
				lblApplicationName.StringValue = ApplicationName ?? string.Empty;
			}

			if (lblVersion != null)
			{
				lblVersion.StringValue = Version ?? string.Empty;
			}

			if (lblWebSite != null)
			{
				lblWebSite.StringValue = WebSite ?? string.Empty;
			}

			if (Window != null)
			{
				Window.Title = ApplicationName ?? string.Empty;
			}
		}

		[Action("butWebSite_Click:")]
		private void WebSiteClick(NSObject sender)
		{
			TrackingManager.OpenUrl(WebSite, TrackingManager.CampaignHelp);
		}
	}
}
