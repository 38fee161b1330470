// Stands in for the macOS framework: nfloat, the native floating-point type of Xamarin.Mac (a double on 64-bit).
// nint and nuint are the C# native integers, as in .NET for macOS.
using System.Globalization;

namespace System
{
	[Serializable]
	public struct nfloat : IComparable, IComparable<nfloat>, IEquatable<nfloat>, IFormattable, IConvertible
	{
		readonly double v;

		public nfloat (float v) { this.v = v; }

		public nfloat (double v) { this.v = v; }

		public static readonly int Size = 8;
		public static readonly nfloat MaxValue = new nfloat (double.MaxValue);
		public static readonly nfloat MinValue = new nfloat (double.MinValue);
		public static readonly nfloat Epsilon = new nfloat (double.Epsilon);
		public static readonly nfloat NaN = new nfloat (double.NaN);
		public static readonly nfloat NegativeInfinity = new nfloat (double.NegativeInfinity);
		public static readonly nfloat PositiveInfinity = new nfloat (double.PositiveInfinity);

		public double Value => v;

		public static implicit operator nfloat (sbyte v) => new nfloat ((double) v);
		public static implicit operator nfloat (byte v) => new nfloat ((double) v);
		public static implicit operator nfloat (short v) => new nfloat ((double) v);
		public static implicit operator nfloat (ushort v) => new nfloat ((double) v);
		public static implicit operator nfloat (int v) => new nfloat ((double) v);
		public static implicit operator nfloat (uint v) => new nfloat ((double) v);
		public static implicit operator nfloat (long v) => new nfloat ((double) v);
		public static implicit operator nfloat (ulong v) => new nfloat ((double) v);
		public static implicit operator nfloat (char v) => new nfloat ((double) v);
		public static implicit operator nfloat (float v) => new nfloat (v);
		public static explicit operator nfloat (double v) => new nfloat (v);
		public static explicit operator nfloat (decimal v) => new nfloat ((double) v);

		public static implicit operator double (nfloat v) => v.v;
		public static explicit operator float (nfloat v) => (float) v.v;
		public static explicit operator sbyte (nfloat v) => (sbyte) v.v;
		public static explicit operator byte (nfloat v) => (byte) v.v;
		public static explicit operator short (nfloat v) => (short) v.v;
		public static explicit operator ushort (nfloat v) => (ushort) v.v;
		public static explicit operator int (nfloat v) => (int) v.v;
		public static explicit operator uint (nfloat v) => (uint) v.v;
		public static explicit operator long (nfloat v) => (long) v.v;
		public static explicit operator ulong (nfloat v) => (ulong) v.v;
		public static explicit operator char (nfloat v) => (char) v.v;
		public static explicit operator decimal (nfloat v) => (decimal) v.v;
		public static explicit operator nint (nfloat v) => (nint) (long) v.v;
		public static explicit operator nuint (nfloat v) => (nuint) (ulong) v.v;
		public static implicit operator nfloat (nint v) => new nfloat ((double) (long) v);
		public static implicit operator nfloat (nuint v) => new nfloat ((double) (ulong) v);

		public static nfloat operator + (nfloat v) => v;
		public static nfloat operator - (nfloat v) => new nfloat (-v.v);
		public static nfloat operator ++ (nfloat v) => new nfloat (v.v + 1);
		public static nfloat operator -- (nfloat v) => new nfloat (v.v - 1);
		public static nfloat operator + (nfloat l, nfloat r) => new nfloat (l.v + r.v);
		public static nfloat operator - (nfloat l, nfloat r) => new nfloat (l.v - r.v);
		public static nfloat operator * (nfloat l, nfloat r) => new nfloat (l.v * r.v);
		public static nfloat operator / (nfloat l, nfloat r) => new nfloat (l.v / r.v);
		public static nfloat operator % (nfloat l, nfloat r) => new nfloat (l.v % r.v);
		public static bool operator == (nfloat l, nfloat r) => l.v == r.v;
		public static bool operator != (nfloat l, nfloat r) => l.v != r.v;
		public static bool operator < (nfloat l, nfloat r) => l.v < r.v;
		public static bool operator > (nfloat l, nfloat r) => l.v > r.v;
		public static bool operator <= (nfloat l, nfloat r) => l.v <= r.v;
		public static bool operator >= (nfloat l, nfloat r) => l.v >= r.v;

