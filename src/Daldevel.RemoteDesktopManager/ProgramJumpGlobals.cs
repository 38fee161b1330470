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
