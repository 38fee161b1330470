// Stands in for the macOS framework (AppKit): images, colours, fonts, cursors, drawing contexts as plain values.
// An image keeps its size and the data it was made from; nothing is decoded or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSImage : NSObject
	{
		static readonly Dictionary<string, NSImage> named = new Dictionary<string, NSImage> ();
		readonly List<NSImageRep> representations = new List<NSImageRep> ();

		public NSImage () { }

		public NSImage (CGSize aSize) { Size = aSize; }

		public NSImage (string fileName) : this (fileName, false) { }

		public NSImage (string fileName, bool lazy)
		{
			if (File.Exists (fileName)) {
				Data = NSData.FromFile (fileName);
				Size = new CGSize (32, 32);
			}
		}

		public NSImage (NSData data)
		{
			Data = data;
			Size = new CGSize (32, 32);
		}

		public NSImage (NSUrl url) : this (url?.Path) { }

		public NSImage (CGImage cgImage, CGSize size)
		{
			CGImage = cgImage;
			Size = size;
		}

		public NSImage (NSCoder coder) { }

		public NSImage (IntPtr handle) : base (handle) { }

		/// <summary>The bytes the image was made from, if any.</summary>
		public NSData Data { get; private set; }

		public virtual CGSize Size { get; set; }

		public virtual string Name { get => name; set => SetName (value); }

		string name;

		public virtual bool Template { get; set; }

		public virtual bool IsValid => Size.Width > 0 && Size.Height > 0;

		public virtual CGImage CGImage { get; private set; }

		public virtual NSImageRep [] Representations () => representations.ToArray ();

		public virtual void AddRepresentation (NSImageRep imageRep)
		{
			if (imageRep == null)
				return;
			representations.Add (imageRep);
			if (Size.Width <= 0)
				Size = imageRep.Size;
		}

		public virtual void AddRepresentations (NSImageRep [] imageReps)
		{
			foreach (var r in imageReps ?? new NSImageRep [0])
				AddRepresentation (r);
		}

		public virtual NSImageRep BestRepresentation (CGRect rect, NSGraphicsContext referenceContext, NSDictionary hints) => representations.Count > 0 ? representations [0] : null;

		/// <summary>Reads an image file: null when the file is not there.</summary>
		public static NSImage FromFile (string fileName) => File.Exists (fileName) ? new NSImage (fileName) : null;

		public static NSImage FromStream (Stream stream)
		{
			if (stream == null)
				return null;
			var copy = new MemoryStream ();
			stream.CopyTo (copy);
			return new NSImage (NSData.FromArray (copy.ToArray ()));
		}

		/// <summary>A named image: the system's names (NSImageName) give a blank placeholder of that name; others are what SetName registered.</summary>
		public static NSImage ImageNamed (string name)
		{
			if (name == null)
				return null;
			lock (named) {
				if (named.TryGetValue (name, out var image))
					return image;
				if (!name.StartsWith ("NS", StringComparison.Ordinal))
					return null;
				image = new NSImage (new CGSize (32, 32)) { name = name, Template = name.EndsWith ("Template", StringComparison.Ordinal) };
				named [name] = image;
				return image;
			}
		}

		public virtual bool SetName (string aString)
		{
			lock (named) {
				if (name != null)
					named.Remove (name);
				name = aString;
				if (aString != null)
					named [aString] = this;
			}
			return true;
		}

		public virtual NSObject Copy () => new NSImage (Size) { Data = Data, CGImage = CGImage, Template = Template };

		/// <summary>The image as TIFF data: here the bytes it was made from (no encoder); empty for an image only drawn.</summary>
		public virtual NSData AsTiff () => Data ?? NSData.FromArray (new byte [0]);

		public virtual void LockFocus () { }

		public virtual void UnlockFocus () { }

		public virtual void Draw (CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha) { }

		public virtual void DrawInRect (CGRect dstRect, CGRect srcRect, NSCompositingOperation operation, nfloat delta) { }
	}

	public enum NSCompositingOperation : ulong { Clear = 0, Copy = 1, SourceOver = 2, SourceIn = 3, SourceOut = 4, SourceAtop = 5 }

	public static class NSImageName
	{
		public static string ActionTemplate => "NSActionTemplate";
		public static string AddTemplate => "NSAddTemplate";
		public static string RemoveTemplate => "NSRemoveTemplate";
		public static string RefreshTemplate => "NSRefreshTemplate";
		public static string LockUnlockedTemplate => "NSLockUnlockedTemplate";
		public static string Folder => "NSFolder";
		public static string Network => "NSNetwork";
		public static string Computer => "NSComputer";
		public static string RootFolderTrackingIcon => "NSRootFolderTrackingIcon";
	}

	public partial class NSImageRep : NSObject
	{
		public NSImageRep () { }

		public NSImageRep (IntPtr handle) : base (handle) { }

		/// <summary>The appearance (light, dark) this representation is drawn for; null for any.</summary>
		public NSString AppearanceName { get; private set; }

		public void SetAppearanceName (NSString appearanceName) { AppearanceName = appearanceName; }

		public virtual CGSize Size { get; set; }

		public virtual nint PixelsWide { get; set; }

		public virtual nint PixelsHigh { get; set; }

		/// <summary>Draws the image into the rectangle of the current context: nothing is drawn here, so false.</summary>
		public virtual bool DrawInRect (CGRect rect) => false;
	}

	[Flags]
	public enum NSBitmapFormat : ulong { AlphaFirst = 1, AlphaNonpremultiplied = 2, FloatingPointSamples = 4 }

	public partial class NSColorSpace : NSObject
	{
		public NSColorSpace () { }

		public NSColorSpace (IntPtr handle) : base (handle) { }

		/// <summary>The name of the device RGB colour space.</summary>
		public static NSString DeviceRGB { get; } = new NSString ("NSDeviceRGBColorSpace");
	}

	public partial class NSBitmapImageRep : NSImageRep
	{
		public NSBitmapImageRep () { }

		public NSBitmapImageRep (NSData data) { Data = data; }

		public NSBitmapImageRep (CGImage cgImage) { CGImage = cgImage; }

		/// <summary>A bitmap over the caller's planes: keeps its size (the pixels are not read).</summary>
		public NSBitmapImageRep (IntPtr planes, nint width, nint height, nint bps, nint spp, bool alpha, bool isPlanar, string colorSpaceName, NSBitmapFormat bitmapFormat, nint rBytes, nint pBits)
		{
			PixelsWide = width;
			PixelsHigh = height;
			Size = new CGSize ((double) width, (double) height);
		}

		public NSBitmapImageRep (IntPtr handle) : base (handle) { }

		public NSData Data { get; }

		public virtual CGImage CGImage { get; }
	}

	public partial class NSColor : NSObject
	{
		NSColor (string name, nfloat r, nfloat g, nfloat b, nfloat a)
		{
			Name = name;
			RedComponent = r;
			GreenComponent = g;
			BlueComponent = b;
			AlphaComponent = a;
		}

		public NSColor (IntPtr handle) : base (handle) { }

		public virtual string Name { get; }

		public virtual nfloat RedComponent { get; }

		public virtual nfloat GreenComponent { get; }

		public virtual nfloat BlueComponent { get; }

		public virtual nfloat AlphaComponent { get; }

		public virtual CGColor CGColor => new CGColor (RedComponent, GreenComponent, BlueComponent, AlphaComponent);

		public static NSColor FromCalibratedRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (null, red, green, blue, alpha);

		public static NSColor FromCalibratedRgb (nfloat red, nfloat green, nfloat blue) => new NSColor (null, red, green, blue, 1);

		public static NSColor FromRgba (nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor (null, red, green, blue, alpha);

		public static NSColor FromRgb (nfloat red, nfloat green, nfloat blue) => new NSColor (null, red, green, blue, 1);

		public static NSColor FromRgba (int red, int green, int blue, int alpha) => new NSColor (null, red / 255f, green / 255f, blue / 255f, alpha / 255f);

		public static NSColor FromRgb (int red, int green, int blue) => new NSColor (null, red / 255f, green / 255f, blue / 255f, 1);

		/// <summary>A named colour from the asset catalog: there is none here, so a neutral grey of that name.</summary>
		public static NSColor FromName (string name) => name == null ? null : new NSColor (name, 0.5f, 0.5f, 0.5f, 1);

		static NSColor System (string name, nfloat grey, nfloat alpha) => new NSColor (name, grey, grey, grey, alpha);

		public static NSColor Clear => System ("clearColor", 0, 0);
		public static NSColor White => System ("whiteColor", 1, 1);
		public static NSColor Black => System ("blackColor", 0, 1);
		public static NSColor LightGray => System ("lightGrayColor", 2 / 3f, 1);
		public static NSColor DarkGray => System ("darkGrayColor", 1 / 3f, 1);
		public static NSColor Gray => System ("grayColor", 0.5f, 1);
		public static NSColor Red => new NSColor ("redColor", 1, 0, 0, 1);
		public static NSColor Green => new NSColor ("greenColor", 0, 1, 0, 1);
		public static NSColor Blue => new NSColor ("blueColor", 0, 0, 1, 1);
		public static NSColor WindowBackground => System ("windowBackgroundColor", 0.93f, 1);
		public static NSColor ControlBackground => System ("controlBackgroundColor", 1, 1);
		public static NSColor ControlText => System ("controlTextColor", 0, 1);
		public static NSColor DisabledControlText => System ("disabledControlTextColor", 0, 0.25f);
		public static NSColor LabelColor => System ("labelColor", 0, 0.85f);
		public static NSColor SecondaryLabelColor => System ("secondaryLabelColor", 0, 0.5f);

		public virtual void Set () { }

		public virtual void SetFill () { }

		public virtual void SetStroke () { }

		public override bool Equals (object obj) => obj is NSColor c && c.Name == Name && c.RedComponent == RedComponent && c.GreenComponent == GreenComponent && c.BlueComponent == BlueComponent && c.AlphaComponent == AlphaComponent;

		public override int GetHashCode () => (Name, RedComponent, GreenComponent, BlueComponent, AlphaComponent).GetHashCode ();

		public override string Description => Name ?? $"NSCalibratedRGBColorSpace {RedComponent} {GreenComponent} {BlueComponent} {AlphaComponent}";
	}

	public partial class NSFont : NSObject
	{
		NSFont (string name, nfloat size, bool bold)
		{
			FontName = name;
			PointSize = size;
			IsBold = bold;
		}

		public NSFont (IntPtr handle) : base (handle) { }

		public virtual string FontName { get; }

		public virtual nfloat PointSize { get; }

		internal bool IsBold { get; }

		// Whether every glyph has the same advance: told here by the family name of the usual fixed-pitch fonts.
		public virtual bool IsFixedPitch
		{
			get
			{
				var name = (FontName ?? string.Empty).ToLowerInvariant ();
				foreach (var family in new [] { "courier", "menlo", "monaco", "consolas", "mono", "andale", "fixed", "terminal" })
					if (name.Contains (family))
						return true;
				return false;
			}
		}

		public virtual string DisplayName => FontName;

		public static nfloat SystemFontSize => 13;

		public static nfloat SmallSystemFontSize => 11;

		public static NSFont SystemFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFont", fontSize, false);

		public static NSFont BoldSystemFontOfSize (nfloat fontSize) => new NSFont (".AppleSystemUIFontBold", fontSize, true);

		public static NSFont FromFontName (string fontName, nfloat fontSize) => fontName == null ? null : new NSFont (fontName, fontSize, fontName.IndexOf ("Bold", StringComparison.OrdinalIgnoreCase) >= 0);

		public override bool Equals (object obj) => obj is NSFont f && f.FontName == FontName && f.PointSize == PointSize;

		public override int GetHashCode () => (FontName, PointSize).GetHashCode ();

		public override string Description => $"\"{FontName} {PointSize}pt.\"";
	}

	public partial class NSCursor : NSObject
	{
		static NSCursor current;

		public NSCursor () { }

		public NSCursor (NSImage newImage, CGPoint aPoint) { Image = newImage; HotSpot = aPoint; }

		public NSCursor (IntPtr handle) : base (handle) { }

		public virtual NSImage Image { get; }

		public virtual CGPoint HotSpot { get; }

		public static NSCursor ArrowCursor { get; } = new NSCursor ();

		public virtual void Set () => current = this;

		public virtual void Push () => current = this;

		public virtual void Pop () => current = null;

		public static void Hide () { }
	}

	public partial class NSGraphicsContext : NSObject
	{
		public static NSGraphicsContext CurrentContext { get; set; }

		public virtual CGContext CGContext { get; }

		public virtual CGContext GetCGContext () => CGContext;
	}

	public partial class NSBezierPath : NSObject
	{
		public static nfloat DefaultLineWidth { get; set; } = 1;

		public static void StrokeLine (CGPoint point1, CGPoint point2) { }

		public static void FillRect (CGRect rect) { }

		public virtual void Fill () { }

		public virtual void Stroke () { }
	}

	public partial class NSAppearance : NSObject
	{
		NSAppearance (string name) { Name = name; }

		public NSAppearance (IntPtr handle) : base (handle) { }

		public static NSString NameDarkAqua => new NSString ("NSAppearanceNameDarkAqua");

		public static NSAppearance CurrentAppearance { get; set; } = new NSAppearance ("NSAppearanceNameAqua");

		public static NSAppearance GetAppearance (NSString name) => name == null ? null : new NSAppearance (name);

		public virtual string Name { get; }
	}

	public partial class NSSound : NSObject
	{
		NSSound (string name) { Name = name; }

		public NSSound (IntPtr handle) : base (handle) { }

		public virtual string Name { get; }

		public static NSSound FromName (string name) => name == null ? null : new NSSound (name);

		public virtual bool Play () => false;

		public virtual bool Stop () => true;
	}
}
