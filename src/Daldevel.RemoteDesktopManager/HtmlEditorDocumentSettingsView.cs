/*
 * Declares the registered view type for the HTML editor document settings; it only supplies the
 * native-handle and nib-decoding constructors and adds no behaviour of its own.
 */
using System;

using AppKit;
using Foundation;

using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("HtmlEditorDocumentSettingsView")]
	public class HtmlEditorDocumentSettingsView : Client.BaseView
	{
        public HtmlEditorDocumentSettingsView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public HtmlEditorDocumentSettingsView(NSCoder coder) : base(coder)
        {
        }
    }
}
