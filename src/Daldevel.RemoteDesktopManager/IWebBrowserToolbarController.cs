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
