using System;
using System.Diagnostics;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class MacWebBrowserService : IWebBrowserService
	{
		public string ServiceName
		{
			get { return @"Web Browser Service"; }
		}

		public ConnectionResult OpenBrowser(string url)
		{
			return OpenBrowser(null, null, url, OptionManager.Options.DefaultWebBrowserApplication, OpenConnectionMode.Normal);
		}

		public ConnectionResult OpenBrowser(string url, WebBrowserApplication application)
		{
			return OpenBrowser(null, null, url, application, OpenConnectionMode.Normal);
		}

		public ConnectionResult OpenBrowser(Connection connection, WebConnection webConnection, string url, WebBrowserApplication webBrowserApplication, OpenConnectionMode openConnectionMode)
		{
			if (string.IsNullOrWhiteSpace(url))
			{
				return null;
			}

			try
			{
				var address = connection == null ? url.Trim() : Kernel.VariableService.ReplaceVariables(url.Trim(), true, false, connection);
				if (address.IndexOf("://", StringComparison.Ordinal) < 0)
				{
					address = new UriBuilder(address).Uri.AbsoluteUri;
				}

				Process process = null;
				var applicationName = GetApplicationName(webBrowserApplication);
				if (applicationName == null)
				{
					if (!NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(address)))
					{
						Kernel.UIService.ShowErrorMessage(string.Format(MsgResources.UnableToExecuteTheWebBrowserX, address), false);
						return null;
					}
				}
				else
				{
					if (string.IsNullOrEmpty(NSWorkspace.SharedWorkspace.FullPathForApplication(applicationName)))
					{
						Kernel.UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, applicationName), false);
						return null;
					}

					var arguments = string.Format("-a \"{0}\" \"{1}\"", applicationName, address.Replace("\"", "%22"));
					if (webConnection != null && webConnection.PrivateSession)
					{
						arguments += GetPrivateSessionArgument(webBrowserApplication);
					}

					process = Process.Start(new ProcessStartInfo("/usr/bin/open", arguments) { UseShellExecute = false });
				}

				return connection == null
					? null
					: new ConnectionResult(ConnectionType.Web, connection, openConnectionMode, process);
			}
			catch (Exception ex)
			{
				Kernel.LogService.LogInfo(ex.ToString());
				Kernel.UIService.ShowErrorMessage(string.Format(MsgResources.UnableToExecuteTheWebBrowserX, url), false);
			}

			return null;
		}

		/// <summary>
		/// The application of a named browser; null for the system's default browser.
		/// </summary>
		private static string GetApplicationName(WebBrowserApplication application)
		{
			switch (application)
			{
				case WebBrowserApplication.Firefox:
					return @"Firefox";
				case WebBrowserApplication.GoogleChrome:
					return @"Google Chrome";
				case WebBrowserApplication.Opera:
					return @"Opera";
				case WebBrowserApplication.Safari:
					return @"Safari";
				default:
					return null;
			}
		}

		private static string GetPrivateSessionArgument(WebBrowserApplication application)
		{
			switch (application)
			{
				case WebBrowserApplication.Firefox:
					return @" --args -private-window";
				case WebBrowserApplication.GoogleChrome:
					return @" --args --incognito";
				case WebBrowserApplication.Opera:
					return @" --args -private";
				default:
					return string.Empty;
			}
		}
	}
}
