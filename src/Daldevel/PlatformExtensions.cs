using AppKit;
using Core;
using Core.Graphics;

namespace Daldevel
{
	public static class PlatformExtensions
	{
		public static NSImage ToNSImage(this IImage image)
		{
			var nativeImage = image as INativeImage;
			if (nativeImage != null)
			{
				return nativeImage.NativeImage;
			}

			if (image != null && !string.IsNullOrEmpty(image.ImageName))
			{
				return NSImage.ImageNamed(image.ImageName);
			}

			return null;
		}

		public static IImage ToIImage(this NSImage image)
		{
			return image == null ? null : new WrappedImage(image);
		}

		public static NSWindow ToNSWindow(this IWindow window)
		{
			var nativeWindow = window as INativeWindow;
			return nativeWindow == null ? null : nativeWindow.NativeWindow;
		}

		public static IWindow ToIWindow(this NSWindow window)
		{
			return window == null ? null : new WrappedWindow(window);
		}

		private class WrappedImage : IImage, INativeImage
		{
			private readonly NSImage nativeImage;

			public WrappedImage(NSImage nativeImage)
			{
				this.nativeImage = nativeImage;
				this.ImageName = nativeImage.Name;
			}

			public string ImageName { get; set; }

			public NSImage NativeImage
			{
				get { return this.nativeImage; }
			}

			public IImage Copy()
			{
				return new WrappedImage(this.nativeImage.Copy() as NSImage ?? this.nativeImage);
			}
		}

		private class WrappedWindow : IWindow, INativeWindow
		{
			private readonly NSWindow nativeWindow;

			public WrappedWindow(NSWindow nativeWindow)
			{
				this.nativeWindow = nativeWindow;
			}

			public NSWindow NativeWindow
			{
				get { return this.nativeWindow; }
			}
		}
	}
}
