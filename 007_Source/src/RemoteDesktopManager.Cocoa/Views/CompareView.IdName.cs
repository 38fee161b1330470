// Nib name of the CompareView, as its controller loads it.
namespace Daldevel.RemoteDesktopManager
{
	public partial class CompareView
	{
		public const string IdName = "CompareView";
	}
}
