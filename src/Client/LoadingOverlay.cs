using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client
{
	[Register("LoadingOverlay")]
	public class LoadingOverlay : NSView
	{
		private readonly NSProgressIndicator _progressIndicator = new NSProgressIndicator();
		private readonly NSTextField _label = NSTextField.CreateLabel(string.Empty);

		public LoadingOverlay()
		{
			Setup();
		}

		public LoadingOverlay(CGRect frameRect) : base(frameRect)
		{
			Setup();
		}

		public LoadingOverlay(IntPtr handle) : base(handle)
		{
			Setup();
		}

		[Export("initWithCoder:")]
		public LoadingOverlay(NSCoder coder) : base(coder)
		{
			Setup();
		}

		/// <summary>What is being loaded, shown under the progress indicator.</summary>
		[Export("labelValue")]
		public string LabelValue
		{
			get { return _label.StringValue; }
			set
			{
				WillChangeValue("labelValue");
				_label.StringValue = value ?? string.Empty;
				DidChangeValue("labelValue");
			}
		}

		private void Setup()
		{
			AddSubview(_progressIndicator);
			AddSubview(_label);
		}
	}
}
