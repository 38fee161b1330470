// What the address bar of a web page tab drives: history, navigation to the typed address, reload, stop.
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
	public interface IWebBrowserToolbarController
	{
		bool CanGoBack { get; }

		bool CanGoForward { get; }

		WebView WebBrowser { get; }

		void GoBack();

		void GoForward();

		void Navigate();

		void RefreshPage();

		void Stop();
	}
}
