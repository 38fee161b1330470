using System;
using AppKit;
using CoreGraphics;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
	public class DataSourceInfoViewController : BaseEmbeddedViewController
	{
		private const int ToolbarHeight = 28;

		private BaseConnectionDataSource dataSource;
		private ActionBar toolbar;
		private WebView webView;

		public DataSourceInfoViewController(BaseConnectionDataSource dataSource)
			: base((string)null)
		{
			this.dataSource = dataSource;
			Text = dataSource != null ? dataSource.Name : string.Empty;
		}

		/// <summary>Raised when the page shows another data source (the current one changed).</summary>
		public event EventHandler DataSourceChanged;

		public BaseConnectionDataSource DataSource
		{
			get { return dataSource; }
			set
			{
				if (ReferenceEquals(dataSource, value))
				{
					return;
				}

				dataSource = value;
				Text = dataSource != null ? dataSource.Name : string.Empty;
				RefreshInformation();
				DataSourceChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public ActionBar Toolbar
		{
			get
			{
				if (toolbar == null)
				{
					var unused = View;
				}

				return toolbar;
			}
		}

		public override void LoadView()
		{
			var view = new Client.BaseView();
			view.Frame = new CGRect(0, 0, 800, 600);

			toolbar = new ActionBar(new CGRect(0, view.Frame.Height - ToolbarHeight, view.Frame.Width, ToolbarHeight));
			toolbar.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
			view.AddSubview(toolbar);

			webView = new WebView(new CGRect(0, 0, view.Frame.Width, view.Frame.Height - ToolbarHeight), null, null);
			webView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
			view.AddSubview(webView);

			View = view;
			RefreshInformation();
		}

		/// <summary>Reads the information of the data source again and shows it.</summary>
		public virtual void RefreshInformation()
		{
			if (webView == null)
			{
				return;
			}

			var html = DataSourceInformationManager.Export(dataSource);
			webView.MainFrame.LoadHtmlString(html ?? string.Empty, (NSUrl)null);
		}
	}
}
