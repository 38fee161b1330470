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
