using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public abstract class EmbeddedWebLoginViewController : EmbeddedWebBrowserPagerViewController
	{
		private bool _isLoginFilled;

		protected EmbeddedWebLoginViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult, embeddedConnectionResult.Connection)
		{
		}

		public override bool Connect()
		{
			if (WebBrowser == null)
			{
				OpenNewTab(Url);
				WebBrowser.FrameLoadDelegate = new EmbeddedWebBrowserFrameLoadDelegate(this, 500);
			}
			else
			{
				WebBrowser.Navigate(Url);
			}

			IsConnected = true;
			return true;
		}

		public override void Reconnect()
		{
			_isLoginFilled = false;
			Connect();
		}

		public override void ProcessAction()
		{
			base.ProcessAction();

			var webConnection = WebConnection;
			if (_isLoginFilled || webConnection == null || !webConnection.AutoFillLogin || WebBrowser == null)
			{
				return;
			}

			bool submited;
			_isLoginFilled = WebBrowserManager.FillAutoLogin(WebBrowser, webConnection, false, out submited);
		}
	}
}
