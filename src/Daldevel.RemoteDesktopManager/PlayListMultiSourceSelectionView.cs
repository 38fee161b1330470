/*
 * Registers a BaseView subclass for native use and provides the handle and coder constructors
 * needed to wrap or unarchive it.
 */
using System;
using Client;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PlayListMultiSourceSelectionView")]
	public class PlayListMultiSourceSelectionView : BaseView
	{
		public PlayListMultiSourceSelectionView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PlayListMultiSourceSelectionView(NSCoder coder) : base(coder)
		{
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
