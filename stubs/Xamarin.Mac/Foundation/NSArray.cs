// Stands in for the macOS framework (Foundation): NSArray, NSMutableArray, NSSet and NSMutableSet over managed lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObjCRuntime;

namespace Foundation
{
	public class NSArray : NSObject, IEnumerable<NSObject>
	{
		internal readonly List<NSObject> items;

		public NSArray () { items = new List<NSObject> (); }

		public NSArray (NSCoder coder) : this () { }

		internal NSArray (IEnumerable<NSObject> values) { items = new List<NSObject> (values); }

		public virtual nuint Count => (nuint) items.Count;

		public virtual IntPtr ValueAt (nuint idx) => items [(int) idx]?.Handle ?? IntPtr.Zero;

		public NSObject this [nint index] => items [(int) index];

		public T GetItem<T> (nuint index) where T : class, INativeObject => items [(int) index] as T;

		public static NSArray FromNSObjects (params NSObject [] items) => new NSArray (items ?? new NSObject [0]);

		public static NSArray FromNSObjects (nint count, params NSObject [] items) => new NSArray ((items ?? new NSObject [0]).Take ((int) count));

		public static NSArray FromNSObjects<T> (params T [] items) where T : class, INativeObject => new NSArray ((items ?? new T [0]).Select (i => (NSObject) (object) i));

		public static NSArray FromObjects (params object [] items) => new NSArray ((items ?? new object [0]).Select (NSObject.FromObject));

		public static NSArray FromObjects (nint count, params object [] items) => new NSArray ((items ?? new object [0]).Take ((int) count).Select (NSObject.FromObject));

		public static NSArray FromIntPtrs (IntPtr [] vals) => new NSArray ((vals ?? new IntPtr [0]).Select (Runtime.GetNSObject));

		public static NSArray FromStrings (params string [] items) => new NSArray ((items ?? new string [0]).Select (s => (NSObject) (s == null ? null : new NSString (s))));

		public static NSArray FromStrings (IReadOnlyList<string> items) => FromStrings (items?.ToArray ());

		public static NSArray From<T> (T [] items, long count = -1) where T : NSObject => new NSArray (count < 0 ? items : items.Take ((int) count));

		public static T [] FromArray<T> (NSArray weakArray) where T : NSObject => weakArray?.items.Select (i => i as T).ToArray ();

		public static T [] ArrayFromHandle<T> (IntPtr handle) where T : class, INativeObject => (Runtime.GetNSObject (handle) as NSArray)?.items.Select (i => i as T).ToArray ();

		public static T [] ArrayFromHandle<T> (IntPtr handle, Converter<IntPtr, T> creator) => (Runtime.GetNSObject (handle) as NSArray)?.items.Select (i => creator (i?.Handle ?? IntPtr.Zero)).ToArray ();

		public static T [] EnumsFromHandle<T> (IntPtr handle) where T : struct, IConvertible => (Runtime.GetNSObject (handle) as NSArray)?.items.Select (i => (T) Enum.ToObject (typeof (T), (i as NSNumber)?.Int64Value ?? 0)).ToArray ();

		public NSObject [] ToArray () => items.ToArray ();

		public T [] ToArray<T> () where T : class, INativeObject => items.Select (i => i as T).ToArray ();

		public virtual bool Contains (NSObject anObject) => items.Contains (anObject);

		public virtual nuint IndexOf (NSObject anObject)
		{
			int i = items.IndexOf (anObject);
			return i < 0 ? (nuint) (ulong) NSRange.NotFound : (nuint) i;
		}

		public virtual NSObject FirstObject => items.Count == 0 ? null : items [0];

		public virtual NSArray Filter (NSPredicate predicate) => new NSArray (items.Where (predicate.EvaluateWithObject));

		public virtual NSArray Sort (NSSortDescriptor [] sortDescriptors) => new NSArray (NSSortDescriptor.Sort (items, sortDescriptors));

		public virtual NSArray AddObjects (NSObject [] otherArray) => new NSArray (items.Concat (otherArray));

		public virtual NSArray AddObject (NSObject anObject) => new NSArray (items.Concat (new [] { anObject }));

		public override NSObject ValueForKey (NSString key)
		{
			string k = key;
			if (k.StartsWith ("@", StringComparison.Ordinal))
				return KeyValueAccess.Operator (this, k);
			return new NSArray (items.Select (i => i?.ValueForKey (key) ?? NSNull.Null));
		}

		public override void SetValueForKey (NSObject value, NSString key)
		{
			foreach (var i in items)
				i?.SetValueForKey (value, key);
		}

		public override NSObject ValueForKeyPath (NSString keyPath)
		{
			string path = keyPath;
			if (path.StartsWith ("@", StringComparison.Ordinal))
				return KeyValueAccess.Operator (this, path);
			return base.ValueForKeyPath (keyPath);
		}

		public IEnumerator<NSObject> GetEnumerator () => items.ToList ().GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		public override string Description => "(" + string.Join (", ", items.Select (i => i?.Description)) + ")";

		public static NSArray operator + (NSArray first, NSArray second) => new NSArray ((first?.items ?? new List<NSObject> ()).Concat (second?.items ?? new List<NSObject> ()));
	}

	public class NSArray<TKey> : NSArray, IEnumerable<TKey> where TKey : class, INativeObject
	{
		public NSArray () { }

