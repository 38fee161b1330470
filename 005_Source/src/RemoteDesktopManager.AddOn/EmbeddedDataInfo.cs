// Data to embed in the data source with an entry: a file path or the bytes, with the attachment sub type.
namespace RemoteDesktopManager.AddOn
{
	using System;

	[Serializable]
	public class EmbeddedDataInfo
	{
		public EmbeddedDataInfo()
		{
		}

		public EmbeddedDataInfo(string path, string dataID)
		{
			this.Path = path;
			this.DataID = dataID;
		}

		public string Path { get; set; }

		public string DataID { get; set; }

		public byte[] Data { get; set; }

		public string SubType { get; set; }
	}
}
