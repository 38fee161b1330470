// Stands in for the macOS framework (Foundation): NSDictionary and NSMutableDictionary over a managed ordered map.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
	public class NSDictionary : NSObject, IDictionary, IDictionary<NSObject, NSObject>
	{
		internal readonly List<NSObject> keys = new List<NSObject> ();
		internal readonly List<NSObject> values = new List<NSObject> ();

		public NSDictionary () { }

		public NSDictionary (NSCoder coder) { }

		public NSDictionary (NSDictionary other)
		{
			if (other != null)
				for (int i = 0; i < other.keys.Count; i++)
					Put (other.keys [i], other.values [i]);
		}

		/// <summary>Pairs of key, value.</summary>
		public NSDictionary (NSObject first, NSObject second, params NSObject [] args)
		{
			Put (first, second);
			for (int i = 0; i + 1 < args.Length; i += 2)
				Put (args [i], args [i + 1]);
		}

		/// <summary>Pairs of key, value.</summary>
		public NSDictionary (object first, object second, params object [] args)
		{
			Put (FromObject (first), FromObject (second));
			for (int i = 0; i + 1 < args.Length; i += 2)
				Put (FromObject (args [i]), FromObject (args [i + 1]));
		}

		internal void Put (NSObject key, NSObject value)
		{
			if (key == null)
				throw new ArgumentNullException (nameof (key));
			int i = keys.IndexOf (key);
			if (i < 0) {
				keys.Add (key);
				values.Add (value);
			} else {
				values [i] = value;
			}
		}

		internal bool Delete (NSObject key)
		{
			int i = keys.IndexOf (key);
			if (i < 0)
				return false;
			keys.RemoveAt (i);
			values.RemoveAt (i);
			return true;
		}

		public static NSDictionary FromObjectAndKey (NSObject obj, NSObject key) => new NSDictionary (key, obj);

		public static NSDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys) => FromObjectsAndKeys (objects, keys, objects.Length);

		public static NSDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys, nint count)
		{
			if (objects.Length != keys.Length)
				throw new ArgumentException ("objects and keys arrays have different sizes");
			var d = new NSDictionary ();
			for (int i = 0; i < (int) count; i++)
				d.Put (keys [i], objects [i]);
			return d;
		}

		public static NSDictionary FromObjectsAndKeys (object [] objects, object [] keys) => FromObjectsAndKeys (objects.Select (FromObject).ToArray (), keys.Select (FromObject).ToArray ());

		public static NSDictionary FromObjectsAndKeys (object [] objects, object [] keys, nint count) => FromObjectsAndKeys (objects.Select (FromObject).ToArray (), keys.Select (FromObject).ToArray (), count);

		public static NSDictionary FromDictionary (NSDictionary source) => new NSDictionary (source);

		/// <summary>Reads a property list file (XML form) whose root is a dictionary.</summary>
		public static NSDictionary FromFile (string path)
		{
			if (!File.Exists (path))
				return null;
			try {
				return PropertyList.Read (File.ReadAllText (path)) as NSDictionary;
			} catch (Exception) {
				return null;
			}
		}

		public static NSDictionary FromUrl (NSUrl url) => url?.IsFileUrl == true ? FromFile (url.Path) : null;

		public virtual nuint Count => (nuint) keys.Count;

		public virtual NSObject [] Keys => keys.ToArray ();

		public virtual NSObject [] Values => values.ToArray ();

		public virtual NSObject ObjectForKey (NSObject key)
		{
			int i = key == null ? -1 : keys.IndexOf (key);
			return i < 0 ? null : values [i];
		}

		public bool ContainsKey (NSObject key) => keys.Contains (key);

		public bool TryGetValue (NSObject key, out NSObject value)
		{
			value = ObjectForKey (key);
			return keys.Contains (key);
		}

		public virtual NSObject this [NSObject key] {
			get => ObjectForKey (key);
			set => throw new NotSupportedException ("NSDictionary is immutable");
		}

		public virtual NSObject this [NSString key] {
			get => ObjectForKey (key);
			set => throw new NotSupportedException ("NSDictionary is immutable");
		}

		public virtual NSObject this [string key] {
			get => ObjectForKey (new NSString (key));
			set => throw new NotSupportedException ("NSDictionary is immutable");
		}

		public override NSObject ValueForKey (NSString key)
		{
			string k = key;
			if (k.StartsWith ("@", StringComparison.Ordinal))
				return base.ValueForKey (new NSString (k.Substring (1)));
			return ObjectForKey (key);
		}

		public NSDictionary ToDictionary () => new NSDictionary (this);

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator ()
		{
			return keys.Select ((k, i) => new KeyValuePair<NSObject, NSObject> (k, values [i])).ToList ().GetEnumerator ();
		}

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		public override string Description => "{" + string.Join ("; ", keys.Select ((k, i) => k + " = " + values [i]?.Description)) + "}";

		// ---- the managed dictionary interfaces ----

		ICollection<NSObject> IDictionary<NSObject, NSObject>.Keys => keys.ToArray ();

		ICollection<NSObject> IDictionary<NSObject, NSObject>.Values => values.ToArray ();

		int ICollection<KeyValuePair<NSObject, NSObject>>.Count => keys.Count;

		bool ICollection<KeyValuePair<NSObject, NSObject>>.IsReadOnly => !(this is NSMutableDictionary);

		void IDictionary<NSObject, NSObject>.Add (NSObject key, NSObject value) => Mutable ().Put (key, value);

		bool IDictionary<NSObject, NSObject>.Remove (NSObject key) => Mutable ().Delete (key);

		void ICollection<KeyValuePair<NSObject, NSObject>>.Add (KeyValuePair<NSObject, NSObject> item) => Mutable ().Put (item.Key, item.Value);

		void ICollection<KeyValuePair<NSObject, NSObject>>.Clear () { Mutable (); keys.Clear (); values.Clear (); }

		bool ICollection<KeyValuePair<NSObject, NSObject>>.Contains (KeyValuePair<NSObject, NSObject> item) => ContainsKey (item.Key) && Equals (ObjectForKey (item.Key), item.Value);

		void ICollection<KeyValuePair<NSObject, NSObject>>.CopyTo (KeyValuePair<NSObject, NSObject> [] array, int arrayIndex)
		{
			foreach (var pair in this)
				array [arrayIndex++] = pair;
		}

		bool ICollection<KeyValuePair<NSObject, NSObject>>.Remove (KeyValuePair<NSObject, NSObject> item) => Mutable ().Delete (item.Key);

		ICollection IDictionary.Keys => keys.ToArray ();

		ICollection IDictionary.Values => values.ToArray ();

		bool IDictionary.IsReadOnly => !(this is NSMutableDictionary);

		bool IDictionary.IsFixedSize => !(this is NSMutableDictionary);

		object IDictionary.this [object key] {
			get => ObjectForKey (FromObject (key));
			set => Mutable ().Put (FromObject (key), FromObject (value));
		}

		void IDictionary.Add (object key, object value) => Mutable ().Put (FromObject (key), FromObject (value));

		void IDictionary.Clear () { Mutable (); keys.Clear (); values.Clear (); }

		bool IDictionary.Contains (object key) => ContainsKey (FromObject (key));

		IDictionaryEnumerator IDictionary.GetEnumerator () => keys.Select ((k, i) => new { k, v = values [i] }).ToDictionary (p => (object) p.k, p => (object) p.v).GetEnumerator ();

		void IDictionary.Remove (object key) => Mutable ().Delete (FromObject (key));

		int ICollection.Count => keys.Count;

		bool ICollection.IsSynchronized => false;

		object ICollection.SyncRoot => this;

		void ICollection.CopyTo (Array array, int index)
		{
			foreach (var pair in this)
				array.SetValue (pair, index++);
		}

		NSDictionary Mutable ()
		{
			if (!(this is NSMutableDictionary))
				throw new NotSupportedException ("NSDictionary is immutable");
			return this;
		}
	}

	public class NSMutableDictionary : NSDictionary
	{
		public NSMutableDictionary () { }

		public NSMutableDictionary (NSCoder coder) { }

		public NSMutableDictionary (NSDictionary other) : base (other) { }

		public NSMutableDictionary (NSObject first, NSObject second, params NSObject [] args) : base (first, second, args) { }

		public static new NSMutableDictionary FromObjectAndKey (NSObject obj, NSObject key) => new NSMutableDictionary (NSDictionary.FromObjectAndKey (obj, key));

		public static new NSMutableDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys) => new NSMutableDictionary (NSDictionary.FromObjectsAndKeys (objects, keys));

		public static new NSMutableDictionary FromObjectsAndKeys (object [] objects, object [] keys) => new NSMutableDictionary (NSDictionary.FromObjectsAndKeys (objects, keys));

		public static new NSMutableDictionary FromDictionary (NSDictionary source) => new NSMutableDictionary (source);

		public static new NSMutableDictionary FromFile (string path)
		{
			var d = NSDictionary.FromFile (path);
			return d == null ? null : new NSMutableDictionary (d);
		}

		public override NSObject this [NSObject key] {
			get => ObjectForKey (key);
			set => SetObject (value, key);
		}

		public override NSObject this [NSString key] {
			get => ObjectForKey (key);
			set => SetObject (value, key);
		}

		public override NSObject this [string key] {
			get => ObjectForKey (new NSString (key));
			set => SetObject (value, new NSString (key));
		}

		public void Add (NSObject key, NSObject value) => Put (key, value);

		public bool Remove (NSObject key) => Delete (key);

		public virtual void RemoveAllObjects ()
		{
			keys.Clear ();
			values.Clear ();
		}

		public void Clear () => RemoveAllObjects ();

		public virtual void SetObject (NSObject obj, NSObject key)
		{
			if (obj == null)
				Delete (key);
			else
				Put (key, obj);
		}

		public virtual void AddEntries (NSDictionary other)
		{
			foreach (var pair in other)
				Put (pair.Key, pair.Value);
		}

		public override void SetValueForKey (NSObject value, NSString key) => SetObject (value, key);
	}

	/// <summary>Property lists in their XML form: dict, array, string, integer, real, true/false, date, data.</summary>
	static class PropertyList
	{
		public static NSObject Read (string xml)
		{
			var root = XDocument.Parse (xml).Root;
			var first = root.Name.LocalName == "plist" ? root.Elements ().FirstOrDefault () : root;
			return first == null ? null : ReadValue (first);
		}

		static NSObject ReadValue (XElement e)
		{
			switch (e.Name.LocalName) {
			case "dict":
				var d = new NSMutableDictionary ();
				var children = e.Elements ().ToList ();
				for (int i = 0; i + 1 < children.Count; i += 2)
					d.Put (new NSString (children [i].Value), ReadValue (children [i + 1]));
				return d;
			case "array":
				return new NSArray (e.Elements ().Select (ReadValue));
			case "string": return new NSString (e.Value);
			case "integer": return NSNumber.FromInt64 (long.Parse (e.Value, System.Globalization.CultureInfo.InvariantCulture));
			case "real": return NSNumber.FromDouble (double.Parse (e.Value, System.Globalization.CultureInfo.InvariantCulture));
			case "true": return NSNumber.FromBoolean (true);
			case "false": return NSNumber.FromBoolean (false);
			case "date": return (NSDate) DateTime.Parse (e.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
			case "data": return new NSData (Convert.FromBase64String (e.Value.Trim ()));
			}
			return null;
		}

		public static string Write (NSObject value)
		{
			var doc = new XDocument (new XDocumentType ("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null),
				new XElement ("plist", new XAttribute ("version", "1.0"), WriteValue (value)));
			return doc.ToString ();
		}

		static XElement WriteValue (NSObject value)
		{
			switch (value) {
			case NSDictionary d:
				return new XElement ("dict", d.SelectMany (p => new [] { new XElement ("key", p.Key.ToString ()), WriteValue (p.Value) }));
			case NSArray a:
				return new XElement ("array", a.Select (WriteValue));
			case NSNumber n:
				if (n.ToString () == "0" || n.ToString () == "1")
					return new XElement ("integer", n.ToString ());
				return n.DoubleValue == Math.Floor (n.DoubleValue) ? new XElement ("integer", n.Int64Value) : new XElement ("real", n.DoubleValue.ToString ("R", System.Globalization.CultureInfo.InvariantCulture));
			case NSDate dt:
				return new XElement ("date", ((DateTime) dt).ToString ("yyyy-MM-ddTHH:mm:ssZ"));
			case NSData data:
				return new XElement ("data", Convert.ToBase64String (data.ToArray ()));
			default:
				return new XElement ("string", value?.ToString () ?? string.Empty);
			}
		}
	}
}
