// RDMCore: facts of the running program that the shared code asks for, such as the language its text is shown in.
using System.Globalization;

namespace Daldevel.RemoteDesktopManager
{
	public static class RDMCore
	{
		/// <summary>
		/// The two-letter code of the language of the user interface ("en", "fr", ...).
		/// </summary>
		public static string Language
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; }
		}
	}
}
