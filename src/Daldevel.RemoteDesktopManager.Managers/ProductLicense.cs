namespace Daldevel.RemoteDesktopManager.Managers
{
	// ProductLicense: what a serial stands for: the product, its type (free, trial, site...) and the description the
	// registration screens show. The vendor's serial format is not part of this code, so RegistrationManager decodes none.
	public class ProductLicense
	{
		public enum ProductNames
		{
			Unknown,
			RemoteDesktopManager,
			WebRemoteDesktop,
			ManagementSite,
			CustomerManagementSite,
		}

		public enum ProductTypes
		{
			Free,
			Trial,
			Standard,
			Site,
			Subscription,
		}

		public ProductLicense(ProductNames product, ProductTypes type)
		{
			Product = product;
			Type = type;
		}

		public ProductNames Product { get; private set; }

		public ProductTypes Type { get; private set; }

		public string GetDescription()
		{
			var product = Product == ProductNames.RemoteDesktopManager ? "Remote Desktop Manager" : Product.ToString();
			return Type == ProductTypes.Free ? product + " Free" : product + " (" + Type + ")";
		}
	}
}
