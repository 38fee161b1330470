// Stands in for the macOS framework (CoreFoundation): CFString and the default allocator, as managed values with handles.
using System;
using ObjCRuntime;

namespace CoreFoundation
{
	public class CFType : INativeObject, IDisposable
	{
		static long last = 0x80000;

		protected CFType () { Handle = new IntPtr (System.Threading.Interlocked.Add (ref last, 16)); }

		public IntPtr Handle { get; }

		public void Dispose () { }
	}

	public class CFString : CFType
	{
		readonly string str;

		public CFString (string str)
		{
			this.str = str ?? throw new ArgumentNullException (nameof (str));
		}

		public nint Length => str.Length;

		public char this [nint p] => str [(int) p];

		public static implicit operator string (CFString x) => x?.str;

		public static implicit operator CFString (string s) => s == null ? null : new CFString (s);

		public override string ToString () => str;
	}

	public class CFAllocator : CFType
	{
		public static CFAllocator Default { get; } = new CFAllocator ();

		public static CFAllocator SystemDefault => Default;

		public static CFAllocator Null { get; } = new CFAllocator ();
	}
}
