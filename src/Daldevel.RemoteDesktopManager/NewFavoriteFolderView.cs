/*
 * Registers a view under an Objective-C name; both constructors only forward the native handle or
 * the archive to the base.
 */
using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NewFavoriteFolderView")]
	public class NewFavoriteFolderView : BaseView
	{
		public NewFavoriteFolderView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NewFavoriteFolderView(NSCoder coder) : base(coder)
		{
		}

		private void OnAllDispose()
		{
		}
	}
}
