using System;
using AppKit;
using CoreGraphics;
using CoreImage;
using Core.Graphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public static class ImageHelper
	{
		/// <summary>
		/// A copy of the image with its brightness (added, 0 keeps it), contrast (1 keeps it) and saturation (1 keeps
		/// it) changed; a value left null keeps that control as it is.
		/// </summary>
		public static IImage ChangeColorControls(IImage image, float? brightness, float? contrast, float? saturation)
		{
			if (image == null)
			{
				return null;
			}

			var source = Daldevel.PlatformExtensions.ToNSImage(image);
			if (source == null || source.CGImage == null)
			{
				return image.Copy();
			}

			var filter = new CIColorControls { Image = CIImage.FromCGImage(source.CGImage) };
			if (brightness.HasValue)
			{
				filter.Brightness = brightness.Value;
			}

			if (contrast.HasValue)
			{
				filter.Contrast = contrast.Value;
			}

			if (saturation.HasValue)
			{
				filter.Saturation = saturation.Value;
			}

			var output = filter.OutputImage;
			if (output == null)
			{
				return image.Copy();
			}

			var result = new NSImage(source.Size);
			result.AddRepresentation(NSCIImageRep.FromCIImage(output));

			return new Daldevel.Graphics.Image(result) { ImageName = image.ImageName };
		}

		/// <summary>
		/// The image drawn from SVG text, at the given size, registered under the name.
		/// </summary>
		public static NSImage CreateImageFromSVGContent(string svgText, string name, CGSize size)
		{
			if (string.IsNullOrEmpty(svgText))
			{
				return null;
			}

			var image = new NSImage(NSData.FromString(svgText, NSStringEncoding.UTF8));
			image.Size = size;
			if (!string.IsNullOrEmpty(name))
			{
				image.Name = name;
			}

			return image;
		}

		/// <summary>
		/// The image scaled down to the width, its proportions kept; an image no wider is returned as it is.
		/// </summary>
		public static NSImage CreateFileThumbnail(NSImage image, int width)
		{
			if (image == null || width <= 0 || image.Size.Width <= width)
			{
				return image;
			}

			var height = (nfloat)Math.Max(1, Math.Round((double)(image.Size.Height * width / image.Size.Width)));
			var target = new CGRect(0, 0, width, height);

			var thumbnail = new NSImage(target.Size);
			thumbnail.LockFocus();
			image.DrawInRect(target, CGRect.Empty, NSCompositingOperation.Copy, 1);
			thumbnail.UnlockFocus();

			return thumbnail;
		}
	}
}
