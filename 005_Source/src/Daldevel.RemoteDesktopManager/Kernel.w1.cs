// Kernel: the program's identifier, the prefix of its own pasteboard and drag types.
namespace Daldevel.RemoteDesktopManager
{
	public static partial class Kernel
	{
		public static string AppIdentifier
		{
			get { return MyUTTypes.UTTypeIdentifier; }
		}
	}
}
