using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedIntelAMTViewController")]
	public class EmbeddedIntelAMTViewController : EmbeddedWebBrowserPagerViewController
	{
		private const int AmtPort = 16992;

		public EmbeddedIntelAMTViewController(EmbeddedConnectionResult embeddedConnectionResult)
			: base(embeddedConnectionResult, embeddedConnectionResult.Connection)
		{
			IgnoreCertificateErrors = true;
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			base.Setup(connection, openConnectionMode);
			return SetupUrl(Connection.Url, GetDefaultUrl(Connection.Host));
		}

		public override bool Connect()
		{
			if (WebBrowser == null)
			{
				OpenNewTab(Url);
				WebBrowser.FrameLoadDelegate = new EmbeddedWebBrowserFrameLoadDelegate(this, 0);
			}
			else
			{
				WebBrowser.Navigate(Url);
			}

			IsConnected = true;
			return true;
		}

		/// <summary>
		/// The address of the AMT web server of <paramref name="host"/>; a host given with its port keeps it.
		/// </summary>
		private static string GetDefaultUrl(string host)
		{
			if (string.IsNullOrWhiteSpace(host))
			{
				return null;
			}

			host = host.Trim();
			if (host.IndexOf("://", StringComparison.Ordinal) > 0)
			{
				return host;
			}

			return host.IndexOf(':') > 0 && host.IndexOf(']') < 0 ? "http://" + host : string.Format("http://{0}:{1}", host, AmtPort);
		}
	}
}
