using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Core.Graphics;
using Foundation;
using WebKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedWebBrowserPagerViewController")]
	public class EmbeddedWebBrowserPagerViewController : BaseEmbeddedViewController
	{
		private readonly List<EmbeddedSafariWebBrowserPageViewController> pages = new List<EmbeddedSafariWebBrowserPageViewController>();
		private readonly ImageList imlFavicon = new ImageList();

		#region Constructors

		public EmbeddedWebBrowserPagerViewController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedWebBrowserPagerViewController(EmbeddedConnectionResult embeddedConnectionResult, Connection connection)
			: base(embeddedConnectionResult)
		{
			if (connection != null)
			{
				Connection = connection;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// The address the browser opens on Connect.
		/// </summary>
		public string Url { get; set; }

		/// <summary>
		/// Pages whose certificate is not trusted still load.
		/// </summary>
		public bool IgnoreCertificateErrors { get; set; }

		/// <summary>
		/// The login settings the pages fill in; a web entry's own, overridden by the session types that have theirs.
		/// </summary>
		protected virtual IWebConnection WebConnection
		{
			get { return Connection == null ? null : Connection.Web; }
		}

		public IReadOnlyList<EmbeddedSafariWebBrowserPageViewController> Pages
		{
			get { return pages; }
		}

		public EmbeddedSafariWebBrowserPageViewController SelectedPage { get; private set; }

		/// <summary>
		/// The web view of the page shown; null before the first page is opened.
		/// </summary>
		public WebView WebBrowser
		{
			get { return SelectedPage == null ? null : SelectedPage.WebBrowser; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Takes the address to open, the entry's variables replaced; <paramref name="defaultUrl"/> when the entry has none.
		/// False (nothing to open) stops the opening.
		/// </summary>
		public bool SetupUrl(string url, string defaultUrl)
		{
			var value = string.IsNullOrWhiteSpace(url) ? defaultUrl : url;
			if (!string.IsNullOrWhiteSpace(value) && Kernel.VariableService != null)
			{
				value = Kernel.VariableService.ReplaceVariables(value, true, false, Connection);
			}

			if (string.IsNullOrWhiteSpace(value))
			{
				return false;
			}

			Url = value.Trim();
			return true;
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			base.Setup(connection, openConnectionMode);
			return SetupUrl(Connection == null ? null : Connection.WebBrowserUrl, null);
		}

		public override bool Connect()
		{
			if (WebBrowser == null)
			{
				OpenNewTab(Url);
			}
			else
			{
				WebBrowser.Navigate(Url);
			}

			IsConnected = true;
			return true;
		}

		/// <summary>
		/// Opens <paramref name="url"/> in a new page of the browser and shows it.
		/// </summary>
		public EmbeddedSafariWebBrowserPageViewController OpenNewTab(string url)
		{
			imlFavicon.Images.Add(null, null);

			var page = new EmbeddedSafariWebBrowserPageViewController(url, this, imlFavicon, Connection, WebConnection);
			pages.Add(page);
			SelectPage(page);

			return page;
		}

		public void SelectPage(EmbeddedSafariWebBrowserPageViewController page)
		{
			if (page == null || !pages.Contains(page))
			{
				return;
			}

			if (SelectedPage != null && SelectedPage != page)
			{
				SelectedPage.View.RemoveFromSuperview();
			}

			SelectedPage = page;

			var pageView = page.View;
			if (pageView != null && pageView.Superview != View)
			{
				pageView.Frame = View.Bounds;
				pageView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
				View.AddSubview(pageView);
			}
		}

		/// <summary>
		/// Closes a page; the last page left is shown.
		/// </summary>
		public void ClosePage(EmbeddedSafariWebBrowserPageViewController page)
		{
			if (page == null || !pages.Remove(page))
			{
				return;
			}

			page.View.RemoveFromSuperview();
			page.Dispose();

			SelectedPage = null;
			if (pages.Count > 0)
			{
				SelectPage(pages.Last());
			}
		}

		/// <summary>
		/// Called once a page has loaded (through EmbeddedWebBrowserFrameLoadDelegate): the session types fill in their login here.
		/// </summary>
		public virtual void ProcessAction()
		{
			if (EmbeddedContainer != null)
			{
				EmbeddedContainer.IsProcessing = false;
			}
		}

		public override void Disconnecting()
		{
			foreach (var page in pages)
			{
				if (page.WebBrowser != null)
				{
					page.WebBrowser.StopLoading(page.WebBrowser);
				}
			}

			base.Disconnecting();
		}

		public override void Terminate()
		{
			foreach (var page in pages.ToArray())
			{
				ClosePage(page);
			}

			base.Terminate();
		}

		protected override void DoFocusContent()
		{
			if (SelectedPage != null)
			{
				SelectedPage.FocusContent();
			}
		}

		#endregion
	}
}
