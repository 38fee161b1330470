namespace Daldevel.RemoteDesktopManager
{
	public partial class CompareView
	{
		public const string IdName = "CompareView";
	}
}
