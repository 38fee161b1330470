// UIService as the check-in/check-out actions call it: the state images of the entry list drawn again.
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager.Services
{
	public partial class UIService
	{
		/// <summary>Draws the state images (checked out, locked...) of the entry list again, after the states changed.</summary>
		public void RefreshStateImageSmallList()
		{
			var mainForm = MainForm.Instance;
			if (mainForm != null && mainForm.Navigation != null && mainForm.Navigation.View != null)
			{
				mainForm.Navigation.View.Refresh();
			}
		}
	}
}
