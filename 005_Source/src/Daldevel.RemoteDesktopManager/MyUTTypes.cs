// MyUTTypes: the uniform type identifier of the program, under which its own pasteboard and drag types are named.
namespace Daldevel.RemoteDesktopManager
{
	public static class MyUTTypes
	{
		public const string UTTypeIdentifier = "com.daldevel.remotedesktopmanager";
	}
}
