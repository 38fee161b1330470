namespace Daldevel.RemoteDesktopManager
{
	public static partial class Constants
	{
		public static class EditVariables
		{
			public const string VarNameCharacterString = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_$";
		}
	}
}
