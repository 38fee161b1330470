using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public interface IAuthenticationDialog
	{
		DialogResult ShowDialog();
	}
}
