// Stands in for Daldevel.Protocols' GoogleDriveClient: the OAuth 2.0 sign-in of a Google Drive account (code with
// PKCE verifier, or refresh token) that gives the refresh token the program keeps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Protocols
{
	public partial class GoogleDriveClient
	{
		// Google's OAuth 2.0 token endpoint.
		public const string TokenEndpoint = "https://oauth2.googleapis.com/token";

		private const string VerifierCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-._~";

		[DataContract]
		private sealed class TokenResponse
		{
			[DataMember(Name = "access_token")] public string AccessToken;
			[DataMember(Name = "refresh_token")] public string RefreshToken;
			[DataMember(Name = "expires_in")] public int ExpiresIn;
			[DataMember(Name = "error")] public string Error;
			[DataMember(Name = "error_description")] public string ErrorDescription;
		}

		public string Host { get; set; }

		public string Auth_RedirectUri { get; set; }
		public string Auth_AuthCode { get; set; }
		public string Auth_ClientId { get; set; }
		public string Auth_ClientSecret { get; set; }
		public string Auth_CodeVerifier { get; set; }
		public string Auth_RefreshToken { get; set; }

		// Only an HTTP proxy can carry these requests.
		public ProxyType ProxyType { get; set; }
		public string ProxyHost { get; set; }
		public int ProxyPort { get; set; }
		public string ProxyUser { get; set; }
		public SecretString ProxyPassword { get; set; }

		public string AccessToken { get; private set; }
		public DateTime AccessTokenExpiry { get; private set; }
		public string LastError { get; private set; }

		public event EventHandler Connected;

		// Raised when a Connect fails.
		public event EventHandler Disconnected;

		// Asked when the server's certificate is not trusted; with no handler, the connection is refused.
		public event SslCertificateVerifyEventHandler SslCertificateVerify;

		// Fills the buffer with a PKCE code verifier: random characters among the 66 that RFC 7636 allows.
		public void GenerateCodeVerifier(byte[] buffer)
		{
			if (buffer == null)
				return;
			var random = new byte[buffer.Length];
			using (var generator = RandomNumberGenerator.Create())
				generator.GetBytes(random);
			for (int i = 0; i < buffer.Length; i++)
				buffer[i] = (byte)VerifierCharacters[random[i] % VerifierCharacters.Length];
		}

		// Exchanges the authorization code (or else the refresh token) for tokens; Connected follows a success.
		public CompletionCode Connect()
		{
			var code = ConnectCore();
			if (code != CompletionCode.Success)
				Disconnected?.Invoke(this, EventArgs.Empty);
			return code;
		}

		private CompletionCode ConnectCore()
		{
			var form = new Dictionary<string, string>
			{
				{ "client_id", Auth_ClientId ?? string.Empty },
				{ "client_secret", Auth_ClientSecret ?? string.Empty },
			};
			if (!string.IsNullOrEmpty(Auth_AuthCode))
			{
				form["grant_type"] = "authorization_code";
				form["code"] = Auth_AuthCode;
				form["redirect_uri"] = Auth_RedirectUri ?? string.Empty;
				if (!string.IsNullOrEmpty(Auth_CodeVerifier))
					form["code_verifier"] = Auth_CodeVerifier;
			}
			else if (!string.IsNullOrEmpty(Auth_RefreshToken))
			{
				form["grant_type"] = "refresh_token";
				form["refresh_token"] = Auth_RefreshToken;
			}
			else
			{
				LastError = "No authorization code nor refresh token.";
				return CompletionCode.AuthenticationFailed;
			}

			try
			{
				TokenResponse token;
				using (var http = new HttpClient(CreateHandler()))
				using (var response = http.PostAsync(TokenEndpoint, new FormUrlEncodedContent(form)).GetAwaiter().GetResult())
				{
					var body = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					token = (TokenResponse)new DataContractJsonSerializer(typeof(TokenResponse)).ReadObject(new MemoryStream(body));
					if (!response.IsSuccessStatusCode || string.IsNullOrEmpty(token.AccessToken))
					{
						LastError = token.ErrorDescription ?? token.Error ?? response.ReasonPhrase;
						return response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired ? CompletionCode.ProxyFailed : CompletionCode.AuthenticationFailed;
					}
				}

				AccessToken = token.AccessToken;
				AccessTokenExpiry = DateTime.UtcNow.AddSeconds(token.ExpiresIn);
				if (!string.IsNullOrEmpty(token.RefreshToken))
					Auth_RefreshToken = token.RefreshToken;
				Auth_AuthCode = null;
			}
			catch (Exception ex)
			{
				LastError = ex.GetBaseException().Message;
				return ex.GetBaseException() is System.Net.Sockets.SocketException ? CompletionCode.ConnectionFailed : CompletionCode.Failed;
			}

			Connected?.Invoke(this, EventArgs.Empty);
			return CompletionCode.Success;
		}

		public string GetRefreshToken()
		{
			return Auth_RefreshToken;
		}

		private HttpClientHandler CreateHandler()
		{
			var handler = new HttpClientHandler();
			handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) =>
			{
				if (errors == System.Net.Security.SslPolicyErrors.None)
					return true;
				var verify = SslCertificateVerify;
				if (verify == null)
					return false;
				var code = (errors & System.Net.Security.SslPolicyErrors.RemoteCertificateNameMismatch) != 0 ? SslCertificateVerifyCode.NameMismatch
					: (errors & System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors) != 0 ? SslCertificateVerifyCode.Untrusted
					: SslCertificateVerifyCode.Invalid;
				return verify(this, code, certificate) != SslCertificateVerifyResponse.Disable;
			};
			if (ProxyType != ProxyType.None && !string.IsNullOrEmpty(ProxyHost))
			{
				if (ProxyType != ProxyType.Http && ProxyType != ProxyType.Http10 && ProxyType != ProxyType.HttpDigest)
					throw new NotSupportedException("Only an HTTP proxy can be used for Google Drive.");
				var proxy = new WebProxy(ProxyHost, ProxyPort > 0 ? ProxyPort : 80);
				if (!string.IsNullOrEmpty(ProxyUser))
					proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword.ToPlain());
				handler.Proxy = proxy;
				handler.UseProxy = true;
			}
			return handler;
		}
	}
}
