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
