using System;
using AppKit;
using CoreGraphics;

namespace RemoteDesktopManager
{
	public class ErrorWindowController : NSWindowController
	{
		public ErrorWindowController(Exception exception)
			: base(new NSWindow(new CGRect(0, 0, 600, 400), NSWindowStyle.Titled | NSWindowStyle.Closable | NSWindowStyle.Resizable, NSBackingStore.Buffered, false))
		{
			this.Exception = exception;

			this.Window.Title = exception?.GetType().Name ?? "Error";

			var details = new NSTextField(this.Window.ContentView.Bounds)
			{
				StringValue = exception?.ToString() ?? string.Empty,
				Editable = false,
				Selectable = true,
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
			};
			this.Window.ContentView.AddSubview(details);
		}

		public Exception Exception { get; private set; }
	}
}
