using Foundation;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
	public static class WebViewExtensions
	{
		/// <summary>The document of the main frame as text; empty before anything is loaded.</summary>
		public static string GetDocumentText(this WebView webView)
		{
			var data = webView?.MainFrame?.DataSource?.Data;
			return data == null ? string.Empty : data.ToString(NSStringEncoding.UTF8).ToString();
		}
	}
}
