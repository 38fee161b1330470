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

		/// <summary>The nib's text view of the Markdown source.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var text = new AppKit.NSTextView();
			text.Bind("value", this, "text", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(text);
		}
	}
}
