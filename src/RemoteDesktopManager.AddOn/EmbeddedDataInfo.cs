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
