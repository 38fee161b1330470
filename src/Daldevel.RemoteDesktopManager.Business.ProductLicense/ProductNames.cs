namespace Daldevel.RemoteDesktopManager.Business.ProductLicense
{
	public static class ProductNames
	{
		public const string CustomerManagementSite = "CustomerManagementSite";
		public const string ManagementSite = "ManagementSite";
		public const string ManagementSiteTrial = "ManagementSiteTrial";
		public const string ServiceProvider = "ServiceProvider";
	}

	public class LicenseInfo
	{
		public LicenseInfo(string productName, bool isFree)
		{
			this.ProductName = productName;
			this.IsFree = isFree;
		}

		// When the license ends (null: it does not end).
		public System.DateTime? ExpirationDate { get; set; }

		public bool IsFree { get; private set; }

		public string ProductName { get; private set; }
	}
}
