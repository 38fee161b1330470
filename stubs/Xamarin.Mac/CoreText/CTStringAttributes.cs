// Stands in for the macOS framework (CoreText): fonts and string attributes as plain values.
using System;
using Foundation;

namespace CoreText
{
	public class CTFont : ObjCRuntime.INativeObject, IDisposable
	{
		public CTFont (string name, nfloat size)
		{
			FontName = name;
			Size = size;
		}

		public IntPtr Handle { get; } = ObjCRuntime.Selector.GetHandle ("CTFont:" + Guid.NewGuid ());

		public string FontName { get; }

		public nfloat Size { get; }

		public void Dispose () { }
	}

	public class CTStringAttributes
	{
		public static readonly NSString ForegroundColorFromContextKey = new NSString ("CTForegroundColorFromContext");

		public CTStringAttributes () : this (new NSMutableDictionary ()) { }

		public CTStringAttributes (NSDictionary dictionary) { Dictionary = dictionary; }

		public NSDictionary Dictionary { get; }

		public CTFont Font { get; set; }

		public bool? ForegroundColorFromContext {
			get => (Dictionary [ForegroundColorFromContextKey] as NSNumber)?.BoolValue;
			set {
				if (Dictionary is NSMutableDictionary d)
					d.SetObject (value.HasValue ? NSNumber.FromBoolean (value.Value) : null, ForegroundColorFromContextKey);
			}
		}
	}
}
