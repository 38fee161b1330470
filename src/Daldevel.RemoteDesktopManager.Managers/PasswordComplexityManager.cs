using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PasswordComplexityManager
	{
		/// <summary>The ID that names the complexity whose rules the entry holds itself.</summary>
		public const string CustomPasswordComplexityID = "00000000-0000-0000-0000-000000000001";

		public static bool IsPasswordComplexityCustom(string passwordComplexityID)
		{
			return string.Equals(passwordComplexityID, CustomPasswordComplexityID, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>True when the password meets every minimum of the complexity (or when there is no complexity).</summary>
		public static bool CheckPasswordComplexity(string password, PasswordComplexity complexity)
		{
			if (complexity == null)
			{
				return true;
			}

			password = password ?? string.Empty;
			return password.Length >= complexity.MinimumLengthCount
				&& password.Count(char.IsLower) >= complexity.MinimumLowerCaseCount
				&& password.Count(char.IsUpper) >= complexity.MinimumUpperCaseCount
				&& password.Count(char.IsDigit) >= complexity.MinimumNumericCount
				&& password.Count(c => !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c)) >= complexity.MinimumSymbolCount;
		}
	}
}
