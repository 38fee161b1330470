namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class DataSourceSettings
	{
		public PasswordComplexityTemplateUsage CustomUserPasswordTemplateUsage { get; set; }

		public string CustomUserPasswordTemplateID { get; set; } = string.Empty;

		public PasswordConfigurationTemplate[] PasswordConfigurationTemplates { get; set; } = new PasswordConfigurationTemplate[0];

		public int CustomUserPasswordMinimumLength { get; set; }

		public int CustomUserPasswordMinimumLowercase { get; set; }

		public int CustomUserPasswordMinimumUppercase { get; set; }

		public int CustomUserPasswordMinimumNumeric { get; set; }

		public int CustomUserPasswordMinimumSymbols { get; set; }

		public PasswordPwnedUsage CustomUserPasswordPwnedUsage { get; set; }
	}
}
