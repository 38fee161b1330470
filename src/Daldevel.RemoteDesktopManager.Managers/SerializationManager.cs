using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class SerializationManager
	{
		private static XmlSerializer CreateSerializer(Type type, Type[] extraTypes)
		{
			return extraTypes == null || extraTypes.Length == 0 ? new XmlSerializer(type) : new XmlSerializer(type, extraTypes);
		}

		public static string SaveObjectToString(object value)
		{
			if (value == null)
				return null;

			var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
			using (var writer = new StringWriter())
			using (var xmlWriter = XmlWriter.Create(writer, settings))
			{
				CreateSerializer(value.GetType(), null).Serialize(xmlWriter, value);
				xmlWriter.Flush();
				return writer.ToString();
			}
		}

		public static byte[] SaveObjectToBytes(object value)
		{
			var text = SaveObjectToString(value);
			return text == null ? new byte[0] : Encoding.UTF8.GetBytes(text);
		}

		public static void SaveObjectToFile(string fileName, object value)
		{
			var directory = Path.GetDirectoryName(fileName);
			if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
				Directory.CreateDirectory(directory);

			// Written beside and moved over, so that a failure never leaves half a file.
			var temp = fileName + ".tmp";
			File.WriteAllText(temp, SaveObjectToString(value) ?? string.Empty, new UTF8Encoding(false));

			if (File.Exists(fileName))
				File.Delete(fileName);

			File.Move(temp, fileName);
		}

		public static object LoadObjectFromString(string text, Type type, bool throwException = true, Type[] extraTypes = null)
		{
			if (string.IsNullOrEmpty(text))
				return null;

			try
			{
				using (var reader = new StringReader(text))
				{
					return CreateSerializer(type, extraTypes).Deserialize(reader);
				}
			}
			catch (InvalidOperationException e)
			{
				if (throwException)
					throw;

				LogManager.LogSilentError(e);
				return null;
			}
		}

		public static T LoadObjectFromString<T>(string text, bool throwOnError = true)
		{
			var value = LoadObjectFromString(text, typeof(T), throwOnError);
			return value == null ? default(T) : (T)value;
		}

		public static object LoadObjectFromBytes(byte[] data, Type type, bool throwException = true)
		{
			if (data == null || data.Length == 0)
				return null;

			return LoadObjectFromString(Encoding.UTF8.GetString(data), type, throwException);
		}

		public static T LoadObjectFromBytes<T>(byte[] data, bool throwException = true)
		{
			var value = LoadObjectFromBytes(data, typeof(T), throwException);
			return value == null ? default(T) : (T)value;
		}

		public static object LoadObjectFromFile(string fileName, Type type, bool throwException = true)
		{
			if (!File.Exists(fileName))
			{
				if (throwException)
					throw new FileNotFoundException(fileName);

				return null;
			}

			return LoadObjectFromString(File.ReadAllText(fileName, Encoding.UTF8), type, throwException);
		}

		public static T LoadObjectFromFile<T>(string fileName, bool throwException = true)
		{
			var value = LoadObjectFromFile(fileName, typeof(T), throwException);
			return value == null ? default(T) : (T)value;
		}
	}
}