		public static bool IsNaN (nfloat f) => double.IsNaN (f.v);
		public static bool IsInfinity (nfloat f) => double.IsInfinity (f.v);
		public static bool IsPositiveInfinity (nfloat f) => double.IsPositiveInfinity (f.v);
		public static bool IsNegativeInfinity (nfloat f) => double.IsNegativeInfinity (f.v);

		public static nfloat Parse (string s) => new nfloat (double.Parse (s));
		public static nfloat Parse (string s, IFormatProvider provider) => new nfloat (double.Parse (s, provider));
		public static nfloat Parse (string s, NumberStyles style, IFormatProvider provider) => new nfloat (double.Parse (s, style, provider));

		public static bool TryParse (string s, out nfloat result)
		{
			var ok = double.TryParse (s, out var d);
			result = new nfloat (d);
			return ok;
		}

		public static bool TryParse (string s, NumberStyles style, IFormatProvider provider, out nfloat result)
		{
			var ok = double.TryParse (s, style, provider, out var d);
			result = new nfloat (d);
			return ok;
		}

		public int CompareTo (object value) => value is nfloat f ? v.CompareTo (f.v) : value == null ? 1 : throw new ArgumentException ("Object must be of type nfloat.");
		public int CompareTo (nfloat value) => v.CompareTo (value.v);
		public bool Equals (nfloat obj) => v.Equals (obj.v);
		public override bool Equals (object obj) => obj is nfloat f && v.Equals (f.v);
		public override int GetHashCode () => v.GetHashCode ();
		public override string ToString () => v.ToString ();
		public string ToString (IFormatProvider provider) => v.ToString (provider);
		public string ToString (string format) => v.ToString (format);
		public string ToString (string format, IFormatProvider provider) => v.ToString (format, provider);

		TypeCode IConvertible.GetTypeCode () => TypeCode.Double;
		bool IConvertible.ToBoolean (IFormatProvider provider) => ((IConvertible) v).ToBoolean (provider);
		byte IConvertible.ToByte (IFormatProvider provider) => ((IConvertible) v).ToByte (provider);
		char IConvertible.ToChar (IFormatProvider provider) => ((IConvertible) v).ToChar (provider);
		DateTime IConvertible.ToDateTime (IFormatProvider provider) => ((IConvertible) v).ToDateTime (provider);
		decimal IConvertible.ToDecimal (IFormatProvider provider) => ((IConvertible) v).ToDecimal (provider);
		double IConvertible.ToDouble (IFormatProvider provider) => v;
		short IConvertible.ToInt16 (IFormatProvider provider) => ((IConvertible) v).ToInt16 (provider);
		int IConvertible.ToInt32 (IFormatProvider provider) => ((IConvertible) v).ToInt32 (provider);
		long IConvertible.ToInt64 (IFormatProvider provider) => ((IConvertible) v).ToInt64 (provider);
		sbyte IConvertible.ToSByte (IFormatProvider provider) => ((IConvertible) v).ToSByte (provider);
		float IConvertible.ToSingle (IFormatProvider provider) => ((IConvertible) v).ToSingle (provider);
		string IConvertible.ToString (IFormatProvider provider) => v.ToString (provider);
		object IConvertible.ToType (Type conversionType, IFormatProvider provider) => ((IConvertible) v).ToType (conversionType, provider);
		ushort IConvertible.ToUInt16 (IFormatProvider provider) => ((IConvertible) v).ToUInt16 (provider);
		uint IConvertible.ToUInt32 (IFormatProvider provider) => ((IConvertible) v).ToUInt32 (provider);
		ulong IConvertible.ToUInt64 (IFormatProvider provider) => ((IConvertible) v).ToUInt64 (provider);
	}
}
