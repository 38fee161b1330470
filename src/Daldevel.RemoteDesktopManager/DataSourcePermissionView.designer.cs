namespace Daldevel.RemoteDesktopManager
{
	using System.CodeDom.Compiler;
	using Foundation;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using Client;
	using ObjCRuntime;

	[Register("DataSourcePermissionView")]
	public class DataSourcePermissionView : BaseView
	{
		public DataSourcePermissionView(nint handle) : base(handle)
		{
		}
        [Export("initWithCoder:")]
		public DataSourcePermissionView(NSCoder coder) : base(coder)
		{
        }
	}
}
