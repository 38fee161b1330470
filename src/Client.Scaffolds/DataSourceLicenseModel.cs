namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class DataSourceLicenseModel : ObservableModel
	{
		public DataSourceLicenseModel(DataSourceLicense dataSourceLicense)
		{
			this.DataSourceLicense = dataSourceLicense ?? new DataSourceLicense();
		}

		public DataSourceLicense DataSourceLicense { get; private set; }

		[Export("Serial")]
		public string Serial
		{
			get { return this.DataSourceLicense.Serial; }
			set { this.Change(nameof(this.Serial), () => this.DataSourceLicense.Serial = value); }
		}

		[Export("ProductName")]
		public string ProductName => this.DataSourceLicense.ProductName;

		[Export("LicenseDescription")]
		public string LicenseDescription => this.DataSourceLicense.LicenseDescription;

		[Export("Count")]
		public int Count => this.DataSourceLicense.Count;

		[Export("IsValid")]
		public bool IsValid => this.DataSourceLicense.IsValid;

		[Export("IsExpired")]
		public bool IsExpired => this.DataSourceLicense.IsExpired;

		[Export("IsInfinit")]
		public bool IsInfinit => this.DataSourceLicense.IsInfinit;

		[Export("IsSubscription")]
		public bool IsSubscription => this.DataSourceLicense.IsSubscription;
	}
}
