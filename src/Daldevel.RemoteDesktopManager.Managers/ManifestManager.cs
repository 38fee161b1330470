using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ManifestManager
	{
		public static string GetText(string manifestName)
		{
			return GetText(manifestName, Encoding.UTF8);
		}

		/// <summary>
		/// The text of the embedded resource whose name is, or ends with, the given name; empty when the program has none.
		/// </summary>
		public static string GetText(string manifestName, Encoding encoding)
		{
			if (string.IsNullOrEmpty(manifestName))
				return string.Empty;

			var assembly = typeof(ManifestManager).Assembly;
			var resourceName = assembly.GetManifestResourceNames()
				.FirstOrDefault(n => n == manifestName || n.EndsWith("." + manifestName, StringComparison.OrdinalIgnoreCase));

			if (resourceName == null)
			{
				LogManager.LogDebug("Embedded resource not found: " + manifestName);
				return string.Empty;
			}

			using (var stream = assembly.GetManifestResourceStream(resourceName))
			using (var reader = new StreamReader(stream, encoding ?? Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}
	}
}
