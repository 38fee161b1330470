using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	[XmlRoot("FileZilla3")]
	public class FileZilla3
	{
		/// <summary>
		/// The Servers sections of the file.
		/// </summary>
		[XmlElement("Servers")]
		public FileZilla3Servers[] Items { get; set; }
	}

	public class FileZilla3Servers
	{
		/// <summary>
		/// The sites at the top of the site manager (sites kept in folders are not listed).
		/// </summary>
		[XmlElement("Server")]
		public FileZilla3Server[] Server { get; set; }
	}

	public class FileZilla3Server
	{
		public string Host { get; set; }

		public string Name { get; set; }
	}
}
