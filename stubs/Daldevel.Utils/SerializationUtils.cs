// Stands in for Daldevel.Utils.SerializationUtils (the maker's XML serialization helpers).
using System;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.Utils
{
	public static class SerializationUtils
	{
		/// <summary>Reads an object from its XML form; with ignoreErrors, bad or empty text gives a new object.</summary>
		public static T LoadObjectFromString<T>(string xml, bool ignoreErrors) where T : new()
		{
			if (string.IsNullOrWhiteSpace(xml))
			{
				return new T();
			}

			try
			{
				using (var reader = new StringReader(xml))
				{
					return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
				}
			}
			catch (InvalidOperationException)
			{
				if (!ignoreErrors)
				{
					throw;
				}
				return new T();
			}
		}

		public static string SaveObjectToString<T>(T value)
		{
			using (var writer = new StringWriter())
			{
				new XmlSerializer(typeof(T)).Serialize(writer, value);
				return writer.ToString();
			}
		}
	}
}
