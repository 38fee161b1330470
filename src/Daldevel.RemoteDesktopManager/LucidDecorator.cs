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
