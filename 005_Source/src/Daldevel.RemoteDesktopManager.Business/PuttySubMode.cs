// The sub-modes of a terminal (Putty) entry as stored in Connection.SubMode: the values of PuttyMode.
namespace Daldevel.RemoteDesktopManager.Business
{
	public static class PuttySubMode
	{
		public const int Telnet = (int)PuttyMode.Telnet;
	}
}
