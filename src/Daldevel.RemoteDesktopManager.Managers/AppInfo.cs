using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class AppInfo
	{
		private static readonly Process currentProcess = Process.GetCurrentProcess();

		/// <summary>The process of this program.</summary>
		public static Process CurrentProcess
		{
			get { return currentProcess; }
		}
	}
}
