using System.Xml;
using System.Xml.Linq;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
	public static class SecurityProviderExtensions
	{
		/// <summary>The text is an entry in clear (its XML), not text still encrypted by the provider.</summary>
		public static bool IsDecrypted(this ISecurityProvider provider, string data)
		{
			if (string.IsNullOrWhiteSpace(data))
			{
				return false;
			}

			var text = data.TrimStart();
			if (!text.StartsWith("<"))
			{
				return false;
			}

			try
			{
				var root = XDocument.Parse(text).Root;
				return root != null && root.Name.LocalName == "Connection";
			}
			catch (XmlException)
			{
				return false;
			}
		}
	}
}
