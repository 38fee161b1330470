// Stands in for Core Image's colour controls filter: brightness is added to each colour component, contrast scales
// them around the middle grey, saturation mixes each pixel with its luminance (Rec. 709 weights), as Core Image does.
// It works on images made from a CGImage (pixels held by the stand-in); others pass through unchanged.
using System;
using CoreGraphics;

namespace CoreImage
{
	public class CIColorControls : CIFilter
	{
		public CIImage Image { get; set; }

		public float Brightness { get; set; }

		public float Contrast { get; set; } = 1;

		public float Saturation { get; set; } = 1;

		public override CIImage OutputImage {
			get {
				if (Image == null)
					return null;
				var source = Image.cgImage;
				if (source == null)
					return Image;

				var pixels = (byte []) source.pixels.Clone ();
				var alphaInfo = source.AlphaInfo;
				bool alphaFirst = alphaInfo == CGImageAlphaInfo.PremultipliedFirst || alphaInfo == CGImageAlphaInfo.First || alphaInfo == CGImageAlphaInfo.NoneSkipFirst;
				bool little = (source.BitmapInfo & CGBitmapFlags.ByteOrderMask) == CGBitmapFlags.ByteOrder32Little;
				// byte offsets of red, green and blue in a pixel
				int r, g, b;
				if (!little) {
					r = alphaFirst ? 1 : 0; g = r + 1; b = r + 2;
				} else {
					b = alphaFirst ? 0 : 1; g = b + 1; r = b + 2;
				}

				int width = (int) source.Width, height = (int) source.Height, stride = (int) source.BytesPerRow;
				for (int y = 0; y < height; y++) {
					for (int x = 0; x < width; x++) {
						int p = y * stride + x * 4;
						float fr = pixels [p + r] / 255f, fg = pixels [p + g] / 255f, fb = pixels [p + b] / 255f;
						float luminance = 0.2125f * fr + 0.7154f * fg + 0.0721f * fb;
						pixels [p + r] = Adjust (fr, luminance);
						pixels [p + g] = Adjust (fg, luminance);
						pixels [p + b] = Adjust (fb, luminance);
					}
				}

				return new CIImage (new CGImage (source.Width, source.Height, source.BytesPerRow, pixels, source.ColorSpace, source.BitmapInfo));
			}
		}

		byte Adjust (float component, float luminance)
		{
			var value = luminance + (component - luminance) * Saturation;
			value += Brightness;
			value = (value - 0.5f) * Contrast + 0.5f;
			return (byte) Math.Round (Math.Max (0f, Math.Min (1f, value)) * 255f);
		}
	}
}
