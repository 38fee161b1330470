/*
 * Declares a view class that can be created from a native handle or unarchived from a nib through
 * the Objective-C initWithCoder: initializer.
 */
using System;
using AppKit;
using Client;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("CustomVariableOptionEditorView")]
	public class CustomVariableOptionEditorView : BaseView
	{
		public CustomVariableOptionEditorView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public CustomVariableOptionEditorView (NSCoder coder) : base(coder)
		{
		}

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
