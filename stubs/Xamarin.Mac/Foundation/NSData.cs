// Stands in for the macOS framework (Foundation): NSData over a managed byte array, and the NSString members around it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Foundation
{
	public enum NSStringEncoding : ulong
	{
		ASCIIStringEncoding = 1,
		NEXTSTEP = 2,
		JapaneseEUC = 3,
		UTF8 = 4,
		UTF8StringEncoding = 4,
		ISOLatin1 = 5,
		Symbol = 6,
		NonLossyASCII = 7,
		ShiftJIS = 8,
		ISOLatin2 = 9,
		Unicode = 10,
		WindowsCP1251 = 11,
		WindowsCP1252 = 12,
		WindowsCP1253 = 13,
		WindowsCP1254 = 14,
		WindowsCP1250 = 15,
		ISO2022JP = 21,
		MacOSRoman = 30,
		UTF16BigEndian = 0x90000100,
		UTF16LittleEndian = 0x94000100,
		UTF32 = 0x8c000100,
		UTF32BigEndian = 0x98000100,
		UTF32LittleEndian = 0x9c000100,
	}

	[Flags]
	public enum NSDataBase64DecodingOptions : ulong
	{
		None = 0,
		IgnoreUnknownCharacters = 1,
	}

	[Flags]
	public enum NSDataBase64EncodingOptions : ulong
	{
		None = 0,
		SixtyFourCharacterLineLength = 1,
		SeventySixCharacterLineLength = 2,
		EndLineWithCarriageReturn = 16,
		EndLineWithLineFeed = 32,
	}

	[Flags]
	public enum NSDataWritingOptions : ulong
	{
		Atomic = 1,
		WithoutOverwriting = 2,
	}

	[Flags]
	public enum NSDataReadingOptions : ulong
	{
		Mapped = 1,
		Uncached = 2,
		Coordinated = 4,
		MappedAlways = 8,
	}

	public class NSData : NSObject, IEnumerable<byte>
	{
		internal byte [] bytes;
		GCHandle pin;

		public NSData () { bytes = new byte [0]; }

		public NSData (NSCoder coder) : this () { }

		internal NSData (byte [] data) { bytes = data ?? new byte [0]; }

		public NSData (string base64String, NSDataBase64DecodingOptions options)
		{
			bytes = Base64 (base64String, options) ?? new byte [0];
		}

		public NSData (NSData base64Data, NSDataBase64DecodingOptions options)
		{
			bytes = Base64 (Encoding.ASCII.GetString (base64Data.bytes), options) ?? new byte [0];
		}

		static byte [] Base64 (string s, NSDataBase64DecodingOptions options)
		{
			if (s == null)
				return null;
			if ((options & NSDataBase64DecodingOptions.IgnoreUnknownCharacters) != 0) {
				var sb = new StringBuilder ();
				foreach (var c in s)
					if (char.IsLetterOrDigit (c) && c < 128 || c == '+' || c == '/' || c == '=')
						sb.Append (c);
				s = sb.ToString ();
			}
			try {
				return Convert.FromBase64String (s);
			} catch (FormatException) {
				return null;
			}
		}

		public static NSData FromString (string s) => FromString (s, NSStringEncoding.UTF8);

		public static NSData FromString (string s, NSStringEncoding encoding) => s == null ? null : new NSData (NSString.GetEncoding (encoding).GetBytes (s));

		public static NSData FromArray (byte [] buffer) => new NSData ((byte []) buffer.Clone ());

		public static NSData FromStream (Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException (nameof (stream));
			using (var ms = new MemoryStream ()) {
				stream.CopyTo (ms);
				return new NSData (ms.ToArray ());
			}
		}

		public static NSData FromFile (string path)
		{
			try {
				return File.Exists (path) ? new NSData (File.ReadAllBytes (path)) : null;
			} catch (IOException) {
				return null;
			} catch (UnauthorizedAccessException) {
				return null;
			}
		}

		public static NSData FromFile (string path, NSDataReadingOptions mask, out NSError error)
		{
			error = null;
			try {
				return new NSData (File.ReadAllBytes (path));
			} catch (Exception e) {
				error = NSError.FromException (e);
				return null;
			}
		}

		public static NSData FromUrl (NSUrl url) => url?.IsFileUrl == true ? FromFile (url.Path) : null;

		public static NSData FromData (NSData source) => new NSData ((byte []) source.bytes.Clone ());

		public virtual nuint Length => (nuint) bytes.Length;

		/// <summary>The address of the bytes, pinned for the life of this object.</summary>
		public virtual IntPtr Bytes {
			get {
				if (!pin.IsAllocated)
					pin = GCHandle.Alloc (bytes, GCHandleType.Pinned);
				return pin.AddrOfPinnedObject ();
			}
		}

		public byte this [nint idx] => bytes [(int) idx];

		public byte [] ToArray () => (byte []) bytes.Clone ();

		public NSString ToString (NSStringEncoding encoding) => new NSString (NSString.GetEncoding (encoding).GetString (bytes));

		public override string ToString () => Encoding.UTF8.GetString (bytes);

		public override string Description => "<" + BitConverter.ToString (bytes).Replace ("-", string.Empty).ToLowerInvariant () + ">";

		public bool Save (string file, bool auxiliaryFile, out NSError error)
		{
			error = null;
			try {
				WriteFile (file, auxiliaryFile);
				return true;
			} catch (Exception e) {
				error = NSError.FromException (e);
				return false;
			}
		}

		public bool Save (string file, NSDataWritingOptions options, out NSError error) => Save (file, (options & NSDataWritingOptions.Atomic) != 0, out error);

		public bool Save (string file, bool auxiliaryFile = false) => Save (file, auxiliaryFile, out _);

		public bool Save (NSUrl url, bool auxiliaryFile, out NSError error) => Save (url.Path, auxiliaryFile, out error);

		void WriteFile (string file, bool atomically)
		{
			if (!atomically) {
				File.WriteAllBytes (file, bytes);
				return;
			}
			var tmp = file + ".tmp" + Guid.NewGuid ().ToString ("N");
			File.WriteAllBytes (tmp, bytes);
			if (File.Exists (file))
				File.Delete (file);
			File.Move (tmp, file);
		}

		public IEnumerator<byte> GetEnumerator () => ((IEnumerable<byte>) bytes).GetEnumerator ();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => bytes.GetEnumerator ();

		public override bool Equals (object obj) => obj is NSData d && ((System.Collections.IStructuralEquatable) d.bytes).Equals (bytes, System.Collections.StructuralComparisons.StructuralEqualityComparer);

		public override int GetHashCode () => bytes.Length;

		protected override void Dispose (bool disposing)
		{
			if (pin.IsAllocated)
				pin.Free ();
			base.Dispose (disposing);
		}

		~NSData ()
		{
			if (pin.IsAllocated)
				pin.Free ();
		}
	}

	public class NSMutableData : NSData
	{
		public NSMutableData () { }

		public NSMutableData (nuint capacity) { }

		public void AppendBytes (byte [] data)
		{
			var n = new byte [bytes.Length + data.Length];
			Buffer.BlockCopy (bytes, 0, n, 0, bytes.Length);
			Buffer.BlockCopy (data, 0, n, bytes.Length, data.Length);
			bytes = n;
		}

		public void AppendBytes (IntPtr data, nuint len)
		{
			var b = new byte [(int) len];
			Marshal.Copy (data, b, 0, b.Length);
			AppendBytes (b);
		}

		public new nuint Length {
			get => (nuint) bytes.Length;
			set => Array.Resize (ref bytes, (int) value);
		}
	}
}
