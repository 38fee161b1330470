namespace Client.Scaffolds
{
	using System.Linq;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Managers;
	using Foundation;

	public partial class SecurityConnectionModel
	{
		[Export("PasswordComplexityUsages")]
		public NSArray PasswordComplexityUsages
		{
			get { return UIHelper.GetEnumValues<PasswordComplexityUsage>(); }
		}

		[Export("PasswordComplexityUsageValue")]
		public EnumValueModel PasswordComplexityUsageValue
		{
			get
			{
				return this.PasswordComplexityUsages.ToManagedArray<EnumValueModel>().FirstOrDefault(m => m.Value == (int)this.SecurityConnection.PasswordComplexityUsageOverride)
					?? new EnumValueModel(this.SecurityConnection.PasswordComplexityUsageOverride);
			}
			set
			{
				this.Change("PasswordComplexityUsageValue", () => this.SecurityConnection.PasswordComplexityUsageOverride = value == null ? PasswordComplexityUsage.Default : (PasswordComplexityUsage)value.Value);
			}
		}

		/// <summary>
		/// The complexity the entry names, with the minimums the entry holds (those of its custom complexity); null when it names none.
		/// </summary>
		public PasswordComplexity GetPasswordComplexity()
		{
			var security = this.SecurityConnection;
			if (string.IsNullOrEmpty(security.PasswordComplexityId))
			{
				return null;
			}

			return new PasswordComplexity
			{
				ID = security.PasswordComplexityId,
				Name = PasswordComplexityManager.IsPasswordComplexityCustom(security.PasswordComplexityId) ? "Custom" : string.Empty,
				MinimumLengthCount = security.PasswordComplexityCustomMinimumLength,
				MinimumLowerCaseCount = security.PasswordComplexityCustomMinimumLowerCase,
				MinimumUpperCaseCount = security.PasswordComplexityCustomMinimumUpperCase,
				MinimumNumericCount = security.PasswordComplexityCustomMinimumNumeric,
				MinimumSymbolCount = security.PasswordComplexityCustomMinimumSymbol,
			};
		}
	}
}
