// Which display of the remote Mac an Apple Remote Desktop (VNC) entry shows: as the options say, the one used last, or a chosen one.
namespace Daldevel.RemoteDesktopManager
{
	public enum VncSelectDisplayType
	{
		Default,
		Previous,
		Custom,
	}
}
