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
