/*
 * Contact dashboard view that only forwards its handle and coder constructors to RDMBaseView, with
 * no outlets.
 */
using AppKit;
using Client.Controls;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("DashboardContactView")]
	public class DashboardContactView : RDMBaseView
	{
		public DashboardContactView (System.IntPtr handle) : base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public DashboardContactView (NSCoder coder) : base (coder)
		{
		}
		
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
