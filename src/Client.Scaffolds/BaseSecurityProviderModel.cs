namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business.DataSources;
	using Foundation;

	public class BaseSecurityProviderModel : NSObject
	{
		public BaseSecurityProviderModel(BaseSecurityProvider securityProvider)
		{
			this.SecurityProvider = securityProvider;
		}

		public BaseSecurityProvider SecurityProvider { get; private set; }

		[Export("Name")]
		public string Name => this.SecurityProvider?.Name ?? string.Empty;

		[Export("BaseSecurityProviderDescription")]
		public string BaseSecurityProviderDescription
		{
			get
			{
				switch (this.Name)
				{
					case NoSecurityProvider.ProviderName:
						return "The entries are kept with the built-in encryption of the data source.";
					case BasicSecurityProvider.ProviderName:
						return "The entries are encrypted with the basic key of the data source.";
					case "SharedPassword":
						return "The entries are encrypted with a passphrase shared by every user of the data source; each user enters it once on each device.";
					case "SharedPasswordLegacy":
						return "The entries are encrypted with a shared passphrase (former format).";
					case "Certificate":
						return "The entries are encrypted with a key protected by a certificate; each user needs the certificate and its private key.";
					default:
						return this.Name;
				}
			}
		}
	}
}
