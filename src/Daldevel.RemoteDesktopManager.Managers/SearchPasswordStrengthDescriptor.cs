using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class SearchPasswordStrengthDescriptor : SearchDescriptor
	{
		public SearchPasswordStrengthDescriptor()
			: base(SearchItemType.PasswordStrength, "Password strength")
		{
		}

		/// <summary>The strength levels 1 to 4 of the password quality meter, in words.</summary>
		private static readonly string[] StrengthItems = { "Very weak", "Weak", "Good", "Strong" };

		public string[] GetPasswordStrengthItems()
		{
			return StrengthItems.ToArray();
		}
	}
}
