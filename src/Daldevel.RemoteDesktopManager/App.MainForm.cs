using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class App
	{
		/// <summary>The main window (its navigation, filter and selection), or null before it is created.</summary>
		public static MainForm MainForm
		{
			get { return MainForm.Instance; }
		}
	}
}
