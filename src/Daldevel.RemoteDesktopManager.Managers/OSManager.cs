using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class OSManager
	{
		/// <summary>The entry's machine runs macOS (by the operating system of its information); false for no entry.</summary>
		public static bool IsMac(Connection connection)
		{
			return connection != null && connection.IsMac();
		}

		/// <summary>The entry's machine runs Windows (or its operating system is not known); false for no entry.</summary>
		public static bool IsWindows(Connection connection)
		{
			return connection != null && connection.IsWindows();
		}
	}
}
