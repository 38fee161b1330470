// LucidDecorator: the sign-in browser given to the cloud's authentication: it wraps the window that shows the sign-in
// page (AuthenticationWindow), remembers the address it was asked to open, and tells the sign-in each address the
// window goes to (Navigate), so that the sign-in can close it once the redirect address is reached.
using System;
using Daldevel.Cloud.ApiWrapper;

namespace Daldevel.RemoteDesktopManager
{
	public class LucidDecorator : IDaldevelAuthenticationBrowser
	{
		public LucidDecorator(IAuthenticationDialog authenticationWindow)
		{
			AuthenticationWindow = authenticationWindow;
		}

		public event DaldevelAuthenticationBrowserNavigatingEventHandler OnNavigating;

		public IAuthenticationDialog AuthenticationWindow { get; private set; }

		/// <summary>The address the sign-in asked to open.</summary>
		public string Url { get; private set; }

		public bool IsClosed { get; private set; }

		public void Open(string url)
		{
			Url = url;
			IsClosed = false;
		}

		public void Close()
		{
			IsClosed = true;
		}

		/// <summary>Called by the window as it goes to an address.</summary>
		public void Navigate(Uri uri)
		{
			OnNavigating?.Invoke(this, uri);
		}
	}
}
