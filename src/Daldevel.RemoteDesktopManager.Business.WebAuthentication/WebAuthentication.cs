using System;
using IdentityModel;
using IdentityModel.Client;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Daldevel.RemoteDesktopManager.Managers;
#if __MACOS__ && __UNIFIED__
using MonoMac.Foundation;
#else
using Foundation;
#endif
using Daldevel.Cloud.ApiWrapper;
using Daldevel.RemoteDesktopManager.Services;
using Newtonsoft.Json;

#if __MACOS__ && __UNIFIED__
    using NSString = MonoMac.Foundation.NSString;
    using NSValue = MonoMac.Foundation.NSValue;
#else
using NSString = Foundation.NSString;
using NSValue = Foundation.NSValue;

#endif

namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    public class WebAuthentication
    {
        private readonly DaldevelAuthenticationContext _context;
        private string _state;
        private string _nonce;
        public WebAuthentication(DaldevelAuthenticationContext context)
        {
            this._context = context;
        }

        private DaldevelAuthenticationContext AuthenticationContext => _context;

        public DaldevelLoginCredentials Authenticate()
        {
            var endpoint = GetEndpoint();

            var cookies = GetCookies(endpoint.AuthorizeEndpoint);
            if (cookies.Count == 0 || AuthenticationContext.ForcePrompt)
            {
                return AuthenticateMobile(endpoint);
            }

            //Try silent connect
            var codeChallenge = GenerateCodeChallenge();
            var startUrl = CreateStartUrl(endpoint, codeChallenge);

            var hclient = GetHttpClient(cookies);
            var redirectResult = hclient.GetAsync(new Uri(startUrl)).Result;
            var redirectUri = redirectResult.RequestMessage.RequestUri.ToString();

            if (!redirectResult.IsSuccessStatusCode || !redirectUri.Contains(AuthenticationContext.RedirectUri))
            {
                return AuthenticateMobile(endpoint);
            }
            else
            {
                return AuthenticateSilent(redirectUri, endpoint, codeChallenge);
            }
        }

        public (string, string) RefreshToken(string token)
        {
            var endpoint = GetEndpoint();
            var client = GetHttpClient();

            try
            {
                var refreshResult = client.RequestRefreshTokenAsync(new RefreshTokenRequest()
                {
                    Address = endpoint.TokenEndpoint,
                    ClientId = AuthenticationContext.ClientID,
                    ClientCredentialStyle = ClientCredentialStyle.PostBody,
                    RefreshToken = token,
                    Parameters = new Dictionary<string, string>() { },
                }).Result;

                if (!refreshResult.IsError)
                {
                    return (refreshResult.RefreshToken, refreshResult.AccessToken);
                }

                return ("", "");
            }
            catch (Exception e) 
            { 
                LogManager.LogDebug(e, false); 
                return ("", ""); 
            }

        }

        private HttpClient GetHttpClient(CookieContainer cookies = null)
        {
            var hasCustomHandler = false;
            var handler = new HttpClientHandler();
            if (AuthenticationContext.WebProxy != null)
            {
                hasCustomHandler = true;
                handler.Proxy = AuthenticationContext.WebProxy;
                handler.UseProxy = true;
            }

            if (cookies != null)
            {
                hasCustomHandler = true;
                handler.CookieContainer = cookies;
            }

            if (hasCustomHandler == false)
            {
                return new HttpClient();
            }

            return new HttpClient(handler);
        }
        private string GenerateCodeChallenge()
        {
            string code_verifier;

            code_verifier = CryptoRandom.CreateUniqueId(32);

            return code_verifier;
        }

        private Endpoints GetEndpoint()
        {
            var endpointTask = GetHttpClient().GetDiscoveryDocumentAsync(new DiscoveryDocumentRequest()
            {
                Address = AuthenticationContext.Authority,
                Policy = new DiscoveryPolicy(),
            });
            var endpoint = endpointTask.Result;

            if (endpoint.IsError)
            {
                throw new Exception();
            }

            return new Endpoints(endpoint);
        }
    

        private DaldevelLoginCredentials AuthenticateSilent(string url, Endpoints endpoint, string codeChallenge)
        {
            AuthorizeResponse authResponse = new AuthorizeResponse(url);

            if (string.IsNullOrEmpty(_state) || !string.Equals(authResponse.State, _state, StringComparison.Ordinal))
            {
                return null;
            }

            var client = GetHttpClient();

            var tokenResult = client.RequestAuthorizationCodeTokenAsync(new AuthorizationCodeTokenRequest()
            {
                Address = endpoint.TokenEndpoint,
                ClientId = AuthenticationContext.ClientID,
                ClientCredentialStyle = ClientCredentialStyle.PostBody,
                Code = authResponse.Code,
                RedirectUri = AuthenticationContext.RedirectUri,
                CodeVerifier = codeChallenge,
                Parameters = new Dictionary<string, string>() { },
            }).Result;

            var result = IdentityTokenValidator.ValidateIdentityToken(tokenResult.IdentityToken, AuthenticationContext.ClientID, endpoint);

            if (result == null)
            {
                return null;
            }
            else if (string.IsNullOrEmpty(_nonce) || !string.Equals(result.GetClaimValue("nonce"), _nonce, StringComparison.Ordinal))
            {
                return null;
            }
            else
            {
                return new Cloud.ApiWrapper.DaldevelLoginCredentials(result.GetClaimValue("sub"),
                    tokenResult.AccessToken,
                    tokenResult.RefreshToken,
                    result.GetClaimValue("name"),
                    AuthenticationContext);
            }
        }

        private string CreateStartUrl(Endpoints endpoint, string code_verifier)
        {
            string codeChallenge;
            using (var sha256 = System.Security.Cryptography.SHA256.Create())
            {
                codeChallenge = IdentityModel.Base64Url.Encode(sha256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(code_verifier)));
            }

            _state = CryptoRandom.CreateUniqueId(16);
            _nonce = CryptoRandom.CreateUniqueId(16);

            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                ["response_type"] = OidcConstants.ResponseTypes.Code,
                ["state"] = _state,
                ["nonce"] = _nonce,
                ["code_challenge"] = codeChallenge,
                ["code_challenge_method"] = OidcConstants.CodeChallengeMethods.Sha256,
                ["client_id"] = AuthenticationContext.ClientID,
                ["scope"] = String.Join(" ", AuthenticationContext.Scope),
                ["redirect_uri"] = AuthenticationContext.RedirectUri
            };

            if (this.AuthenticationContext.ForcePrompt)
            {
                parameters.Add("prompt", "login");
            }

            return new RequestUrl(endpoint.AuthorizeEndpoint)
                .Create(parameters);
        }


        private DaldevelLoginCredentials AuthenticateMobile(Endpoints endpoint)
        {
            var code_verifier = GenerateCodeChallenge();
            var startUrl = CreateStartUrl(endpoint, code_verifier);
            var browser = AuthenticationContext.Browser;

            if (browser == null) return null;
            var redirectUri = string.Empty;

            DaldevelAuthenticationBrowserNavigatingEventHandler eventHandler = (b, u) =>
            {
                if (u.ToString().Contains(AuthenticationContext.RedirectUri))
                {
                    redirectUri = u.ToString();
                    b.Close();
                }
            };

            browser.OnNavigating += eventHandler;

            browser.Open(startUrl);
            var result = ((IAuthenticationDialog)browser).ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
                return this.AuthenticateSilent(redirectUri, endpoint, code_verifier);


            return null;
        }

        private CookieContainer GetCookies(string url)
        {
            var cookieJar = new CookieContainer();
            var foundationCookies = CookiesManager.GetCookies(new NSUrl(url));

            if (foundationCookies.Any())
            {
                var cookieVal = string.Join<string>(",", foundationCookies.Select(x => string.Format("{0}={1}", x.Name, x.Value)));
                cookieJar.SetCookies(new Uri(url), cookieVal);
            }

            return cookieJar;
        }
    }
}
