// Constants: the characters a custom variable name may hold (letters, digits, underscore and the $ that frame it).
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
