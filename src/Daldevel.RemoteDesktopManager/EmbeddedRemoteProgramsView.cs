/*
 * An AppKit view, registered by name with the Objective-C runtime, that only supplies the handle
 * and coder constructors native code uses to create it.
 */
using System;
using Foundation;
using AppKit;
using Client;
using Client.Controls;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedRemoteProgramsView")]
	public class EmbeddedRemoteProgramsView : BaseView
	{

		public EmbeddedRemoteProgramsView(IntPtr handle) : base(handle)
		{ }

		[Export("initWithCoder:")]
		public EmbeddedRemoteProgramsView(NSCoder coder) : base(coder)
		{ }

		void ReleaseDesignerOutlets()
		{}

	}
}
