// Stands in for the macOS framework: NSString holds a managed string.
namespace Foundation
{
	public partial class NSString : NSObject
	{
		readonly string value;

		public NSString () : this (string.Empty) { }

		public NSString (string str) { value = str ?? string.Empty; }

		public override string ToString () => value;

		public override string Description => value;

		public override bool Equals (object obj) => obj is NSString s ? s.value == value : obj is string t && t == value;

		public override int GetHashCode () => value.GetHashCode ();

		public static implicit operator string (NSString str) => str?.value;

		public static explicit operator NSString (string str) => str == null ? null : new NSString (str);
	}

	/// <summary>Wraps a managed value that has no Objective-C counterpart of its own.</summary>
	public class NSObjectBox : NSObject
	{
		public object Value { get; }

		NSObjectBox (object value) { Value = value; }

		public static NSObject Box (object value) => new NSObjectBox (value);

		public override string Description => Value?.ToString () ?? string.Empty;
	}
}

namespace Foundation
{
	using Math = System.Math;

	public enum NSStringCompareOptions : ulong
	{
		CaseInsensitiveSearch = 1,
		LiteralSearch = 2,
		BackwardsSearch = 4,
		AnchoredSearch = 8,
		NumericSearch = 64,
		DiacriticInsensitiveSearch = 128,
		WidthInsensitiveSearch = 256,
		ForcedOrderingSearch = 512,
		RegularExpressionSearch = 1024,
	}

	public partial class NSString : System.IComparable<NSString>
	{
		public static readonly NSString Empty = new NSString (string.Empty);

		// strings handed to native code by handle stay alive until ReleaseNative
		static readonly System.Collections.Generic.Dictionary<System.IntPtr, NSString> natives = new System.Collections.Generic.Dictionary<System.IntPtr, NSString> ();

		public NSString (NSData data, NSStringEncoding encoding) : this (GetEncoding (encoding).GetString (data.bytes)) { }

		public NSString (NSCoder coder) : this (string.Empty) { }

		public nint Length => value.Length;

		public string Value => value;

		public static System.IntPtr CreateNative (string str) => CreateNative (str, false);

		public static System.IntPtr CreateNative (string str, bool autorelease)
		{
			if (str == null)
				return System.IntPtr.Zero;
			var s = new NSString (str);
			lock (natives)
				natives [s.Handle] = s;
			return s.Handle;
		}

		public static void ReleaseNative (System.IntPtr handle)
		{
			lock (natives)
				natives.Remove (handle);
		}

		public static string FromHandle (System.IntPtr usrhandle) => FromHandle (usrhandle, false);

		public static string FromHandle (System.IntPtr handle, bool owns)
		{
			if (handle == System.IntPtr.Zero)
				return null;
			return Lookup (handle)?.ToString ();
		}

		public static NSString FromData (NSData data, NSStringEncoding encoding)
		{
			if (data == null)
				return null;
			try {
				return new NSString (GetEncoding (encoding).GetString (data.bytes));
			} catch (System.ArgumentException) {
				return null;
			}
		}

		public NSData Encode (NSStringEncoding enc, bool allowLossyConversion = false) => NSData.FromString (value, enc);

		internal static System.Text.Encoding GetEncoding (NSStringEncoding encoding)
		{
			switch (encoding) {
			case NSStringEncoding.ASCIIStringEncoding: case NSStringEncoding.NonLossyASCII: return System.Text.Encoding.ASCII;
			case NSStringEncoding.ISOLatin1: return System.Text.Encoding.GetEncoding (28591);
			case NSStringEncoding.ISOLatin2: return System.Text.Encoding.GetEncoding (28592);
			case NSStringEncoding.Unicode: case NSStringEncoding.UTF16LittleEndian: return System.Text.Encoding.Unicode;
			case NSStringEncoding.UTF16BigEndian: return System.Text.Encoding.BigEndianUnicode;
			case NSStringEncoding.UTF32: case NSStringEncoding.UTF32LittleEndian: return System.Text.Encoding.UTF32;
			case NSStringEncoding.UTF32BigEndian: return new System.Text.UTF32Encoding (true, false);
			case NSStringEncoding.WindowsCP1250: return System.Text.Encoding.GetEncoding (1250);
			case NSStringEncoding.WindowsCP1251: return System.Text.Encoding.GetEncoding (1251);
			case NSStringEncoding.WindowsCP1252: return System.Text.Encoding.GetEncoding (1252);
			case NSStringEncoding.WindowsCP1253: return System.Text.Encoding.GetEncoding (1253);
			case NSStringEncoding.WindowsCP1254: return System.Text.Encoding.GetEncoding (1254);
			case NSStringEncoding.MacOSRoman: return System.Text.Encoding.GetEncoding (10000);
			case NSStringEncoding.ShiftJIS: return System.Text.Encoding.GetEncoding (932);
			case NSStringEncoding.JapaneseEUC: return System.Text.Encoding.GetEncoding (51932);
			case NSStringEncoding.ISO2022JP: return System.Text.Encoding.GetEncoding (50220);
			default: return System.Text.Encoding.UTF8;
			}
		}

		public bool Contains (NSString str) => value.Contains (str);

		public NSString Replace (NSRange range, NSString replacement) => new NSString (value.Remove ((int) range.Location, (int) range.Length).Insert ((int) range.Location, replacement?.value ?? string.Empty));

		/// <summary>The range of the whole lines that the range touches, their line ends included.</summary>
		public NSRange LineRangeForRange (NSRange range)
		{
			int start = (int) Math.Min (range.Location, value.Length);
			int end = (int) Math.Min (range.Location + range.Length, value.Length);
			while (start > 0 && value [start - 1] != '\n' && value [start - 1] != '\r')
				start--;
			if (end > start && (value [end - 1] == '\n' || value [end - 1] == '\r') && range.Length > 0)
				end--;
			while (end < value.Length && value [end] != '\n' && value [end] != '\r')
				end++;
			if (end < value.Length && value [end] == '\r')
				end++;
			if (end < value.Length && value [end] == '\n')
				end++;
			return new NSRange (start, end - start);
		}

		public NSString LastPathComponent => new NSString (System.IO.Path.GetFileName (value.TrimEnd ('/')));

		public nint Compare (NSString aString) => string.CompareOrdinal (value, aString?.value);

		public nint Compare (NSString aString, NSStringCompareOptions mask)
		{
			var other = aString?.value;
			if ((mask & NSStringCompareOptions.CaseInsensitiveSearch) != 0)
				return System.Math.Sign (string.Compare (value, other, System.StringComparison.OrdinalIgnoreCase));
			return System.Math.Sign (string.CompareOrdinal (value, other));
		}

		public int CompareTo (NSString other) => string.CompareOrdinal (value, other?.value);

		public static bool operator == (NSString a, NSString b) => ReferenceEquals (a, b) || (!ReferenceEquals (a, null) && !ReferenceEquals (b, null) && a.value == b.value);

		public static bool operator != (NSString a, NSString b) => !(a == b);
	}
}
