// Stands in for the macOS framework (CoreGraphics): points, sizes, rectangles and the affine transform.
using System;
using System.Drawing;

namespace CoreGraphics
{
	[Serializable]
	public struct CGPoint : IEquatable<CGPoint>
	{
		public static readonly CGPoint Empty;

		public nfloat X;
		public nfloat Y;

		public CGPoint (nfloat x, nfloat y) { X = x; Y = y; }
		public CGPoint (double x, double y) { X = (nfloat) x; Y = (nfloat) y; }
		public CGPoint (float x, float y) { X = x; Y = y; }
		public CGPoint (CGPoint point) { X = point.X; Y = point.Y; }

		public bool IsEmpty => X == 0 && Y == 0;

		public static CGPoint Add (CGPoint pt, CGSize sz) => new CGPoint (pt.X + sz.Width, pt.Y + sz.Height);
		public static CGPoint Subtract (CGPoint pt, CGSize sz) => new CGPoint (pt.X - sz.Width, pt.Y - sz.Height);
		public static CGPoint operator + (CGPoint l, CGSize r) => Add (l, r);
		public static CGPoint operator - (CGPoint l, CGSize r) => Subtract (l, r);
		public static bool operator == (CGPoint l, CGPoint r) => l.X == r.X && l.Y == r.Y;
		public static bool operator != (CGPoint l, CGPoint r) => !(l == r);

		public static implicit operator CGPoint (PointF point) => new CGPoint (point.X, point.Y);
		public static implicit operator CGPoint (Point point) => new CGPoint (point.X, point.Y);
		public static explicit operator PointF (CGPoint point) => new PointF ((float) point.X, (float) point.Y);
		public static explicit operator Point (CGPoint point) => new Point ((int) point.X, (int) point.Y);

		public bool Equals (CGPoint other) => this == other;
		public override bool Equals (object obj) => obj is CGPoint p && this == p;
		public override int GetHashCode () => X.GetHashCode () ^ (Y.GetHashCode () * 31);
		public override string ToString () => string.Format ("{{X={0}, Y={1}}}", X, Y);
	}

	[Serializable]
	public struct CGSize : IEquatable<CGSize>
	{
		public static readonly CGSize Empty;

		public nfloat Width;
		public nfloat Height;

		public CGSize (nfloat width, nfloat height) { Width = width; Height = height; }
		public CGSize (double width, double height) { Width = (nfloat) width; Height = (nfloat) height; }
		public CGSize (float width, float height) { Width = width; Height = height; }
		public CGSize (CGSize size) { Width = size.Width; Height = size.Height; }
		public CGSize (CGPoint point) { Width = point.X; Height = point.Y; }

		public bool IsEmpty => Width == 0 && Height == 0;

		public static CGSize Add (CGSize l, CGSize r) => new CGSize (l.Width + r.Width, l.Height + r.Height);
		public static CGSize Subtract (CGSize l, CGSize r) => new CGSize (l.Width - r.Width, l.Height - r.Height);
		public static CGSize operator + (CGSize l, CGSize r) => Add (l, r);
		public static CGSize operator - (CGSize l, CGSize r) => Subtract (l, r);
		public static bool operator == (CGSize l, CGSize r) => l.Width == r.Width && l.Height == r.Height;
		public static bool operator != (CGSize l, CGSize r) => !(l == r);

		public static implicit operator CGSize (SizeF size) => new CGSize (size.Width, size.Height);
		public static implicit operator CGSize (Size size) => new CGSize (size.Width, size.Height);
		public static explicit operator SizeF (CGSize size) => new SizeF ((float) size.Width, (float) size.Height);
		public static explicit operator Size (CGSize size) => new Size ((int) size.Width, (int) size.Height);
		public static explicit operator CGPoint (CGSize size) => new CGPoint (size.Width, size.Height);

		public bool Equals (CGSize other) => this == other;
		public override bool Equals (object obj) => obj is CGSize s && this == s;
		public override int GetHashCode () => Width.GetHashCode () ^ (Height.GetHashCode () * 31);
		public override string ToString () => string.Format ("{{Width={0}, Height={1}}}", Width, Height);
	}

	[Serializable]
	public struct CGRect : IEquatable<CGRect>
	{
		public static readonly CGRect Empty;
		public static readonly CGRect Null = new CGRect (nfloat.PositiveInfinity, nfloat.PositiveInfinity, 0, 0);

		nfloat x, y, width, height;

