namespace Daldevel.RemoteDesktopManager.Business
{
	public enum TouchMode
	{
		/// <summary>The entry (or its document) was exported to a file.</summary>
		Export
	}
}
