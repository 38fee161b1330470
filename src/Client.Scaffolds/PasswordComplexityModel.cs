namespace Client.Scaffolds
{
	using Daldevel.RemoteDesktopManager.Business;
	using Foundation;

	public class PasswordComplexityModel : ObservableModel
	{
		public PasswordComplexityModel(PasswordComplexity passwordComplexity)
		{
			this.PasswordComplexity = passwordComplexity ?? new PasswordComplexity();
		}

		public PasswordComplexity PasswordComplexity { get; private set; }

		[Export("Name")]
		public string Name
		{
			get { return this.PasswordComplexity.Name; }
			set { this.Change("Name", () => this.PasswordComplexity.Name = value); }
		}

		[Export("MinimumLengthCount")]
		public int MinimumLengthCount
		{
			get { return this.PasswordComplexity.MinimumLengthCount; }
			set { this.Change("MinimumLengthCount", () => this.PasswordComplexity.MinimumLengthCount = value); }
		}

		[Export("MinimumLowerCaseCount")]
		public int MinimumLowerCaseCount
		{
			get { return this.PasswordComplexity.MinimumLowerCaseCount; }
			set { this.Change("MinimumLowerCaseCount", () => this.PasswordComplexity.MinimumLowerCaseCount = value); }
		}

		[Export("MinimumUpperCaseCount")]
		public int MinimumUpperCaseCount
		{
			get { return this.PasswordComplexity.MinimumUpperCaseCount; }
			set { this.Change("MinimumUpperCaseCount", () => this.PasswordComplexity.MinimumUpperCaseCount = value); }
		}

		[Export("MinimumNumericCount")]
		public int MinimumNumericCount
		{
			get { return this.PasswordComplexity.MinimumNumericCount; }
			set { this.Change("MinimumNumericCount", () => this.PasswordComplexity.MinimumNumericCount = value); }
		}

		[Export("MinimumSymbolCount")]
		public int MinimumSymbolCount
		{
			get { return this.PasswordComplexity.MinimumSymbolCount; }
			set { this.Change("MinimumSymbolCount", () => this.PasswordComplexity.MinimumSymbolCount = value); }
		}
	}
}
