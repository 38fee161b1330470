using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("DashboardDataEntryView")]
	partial class DashboardDataEntryView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
