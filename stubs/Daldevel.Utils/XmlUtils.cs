// Stands in for Daldevel.Utils.XmlUtils (the maker's XML helpers).
using System.Linq;
using System.Xml.Linq;

namespace Daldevel.Utils
{
	public static class XmlUtils
	{
		/// <summary>Removes every element with one of these names from the XML text and returns the text.</summary>
		public static string RemoveNodes(string xml, string[] nodeNames)
		{
			if (string.IsNullOrEmpty(xml) || nodeNames == null || nodeNames.Length == 0)
			{
				return xml;
			}

			var document = XDocument.Parse(xml, LoadOptions.PreserveWhitespace);
			var names = nodeNames.ToList();
			document.Descendants().Where(e => names.Contains(e.Name.LocalName)).ToList().ForEach(e => e.Remove());
			return document.Declaration != null ? document.Declaration + document.ToString(SaveOptions.DisableFormatting) : document.ToString(SaveOptions.DisableFormatting);
		}
	}
}