		public CGRect (nfloat x, nfloat y, nfloat width, nfloat height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public CGRect (double x, double y, double width, double height) : this ((nfloat) x, (nfloat) y, (nfloat) width, (nfloat) height) { }
		public CGRect (float x, float y, float width, float height) : this ((nfloat) x, (nfloat) y, (nfloat) width, (nfloat) height) { }
		public CGRect (CGPoint location, CGSize size) : this (location.X, location.Y, size.Width, size.Height) { }

		public nfloat X { get => x; set => x = value; }
		public nfloat Y { get => y; set => y = value; }
		public nfloat Width { get => width; set => width = value; }
		public nfloat Height { get => height; set => height = value; }

		public CGPoint Location { get => new CGPoint (x, y); set { x = value.X; y = value.Y; } }
		public CGSize Size { get => new CGSize (width, height); set { width = value.Width; height = value.Height; } }

		public nfloat Left => x;
		public nfloat Top => y;
		public nfloat Right => x + width;
		public nfloat Bottom => y + height;

		public bool IsEmpty => width <= 0 || height <= 0;
		public bool IsNull () => nfloat.IsPositiveInfinity (x) && nfloat.IsPositiveInfinity (y);

		public static CGRect FromLTRB (nfloat left, nfloat top, nfloat right, nfloat bottom) => new CGRect (left, top, right - left, bottom - top);

		public bool Contains (CGPoint point) => Contains (point.X, point.Y);
		public bool Contains (nfloat px, nfloat py) => px >= x && px < x + width && py >= y && py < y + height;
		public bool Contains (CGRect rect) => rect.x >= x && rect.y >= y && rect.x + rect.width <= x + width && rect.y + rect.height <= y + height;

		public bool IntersectsWith (CGRect rect) => !(rect.x >= x + width || rect.x + rect.width <= x || rect.y >= y + height || rect.y + rect.height <= y);

		public static CGRect Intersect (CGRect a, CGRect b)
		{
			if (!a.IntersectsWith (b))
				return Null;
			return FromLTRB ((nfloat) Math.Max (a.Left, b.Left), (nfloat) Math.Max (a.Top, b.Top), (nfloat) Math.Min (a.Right, b.Right), (nfloat) Math.Min (a.Bottom, b.Bottom));
		}

		public void Intersect (CGRect rect) => this = Intersect (this, rect);

		public static CGRect Union (CGRect a, CGRect b) => FromLTRB ((nfloat) Math.Min (a.Left, b.Left), (nfloat) Math.Min (a.Top, b.Top), (nfloat) Math.Max (a.Right, b.Right), (nfloat) Math.Max (a.Bottom, b.Bottom));

		public CGRect UnionWith (CGRect rect) => Union (this, rect);

		public static CGRect Inflate (CGRect rect, nfloat x, nfloat y)
		{
			rect.Inflate (x, y);
			return rect;
		}

		public void Inflate (nfloat x, nfloat y)
		{
			this.x -= x;
			this.y -= y;
			width += x * 2;
			height += y * 2;
		}

		public void Inflate (CGSize size) => Inflate (size.Width, size.Height);

		public void Offset (nfloat dx, nfloat dy)
		{
			x += dx;
			y += dy;
		}

		public void Offset (CGPoint pos) => Offset (pos.X, pos.Y);

		public static bool operator == (CGRect l, CGRect r) => l.x == r.x && l.y == r.y && l.width == r.width && l.height == r.height;
		public static bool operator != (CGRect l, CGRect r) => !(l == r);

		public static implicit operator CGRect (RectangleF rect) => new CGRect (rect.X, rect.Y, rect.Width, rect.Height);
		public static implicit operator CGRect (Rectangle rect) => new CGRect (rect.X, rect.Y, rect.Width, rect.Height);
		public static explicit operator RectangleF (CGRect rect) => new RectangleF ((float) rect.x, (float) rect.y, (float) rect.width, (float) rect.height);
		public static explicit operator Rectangle (CGRect rect) => new Rectangle ((int) rect.x, (int) rect.y, (int) rect.width, (int) rect.height);

		public bool Equals (CGRect other) => this == other;
		public override bool Equals (object obj) => obj is CGRect r && this == r;
		public override int GetHashCode () => x.GetHashCode () ^ (y.GetHashCode () * 31) ^ (width.GetHashCode () * 17) ^ (height.GetHashCode () * 13);
		public override string ToString () => string.Format ("{{X={0},Y={1},Width={2},Height={3}}}", x, y, width, height);
	}

	[Serializable]
	public struct CGAffineTransform
	{
		public nfloat xx, yx, xy, yy, x0, y0;

		public CGAffineTransform (nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
		{
			this.xx = xx; this.yx = yx; this.xy = xy; this.yy = yy; this.x0 = x0; this.y0 = y0;
		}

		public static CGAffineTransform MakeIdentity () => new CGAffineTransform (1, 0, 0, 1, 0, 0);
		public static CGAffineTransform MakeScale (nfloat sx, nfloat sy) => new CGAffineTransform (sx, 0, 0, sy, 0, 0);
		public static CGAffineTransform MakeTranslation (nfloat tx, nfloat ty) => new CGAffineTransform (1, 0, 0, 1, tx, ty);

		public static CGAffineTransform Multiply (CGAffineTransform a, CGAffineTransform b) =>
			new CGAffineTransform (a.xx * b.xx + a.yx * b.xy, a.xx * b.yx + a.yx * b.yy, a.xy * b.xx + a.yy * b.xy, a.xy * b.yx + a.yy * b.yy, a.x0 * b.xx + a.y0 * b.xy + b.x0, a.x0 * b.yx + a.y0 * b.yy + b.y0);

		public void Scale (nfloat sx, nfloat sy) => this = Multiply (this, MakeScale (sx, sy));
		public void Translate (nfloat tx, nfloat ty) => this = Multiply (this, MakeTranslation (tx, ty));

		public CGPoint TransformPoint (CGPoint point) => new CGPoint (xx * point.X + xy * point.Y + x0, yx * point.X + yy * point.Y + y0);
	}
}
