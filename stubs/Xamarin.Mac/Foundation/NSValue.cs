// Stands in for the macOS framework (Foundation): NSValue, NSNumber, NSDate, NSRange and NSNull as managed values.
using System;
using System.Globalization;
using CoreGraphics;

namespace Foundation
{
	public struct NSRange : IEquatable<NSRange>
	{
		public nint Location;
		public nint Length;

		public static readonly nint NotFound = (nint) (IntPtr.Size == 8 ? long.MaxValue : int.MaxValue);

		public NSRange (nint start, nint len)
		{
			Location = start;
			Length = len;
		}

		public NSRange (long start, long len)
		{
			Location = (nint) start;
			Length = (nint) len;
		}

		public bool Equals (NSRange other) => Location == other.Location && Length == other.Length;

		public override bool Equals (object obj) => obj is NSRange r && Equals (r);

		public override int GetHashCode () => Location.GetHashCode () ^ Length.GetHashCode ();

		public override string ToString () => string.Format ("[Location={0},Length={1}]", Location, Length);
	}

	public class NSValue : NSObject
	{
		internal readonly object value;

		public NSValue () { }

		internal NSValue (object value) { this.value = value; }

		public static NSValue FromCGRect (CGRect rect) => new NSValue (rect);

		public static NSValue FromCGPoint (CGPoint point) => new NSValue (point);

		public static NSValue FromCGSize (CGSize size) => new NSValue (size);

		public static NSValue FromRange (NSRange range) => new NSValue (range);

		public virtual CGRect CGRectValue => value is CGRect r ? r : default (CGRect);

		public virtual CGPoint CGPointValue => value is CGPoint p ? p : default (CGPoint);

		public virtual CGSize CGSizeValue => value is CGSize s ? s : default (CGSize);

		public virtual NSRange RangeValue => value is NSRange r ? r : default (NSRange);

		public override bool Equals (object obj) => obj is NSValue v && !(obj is NSNumber) && Equals (v.value, value);

		public override int GetHashCode () => value?.GetHashCode () ?? 0;

		public override string Description => value?.ToString () ?? string.Empty;
	}

	public class NSNumber : NSValue, IComparable, IComparable<NSNumber>, IEquatable<NSNumber>
	{
		// the number as the widest managed type of its kind
		readonly double d;
		readonly long l;
		readonly ulong ul;
		readonly char kind; // 'b' bool, 'l' signed, 'u' unsigned, 'd' floating

		public NSNumber () : this (0L) { }

		public NSNumber (bool value) { kind = 'b'; l = value ? 1 : 0; d = l; ul = (ulong) l; }
		public NSNumber (sbyte value) : this ((long) value) { }
		public NSNumber (byte value) : this ((long) value) { }
		public NSNumber (short value) : this ((long) value) { }
		public NSNumber (ushort value) : this ((long) value) { }
		public NSNumber (int value) : this ((long) value) { }
		public NSNumber (uint value) : this ((long) value) { }
		public NSNumber (long value) { kind = 'l'; l = value; d = value; ul = unchecked ((ulong) value); }
		public NSNumber (ulong value) { kind = 'u'; ul = value; d = value; l = unchecked ((long) value); }
		public NSNumber (float value) : this ((double) value) { }
		public NSNumber (double value) { kind = 'd'; d = value; l = (long) value; ul = (ulong) (long) value; }
		public NSNumber (nfloat value) : this ((double) value) { }
		public NSNumber (nint value) : this ((long) value) { }
		public NSNumber (nuint value) : this ((ulong) value) { }

		public static NSNumber FromBoolean (bool value) => new NSNumber (value);
		public static NSNumber FromInt32 (int value) => new NSNumber (value);
		public static NSNumber FromUInt32 (uint value) => new NSNumber (value);
		public static NSNumber FromInt64 (long value) => new NSNumber (value);
		public static NSNumber FromUInt64 (ulong value) => new NSNumber (value);
		public static NSNumber FromFloat (float value) => new NSNumber (value);
		public static NSNumber FromDouble (double value) => new NSNumber (value);
		public static NSNumber FromNFloat (nfloat value) => new NSNumber (value);

		public static NSNumber FromObject (object value)
		{
			switch (value) {
			case null: return null;
			case NSNumber n: return n;
			case bool b: return new NSNumber (b);
			case double dd: return new NSNumber (dd);
			case float f: return new NSNumber (f);
			case nfloat nf: return new NSNumber (nf);
			case ulong u: return new NSNumber (u);
			case IConvertible c: return new NSNumber (c.ToInt64 (CultureInfo.InvariantCulture));
			}
			return null;
		}

		public virtual bool BoolValue => kind == 'd' ? d != 0 : l != 0;
		public virtual sbyte SByteValue => unchecked ((sbyte) l);
		public virtual byte ByteValue => unchecked ((byte) l);
		public virtual short Int16Value => unchecked ((short) l);
		public virtual ushort UInt16Value => unchecked ((ushort) l);
		public virtual int Int32Value => unchecked ((int) l);
		public virtual uint UInt32Value => unchecked ((uint) l);
		public virtual long Int64Value => l;
		public virtual nint LongValue => (nint) l;
		public virtual ulong UInt64Value => ul;
		public virtual float FloatValue => (float) d;
		public virtual double DoubleValue => d;
		public virtual nfloat NFloatValue => (nfloat) d;

