namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SessionRecordingMode
	{
		Inherited,
		None,
		Optional,
		Mandatory,
		Required = Mandatory,
	}
}
