/*
 * Takes the issuer, signing key set, and authorize and token endpoint addresses from a discovery
 * response once, at construction, and exposes them through read-only properties; the fields are
 * never reassigned afterwards.
 */
using Microsoft.IdentityModel.Tokens;
namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
    public class Endpoints
    {
        private readonly string _authorizeEndpoint;

        private readonly string _issuer;

        private readonly JsonWebKeySet _keySet;

        private readonly string _tokenEndpoint;

        /// <summary>
        /// A null discovery argument throws on the first member read.
        /// </summary>
        public Endpoints(DiscoveryResponse discovery)
        {
            _keySet = discovery.KeySet;
            _issuer = discovery.Issuer;
            _authorizeEndpoint = discovery.AuthorizeEndpoint;
            _tokenEndpoint = discovery.TokenEndpoint;
        }


        public string AuthorizeEndpoint => _authorizeEndpoint;

        public string Issuer => _issuer;

        public JsonWebKeySet KeySet => _keySet;

        public string TokenEndpoint => _tokenEndpoint;
    }
}
