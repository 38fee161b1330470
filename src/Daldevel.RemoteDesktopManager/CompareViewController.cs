/*
 * Dialog controller that shows an HTML comparison in a web view under a header. The constructor
 * stores the HTML and title, and AwakeFromNib pushes them into the outlets once the nib has
 * loaded. Html must therefore be set before the view loads. In the dialog host it hides Cancel and
 * relabels OK as Close.
 */
namespace Daldevel.RemoteDesktopManager
{
	using System;
	using AppKit;
	using Client;	
	using Core.Graphics;
	using Foundation;
	using Daldevel.RemoteDesktopManager.Managers;
	using Daldevel.RemoteDesktopManager.Properties;
	using WebKit;

	[Register("CompareViewController")]
	public class CompareViewController : BaseViewController
	{
		private HeaderView _HeaderView;
		private WebView _WebBrowser;
		private string _html;
		private string _title = UIResources.FrmCompare_WizardTitle;

		public CompareViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CompareViewController(NSCoder coder) : base(coder)
		{
		}

		public CompareViewController(string html, string title = null) : base(CompareView.IdName, NSBundle.MainBundle)
		{
			Html = html;
			// A null or empty title keeps the default wizard title.
			if (!String.IsNullOrEmpty(title))
			{
				_title = title;
			}
		}
		
		[Outlet]
		private HeaderView hvHeaderView
		{
			get { return _HeaderView; }
			set { _HeaderView = value; }
		}

		[Outlet]
		private WebView webBrowser
		{
			get { return _WebBrowser; }
			set { _WebBrowser = value; }
		}

		private void ReleaseDesignerOutlets()
		{
			// Disposes each outlet and clears it; the null checks let this run safely when an
			// outlet was never connected.
			if (webBrowser != null)
			{
				webBrowser.Dispose();
				webBrowser = null;
			}

			if(hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}

		[Export("html")]
		public string Html
		{
			get { return _html; }
			set
			{
				WillChangeValue("html");
				_html = value;
				DidChangeValue("html");
			}
		}

		public new CompareView View
		{
			get
			{
				return (CompareView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			
			hvHeaderView.Image = ImageResources.RibbonCompareLarge;
			hvHeaderView.Title = _title;
			if (DialogHost != null)
			{
				DialogHost.CancelButton.Hidden = true;
				DialogHost.OKButton.Title = UIResources.butClose;
			}

			// Clearing the context-menu callback removes the web view's custom menu items.
			webBrowser.UIGetContextMenuItems = null;
			// A null base URL leaves relative links and resources in the HTML with nothing to
			// resolve against.
			webBrowser.MainFrame.LoadHtmlString(Html, null);
		}
	}

}
