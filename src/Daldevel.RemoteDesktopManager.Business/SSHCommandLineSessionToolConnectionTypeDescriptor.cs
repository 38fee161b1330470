namespace Daldevel.RemoteDesktopManager.Business
{
	// The session tool that runs a command line on the host of an entry through SSH.
	public class SSHCommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
	{
		public SSHCommandLineSessionToolConnectionTypeDescriptor()
			: base(SessionToolConnectionType.SSHCommandLine, "SSH Command Line", "SessionToolSSHCommandLine")
		{
		}
	}
}
