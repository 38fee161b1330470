using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("MarkdownEditorViewController")]
	public class MarkdownEditorViewController : BaseViewController
	{
		private string _text = string.Empty;

		public MarkdownEditorViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MarkdownEditorViewController(NSCoder coder) : base(coder)
		{
		}

		public MarkdownEditorViewController() : base("MarkdownEditorView", NSBundle.MainBundle)
		{
		}

		/// <summary>The Markdown source.</summary>
		[Export("text")]
		public string Text
		{
			get { return _text; }
			set
			{
				WillChangeValue("text");
				_text = value ?? string.Empty;
				DidChangeValue("text");
			}
		}

		/// <summary>A text view of the Markdown source, filling the controller's view.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var text = new AppKit.NSTextView(View.Bounds);
			text.AutoresizingMask = AppKit.NSViewResizingMask.WidthSizable | AppKit.NSViewResizingMask.HeightSizable;
			text.Bind("value", this, "text", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(text);
		}
	}
}
