// Stands in for the macOS framework (CoreGraphics): colours, colour spaces, images and drawing contexts.
// A bitmap context is a real 32-bit pixel buffer (fill, draw image, snapshot); other contexts draw nothing.
using System;
using System.Runtime.InteropServices;
using ObjCRuntime;

namespace CoreGraphics
{
	[Flags]
	public enum CGBitmapFlags : uint
	{
		None = 0,
		PremultipliedLast = 1,
		PremultipliedFirst = 2,
		Last = 3,
		First = 4,
		NoneSkipLast = 5,
		NoneSkipFirst = 6,
		Only = 7,
		AlphaInfoMask = 0x1F,
		FloatComponents = 1 << 8,
		ByteOrderMask = 0x7000,
		ByteOrderDefault = 0 << 12,
		ByteOrder16Little = 1 << 12,
		ByteOrder32Little = 2 << 12,
		ByteOrder16Big = 3 << 12,
		ByteOrder32Big = 4 << 12,
	}

	public enum CGImageAlphaInfo : uint
	{
		None,
		PremultipliedLast,
		PremultipliedFirst,
		Last,
		First,
		NoneSkipLast,
		NoneSkipFirst,
		Only,
	}

	public enum CGColorSpaceModel
	{
		Unknown = -1,
		Monochrome,
		RGB,
		CMYK,
		Lab,
		DeviceN,
		Indexed,
		Pattern,
	}

	public abstract class NativeObject : INativeObject, IDisposable
	{
		static long last = 0x40000;

		protected NativeObject () { Handle = new IntPtr (System.Threading.Interlocked.Add (ref last, 16)); }

