using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedGlobalLogListController")]
	public class EmbeddedGlobalLogListController : EmbeddedGlobalLogListView
	{
		public EmbeddedGlobalLogListController(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedGlobalLogListController()
		{
		}
	}
}
