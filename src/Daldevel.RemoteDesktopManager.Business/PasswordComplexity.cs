using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[Serializable]
	public class PasswordComplexity
	{
		public string ID { get; set; } = string.Empty;

		public string Name { get; set; } = string.Empty;

		public int MinimumLengthCount { get; set; }

		public int MinimumLowerCaseCount { get; set; }

		public int MinimumUpperCaseCount { get; set; }

		public int MinimumNumericCount { get; set; }

		public int MinimumSymbolCount { get; set; }

		/// <summary>True when it names no complexity and asks nothing of a password.</summary>
		public bool IsEmpty()
		{
			return string.IsNullOrEmpty(this.ID)
				&& this.MinimumLengthCount == 0
				&& this.MinimumLowerCaseCount == 0
				&& this.MinimumUpperCaseCount == 0
				&& this.MinimumNumericCount == 0
				&& this.MinimumSymbolCount == 0;
		}
	}
}
