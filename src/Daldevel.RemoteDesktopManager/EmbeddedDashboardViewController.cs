using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedDashboardViewController")]
	public class EmbeddedDashboardViewController : BaseEmbeddedViewController
	{
		public EmbeddedDashboardViewController(IntPtr handle)
			: base(handle)
		{
		}
	}
}
