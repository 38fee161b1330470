namespace Daldevel.RemoteDesktopManager.Business
{
	public enum BackupConnectionType
	{
		None = 0,
		/// <summary>The vendor's cloud (Remote Desktop Manager Online).</summary>
		RDMO = 1,
		/// <summary>The online backup and a local file export.</summary>
		Both = 2,
		/// <summary>An XML file of the entries in the backup folder.</summary>
		FileExport = 3,
		/// <summary>An HTML page that lists the entries, in the backup folder.</summary>
		HtmlExport = 4
	}
}
