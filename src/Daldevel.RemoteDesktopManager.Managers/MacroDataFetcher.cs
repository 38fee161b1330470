using System;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class MacroDataFetcher
	{
		public static string ConvertToMacroTag(MacroValue value)
		{
			switch (value)
			{
				case MacroValue.EnhancedSession:
					return ",EnhancedMode=1";
				default:
					throw new ArgumentOutOfRangeException(nameof(value), value, null);
			}
		}
	}
}
