/*
 * Registers an AppKit view subclass of BaseView with the Objective-C runtime as
 * ExportConnectionsView, so native code can create it.
 */
using System;
using Client;
using Foundation;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	#region Import_ExportConnectionsView

	[Register("ExportConnectionsView")]
	public class ExportConnectionsView : BaseView
	{
		/// <summary>
		/// Used when the runtime wraps an existing native object by its handle.
		/// </summary>
		public ExportConnectionsView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the view is loaded from an archive such as a nib.
		/// </summary>
		[Export("initWithCoder:")]
		public ExportConnectionsView(NSCoder coder) : base(coder)
		{
		}

		private void ReleaseDesignerOutlets()
		{
		}
	}

	#endregion
}
