namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class VmrcConfigurationModel : ObservableModel
	{
		public VmrcConfigurationModel(VmrcConfiguration configuration)
		{
			this.Configuration = configuration ?? new VmrcConfiguration();
		}

		public VmrcConfiguration Configuration { get; private set; }

		[Export("Hostname")]
		public string Hostname
		{
			get { return this.Configuration.Hostname; }
			set { this.Change("Hostname", () => this.Configuration.Hostname = value); }
		}

		[Export("UserName")]
		public string UserName
		{
			get { return this.Configuration.UserName; }
			set { this.Change("UserName", () => this.Configuration.UserName = value); }
		}

		[Export("Password")]
		public string Password
		{
			get { return this.Configuration.Password; }
			set { this.Change("Password", () => this.Configuration.Password = value); }
		}

		[Export("Domain")]
		public string Domain
		{
			get { return this.Configuration.Domain; }
			set { this.Change("Domain", () => this.Configuration.Domain = value); }
		}

		[Export("VMid")]
		public string VMid
		{
			get { return this.Configuration.VMid; }
			set { this.Change("VMid", () => this.Configuration.VMid = value); }
		}

		[Export("VMName")]
		public string VMName
		{
			get { return this.Configuration.VMName; }
			set { this.Change("VMName", () => this.Configuration.VMName = value); }
		}

		[Export("PromptForVMName")]
		public bool PromptForVMName
		{
			get { return this.Configuration.PromptForVMName; }
			set { this.Change("PromptForVMName", () => this.Configuration.PromptForVMName = value); }
		}

		public string ToXml()
		{
			return this.Configuration.ToXml();
		}
	}
}
