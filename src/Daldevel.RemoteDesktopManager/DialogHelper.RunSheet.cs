using System.Windows.Forms;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	public static partial class DialogHelper
	{
		/// <summary>Shows the controller as a modal sheet of the main window and returns how it ended.</summary>
		public static DialogResult RunSheet(BaseViewController controller)
		{
			return RunSheetForController(controller);
		}
	}
}
