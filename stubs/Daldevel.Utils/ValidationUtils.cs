// Stands in for Daldevel.Utils.ValidationUtils (the maker's input checks).
using System.Text.RegularExpressions;

namespace Daldevel.Utils
{
	public static class ValidationUtils
	{
		private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

		public static bool IsValidEmailAddress(string email)
		{
			return !string.IsNullOrWhiteSpace(email) && EmailPattern.IsMatch(email.Trim());
		}
	}
}
