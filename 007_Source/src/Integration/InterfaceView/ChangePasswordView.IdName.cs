// Nib name of the ChangePasswordView, as its controller loads it.
namespace Daldevel.RemoteDesktopManager
{
	public partial class ChangePasswordView
	{
		public const string IdName = "ChangePasswordView";
	}
}
