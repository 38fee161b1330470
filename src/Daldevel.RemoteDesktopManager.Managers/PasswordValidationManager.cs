using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PasswordValidationManager
	{
		/// <summary>
		/// The rules of <paramref name="complexity"/> that the password does not meet (all of them with
		/// <paramref name="includeMetRequirements"/>), one per line.
		/// </summary>
		public static string GetWarningDetails(string password, PasswordComplexity complexity, bool includeMetRequirements)
		{
			if (complexity == null)
			{
				return string.Empty;
			}

			password = password ?? string.Empty;
			var lines = new List<string>();
			Add(lines, includeMetRequirements, password.Length, complexity.MinimumLengthCount, MsgResources.ThePasswordMustHaveAtLeastXCharacters);
			Add(lines, includeMetRequirements, password.Count(char.IsLower), complexity.MinimumLowerCaseCount, MsgResources.ThePasswordMustHaveAtLeastXLowerCaseCharacters);
			Add(lines, includeMetRequirements, password.Count(char.IsUpper), complexity.MinimumUpperCaseCount, MsgResources.ThePasswordMustHaveAtLeastXUpperCaseCharacters);
			Add(lines, includeMetRequirements, password.Count(char.IsDigit), complexity.MinimumNumericCount, MsgResources.ThePasswordMustHaveAtLeastXNumericCharacters);
			Add(lines, includeMetRequirements, password.Count(c => !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c)), complexity.MinimumSymbolCount, MsgResources.ThePasswordMustHaveAtLeastXSymbolCharacters);
			return string.Join("\n", lines);
		}

		private static void Add(List<string> lines, bool includeMetRequirements, int count, int minimum, string format)
		{
			if (minimum > 0 && (includeMetRequirements || count < minimum))
			{
				lines.Add(string.Format(format, minimum));
			}
		}
	}
}
