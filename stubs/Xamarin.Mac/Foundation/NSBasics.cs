// Stands in for the macOS framework (Foundation): coder, errors and exceptions, index sets and paths, URLs,
// attributed strings, value transformers, formatters, predicates and sort descriptors.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	public class NSCoder : NSObject
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public NSCoder () { }

		public bool ContainsKey (string key) => values.ContainsKey (key);

		public void Encode (NSObject val, string key) => values [key] = val;
		public void Encode (bool val, string key) => values [key] = val;
		public void Encode (int val, string key) => values [key] = val;
		public void Encode (long val, string key) => values [key] = val;
		public void Encode (float val, string key) => values [key] = val;
		public void Encode (double val, string key) => values [key] = val;
		public void Encode (byte [] v, string key) => values [key] = v;

		T Get<T> (string key) => values.TryGetValue (key, out var v) && v is T t ? t : default (T);
	}

	public class NSKeyedArchiver : NSCoder
	{
		/// <summary>Writes a property list of the object; objects that have no property-list form are kept in process and written by reference.</summary>
		public static NSData ArchivedDataWithRootObject (NSObject root) => NSData.FromString (PropertyList.Write (root));
	}

	public class NSKeyedUnarchiver : NSCoder
	{
		public static NSObject UnarchiveObject (NSData data)
		{
			if (data == null)
				return null;
			try {
				return PropertyList.Read (data.ToString ());
			} catch (System.Xml.XmlException) {
				throw new ObjCException (new NSException ("NSInvalidArgumentException", "*** -[NSKeyedUnarchiver initForReadingWithData:]: incomprehensible archive", null));
			}
		}
	}

	public class NSError : NSObject
	{
		public static readonly NSString CocoaErrorDomain = new NSString ("NSCocoaErrorDomain");
		public static readonly NSString OsStatusErrorDomain = new NSString ("NSOSStatusErrorDomain");
		public static readonly NSString LocalizedDescriptionKey = new NSString ("NSLocalizedDescription");
		public static readonly NSString LocalizedFailureReasonErrorKey = new NSString ("NSLocalizedFailureReason");

		public NSError () : this (new NSString ("Mono.Unknown"), 0, null) { }

		public NSError (NSCoder coder) : this () { }

		public NSError (NSString domain, nint code) : this (domain, code, null) { }

		public NSError (NSString domain, nint code, NSDictionary userInfo)
		{
			Domain = domain?.ToString ();
			Code = code;
			UserInfo = userInfo ?? new NSDictionary ();
		}

		internal static NSError FromException (Exception e)
		{
			int code = e is FileNotFoundException || e is DirectoryNotFoundException ? 4 : e is UnauthorizedAccessException ? 513 : 512;
			return new NSError (CocoaErrorDomain, code, NSDictionary.FromObjectAndKey (new NSString (e.Message), LocalizedDescriptionKey));
		}

		public virtual string Domain { get; }

		public virtual nint Code { get; }

		public virtual NSDictionary UserInfo { get; }

		public virtual string LocalizedDescription => UserInfo [LocalizedDescriptionKey]?.ToString () ?? string.Format ("The operation couldn’t be completed. ({0} error {1}.)", Domain, Code);

		public virtual string LocalizedFailureReason => UserInfo [LocalizedFailureReasonErrorKey]?.ToString ();

		public override string Description => string.Format ("Error Domain={0} Code={1} \"{2}\"", Domain, Code, LocalizedDescription);

		public override string ToString () => LocalizedDescription;
	}

	public class NSException : NSObject
	{
		public NSException () { }

		public NSException (NSCoder coder) { }

		public NSException (string name, string reason, NSDictionary userInfo)
		{
			Name = name;
			Reason = reason;
			UserInfo = userInfo;
		}

		public virtual string Name { get; }

		public virtual string Reason { get; }

		public virtual NSDictionary UserInfo { get; }

		public override string Description => Reason;
	}

	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		// nuint is UIntPtr, which is not comparable on .NET Framework: sets of indexes order them by this.
		internal static readonly IComparer<nuint> Order = Comparer<nuint>.Create ((x, y) => ((ulong) x).CompareTo ((ulong) y));

		internal readonly SortedSet<nuint> indexes = new SortedSet<nuint> (Order);

		public NSIndexSet () { }

		public NSIndexSet (NSCoder coder) { }

		public NSIndexSet (uint value) { indexes.Add (value); }

		public NSIndexSet (nint value) { indexes.Add ((nuint) (ulong) (long) value); }

		public NSIndexSet (nuint value) { indexes.Add (value); }

		public NSIndexSet (int value) : this ((uint) value) { }

		public NSIndexSet (NSIndexSet other) { indexes.UnionWith (other.indexes); }

		internal NSIndexSet (IEnumerable<nuint> values) { indexes.UnionWith (values); }

		public static NSIndexSet FromIndex (nint idx) => new NSIndexSet (idx);

		public static NSIndexSet FromNSRange (NSRange indexRange)
		{
			var s = new NSIndexSet ();
			for (long i = 0; i < indexRange.Length; i++)
				s.indexes.Add ((nuint) (ulong) (indexRange.Location + i));
			return s;
		}

		public static NSIndexSet FromArray (int [] items) => new NSIndexSet (items.Select (i => (nuint) (uint) i));

		public static NSIndexSet FromArray (nuint [] items) => new NSIndexSet (items);

		public virtual nuint Count => (nuint) indexes.Count;

		public virtual nuint FirstIndex => indexes.Count == 0 ? (nuint) (ulong) NSRange.NotFound : indexes.Min;

		public virtual bool Contains (nuint index) => indexes.Contains (index);

		public bool Contains (nint index) => index >= 0 && indexes.Contains ((nuint) (ulong) (long) index);

		public virtual bool Contains (NSIndexSet indexes) => indexes.indexes.IsSubsetOf (this.indexes);

		public nuint [] ToArray () => indexes.ToArray ();

		public T [] ToArray<T> () => indexes.Select (i => (T) Convert.ChangeType ((ulong) i, typeof (T))).ToArray ();

		public IEnumerator<nuint> GetEnumerator () => indexes.ToList ().GetEnumerator ();

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator () => GetEnumerator ();

		public override bool Equals (object obj) => obj is NSIndexSet s && s.indexes.SetEquals (indexes);

		public override int GetHashCode () => indexes.Count;

		public override string Description => "[" + string.Join (",", indexes) + "]";
	}

	public class NSMutableIndexSet : NSIndexSet
	{
		public NSMutableIndexSet () { }

		public NSMutableIndexSet (nuint index) : base (index) { }

		public NSMutableIndexSet (NSIndexSet other) : base (other) { }

		public virtual void Add (nuint index) => indexes.Add (index);

		public virtual void Add (NSIndexSet other) => indexes.UnionWith (other.indexes);

		public virtual void Remove (nuint index) => indexes.Remove (index);

		public virtual void Remove (NSIndexSet other) => indexes.ExceptWith (other.indexes);

		public virtual void Clear () => indexes.Clear ();
	}

	public class NSIndexPath : NSObject
	{
		readonly nuint [] path;

		public NSIndexPath () { path = new nuint [0]; }

		NSIndexPath (nuint [] path) { this.path = path; }

		public static NSIndexPath FromIndex (nuint index) => new NSIndexPath (new [] { index });

		public static NSIndexPath Create (params nint [] indexes) => new NSIndexPath (indexes.Select (i => (nuint) (ulong) (long) i).ToArray ());

		public static NSIndexPath Create (params int [] indexes) => new NSIndexPath (indexes.Select (i => (nuint) (uint) i).ToArray ());

		public static NSIndexPath FromIndexes (nuint [] indexes) => new NSIndexPath ((nuint []) indexes.Clone ());

		public virtual nuint IndexAtPosition (nint position) => path [(int) position];

		public virtual nuint Length => (nuint) path.Length;

		public nint Compare (NSIndexPath other)
		{
			for (int i = 0; i < Math.Min (path.Length, other.path.Length); i++)
				if (path [i] != other.path [i])
					return path [i] < other.path [i] ? -1 : 1;
			return path.Length.CompareTo (other.path.Length);
		}

		public override bool Equals (object obj) => obj is NSIndexPath p && p.path.SequenceEqual (path);

		public override int GetHashCode () => path.Length == 0 ? 0 : (int) (ulong) path [path.Length - 1];
	}

	public class NSUrl : NSObject
	{
		readonly Uri uri;
		readonly string text;
		// resource values that the file manager knows about this URL (volume names)
		internal readonly Dictionary<string, NSObject> resources = new Dictionary<string, NSObject> ();

		public bool TryGetResource (NSString key, out NSObject value)
		{
			if (resources.TryGetValue (key, out value))
				return true;
			if (IsFileUrl) {
				var p = Path;
				switch ((string) key) {
				case "NSURLNameKey": value = new NSString (LastPathComponent); return true;
				case "NSURLIsDirectoryKey": value = NSNumber.FromBoolean (Directory.Exists (p)); return true;
				case "NSURLIsRegularFileKey": value = NSNumber.FromBoolean (File.Exists (p)); return true;
				case "NSURLFileSizeKey": value = File.Exists (p) ? NSNumber.FromInt64 (new FileInfo (p).Length) : null; return value != null;
				case "NSURLContentModificationDateKey": value = File.Exists (p) || Directory.Exists (p) ? (NSDate) File.GetLastWriteTimeUtc (p) : null; return value != null;
				}
			}
			value = null;
			return false;
		}

		public NSUrl (string urlString)
		{
			text = urlString;
			Uri.TryCreate (urlString, UriKind.RelativeOrAbsolute, out uri);
		}

		public NSUrl (string path, bool isDir) : this (FileUrl (path, isDir)) { }

		static string FileUrl (string path, bool isDir)
		{
			var full = System.IO.Path.GetFullPath (path);
			if (isDir && !full.EndsWith ("/", StringComparison.Ordinal))
				full += "/";
			return new UriBuilder { Scheme = Uri.UriSchemeFile, Host = string.Empty, Path = full }.Uri.AbsoluteUri;
		}

		public NSUrl (string urlString, NSUrl relativeToUrl) : this (relativeToUrl?.uri != null && relativeToUrl.uri.IsAbsoluteUri ? new Uri (relativeToUrl.uri, urlString).AbsoluteUri : urlString) { }

		public NSUrl (NSCoder coder) : this (string.Empty) { }

		public static NSUrl FromString (string s) => Uri.TryCreate (s, UriKind.RelativeOrAbsolute, out _) && !string.IsNullOrEmpty (s) ? new NSUrl (s) : null;

		public static NSUrl FromFilename (string url) => new NSUrl (url, Directory.Exists (url));

		public virtual string AbsoluteString => uri != null && uri.IsAbsoluteUri ? uri.AbsoluteUri : text;

		public virtual string Scheme => uri != null && uri.IsAbsoluteUri ? uri.Scheme : null;

		public virtual string Host => uri != null && uri.IsAbsoluteUri ? uri.Host : null;

		public virtual NSNumber Port => uri != null && uri.IsAbsoluteUri && !uri.IsDefaultPort ? NSNumber.FromInt32 (uri.Port) : null;

		public virtual string User => uri != null && uri.IsAbsoluteUri && uri.UserInfo.Length > 0 ? Uri.UnescapeDataString (uri.UserInfo.Split (':') [0]) : null;

		public virtual string Password => uri != null && uri.IsAbsoluteUri && uri.UserInfo.Contains (":") ? Uri.UnescapeDataString (uri.UserInfo.Substring (uri.UserInfo.IndexOf (':') + 1)) : null;

		public virtual string Query => uri != null && uri.IsAbsoluteUri && uri.Query.Length > 0 ? uri.Query.Substring (1) : null;

		public virtual string Fragment => uri != null && uri.IsAbsoluteUri && uri.Fragment.Length > 0 ? uri.Fragment.Substring (1) : null;

		public virtual string Path {
			get {
				if (uri == null)
					return null;
				if (!uri.IsAbsoluteUri)
					return Uri.UnescapeDataString (text.Split ('?', '#') [0]);
				var p = uri.IsFile ? uri.LocalPath : Uri.UnescapeDataString (uri.AbsolutePath);
				return p.Length > 1 ? p.TrimEnd ('/') : p;
			}
		}

		public virtual bool IsFileUrl => uri != null && uri.IsAbsoluteUri && uri.IsFile;

		public virtual string LastPathComponent => System.IO.Path.GetFileName (Path ?? string.Empty);

		public virtual NSUrl Append (string pathComponent, bool isDirectory)
		{
			if (IsFileUrl)
				return new NSUrl (System.IO.Path.Combine (Path, pathComponent), isDirectory);
			return new NSUrl (AbsoluteString.TrimEnd ('/') + "/" + Uri.EscapeUriString (pathComponent) + (isDirectory ? "/" : string.Empty));
		}

		public override string Description => AbsoluteString;

		public override string ToString () => AbsoluteString;

		public override bool Equals (object obj) => obj is NSUrl u && u.AbsoluteString == AbsoluteString;

		public override int GetHashCode () => AbsoluteString?.GetHashCode () ?? 0;

		public static implicit operator Uri (NSUrl url) => url?.uri;

		public static implicit operator NSUrl (Uri uri) => uri == null ? null : new NSUrl (uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString);
	}

	public class NSUrlRequest : NSObject
	{
		public NSUrlRequest () { }

		public NSUrlRequest (NSUrl url) { Url = url; }

		public NSUrlRequest (NSUrl url, NSUrlRequestCachePolicy cachePolicy, double timeoutInterval)
		{
			Url = url;
			CachePolicy = cachePolicy;
			TimeoutInterval = timeoutInterval;
		}

		public static NSUrlRequest FromUrl (NSUrl url) => new NSUrlRequest (url);

		public virtual NSUrl Url { get; protected set; }

		public virtual NSUrlRequestCachePolicy CachePolicy { get; protected set; }

		public virtual double TimeoutInterval { get; protected set; } = 60;

		public virtual string HttpMethod { get; protected set; } = "GET";

		public virtual NSDictionary Headers { get; protected set; } = new NSDictionary ();

		public virtual NSData Body { get; protected set; }

		public string this [string key] => Headers [key]?.ToString ();
	}

	public class NSMutableUrlRequest : NSUrlRequest
	{
		public NSMutableUrlRequest () { }

		public NSMutableUrlRequest (NSUrl url) : base (url) { }

		public new NSUrl Url { get => base.Url; set => base.Url = value; }

		public new string HttpMethod { get => base.HttpMethod; set => base.HttpMethod = value; }

		public new NSDictionary Headers { get => base.Headers; set => base.Headers = value; }

		public new NSData Body { get => base.Body; set => base.Body = value; }

		public new string this [string key] {
			get => Headers [key]?.ToString ();
			set {
				var h = new NSMutableDictionary (Headers);
				h [key] = new NSString (value);
				Headers = h;
			}
		}
	}

	public enum NSUrlRequestCachePolicy : ulong
	{
		UseProtocolCachePolicy = 0,
		ReloadIgnoringLocalCacheData = 1,
		ReturnCacheDataElseLoad = 2,
		ReturnCacheDataDoNotLoad = 3,
	}

	public class NSUrlResponse : NSObject
	{
		public NSUrlResponse () { }

		public NSUrlResponse (NSUrl url, string mimetype, nint expectedContentLength, string textEncodingName)
		{
			Url = url;
			MimeType = mimetype;
			ExpectedContentLength = expectedContentLength;
			TextEncodingName = textEncodingName;
		}

		public virtual NSUrl Url { get; }

		public virtual string MimeType { get; }

		public virtual long ExpectedContentLength { get; }

		public virtual string TextEncodingName { get; }
	}

	public class NSAttributedString : NSObject
	{
		internal string text;
		internal NSDictionary attributes;

		public NSAttributedString () : this (string.Empty) { }

		public NSAttributedString (NSCoder coder) : this (string.Empty) { }

		public NSAttributedString (string str) : this (str, (NSDictionary) null) { }

		public NSAttributedString (string str, NSDictionary attributes)
		{
			text = str ?? string.Empty;
			this.attributes = attributes ?? new NSDictionary ();
		}

		public NSAttributedString (NSString str, NSDictionary attributes) : this (str?.ToString (), attributes) { }

		public NSAttributedString (string str, NSStringAttributes attributes) : this (str, attributes?.Dictionary) { }

		public NSAttributedString (string str, CoreText.CTStringAttributes attributes) : this (str, attributes?.Dictionary) { }

		public NSAttributedString (NSAttributedString other) : this (other?.text, other?.attributes) { }

		public virtual string Value => text;

		public virtual nint Length => text.Length;

		public NSDictionary GetAttributes (nint location, out NSRange effectiveRange)
		{
			effectiveRange = new NSRange (0, text.Length);
			return attributes;
		}

		/// <summary>The size the text would take in the system font (about 7 by 16 points a character); nothing is drawn here.</summary>
		public CoreGraphics.CGSize Size {
			get {
				var lines = text.Split ('\n');
				return new CoreGraphics.CGSize (lines.Max (l => l.Length) * 7.0, lines.Length * 16.0);
			}
		}

		public virtual NSAttributedString Substring (nint start, nint len) => new NSAttributedString (text.Substring ((int) start, (int) len), attributes);

		public override string Description => text;

		public override string ToString () => text;
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString () { }

		public NSMutableAttributedString (string str) : base (str) { }

		public NSMutableAttributedString (string str, NSDictionary attributes) : base (str, attributes) { }

		public NSMutableAttributedString (string str, NSStringAttributes attributes) : base (str, attributes) { }

		public NSMutableAttributedString (NSAttributedString other) : base (other) { }

		public virtual void SetString (NSAttributedString attrString)
		{
			text = attrString?.text ?? string.Empty;
			attributes = attrString?.attributes ?? new NSDictionary ();
		}

		public virtual void Append (NSAttributedString attrString)
		{
			text += attrString?.text;
		}

		public void Append (NSAttributedString first, params object [] rest)
		{
			Append (first);
			foreach (var r in rest)
				text += r is NSAttributedString a ? a.text : r?.ToString ();
		}

		public virtual void Insert (NSAttributedString attrString, nint location) => text = text.Insert ((int) location, attrString.text);

		public virtual void Replace (NSRange range, string newValue) => text = text.Remove ((int) range.Location, (int) range.Length).Insert ((int) range.Location, newValue ?? string.Empty);

		public virtual void SetAttributes (NSDictionary attributes, NSRange range) => this.attributes = attributes;
	}

	/// <summary>A typed view over a dictionary of string attributes (the AppKit form).</summary>
	public class NSStringAttributes : DictionaryContainer
	{
		public NSStringAttributes () { }

		public NSStringAttributes (NSDictionary dictionary) : base (dictionary) { }
	}

	/// <summary>A typed view over a dictionary (the base of Xamarin's strongly-typed option classes).</summary>
	public abstract class DictionaryContainer
	{
		protected DictionaryContainer () { Dictionary = new NSMutableDictionary (); }

		protected DictionaryContainer (NSDictionary dictionary) { Dictionary = dictionary ?? new NSMutableDictionary (); }

		public NSDictionary Dictionary { get; }

		protected string GetStringValue (NSString key) => Dictionary [key]?.ToString ();
	}

	public class NSValueTransformer : NSObject
	{
		static readonly Dictionary<string, NSValueTransformer> registry = new Dictionary<string, NSValueTransformer> ();

		static NSValueTransformer ()
		{
			registry ["NSNegateBoolean"] = new BlockTransformer (v => NSNumber.FromBoolean (!IsTrue (v)), v => NSNumber.FromBoolean (!IsTrue (v)));
			registry ["NSIsNil"] = new BlockTransformer (v => NSNumber.FromBoolean (v == null || v is NSNull), null);
			registry ["NSIsNotNil"] = new BlockTransformer (v => NSNumber.FromBoolean (!(v == null || v is NSNull)), null);
		}

		public NSValueTransformer () { }

		public NSValueTransformer (NSCoder coder) { }

		protected NSValueTransformer (NSObjectFlag t) { }

		protected internal NSValueTransformer (IntPtr handle) : base (handle) { }

		static bool IsTrue (NSObject v) => v is NSNumber n ? n.BoolValue : v is NSString s ? BoolValue (s.ToString ()) : v != null && !(v is NSNull);

		// NSString's boolValue: after spaces, a sign and zeros, true on Y, y, T, t or a digit 1-9.
		static bool BoolValue (string text)
		{
			text = text.TrimStart (' ', '\t');
			text = text.Substring (text.Length > 0 && (text [0] == '+' || text [0] == '-') ? 1 : 0).TrimStart ('0');
			return text.Length > 0 && "YyTt123456789".IndexOf (text [0]) >= 0;
		}

		[Export ("transformedValue:")]
		public virtual NSObject TransformedValue (NSObject value) => value;

		[Export ("reverseTransformedValue:")]
		public virtual NSObject ReverseTransformedValue (NSObject value)
		{
			if (!AllowsReverse (GetType ()))
				throw new ObjCException (new NSException ("NSInternalInconsistencyException", GetType ().Name + " does not allow reverse transformations", null));
			return value;
		}

		[Export ("allowsReverseTransformation")]
		public static bool AllowsReverseTransformation => false;

		[Export ("transformedValueClass")]
		public static Class TransformedValueClass => new Class (typeof (NSObject));

		/// <summary>Whether the transformer class answers allowsReverseTransformation with true (a static [Export] on the class).</summary>
		internal static bool AllowsReverse (Type type)
		{
			if (type == typeof (BlockTransformer))
				return true;
			for (var t = type; t != null && t != typeof (NSValueTransformer); t = t.BaseType) {
				foreach (var m in t.GetMembers (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!m.GetCustomAttributes (typeof (ExportAttribute), false).OfType<ExportAttribute> ().Any (e => e.Selector == "allowsReverseTransformation"))
						continue;
					if (m is MethodInfo mi && mi.GetParameters ().Length == 0)
						return (bool) mi.Invoke (null, null);
					if (m is PropertyInfo pi)
						return (bool) pi.GetValue (null);
				}
			}
			return false;
		}

		/// <summary>Whether this transformer can turn values back.</summary>
		public bool AllowsReverse () => this is BlockTransformer b ? b.CanReverse : AllowsReverse (GetType ());

		public static NSValueTransformer GetValueTransformer (string name)
		{
			lock (registry)
				return name != null && registry.TryGetValue (name, out var t) ? t : null;
		}

		public static NSValueTransformer GetValueTransformer (NSString name) => GetValueTransformer (name?.ToString ());

		public static void SetValueTransformer (NSValueTransformer transformer, string name)
		{
			lock (registry) {
				if (transformer == null)
					registry.Remove (name);
				else
					registry [name] = transformer;
			}
		}

		public static void SetValueTransformer (NSValueTransformer transformer, NSString name) => SetValueTransformer (transformer, name?.ToString ());

		sealed class BlockTransformer : NSValueTransformer
		{
			readonly Func<NSObject, NSObject> forward, reverse;

			public BlockTransformer (Func<NSObject, NSObject> forward, Func<NSObject, NSObject> reverse)
			{
				this.forward = forward;
				this.reverse = reverse;
			}

			public bool CanReverse => reverse != null;

			public override NSObject TransformedValue (NSObject value) => forward (value);

			public override NSObject ReverseTransformedValue (NSObject value) => reverse != null ? reverse (value) : base.ReverseTransformedValue (value);
		}
	}

	public class NSFormatter : NSObject
	{
		public NSFormatter () { }

		public NSFormatter (NSCoder coder) { }

		protected NSFormatter (NSObjectFlag t) { }

		protected internal NSFormatter (IntPtr handle) : base (handle) { }

		[Export ("stringForObjectValue:")]
		public virtual string StringFor (NSObject value) => value?.ToString ();

		[Export ("editingStringForObjectValue:")]
		public virtual string EditingStringFor (NSObject value) => StringFor (value);

		[Export ("getObjectValue:forString:errorDescription:")]
		public virtual bool GetObjectValue (out NSObject obj, string str, out NSString error)
		{
			obj = str == null ? null : new NSString (str);
			error = null;
			return true;
		}

		[Export ("isPartialStringValid:newEditingString:errorDescription:")]
		public virtual bool IsPartialStringValid (string partialString, out string newString, out NSString error)
		{
			newString = null;
			error = null;
			return true;
		}

		[Export ("isPartialStringValid:proposedSelectedRange:originalString:originalSelectedRange:errorDescription:")]
		public virtual bool IsPartialStringValid (ref string partialString, out NSRange proposedSelRange, string origString, NSRange origSelRange, ref string error)
		{
			proposedSelRange = origSelRange;
			return true;
		}

		[Export ("attributedStringForObjectValue:withDefaultAttributes:")]
		public virtual NSAttributedString GetAttributedString (NSObject obj, NSDictionary defaultAttributes) => null;
	}

	public class NSLocale : NSObject
	{
		readonly CultureInfo culture;

		public NSLocale (string identifier)
		{
			try {
				culture = new CultureInfo ((identifier ?? string.Empty).Replace ('_', '-'));
			} catch (CultureNotFoundException) {
				culture = CultureInfo.InvariantCulture;
			}
		}

		public virtual string Identifier => culture.Name.Replace ('-', '_');

		public virtual string CountryCode => culture.Name.Contains ("-") ? culture.Name.Substring (culture.Name.LastIndexOf ('-') + 1) : null;
	}

	public class NSPredicate : NSObject
	{
		readonly string format;
		readonly NSObject [] arguments;

		public NSPredicate (string format, NSObject [] args)
		{
			this.format = format;
			arguments = args ?? new NSObject [0];
		}

		public static NSPredicate FromFormat (string predicateFormat) => new NSPredicate (predicateFormat, null);

		public static NSPredicate FromFormat (string predicateFormat, params NSObject [] arguments) => new NSPredicate (predicateFormat, arguments);

		public virtual string PredicateFormat => format;

		public virtual bool EvaluateWithObject (NSObject obj) => PredicateEvaluator.Evaluate (format, arguments, obj);

		public override string Description => format;
	}

	public class NSSortDescriptor : NSObject
	{
		public NSSortDescriptor (string key, bool ascending) : this (key, ascending, null) { }

		public NSSortDescriptor (string key, bool ascending, Selector selector)
		{
			Key = key;
			Ascending = ascending;
			Selector = selector;
		}

		public NSSortDescriptor (NSCoder coder) { }

		public virtual string Key { get; }

		public virtual bool Ascending { get; }

		public virtual Selector Selector { get; }

		public virtual NSComparisonResult Compare (NSObject object1, NSObject object2)
		{
			var a = Key == null ? object1 : object1?.ValueForKeyPath (new NSString (Key));
			var b = Key == null ? object2 : object2?.ValueForKeyPath (new NSString (Key));
			int r = CompareValues (a, b, Selector?.Name);
			return (NSComparisonResult) (Ascending ? r : -r);
		}

		static int CompareValues (NSObject a, NSObject b, string selector)
		{
			if (a is NSNull) a = null;
			if (b is NSNull) b = null;
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (a is NSNumber na && b is NSNumber nb)
				return Math.Sign (na.CompareTo (nb));
			if (a is NSDate da && b is NSDate db)
				return Math.Sign (da.CompareTo (db));
			var sa = a.ToString ();
			var sb = b.ToString ();
			switch (selector) {
			case "caseInsensitiveCompare:":
				return Math.Sign (string.Compare (sa, sb, StringComparison.OrdinalIgnoreCase));
			case "localizedCompare:":
			case "localizedStandardCompare:":
				return Math.Sign (string.Compare (sa, sb, StringComparison.CurrentCulture));
			case "localizedCaseInsensitiveCompare:":
				return Math.Sign (string.Compare (sa, sb, StringComparison.CurrentCultureIgnoreCase));
			}
			if (a is NSObjectBox ba && ba.Value is IComparable ca && b is NSObjectBox bb && bb.Value != null && ba.Value.GetType () == bb.Value.GetType ())
				return Math.Sign (ca.CompareTo (bb.Value));
			return Math.Sign (string.CompareOrdinal (sa, sb));
		}

		internal static IEnumerable<NSObject> Sort (IEnumerable<NSObject> items, IEnumerable<NSSortDescriptor> descriptors)
		{
			var list = items.ToList ();
			var ds = (descriptors ?? Enumerable.Empty<NSSortDescriptor> ()).Where (d => d != null).ToList ();
			if (ds.Count == 0)
				return list;
			// a stable sort, as Cocoa's
			var order = Enumerable.Range (0, list.Count).ToList ();
			order.Sort ((x, y) => {
				foreach (var d in ds) {
					var r = (int) d.Compare (list [x], list [y]);
					if (r != 0)
						return r;
				}
				return x.CompareTo (y);
			});
			return order.Select (i => list [i]).ToList ();
		}
	}

	public enum NSComparisonResult : long
	{
		Ascending = -1,
		Same = 0,
		Descending = 1,
	}
}
