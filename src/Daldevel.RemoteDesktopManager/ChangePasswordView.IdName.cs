namespace Daldevel.RemoteDesktopManager
{
	public partial class ChangePasswordView
	{
		public const string IdName = "ChangePasswordView";
	}
}
