using IdentityModel.Client;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.WebAuthentication
{
	public class DiscoveryResponse
	{
		public DiscoveryResponse(DiscoveryDocumentResponse response)
		{
			Issuer = response.Issuer;
			AuthorizeEndpoint = response.AuthorizeEndpoint;
			TokenEndpoint = response.TokenEndpoint;
			KeySet = response.KeySet == null ? null : new Microsoft.IdentityModel.Tokens.JsonWebKeySet(JsonConvert.SerializeObject(response.KeySet));
		}

		public static implicit operator DiscoveryResponse(DiscoveryDocumentResponse response)
		{
			return response == null ? null : new DiscoveryResponse(response);
		}

		public string Issuer { get; private set; }

		public string AuthorizeEndpoint { get; private set; }

		public string TokenEndpoint { get; private set; }

		public Microsoft.IdentityModel.Tokens.JsonWebKeySet KeySet { get; private set; }
	}
}
