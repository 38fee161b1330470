/*
 * When the nib loads, copies the Email value into the email field and replaces the login image
 * with a tinted copy of itself.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class S3LoginViewController : BasePasswordViewController
	{
		public new S3LoginView View => (S3LoginView)base.View;
		[Export("email")] public string Email { get; set; }
        [Export("password")] public string Password { get; set; }

        public S3LoginViewController(nint handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public S3LoginViewController(NSCoder coder) : base(coder)
		{
		}
        
		public S3LoginViewController() : base(nameof(S3LoginViewController))
		{
        }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Email is copied into the field once here; later assignments to Email are not pushed
			// to the field by this code.
			txtEmail!.StringValue = Email;
            
            imgLogin.Image =
				TintImageWithColor(imgLogin.Image, NSColor.FromRgb(45, 109, 181));
		}

        /// <summary>
        /// Copies the image and fills its full bounds with the tint using SourceAtop, so colour
        /// lands only where the copy already has pixels. It then clears Template so AppKit does not
        /// recolour the result. The image argument must be non-null.
        /// </summary>
        public NSImage TintImageWithColor(NSImage image, NSColor tint)
        {
	        NSImage tintedImage = (NSImage)image.Copy();
	        CGRect imageBounds = new CGRect(0, 0, image.Size.Width, image.Size.Height);
	        tintedImage.LockFocus();
	        tint.Set();
	        NSGraphics.RectFill(imageBounds, NSCompositingOperation.SourceAtop);
	        tintedImage.UnlockFocus();
	        tintedImage.Template = false;
	        return tintedImage;
        }
	}
}
