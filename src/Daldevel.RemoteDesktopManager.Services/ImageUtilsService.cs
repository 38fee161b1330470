using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using AppKit;
using Core.Graphics;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ImageUtilsService : IImageUtilsService
	{
		private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47 };

		public string ServiceName => "ImageUtilsService";

		public IImage ResizeImage(IImage image, int width, int height)
		{
			var native = (image as INativeImage)?.NativeImage;
			if (native == null || width <= 0 || height <= 0)
			{
				return null;
			}

			var copy = (NSImage)native.Copy();
			copy.Size = new CGSize(width, height);
			return new Daldevel.Graphics.Image(copy) { ImageName = image.ImageName };
		}

		public string ImageToBase64(IImage image, ImageFormat format)
		{
			var native = (image as INativeImage)?.NativeImage;
			if (native == null)
			{
				return string.Empty;
			}

			var data = native.Data?.ToArray();
			if (data != null && data.Length > PngSignature.Length && format.Equals(ImageFormat.Png) && StartsWith(data, PngSignature))
			{
				return Convert.ToBase64String(data);
			}

			var width = Math.Max(1, (int)native.Size.Width);
			var height = Math.Max(1, (int)native.Size.Height);

			using (var bitmap = new Bitmap(width, height))
			using (var stream = new MemoryStream())
			{
				try
				{
					if (data != null)
					{
						using (var sourceStream = new MemoryStream(data))
						using (var source = System.Drawing.Image.FromStream(sourceStream))
						using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
						{
							graphics.DrawImage(source, 0, 0, width, height);
						}
					}
				}
				catch (ArgumentException)
				{
					// Bytes GDI+ cannot read (an icns, pdf or svg image): the blank picture, as before.
				}

				bitmap.Save(stream, format);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		private static bool StartsWith(byte[] data, byte[] prefix)
		{
			for (var i = 0; i < prefix.Length; i++)
			{
				if (data[i] != prefix[i])
				{
					return false;
				}
			}

			return true;
		}
	}
}
