/*
 * Shows a list of equivalent URLs under a header that carries the web data-entry image and title.
 * The list is kept as one pipe-separated string, set through the constructor or the bindable urls
 * key. When read back, each pipe becomes a line break.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using Daldevel.RemoteDesktopManager.Services;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EquivalentUrlsView")]
	public class EquivalentUrlsView : BaseView
	{
		public EquivalentUrlsView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EquivalentUrlsView(NSCoder coder) : base(coder)
		{
		}
	}


	[Register("EquivalentUrlsViewController")]
	public partial class EquivalentUrlsViewController : BaseViewController
	{
		private string _urls;
		public EquivalentUrlsViewController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public EquivalentUrlsViewController(NSCoder coder) : base(coder) { }

		public EquivalentUrlsViewController() : base("EquivalentUrlsView", NSBundle.MainBundle)
		{
		}

        public EquivalentUrlsViewController(string urls) : base("EquivalentUrlsView", NSBundle.MainBundle)
        {
            _urls = urls;
        }

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

        [Export("urls")]
		public string Urls
		{
			get
			{
				// For example, "a.com|b.com" reads as "a.com" and "b.com" on two lines, and a null
				// list stays null.
				return _urls?.Replace("|","\n");
			}

			set
			{
				// The change notifications around the store let views bound to urls refresh. The
				// value is stored as given, and line breaks are not turned back into pipes.
				WillChangeValue("urls");
				_urls = value;
				DidChangeValue("urls");
			}

		}

		public new EquivalentUrlsView View { get { return base.View as EquivalentUrlsView; } }

		public override void AwakeFromNib()
		{
			hvHeaderView.Image = Managers.ImageResources.DataEntryWebLarge;
			hvHeaderView.Title = UIResources.FrmDataEntryEquivalentURLs_WizardTitle;
		}

		private void ReleaseDesignerOutlets()
		{
			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}
	}
}
