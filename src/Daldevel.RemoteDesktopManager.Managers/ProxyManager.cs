/*
 * Applies the user's default proxy option to outgoing HTTP objects. The option's setting type
 * picks the system proxy, no proxy, or a custom proxy built from the stored address, port and
 * bypass list. Proxy credentials come either from the option or from the current user's defaults.
 * The ApplyProxy overloads assign the result to a request, a client or a web service proxy and log
 * any exception at debug level instead of throwing. GetWebProxy returns the same choice for
 * callers that assign it themselves.
 */
using System;
using System.Net;
using System.Web.Services.Protocols;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ProxyManager
    {
        /// <summary>
        ///     Apply proxy settings to the webRequest
        /// </summary>
        public static void ApplyProxy(WebRequest request)
        {
            if (request == null)
                return;

            try
            {
                // A setting type outside the three cases leaves the request's proxy untouched.
                switch (OptionManager.Options.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.SystemProxy:
                        request.Proxy = GetDefaultWebProxy();
                        // For the system and no-proxy cases the request also sends the current
                        // user's credentials to the target server; the custom case leaves that
                        // setting as it was.
                        request.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.NoProxy:
                        // A null proxy makes the request connect directly.
                        request.Proxy = null;
                        request.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.CustomProxy:
                        request.Proxy = GetCustomWebProxy();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }

        /// <summary>
        ///     Apply proxy settings to the webClient
        /// </summary>
        public static void ApplyProxy(WebClient client)
        {
            if (client == null)
                return;

            try
            {
                // Same mapping as the WebRequest overload, applied to the client, including the
                // credential rule.
                switch (OptionManager.Options.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.SystemProxy:
                        client.Proxy = GetDefaultWebProxy();
                        client.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.NoProxy:
                        client.Proxy = null;
                        client.UseDefaultCredentials = true;
                        break;
                    case ProxySettingType.CustomProxy:
                        client.Proxy = GetCustomWebProxy();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }

        public static void ApplyProxy(HttpWebClientProtocol webServices)
        {
            if (webServices == null)
                return;

            try
            {
                switch (OptionManager.Options.DefaultProxy.ProxySettingType)
                {
                    case ProxySettingType.SystemProxy:
                        // Only the proxy is set here; the service's credential settings are left
                        // as they were.
                        webServices.Proxy = GetDefaultWebProxy();
                        break;
                    case ProxySettingType.NoProxy:
                        webServices.Proxy = new WebProxy(); // null would leave the system proxy
                        break;
                    case ProxySettingType.CustomProxy:
                        webServices.Proxy = GetCustomWebProxy();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }
        }

        public static IWebProxy GetCustomWebProxy()
        {
            // The port is joined to the host by BusinessHelper.AddPortToHost before the proxy is
            // built.
            string fullAddress = Business.BusinessHelper.AddPortToHost(OptionManager.Options.DefaultProxy.Address, OptionManager.Options.DefaultProxy.Port);

            IWebProxy proxy;
            if (!string.IsNullOrEmpty(OptionManager.Options.DefaultProxy.BypassList))
            {
                // The bypass list is semicolon-separated and empty pieces are dropped, e.g.
                // "a.local;;b.local" gives two entries.
                var bypasslist = OptionManager.Options.DefaultProxy.BypassList.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                proxy = new WebProxy(fullAddress, OptionManager.Options.DefaultProxy.BypassOnLocal, bypasslist);
            }
            else
            {
                proxy = new WebProxy(fullAddress, OptionManager.Options.DefaultProxy.BypassOnLocal);
            }
            // Both constructors honour BypassOnLocal; the credentials set here are the ones used
            // to authenticate to the proxy.
            proxy.Credentials = GetNetworkCredential();

            return proxy;
        }

        public static IWebProxy GetDefaultWebProxy()
        {
            // Takes the proxy configured for the system and attaches the same credentials as the
            // custom proxy.
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            proxy.Credentials = GetNetworkCredential();

            return proxy;
        }

        private static NetworkCredential GetNetworkCredential()
        {
            NetworkCredential credential;

            // With UseSpecificCredential the stored domain, user name and password are used;
            // otherwise the current user's default network credentials are used.
            if (OptionManager.Options.DefaultProxy.UseSpecificCredential)
            {
                credential = new NetworkCredential();

                credential.Domain = OptionManager.Options.DefaultProxy.Domain;
                credential.UserName = OptionManager.Options.DefaultProxy.UserName;
                credential.Password = OptionManager.Options.DefaultProxy.Password;
            }
            else
            {
                credential = CredentialCache.DefaultNetworkCredentials;
            }

            return credential;
        }

        public static IWebProxy GetWebProxy()
        {
            switch (OptionManager.Options.DefaultProxy.ProxySettingType)
            {
                case ProxySettingType.SystemProxy:
                    return GetDefaultWebProxy();
                case ProxySettingType.NoProxy:
                    // Null here and for any unknown type means there is no proxy object to assign.
                    return null;
                case ProxySettingType.CustomProxy:
                    return GetCustomWebProxy();
            }

            return null;
        }
    }
}
