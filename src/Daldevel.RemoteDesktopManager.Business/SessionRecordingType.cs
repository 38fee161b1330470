namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SessionRecordingType
	{
		Desktop,
		Terminal,
	}
}
