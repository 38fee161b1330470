namespace Daldevel.RemoteDesktopManager
{
	public static class ClientConstant
	{
		/// <summary>The command that runs the executable named in its first argument with the rest of the arguments.</summary>
		public const string MacCommand = "/usr/bin/env";
	}
}
