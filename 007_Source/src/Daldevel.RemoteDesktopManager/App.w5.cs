// The running Mac client's user interface: the main window as the navigation and filter code reach it.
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
