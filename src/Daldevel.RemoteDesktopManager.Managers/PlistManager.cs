using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class PlistManager
	{
		/// <summary>Reads the property list in <paramref name="path"/>; returns its root value.</summary>
		public static object ReadPlist(string path)
		{
			var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
			using (var reader = XmlReader.Create(path, settings))
			{
				var document = XDocument.Load(reader);
				var root = document.Root;
				if (root == null)
				{
					return null;
				}

				if (root.Name.LocalName == "plist")
				{
					root = root.Elements().FirstOrDefault();
				}

				return root == null ? null : ReadValue(root);
			}
		}

		private static object ReadValue(XElement element)
		{
			switch (element.Name.LocalName)
			{
				case "dict":
					return ReadDictionary(element);
				case "array":
					return element.Elements().Select(ReadValue).ToList();
				case "string":
					return element.Value;
				case "integer":
					long integer;
					return long.TryParse(element.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out integer) ? (object)integer : element.Value;
				case "real":
					double real;
					return double.TryParse(element.Value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out real) ? (object)real : element.Value;
				case "true":
					return true;
				case "false":
					return false;
				case "date":
					DateTime date;
					return DateTime.TryParse(element.Value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date) ? (object)date : element.Value;
				case "data":
					return Convert.FromBase64String(string.Concat(element.Value.Where(c => !char.IsWhiteSpace(c))));
				default:
					return element.Value;
			}
		}

		private static Dictionary<string, object> ReadDictionary(XElement element)
		{
			var dictionary = new Dictionary<string, object>();
			string key = null;
			foreach (var child in element.Elements())
			{
				if (child.Name.LocalName == "key")
				{
					key = child.Value;
					continue;
				}

				if (key != null)
				{
					dictionary[key] = ReadValue(child);
					key = null;
				}
			}

			return dictionary;
		}
	}
}
