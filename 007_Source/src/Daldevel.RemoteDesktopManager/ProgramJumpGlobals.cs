// ProgramJumpGlobals: the entry list that locating an entry from its session selects in: the one a window set, else
// the main window's.
using Daldevel.RemoteDesktopManager.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public class ProgramJumpGlobals
	{
		private IConnectionSourceMac connectionSource;

		public IConnectionSourceMac ConnectionSource
		{
			get { return connectionSource ?? MainForm.Instance; }
			set { connectionSource = value; }
		}
	}
}
