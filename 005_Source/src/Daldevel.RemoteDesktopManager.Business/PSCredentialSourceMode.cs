// PSCredentialSourceMode: where a PowerShell-driven entry (Hyper-V, inventory report) takes its credentials from:
// the default of the session, or the user name and password typed in the entry itself (Inline).
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum PSCredentialSourceMode
	{
		Default = 0,
		Inline = 1,
	}
}
