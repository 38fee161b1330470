/*
 * Exposes an empty BaseView subclass to Objective-C, constructible from a native handle or an
 * archive.
 */
using System;

using AppKit;
using Foundation;

using Daldevel.RemoteDesktopManager.Managers;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("EmbeddedHtmlEditorView")]
	public class EmbeddedHtmlEditorView : Client.BaseView
	{
        public EmbeddedHtmlEditorView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Runs when the view is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public EmbeddedHtmlEditorView(NSCoder coder) : base(coder)
        {
        }
    }
}
