using System;
using AppKit;
using CoreGraphics;
using Core.Graphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("WebBrowserToolBar")]
	public class WebBrowserToolBar : NSView
	{
		private readonly NSButton backButton = new NSButton { Title = "<" };
		private readonly NSButton forwardButton = new NSButton { Title = ">" };
		private readonly NSButton refreshButton = new NSButton { Title = "Reload" };
		private readonly NSTextField urlField = new NSTextField();

		public WebBrowserToolBar()
			: base(new CGRect(0, 0, 400, 28))
		{
			backButton.Activated += (sender, e) => { if (Controller != null && Controller.CanGoBack) Controller.GoBack(); UpdateButtons(); };
			forwardButton.Activated += (sender, e) => { if (Controller != null && Controller.CanGoForward) Controller.GoForward(); UpdateButtons(); };
			refreshButton.Activated += (sender, e) => { if (Controller != null) Controller.RefreshPage(); };
			urlField.Activated += (sender, e) => { if (Controller != null) Controller.Navigate(); UpdateButtons(); };

			AddSubview(backButton);
			AddSubview(forwardButton);
			AddSubview(refreshButton);
			AddSubview(urlField);
		}

		public WebBrowserToolBar(IntPtr handle)
			: base(handle)
		{
		}

		/// <summary>
		/// The page the bar acts on.
		/// </summary>
		public IWebBrowserToolbarController Controller { get; set; }

		/// <summary>
		/// The address shown (and typed) in the bar.
		/// </summary>
		public string Url
		{
			get { return urlField.StringValue; }
			set
			{
				urlField.StringValue = value ?? string.Empty;
				UpdateButtons();
			}
		}

		/// <summary>
		/// The icon of the page shown; null until the page gives one.
		/// </summary>
		public IImage Favicon { get; set; }

		private void UpdateButtons()
		{
			backButton.Enabled = Controller != null && Controller.WebBrowser != null && Controller.CanGoBack;
			forwardButton.Enabled = Controller != null && Controller.WebBrowser != null && Controller.CanGoForward;
		}
	}
}
