using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class LocalizationManager
	{
		/// <summary>
		/// The culture the program started with, before any language option applies.
		/// </summary>
		public static CultureInfo InitialCultureInfo { get; private set; } = CultureInfo.CurrentUICulture;

		/// <summary>
		/// The strings that callers read through the manager (labels of the installation paths).
		/// </summary>
		public static LocalizedResources Resources { get; } = new LocalizedResources();

		/// <summary>
		/// Records the culture of the system as the program starts; the strings of the program are English.
		/// </summary>
		public static void Initialize()
		{
			InitialCultureInfo = CultureInfo.CurrentUICulture;
		}

		/// <summary>
		/// The culture of a name ("fr", "de-DE"); the initial one when the name is empty or unknown.
		/// </summary>
		public static CultureInfo CreateCultureInfo(string cultureName)
		{
			if (string.IsNullOrWhiteSpace(cultureName))
			{
				return InitialCultureInfo;
			}

			try
			{
				return CultureInfo.GetCultureInfo(cultureName.Trim());
			}
			catch (CultureNotFoundException)
			{
				return InitialCultureInfo;
			}
		}

		/// <summary>
		/// The text of an enum value: its [Description], else the words of its name ("SecureNote" -> "Secure Note").
		/// </summary>
		public static string GetEnumText<T>(T value) where T : struct
		{
			return TranslateEnum(value);
		}

		public static string TranslateEnum(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}

			var name = value.ToString();
			var field = value.GetType().IsEnum ? value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static) : null;
			var description = field != null ? field.GetCustomAttribute<DescriptionAttribute>() : null;

			if (description != null && !string.IsNullOrEmpty(description.Description))
			{
				return description.Description;
			}

			return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ").Replace('_', ' ').Trim();
		}
	}

	public class LocalizedResources
	{
		public string MstscInstallationPathLabel => "Remote Desktop Connection path";
	}
}
