// Stands in for Daldevel.Cloud.ApiWrapper, the maker's client library for its cloud: the sign-in settings and
// the credentials that a completed sign-in gives, and the browser an application gives for the sign-in page.
using System;
using System.Net;

namespace Daldevel.Cloud.ApiWrapper
{
	/// <summary>Where and how to sign in (OpenID Connect authority, client id, redirect URI, proxy).</summary>
	public class DaldevelAuthenticationContext
	{
		public string Authority { get; set; }

		public string ClientID { get; set; }

		public string RedirectUri { get; set; }

		/// <summary>Ask the user to sign in again even when a session cookie is there.</summary>
		public bool ForcePrompt { get; set; }

		public IWebProxy WebProxy { get; set; }

		/// <summary>The scopes asked for at sign-in.</summary>
		public string[] Scope { get; set; } = { "openid", "profile", "offline_access" };

		/// <summary>The browser that shows the sign-in page; none when the application gives none.</summary>
		public IDaldevelAuthenticationBrowser Browser { get; set; }
	}

	/// <summary>Called before the sign-in browser goes to an address.</summary>
	public delegate void DaldevelAuthenticationBrowserNavigatingEventHandler(IDaldevelAuthenticationBrowser browser, Uri uri);

	/// <summary>The browser an application gives for the sign-in page.</summary>
	public interface IDaldevelAuthenticationBrowser
	{
		event DaldevelAuthenticationBrowserNavigatingEventHandler OnNavigating;

		void Open(string url);

		void Close();
	}

	/// <summary>The tokens and identity from a completed sign-in.</summary>
	public class DaldevelLoginCredentials
	{
		public DaldevelLoginCredentials(string userID, string accessToken, string refreshToken, string name, DaldevelAuthenticationContext context)
		{
			UserID = userID;
			AccessToken = accessToken;
			RefreshToken = refreshToken;
			Name = name;
			Context = context;
		}

		public string UserID { get; private set; }

		public string AccessToken { get; private set; }

		public string RefreshToken { get; private set; }

		public string Name { get; private set; }

		public DaldevelAuthenticationContext Context { get; private set; }
	}
}