		public IntPtr Handle { get; }

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing) { }
	}

	public class CGColorSpace : NativeObject
	{
		CGColorSpace (CGColorSpaceModel model, nint components)
		{
			Model = model;
			Components = components;
		}

		public static CGColorSpace CreateDeviceRGB () => new CGColorSpace (CGColorSpaceModel.RGB, 3);

		public static CGColorSpace CreateDeviceGray () => new CGColorSpace (CGColorSpaceModel.Monochrome, 1);

		public CGColorSpaceModel Model { get; }

		public nint Components { get; }
	}

	public class CGColor : NativeObject
	{
		public CGColor (nfloat red, nfloat green, nfloat blue, nfloat alpha)
		{
			Components = new [] { red, green, blue, alpha };
			ColorSpace = CGColorSpace.CreateDeviceRGB ();
		}

		public CGColor (nfloat red, nfloat green, nfloat blue) : this (red, green, blue, 1) { }

		public CGColor (nfloat gray, nfloat alpha)
		{
			Components = new [] { gray, alpha };
			ColorSpace = CGColorSpace.CreateDeviceGray ();
		}

		public CGColor (CGColor source, nfloat alpha)
		{
			Components = (nfloat []) source.Components.Clone ();
			Components [Components.Length - 1] = alpha;
			ColorSpace = source.ColorSpace;
		}

		public nfloat [] Components { get; }

		public nfloat Alpha => Components [Components.Length - 1];

		public CGColorSpace ColorSpace { get; }

		/// <summary>The colour as bytes A, R, G, B (components clamped to 0...1).</summary>
		internal (byte a, byte r, byte g, byte b) ToArgb ()
		{
			byte B (nfloat v) => (byte) Math.Round (Math.Max (0, Math.Min (1, (double) v)) * 255);
			if (Components.Length == 2)
				return (B (Components [1]), B (Components [0]), B (Components [0]), B (Components [0]));
			return (B (Components [3]), B (Components [0]), B (Components [1]), B (Components [2]));
		}

		public static bool operator == (CGColor a, CGColor b) => ReferenceEquals (a, b) || (!ReferenceEquals (a, null) && !ReferenceEquals (b, null) && System.Linq.Enumerable.SequenceEqual (a.Components, b.Components));
		public static bool operator != (CGColor a, CGColor b) => !(a == b);
		public override bool Equals (object obj) => obj is CGColor c && this == c;
		public override int GetHashCode () => Components.Length;
	}

	/// <summary>Pixels as 32-bit words in the byte order of the bitmap context that made them.</summary>
	public class CGImage : NativeObject
	{
		internal readonly byte [] pixels;

		internal CGImage (nint width, nint height, nint bytesPerRow, byte [] pixels, CGColorSpace colorSpace, CGBitmapFlags flags)
		{
			Width = width;
			Height = height;
			BytesPerRow = bytesPerRow;
			this.pixels = pixels;
			ColorSpace = colorSpace;
			BitmapInfo = flags;
		}

		public nint Width { get; }

		public nint Height { get; }

		public nint BitsPerComponent => 8;

		public nint BitsPerPixel => 32;

		public nint BytesPerRow { get; }

		public CGColorSpace ColorSpace { get; }

		public CGBitmapFlags BitmapInfo { get; }

		public CGImageAlphaInfo AlphaInfo => (CGImageAlphaInfo) (BitmapInfo & CGBitmapFlags.AlphaInfoMask);
	}

	public enum CGBlendMode
	{
		Normal,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		SoftLight,
		HardLight,
		Difference,
		Exclusion,
		Hue,
		Saturation,
		Color,
		Luminosity,
		Clear,
		Copy,
		SourceIn,
		SourceOut,
		SourceAtop,
		DestinationOver,
		DestinationIn,
		DestinationOut,
		DestinationAtop,
		XOR,
		PlusDarker,
		PlusLighter,
	}

	/// <summary>A drawing context with no surface (the screen is not here): state is kept, nothing is drawn.</summary>
	public class CGContext : NativeObject
	{
		readonly System.Collections.Generic.Stack<(CGColor, CGColor, CGRect?)> states = new System.Collections.Generic.Stack<(CGColor, CGColor, CGRect?)> ();

		protected CGColor fillColor = new CGColor (0, 0, 0, 1);
		protected CGColor strokeColor = new CGColor (0, 0, 0, 1);
		protected CGRect? clip;

		public void SaveState () => states.Push ((fillColor, strokeColor, clip));

		public void RestoreState ()
		{
			if (states.Count > 0)
				(fillColor, strokeColor, clip) = states.Pop ();
		}

		public void SetFillColor (CGColor color) => fillColor = color;

		public void SetFillColor (nfloat red, nfloat green, nfloat blue, nfloat alpha) => fillColor = new CGColor (red, green, blue, alpha);

		public void ClipToRect (CGRect rect) => clip = clip.HasValue ? CGRect.Intersect (clip.Value, rect) : rect;

		public virtual void FillRect (CGRect rect) { }

		public virtual void ClearRect (CGRect rect) { }

		public virtual void DrawImage (CGRect rect, CGImage image) { }

		public void Flush () { }
	}

	/// <summary>A bitmap context over 32-bit pixels: the caller's buffer, or one of its own when data is IntPtr.Zero.</summary>
	public class CGBitmapContext : CGContext
	{
		readonly IntPtr data;
		readonly byte [] own;
		readonly GCHandle pin;

		public CGBitmapContext (IntPtr data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
		{
			if (bitsPerComponent != 8 || bytesPerRow < width * 4)
				throw new ArgumentException ("Only 8 bits per component and 4 bytes per pixel are supported");
			Width = width;
			Height = height;
			BitsPerComponent = bitsPerComponent;
			BytesPerRow = bytesPerRow;
			ColorSpace = colorSpace;
			BitmapInfo = bitmapInfo;
			if (data == IntPtr.Zero) {
				own = new byte [(int) (bytesPerRow * height)];
				pin = GCHandle.Alloc (own, GCHandleType.Pinned);
				data = pin.AddrOfPinnedObject ();
			}
			this.data = data;
		}

		public CGBitmapContext (IntPtr data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGImageAlphaInfo bitmapInfo)
			: this (data, width, height, bitsPerComponent, bytesPerRow, colorSpace, (CGBitmapFlags) bitmapInfo) { }

		public CGBitmapContext (byte [] data, nint width, nint height, nint bitsPerComponent, nint bytesPerRow, CGColorSpace colorSpace, CGBitmapFlags bitmapInfo)
			: this (IntPtr.Zero, width, height, bitsPerComponent, bytesPerRow, colorSpace, bitmapInfo)
		{
			if (data != null)
				Marshal.Copy (data, 0, this.data, Math.Min (data.Length, (int) (bytesPerRow * height)));
		}

		public IntPtr Data => data;

		public nint Width { get; }

		public nint Height { get; }

		public nint BitsPerComponent { get; }

		public nint BitsPerPixel => 32;

		public nint BytesPerRow { get; }

		public CGColorSpace ColorSpace { get; }

		public CGBitmapFlags BitmapInfo { get; }

		public CGImageAlphaInfo AlphaInfo => (CGImageAlphaInfo) (BitmapInfo & CGBitmapFlags.AlphaInfoMask);

		bool LittleEndian => (BitmapInfo & CGBitmapFlags.ByteOrderMask) == CGBitmapFlags.ByteOrder32Little;

		bool AlphaFirst {
			get {
				var a = AlphaInfo;
				return a == CGImageAlphaInfo.First || a == CGImageAlphaInfo.PremultipliedFirst || a == CGImageAlphaInfo.NoneSkipFirst;
			}
		}

		// Core Graphics puts the origin at the bottom left: row 0 of the buffer is the top
		(int x0, int y0, int x1, int y1) Pixels (CGRect rect)
		{
			if (clip.HasValue)
				rect = CGRect.Intersect (rect, clip.Value);
			int x0 = Math.Max (0, (int) Math.Floor ((double) rect.X));
			int x1 = Math.Min ((int) Width, (int) Math.Ceiling ((double) (rect.X + rect.Width)));
			int y0 = Math.Max (0, (int) Height - (int) Math.Ceiling ((double) (rect.Y + rect.Height)));
			int y1 = Math.Min ((int) Height, (int) Height - (int) Math.Floor ((double) rect.Y));
			return (x0, y0, x1, y1);
		}

		byte [] Word (CGColor color)
		{
			var (a, r, g, b) = color.ToArgb ();
			var argb = AlphaFirst ? new [] { a, r, g, b } : new [] { r, g, b, a };
			if (LittleEndian)
				Array.Reverse (argb);
			return argb;
		}

		public override void FillRect (CGRect rect) => Fill (rect, Word (fillColor));

		public override void ClearRect (CGRect rect) => Fill (rect, new byte [4]);

		void Fill (CGRect rect, byte [] word)
		{
			var (x0, y0, x1, y1) = Pixels (rect);
			if (x1 <= x0)
				return;
			var row = new byte [(x1 - x0) * 4];
			for (int i = 0; i < row.Length; i += 4)
				Buffer.BlockCopy (word, 0, row, i, 4);
			for (int y = y0; y < y1; y++)
				Marshal.Copy (row, 0, data + (int) (y * BytesPerRow) + x0 * 4, row.Length);
		}

		/// <summary>Draws the image scaled into the rectangle (nearest pixel), in this context's byte order.</summary>
		public override void DrawImage (CGRect rect, CGImage image)
		{
			if (image == null)
				return;
			var (x0, y0, x1, y1) = Pixels (rect);
			var full = Pixels (new CGRect (rect.X, rect.Y, rect.Width, rect.Height));
			if (x1 <= x0 || y1 <= y0 || rect.Width <= 0 || rect.Height <= 0)
				return;
			bool swap = (image.BitmapInfo & CGBitmapFlags.ByteOrderMask) != (BitmapInfo & CGBitmapFlags.ByteOrderMask);
			var row = new byte [(x1 - x0) * 4];
			for (int y = y0; y < y1; y++) {
				int sy = (int) ((y - full.y0) * (double) image.Height / rect.Height);
				sy = Math.Max (0, Math.Min ((int) image.Height - 1, sy));
				for (int x = x0; x < x1; x++) {
					int sx = (int) ((x - full.x0) * (double) image.Width / rect.Width);
					sx = Math.Max (0, Math.Min ((int) image.Width - 1, sx));
					int s = sy * (int) image.BytesPerRow + sx * 4, d = (x - x0) * 4;
					for (int k = 0; k < 4; k++)
						row [d + k] = image.pixels [s + (swap ? 3 - k : k)];
				}
				Marshal.Copy (row, 0, data + (int) (y * BytesPerRow) + x0 * 4, row.Length);
			}
		}

		/// <summary>A copy of the pixels as an image.</summary>
		public CGImage ToImage ()
		{
			var copy = new byte [(int) (BytesPerRow * Height)];
			Marshal.Copy (data, copy, 0, copy.Length);
			return new CGImage (Width, Height, BytesPerRow, copy, ColorSpace, BitmapInfo);
		}

		protected override void Dispose (bool disposing)
		{
			if (pin.IsAllocated)
				pin.Free ();
			base.Dispose (disposing);
		}
	}
}
