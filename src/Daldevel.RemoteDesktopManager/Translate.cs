using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public static class Translate
	{
		/// <summary>The translation of the key, or the key itself.</summary>
		public static string Key(string key)
		{
			if (string.IsNullOrEmpty(key))
			{
				return key ?? string.Empty;
			}

			var bundle = NSBundle.MainBundle;
			var text = bundle != null ? bundle.LocalizedString(key, key, null) : null;
			return string.IsNullOrEmpty(text) ? key : text;
		}

		/// <summary>The translation of an English text (gettext style).</summary>
		public static string _(string text)
		{
			return Key(text);
		}
	}
}
