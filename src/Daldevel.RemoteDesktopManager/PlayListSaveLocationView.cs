/*
 * Registers a BaseView subclass with Objective-C and provides the constructors used when wrapping
 * a native handle or unarchiving it.
 */
using System;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PlayListSaveLocationView")]
	public class PlayListSaveLocationView : BaseView
	{
		public PlayListSaveLocationView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PlayListSaveLocationView(NSCoder coder) : base(coder)
		{
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
