// Stands in for the macOS framework (CoreImage): images as pixel grids, and the QR code generator filter
// (its modules are made by QRCoder; one pixel a module, black on white, with a quiet zone of one module).
using System;
using CoreGraphics;
using Foundation;

namespace CoreImage
{
	public class CIImage : NSObject
	{
		internal readonly bool [,] modules;
		internal readonly CGAffineTransform transform;
		internal readonly CGImage cgImage;

		internal CIImage (bool [,] modules, CGAffineTransform transform)
		{
			this.modules = modules;
			this.transform = transform;
		}

		public CIImage (CGImage image)
		{
			cgImage = image;
			transform = CGAffineTransform.MakeIdentity ();
		}

		public static CIImage FromCGImage (CGImage image) => image == null ? null : new CIImage (image);

		public CGRect Extent {
			get {
				if (cgImage != null)
					return new CGRect (0, 0, cgImage.Width, cgImage.Height);
				var w = modules.GetLength (0);
				var h = modules.GetLength (1);
				var p0 = transform.TransformPoint (new CGPoint (0, 0));
				var p1 = transform.TransformPoint (new CGPoint (w, h));
				return CGRect.FromLTRB ((nfloat) Math.Min (p0.X, p1.X), (nfloat) Math.Min (p0.Y, p1.Y), (nfloat) Math.Max (p0.X, p1.X), (nfloat) Math.Max (p0.Y, p1.Y));
			}
		}

		public CIImage ImageByApplyingTransform (CGAffineTransform matrix) => new CIImage (modules, CGAffineTransform.Multiply (transform, matrix));

		/// <summary>Renders the image into a bitmap of its extent (each module scaled by the transform).</summary>
		public CGImage ToCGImage ()
		{
			if (cgImage != null)
				return cgImage;
			var e = Extent;
			int w = Math.Max (1, (int) Math.Round ((double) e.Width)), h = Math.Max (1, (int) Math.Round ((double) e.Height));
			using (var cs = CGColorSpace.CreateDeviceRGB ())
			using (var ctx = new CGBitmapContext (IntPtr.Zero, w, h, 8, w * 4, cs, CGBitmapFlags.PremultipliedLast)) {
				int mw = modules.GetLength (0), mh = modules.GetLength (1);
				nfloat sx = (nfloat) ((double) w / mw), sy = (nfloat) ((double) h / mh);
				for (int y = 0; y < mh; y++) {
					for (int x = 0; x < mw; x++) {
						ctx.SetFillColor (modules [x, y] ? new CGColor (0, 0, 0, 1) : new CGColor (1, 1, 1, 1));
						ctx.FillRect (new CGRect (x * sx, (mh - 1 - y) * sy, sx, sy));
					}
				}
				return ctx.ToImage ();
			}
		}
	}

	public class CIFilter : NSObject
	{
		public virtual CIImage OutputImage => null;
	}

	public class CIQRCodeGenerator : CIFilter
	{
		public NSData Message { get; set; }

		/// <summary>L, M, Q or H.</summary>
		public string CorrectionLevel { get; set; } = "M";

		public override CIImage OutputImage {
			get {
				if (Message == null)
					return null;
				QRCoder.QRCodeGenerator.ECCLevel level;
				switch ((CorrectionLevel ?? "M").ToUpperInvariant ()) {
				case "L": level = QRCoder.QRCodeGenerator.ECCLevel.L; break;
				case "Q": level = QRCoder.QRCodeGenerator.ECCLevel.Q; break;
				case "H": level = QRCoder.QRCodeGenerator.ECCLevel.H; break;
				default: level = QRCoder.QRCodeGenerator.ECCLevel.M; break;
				}
				using (var gen = new QRCoder.QRCodeGenerator ())
				using (var data = gen.CreateQrCode (Message.ToArray (), level)) {
					// QRCoder adds a quiet zone of four modules; Core Image's generator keeps one
					var m = data.ModuleMatrix;
					int n = m.Count - 6;
					var modules = new bool [n, n];
					for (int y = 0; y < n; y++)
						for (int x = 0; x < n; x++)
							modules [x, y] = m [y + 3] [x + 3];
					return new CIImage (modules, CGAffineTransform.MakeIdentity ());
				}
			}
		}
	}
}
