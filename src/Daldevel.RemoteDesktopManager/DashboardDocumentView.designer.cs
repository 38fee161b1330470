using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("DashboardDocumentView")]
	partial class DashboardDocumentView
	{
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
