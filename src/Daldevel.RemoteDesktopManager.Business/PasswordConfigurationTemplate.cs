using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class PasswordConfigurationTemplate
	{
		public string ID { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public int MinimumLength { get; set; }

		public int MinimumLowercase { get; set; }

		public int MinimumUppercase { get; set; }

		public int MinimumNumeric { get; set; }

		public int MinimumSymbols { get; set; }

		/// <summary>The rules of the template, as the password check takes them.</summary>
		public PasswordComplexity ToComplexity()
		{
			return new PasswordComplexity
			{
				ID = ID,
				Name = Name,
				MinimumLengthCount = MinimumLength,
				MinimumLowerCaseCount = MinimumLowercase,
				MinimumUpperCaseCount = MinimumUppercase,
				MinimumNumericCount = MinimumNumeric,
				MinimumSymbolCount = MinimumSymbols,
			};
		}
	}
}