		public virtual string StringValue => kind == 'd' ? d.ToString (CultureInfo.InvariantCulture) : kind == 'u' ? ul.ToString (CultureInfo.InvariantCulture) : l.ToString (CultureInfo.InvariantCulture);

		public override string Description => StringValue;

		public override string ToString () => StringValue;

		public nint Compare (NSNumber other) => CompareTo (other);

		public int CompareTo (NSNumber other)
		{
			if (other == null)
				return 1;
			if (kind == 'd' || other.kind == 'd')
				return d.CompareTo (other.d);
			if (kind == 'u' && other.kind == 'u')
				return ul.CompareTo (other.ul);
			return l.CompareTo (other.l);
		}

		public int CompareTo (object obj) => CompareTo (obj as NSNumber);

		public bool Equals (NSNumber other) => other != null && CompareTo (other) == 0;

		public override bool Equals (object obj) => Equals (obj as NSNumber);

		public override int GetHashCode () => d.GetHashCode ();

		public static implicit operator NSNumber (bool value) => new NSNumber (value);
		public static implicit operator NSNumber (sbyte value) => new NSNumber (value);
		public static implicit operator NSNumber (byte value) => new NSNumber (value);
		public static implicit operator NSNumber (short value) => new NSNumber (value);
		public static implicit operator NSNumber (ushort value) => new NSNumber (value);
		public static implicit operator NSNumber (int value) => new NSNumber (value);
		public static implicit operator NSNumber (uint value) => new NSNumber (value);
		public static implicit operator NSNumber (long value) => new NSNumber (value);
		public static implicit operator NSNumber (ulong value) => new NSNumber (value);
		public static implicit operator NSNumber (float value) => new NSNumber (value);
		public static implicit operator NSNumber (double value) => new NSNumber (value);
		public static implicit operator NSNumber (nfloat value) => new NSNumber (value);

		public static explicit operator bool (NSNumber source) => source.BoolValue;
		public static explicit operator sbyte (NSNumber source) => source.SByteValue;
		public static explicit operator byte (NSNumber source) => source.ByteValue;
		public static explicit operator short (NSNumber source) => source.Int16Value;
		public static explicit operator ushort (NSNumber source) => source.UInt16Value;
		public static explicit operator int (NSNumber source) => source.Int32Value;
		public static explicit operator uint (NSNumber source) => source.UInt32Value;
		public static explicit operator long (NSNumber source) => source.Int64Value;
		public static explicit operator ulong (NSNumber source) => source.UInt64Value;
		public static explicit operator float (NSNumber source) => source.FloatValue;
		public static explicit operator double (NSNumber source) => source.DoubleValue;
		public static explicit operator nfloat (NSNumber source) => source.NFloatValue;
	}

	public class NSDate : NSObject, IComparable<NSDate>
	{
		// seconds from 2001-01-01 00:00:00 UTC, as Cocoa counts
		static readonly DateTime referenceDate = new DateTime (2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		readonly double seconds;

		public NSDate () : this ((DateTime.UtcNow - referenceDate).TotalSeconds) { }

		NSDate (double secondsSinceReferenceDate) { seconds = secondsSinceReferenceDate; }

		public static NSDate Now => new NSDate ();

		public static NSDate DistantFuture => new NSDate (63113904000.0);

		public static NSDate DistantPast => new NSDate (-63114076800.0);

		public virtual double SecondsSinceReferenceDate => seconds;

		public static NSDate FromTimeIntervalSinceReferenceDate (double secs) => new NSDate (secs);

		public static NSDate FromTimeIntervalSinceNow (double secs) => new NSDate (Now.seconds + secs);

		public NSDate AddSeconds (double secs) => new NSDate (seconds + secs);

		public nint Compare (NSDate other) => seconds.CompareTo (other.seconds);

		public int CompareTo (NSDate other) => other == null ? 1 : seconds.CompareTo (other.seconds);

		public override bool Equals (object obj) => obj is NSDate o && o.seconds == seconds;

		public override int GetHashCode () => seconds.GetHashCode ();

		public override string Description => ((DateTime) this).ToString ("yyyy-MM-dd HH:mm:ss +0000", CultureInfo.InvariantCulture);

		public static explicit operator DateTime (NSDate d)
		{
			if (d == null)
				throw new ArgumentNullException (nameof (d));
			if (d.seconds >= (DateTime.MaxValue - referenceDate).TotalSeconds)
				return DateTime.MaxValue;
			if (d.seconds <= (DateTime.MinValue - referenceDate).TotalSeconds)
				return DateTime.MinValue;
			return referenceDate.AddSeconds (d.seconds);
		}

		public static explicit operator NSDate (DateTime dt)
		{
			if (dt.Kind == DateTimeKind.Unspecified)
				dt = DateTime.SpecifyKind (dt, DateTimeKind.Utc);
			return new NSDate ((dt.ToUniversalTime () - referenceDate).TotalSeconds);
		}
	}

	public class NSNull : NSObject
	{
		public static readonly NSNull Null = new NSNull ();

		NSNull () { }

		public override string Description => "<null>";
	}
}
