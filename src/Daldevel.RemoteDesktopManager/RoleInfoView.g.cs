using Foundation;
using System;
using System.CodeDom.Compiler;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("RoleInfoView")]
	public class RoleInfoView : BaseView
	{
		public RoleInfoView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public RoleInfoView (NSCoder coder) : base (coder)
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
