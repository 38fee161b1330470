// IAuthenticationDialog: a sign-in browser shown as a modal dialog; OK once the sign-in reached its redirect address.
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager
{
	public interface IAuthenticationDialog
	{
		DialogResult ShowDialog();
	}
}
