/*
 * Registers a BaseView subclass with Objective-C, adding only the constructors AppKit uses to
 * create it.
 */
using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PlayListEditorView")]
	public class PlayListEditorView : BaseView
	{
        public PlayListEditorView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Used when the view is loaded from a nib or storyboard.
		/// </summary>
		[Export ("initWithCoder:")]
        public PlayListEditorView(NSCoder coder) : base(coder)
		{
		}

        void ReleaseDesignerOutlets()
        {
        }
    }
}
