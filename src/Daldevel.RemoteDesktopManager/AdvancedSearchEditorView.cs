/*
 * Registers a Client.BaseView subclass with the Objective-C runtime, adding only native
 * construction paths.
 */
using AppKit;
using Foundation;
using System;

namespace Daldevel.RemoteDesktopManager
{
    [Register("AdvancedSearchEditorView")]
    public class AdvancedSearchEditorView : Client.BaseView
    {
		public AdvancedSearchEditorView (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Called when the view is unarchived from a nib or storyboard.
		/// </summary>
		[Export("initWithCoder:")]
		public AdvancedSearchEditorView(NSCoder coder) : base(coder)
		{
		}
	}
}
