/*
 * Registers a native view class with no outlets and no behaviour of its own; both constructors
 * only pass through to BaseView for creation from a handle or from a designer archive.
 */
using System;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AddFromTemplateGroupView")]
	public class AddFromTemplateGroupView : BaseView
	{
		#region Constructors
		public AddFromTemplateGroupView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AddFromTemplateGroupView(NSCoder coder) : base(coder)
		{
		}
        #endregion

		void ReleaseDesignerOutlets()
		{
		}
	}
}
