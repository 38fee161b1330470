using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public class FrmMain
	{
		private FrmMain()
		{
		}

		public static FrmMain Default { get; } = new FrmMain();

		/// <summary>The list of entries of the main window; null before the window is created.</summary>
		public static ConnectionListView ConnectionListView
		{
			get
			{
				var mainForm = MainForm.Instance;
				return mainForm != null && mainForm.Navigation != null ? mainForm.Navigation.View : null;
			}
		}

		public Services.UIService UIService
		{
			get { return (Services.UIService)Kernel.UIService; }
		}
	}
}
