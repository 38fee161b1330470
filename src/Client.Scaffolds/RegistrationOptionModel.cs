namespace Client.Scaffolds
{
	using Foundation;

	public class RegistrationOptionModel : ObservableModel
	{
		public enum RegistrationOptionEdition
		{
			None = 0,
			EnterpriseTrial = 1,
			EnterpriseActive = 2,
			UseRDMO = 3,
			DataSourceRegistration = 4,
		}

		private RegistrationOptionEdition edition;
		private string email = string.Empty;
		private string name = string.Empty;
		private string serial = string.Empty;
		private string serialTrial = string.Empty;

		[Export("edition")]
		public RegistrationOptionEdition Edition
		{
			get { return this.edition; }
			set
			{
				this.WillChangeValue("useRDMO");
				this.WillChangeValue("isEnterpriseTrialEdition");
				this.WillChangeValue("isEnterpriseEdition");
				this.WillChangeValue("isDataSourceRegistration");
				this.Change("Edition", () => this.edition = value);
				this.DidChangeValue("isDataSourceRegistration");
				this.DidChangeValue("isEnterpriseEdition");
				this.DidChangeValue("isEnterpriseTrialEdition");
				this.DidChangeValue("useRDMO");
			}
		}

		[Export("email")]
		public string Email
		{
			get { return this.email; }
			set { this.Change("Email", () => this.email = value ?? string.Empty); }
		}

		[Export("name")]
		public string Name
		{
			get { return this.name; }
			set { this.Change("Name", () => this.name = value ?? string.Empty); }
		}

		[Export("serial")]
		public string Serial
		{
			get { return this.serial; }
			set { this.Change("Serial", () => this.serial = value ?? string.Empty); }
		}

		[Export("serialTrial")]
		public string SerialTrial
		{
			get { return this.serialTrial; }
			set { this.Change("SerialTrial", () => this.serialTrial = value ?? string.Empty); }
		}

		/// <summary>The licence comes with the user's cloud account.</summary>
		[Export("useRDMO")]
		public bool UseRDMO
		{
			get { return this.edition == RegistrationOptionEdition.UseRDMO; }
			set
			{
				if (value)
				{
					this.Edition = RegistrationOptionEdition.UseRDMO;
				}
				else if (this.edition == RegistrationOptionEdition.UseRDMO)
				{
					this.Edition = RegistrationOptionEdition.None;
				}
			}
		}

		[Export("isEnterpriseTrialEdition")]
		public bool IsEnterpriseTrialEdition => this.edition == RegistrationOptionEdition.EnterpriseTrial;

		[Export("isEnterpriseEdition")]
		public bool IsEnterpriseEdition => this.edition == RegistrationOptionEdition.EnterpriseActive;

		[Export("isDataSourceRegistration")]
		public bool IsDataSourceRegistration => this.edition == RegistrationOptionEdition.DataSourceRegistration;
	}
}