		internal NSArray (IEnumerable<NSObject> values) : base (values) { }

		public static NSArray<TKey> FromNSObjects (params TKey [] items) => new NSArray<TKey> ((items ?? new TKey [0]).Select (i => (NSObject) (object) i));

		public new TKey this [nint idx] => (TKey) (object) items [(int) idx];

		public new IEnumerator<TKey> GetEnumerator () => items.Select (i => (TKey) (object) i).ToList ().GetEnumerator ();
	}

	public class NSMutableArray : NSArray
	{
		public NSMutableArray () { }

		public NSMutableArray (nuint capacity) { }

		public NSMutableArray (NSCoder coder) { }

		internal NSMutableArray (IEnumerable<NSObject> values) : base (values) { }

		public static new NSMutableArray FromNSObjects (params NSObject [] items) => new NSMutableArray (items ?? new NSObject [0]);

		public static new NSMutableArray FromObjects (params object [] items) => new NSMutableArray ((items ?? new object [0]).Select (NSObject.FromObject));

		public static new NSMutableArray FromStrings (params string [] items) => new NSMutableArray ((items ?? new string [0]).Select (s => (NSObject) (s == null ? null : new NSString (s))));

		public new NSObject this [nint index] {
			get => items [(int) index];
			set => items [(int) index] = value;
		}

		public virtual void Add (NSObject obj) => items.Add (obj);

		public void AddObjects (params NSObject [] objects) => items.AddRange (objects);

		public virtual void Insert (NSObject obj, nint index) => items.Insert ((int) index, obj);

		public virtual void RemoveObject (nint index) => items.RemoveAt ((int) index);

		public virtual void RemoveAllObjects () => items.Clear ();

		public void Remove (NSObject obj) => items.RemoveAll (i => Equals (i, obj));

		public void InsertObjects (NSObject [] objects, NSIndexSet atIndexes)
		{
			var idx = atIndexes.ToArray ();
			for (int i = 0; i < objects.Length; i++)
				items.Insert ((int) idx [i], objects [i]);
		}
	}

	public class NSMutableArray<TValue> : NSMutableArray, IEnumerable<TValue> where TValue : class, INativeObject
	{
		public NSMutableArray () { }

		public NSMutableArray (params TValue [] values) : base ((values ?? new TValue [0]).Select (v => (NSObject) (object) v)) { }

		public new TValue this [nint index] {
			get => (TValue) (object) items [(int) index];
			set => items [(int) index] = (NSObject) (object) value;
		}

		public void Add (TValue obj) => items.Add ((NSObject) (object) obj);

		public void Insert (TValue obj, nint index) => items.Insert ((int) index, (NSObject) (object) obj);

		public new IEnumerator<TValue> GetEnumerator () => items.Select (i => (TValue) (object) i).ToList ().GetEnumerator ();
	}

	public class NSSet : NSObject, IEnumerable<NSObject>
	{
		internal readonly List<NSObject> items = new List<NSObject> ();

		public NSSet () { }

		public NSSet (params NSObject [] objs) { AddRange (objs); }

		public NSSet (params object [] objs) { AddRange ((objs ?? new object [0]).Select (NSObject.FromObject)); }

		public NSSet (params string [] strings) { AddRange ((strings ?? new string [0]).Select (s => (NSObject) new NSString (s))); }

		public NSSet (NSSet other) { AddRange (other?.items ?? new List<NSObject> ()); }

		internal NSSet (IEnumerable<NSObject> values) { AddRange (values); }

		internal void AddRange (IEnumerable<NSObject> values)
		{
			foreach (var v in values)
				if (v != null && !items.Contains (v))
					items.Add (v);
		}

		public virtual nuint Count => (nuint) items.Count;

		public virtual bool Contains (NSObject id) => items.Contains (id);

		public bool Contains (object obj) => items.Contains (NSObject.FromObject (obj));

		public virtual NSObject [] ToArray () => items.ToArray ();

		public T [] ToArray<T> () where T : class, INativeObject => items.OfType<T> ().ToArray ();

		public IEnumerator<NSObject> GetEnumerator () => items.ToList ().GetEnumerator ();

		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();

		public static NSSet operator + (NSSet first, NSSet second) => new NSSet ((first?.items ?? new List<NSObject> ()).Concat (second?.items ?? new List<NSObject> ()));

		public override string Description => "{(" + string.Join (", ", items.Select (i => i?.Description)) + ")}";
	}

	public class NSMutableSet : NSSet
	{
		public NSMutableSet () { }

		public NSMutableSet (params NSObject [] objs) : base (objs) { }

		public NSMutableSet (params string [] strings) : base (strings) { }

		public NSMutableSet (NSSet other) : base (other) { }

		public virtual void Add (NSObject nso) => AddRange (new [] { nso });

		public virtual void Remove (NSObject nso) => items.Remove (nso);

		public virtual void RemoveAll () => items.Clear ();

		public void AddObjects (params NSObject [] objects) => AddRange (objects);

		public void AddObjects (params object [] objects) => AddRange (objects.Select (NSObject.FromObject));

		public void UnionSet (NSSet other) => AddRange (other.items);

		public void MinusSet (NSSet other) => items.RemoveAll (other.items.Contains);
	}
}
