using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedLogViewController")]
	public class EmbeddedLogViewController : NSViewController
	{
		private NSTextView textView;
		private string log = string.Empty;

		public EmbeddedLogViewController()
		{
		}

		public EmbeddedLogViewController(IntPtr handle) : base(handle)
		{
		}

		/// <summary>The text of the log; setting it shows it.</summary>
		public string Log
		{
			get { return log; }
			set
			{
				log = value ?? string.Empty;
				if (textView != null)
				{
					NSApplication.SharedApplication.InvokeOnMainThread(() =>
					{
						textView.Value = log;
						textView.ScrollRangeToVisible(new NSRange(log.Length, 0));
					});
				}
			}
		}

		public override void LoadView()
		{
			var scrollView = new NSScrollView(new CGRect(0, 0, 600, 400))
			{
				HasVerticalScroller = true,
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
			};
			textView = new NSTextView(new CGRect(0, 0, 600, 400))
			{
				Editable = false,
				AutoresizingMask = NSViewResizingMask.WidthSizable,
				Value = log,
			};
			scrollView.DocumentView = textView;
			View = scrollView;
		}
	}
}
