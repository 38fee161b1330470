using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Daldevel;

namespace Client
{
	[Register("HeaderView")]
	public class HeaderView : NSView
	{
		#region Fields

		private readonly NSImageView _imageView = new NSImageView(new CGRect(12, 8, 48, 48));
		private readonly NSTextField _titleField = NSTextField.CreateLabel(string.Empty);

		#endregion

		#region Constructors

		public HeaderView()
		{
			Setup();
		}

		public HeaderView(CGRect frame)
			: base(frame)
		{
			Setup();
		}

		public HeaderView(IntPtr handle)
			: base(handle)
		{
			Setup();
		}

		[Export("initWithCoder:")]
		public HeaderView(NSCoder coder)
			: base(coder)
		{
			Setup();
		}

		#endregion

		#region Properties

		[Export("Title")]
		public string Title
		{
			get
			{
				return _titleField.StringValue;
			}
			set
			{
				WillChangeValue("Title");
				_titleField.StringValue = value ?? string.Empty;
				DidChangeValue("Title");
			}
		}

		/// <summary>The image, as the app's images (IImage) are given.</summary>
		public Core.Graphics.IImage Image
		{
			get
			{
				return _imageView.Image == null ? null : new Daldevel.Drawing.Image(_imageView.Image);
			}
			set
			{
				_imageView.Image = value.ToNSImage();
			}
		}

		/// <summary>The same image as <see cref="Image"/>, as an NSImage.</summary>
		public NSImage NSImage
		{
			get
			{
				return _imageView.Image;
			}
			set
			{
				_imageView.Image = value;
			}
		}

		/// <summary>Whether the image is drawn on a bezel.</summary>
		public bool ImageBackgroundVisible
		{
			get
			{
				return _imageView.ImageFrameStyle != NSImageFrameStyle.None;
			}
			set
			{
				_imageView.ImageFrameStyle = value ? NSImageFrameStyle.GrayBezel : NSImageFrameStyle.None;
			}
		}

		#endregion

		#region Methods

		private void Setup()
		{
			_titleField.Frame = new CGRect(72, 20, 400, 24);
			_titleField.Font = NSFont.BoldSystemFontOfSize(16);
			AddSubview(_imageView);
			AddSubview(_titleField);
		}

		#endregion
	}
}
