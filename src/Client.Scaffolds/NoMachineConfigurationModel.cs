namespace Client.Scaffolds
{
	using RemoteDesktopManager.AddOn;
	using Foundation;

	public class NoMachineConfigurationModel : ObservableModel
	{
		public NoMachineConfigurationModel(NoMachineConfiguration configuration)
		{
			this.Configuration = configuration ?? new NoMachineConfiguration();
		}

		public NoMachineConfiguration Configuration { get; private set; }

		[Export("Profile")]
		public string Profile
		{
			get { return this.Configuration.Profile; }
			set
			{
				this.WillChangeValue("isValid");
				this.Change("Profile", () => this.Configuration.Profile = value);
				this.DidChangeValue("isValid");
			}
		}

		/// <summary>The profile to open; the settings can be saved when it is set (bound through IsNotNullNorEmpty).</summary>
		[Export("isValid")]
		public string IsValid
		{
			get { return this.Configuration.Profile; }
		}

		public string ToXml()
		{
			return this.Configuration.ToXml();
		}
	}
}
