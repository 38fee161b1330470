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
