using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public static class NibHelper
	{
		/// <summary>The nib name to load for <paramref name="nibName"/> on this system: its variant for the running major version when the bundle has one, else the name itself.</summary>
		public static string GetIdForCurrentOS(string nibName)
		{
			if (string.IsNullOrEmpty(nibName))
			{
				return nibName;
			}

			var variant = nibName + "_" + NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major;
			return NSBundle.MainBundle.PathForResource(variant, "nib") != null ? variant : nibName;
		}
	}
}
