using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class DataSourceStore
	{
		/// <summary>The name of the data source that a first start creates.</summary>
		public const string DefaultDataSourceName = "Local Data Source";

		private const string TypeAttribute = "Type";

		private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

		/// <summary>
		/// Holds one data source for the serializer: the data source types name a pregenerated serializer assembly
		/// that does not exist here, so they are never the root of a document.
		/// </summary>
		public class Holder<T> where T : BaseConnectionDataSource
		{
			public T DataSource { get; set; }
		}

		public static string FileName
		{
			get { return Path.Combine(FileManager.LocalApplicationDirectory, "DataSources" + FileManager.XmlExtensionDotted); }
		}

		/// <summary>Fills the list with the saved data sources, or with the default one when none was ever saved.</summary>
		public static void Load(List<BaseConnectionDataSource> dataSources)
		{
			dataSources.Clear();

			if (!File.Exists(FileName))
			{
				dataSources.Add(CreateDefaultDataSource());
				Save(dataSources);
				return;
			}

			XDocument document;
			try
			{
				document = XDocument.Load(FileName);
			}
			catch (Exception e)
			{
				// A damaged file is set aside; the data sources are to be added again.
				LogManager.LogSilentError(e);
				File.Copy(FileName, FileName + ".bak", true);
				return;
			}

			foreach (var element in document.Root.Elements())
			{
				var dataSource = Read(element);
				if (dataSource != null)
				{
					dataSources.Add(dataSource);
				}
			}
		}

		/// <summary>The data sources of a file written by Save (a data source exported from another computer).</summary>
		public static BaseConnectionDataSource[] LoadFile(string fileName)
		{
			var document = XDocument.Load(fileName);
			return document.Root.Elements().Select(Read).Where(d => d != null).ToArray();
		}

		/// <summary>Writes the data sources, each stamped as saved by this version of the program.</summary>
		public static void Save(IEnumerable<BaseConnectionDataSource> dataSources)
		{
			var root = new XElement("DataSources");
			foreach (var dataSource in dataSources.Where(d => d != null))
			{
				try
				{
					dataSource.VersionStamp = ApplicationManager.Version;
					root.Add(Write(dataSource));
				}
				catch (InvalidOperationException e)
				{
					LogManager.LogSilentError(e);
				}
			}

			Directory.CreateDirectory(Path.GetDirectoryName(FileName));
			new XDocument(root).Save(FileName);
		}

		/// <summary>The data source of a first start: the entries in Connections.xml in the data folder.</summary>
		public static BaseConnectionDataSource CreateDefaultDataSource()
		{
			var dataSource = new XmlConnectionDataSource
			{
				ID = Guid.NewGuid(),
				Name = DefaultDataSourceName,
				IsDefault = true
			};

			dataSource.SetDefaultSettings();
			return dataSource;
		}

		private static XElement Write(BaseConnectionDataSource dataSource)
		{
			var type = dataSource.GetType();
			var holder = Activator.CreateInstance(typeof(Holder<>).MakeGenericType(type));
			holder.GetType().GetProperty("DataSource").SetValue(holder, dataSource);

			var document = new XDocument();
			using (var writer = document.CreateWriter())
			{
				SerializerFor(type).Serialize(writer, holder);
			}

			var element = new XElement("DataSource", document.Root.Elements());
			element.SetAttributeValue(TypeAttribute, type.FullName);
			return element;
		}

		private static BaseConnectionDataSource Read(XElement element)
		{
			var typeName = (string)element.Attribute(TypeAttribute);
			var type = string.IsNullOrEmpty(typeName) ? null : typeof(BaseConnectionDataSource).Assembly.GetType(typeName);
			if (type == null || !typeof(BaseConnectionDataSource).IsAssignableFrom(type) || type.IsAbstract)
			{
				LogManager.LogSilentError("Unknown data source type in " + FileName + ": " + typeName);
				return null;
			}

			try
			{
				var serializer = SerializerFor(type);
				var holderDocument = new XElement(HolderElementName(type), element.Elements());
				using (var reader = holderDocument.CreateReader())
				{
					var holder = serializer.Deserialize(reader);
					return (BaseConnectionDataSource)holder.GetType().GetProperty("DataSource").GetValue(holder);
				}
			}
			catch (InvalidOperationException e)
			{
				LogManager.LogSilentError(e);
				return null;
			}
		}

		private static string HolderElementName(Type type)
		{
			return "HolderOf" + type.Name;
		}

		private static XmlSerializer SerializerFor(Type type)
		{
			lock (serializers)
			{
				XmlSerializer serializer;
				if (!serializers.TryGetValue(type, out serializer))
				{
					serializer = new XmlSerializer(typeof(Holder<>).MakeGenericType(type), new XmlRootAttribute(HolderElementName(type)));
					serializers[type] = serializer;
				}

				return serializer;
			}
		}
	}
}
