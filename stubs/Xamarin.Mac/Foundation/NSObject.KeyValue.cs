// Stands in for the macOS framework (Foundation): key-value coding and observing on [Export]ed members, by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	[Flags]
	public enum NSKeyValueObservingOptions : ulong
	{
		New = 1,
		Old = 2,
		OldNew = 3,
		Initial = 4,
		Prior = 8,
	}

	public enum NSKeyValueChange : ulong
	{
		Setting = 1,
		Insertion = 2,
		Removal = 3,
		Replacement = 4,
	}

	public enum NSKeyValueSetMutationKind : ulong
	{
		UnionSet = 1,
		MinusSet = 2,
		IntersectSet = 3,
		SetSet = 4,
	}

	public class NSObservedChange
	{
		readonly NSDictionary dict;

		public NSObservedChange (NSObject observedObject, NSString key, NSDictionary change)
		{
			ObservedObject = observedObject;
			Key = key;
			dict = change;
		}

		public NSObject ObservedObject { get; }

		public NSString Key { get; }

		public NSDictionary Dictionary => dict;

		public NSKeyValueChange Change => (NSKeyValueChange) ((dict [NSObject.ChangeKindKey] as NSNumber)?.UInt64Value ?? 1);

		public NSObject NewValue => dict [NSObject.ChangeNewKey];

		public NSObject OldValue => dict [NSObject.ChangeOldKey];

		public NSIndexSet Indexes => dict [NSObject.ChangeIndexesKey] as NSIndexSet;

		public bool IsPrior => (dict [NSObject.ChangeNotificationIsPriorKey] as NSNumber)?.BoolValue ?? false;
	}

	public partial class NSObject
	{
		public static readonly NSString ChangeKindKey = new NSString ("kind");
		public static readonly NSString ChangeNewKey = new NSString ("new");
		public static readonly NSString ChangeOldKey = new NSString ("old");
		public static readonly NSString ChangeIndexesKey = new NSString ("indexes");
		public static readonly NSString ChangeNotificationIsPriorKey = new NSString ("notificationIsPrior");

		// ---- key-value coding ----

		[Export ("valueForKey:")]
		public virtual NSObject ValueForKey (NSString key)
		{
			string k = key;
			if (k == "self")
				return this;
			if (KeyValueAccess.TryGet (this, k, out var value))
				return ToObjC (value);
			return ValueForUndefinedKey (key);
		}

		[Export ("setValue:forKey:")]
		public virtual void SetValueForKey (NSObject value, NSString key)
		{
			string k = key;
			WillChangeValue (k);
			try {
				if (!KeyValueAccess.TrySet (this, k, value))
					SetValueForUndefinedKey (value, key);
			} finally {
				DidChangeValue (k);
			}
		}

		[Export ("valueForKeyPath:")]
		public virtual NSObject ValueForKeyPath (NSString keyPath)
		{
			string path = keyPath;
			int dot = path.IndexOf ('.');
			if (path.StartsWith ("@", StringComparison.Ordinal))
				return KeyValueAccess.Operator (this, path);
			if (dot < 0)
				return ValueForKey (keyPath);
			var first = ValueForKey (new NSString (path.Substring (0, dot)));
			return first?.ValueForKeyPath (new NSString (path.Substring (dot + 1)));
		}

		[Export ("setValue:forKeyPath:")]
		public virtual void SetValueForKeyPath (NSObject value, NSString keyPath)
		{
			string path = keyPath;
			int dot = path.IndexOf ('.');
			if (dot < 0) {
				SetValueForKey (value, keyPath);
				return;
			}
			var first = ValueForKey (new NSString (path.Substring (0, dot)));
			first?.SetValueForKeyPath (value, new NSString (path.Substring (dot + 1)));
		}

		public void SetValueForKeyPath (IntPtr handle, NSString keyPath)
		{
			SetValueForKeyPath (Runtime.GetNSObject (handle), keyPath);
		}

		[Export ("valueForUndefinedKey:")]
		public virtual NSObject ValueForUndefinedKey (NSString key)
		{
			throw new ObjCException (new NSException ("NSUnknownKeyException", GetType ().Name + " is not key value coding-compliant for the key " + key + ".", null));
		}

		[Export ("setValue:forUndefinedKey:")]
		public virtual void SetValueForUndefinedKey (NSObject value, NSString undefinedKey)
		{
			throw new ObjCException (new NSException ("NSUnknownKeyException", GetType ().Name + " is not key value coding-compliant for the key " + undefinedKey + ".", null));
		}

		[Export ("setNilValueForKey:")]
		public virtual void SetNilValueForKey (NSString key)
		{
			throw new ObjCException (new NSException ("NSInvalidArgumentException", "Cannot set nil for the scalar key " + key + ".", null));
		}

		[Export ("setValuesForKeysWithDictionary:")]
		public virtual void SetValuesForKeysWithDictionary (NSDictionary keyedValues)
		{
			foreach (var pair in keyedValues)
				SetValueForKey (pair.Value, (NSString) pair.Key.ToString ());
		}

		[Export ("dictionaryWithValuesForKeys:")]
		public virtual NSDictionary GetDictionaryOfValuesFromKeys (NSString [] keys)
		{
			var d = new NSMutableDictionary ();
			foreach (var k in keys)
				d [k] = ValueForKey (k) ?? NSNull.Null;
			return d;
		}

		/// <summary>Turns a managed value into the Objective-C object that key-value coding hands out.</summary>
		internal static NSObject ToObjC (object value)
		{
			switch (value) {
			case null: return null;
			case NSObject o: return o;
			case NSObject [] array: return NSArray.FromNSObjects (array); // an exported NSObject[] is an NSArray to Objective-C
			case string [] strings: return NSArray.FromStrings (strings); // and an exported string[] an NSArray of NSStrings
			case string s: return new NSString (s);
			case bool b: return NSNumber.FromBoolean (b);
			case Enum e: return NSNumber.FromInt64 (Convert.ToInt64 (e));
			case double d: return NSNumber.FromDouble (d);
			case float f: return NSNumber.FromFloat (f);
			case nfloat nf: return NSNumber.FromDouble (nf);
			case decimal m: return NSNumber.FromDouble ((double) m);
			case ulong ul: return NSNumber.FromUInt64 (ul);
			case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
				return NSNumber.FromInt64 (Convert.ToInt64 (value));
			case IntPtr p: return NSNumber.FromInt64 (p.ToInt64 ());
			case UIntPtr up: return NSNumber.FromUInt64 (up.ToUInt64 ());
			case DateTime dt: return (NSDate) dt;
			case CoreGraphics.CGRect r: return NSValue.FromCGRect (r);
			case CoreGraphics.CGPoint pt: return NSValue.FromCGPoint (pt);
			case CoreGraphics.CGSize sz: return NSValue.FromCGSize (sz);
			case NSRange rg: return NSValue.FromRange (rg);
			default: return NSObjectBox.Box (value);
			}
		}

		/// <summary>Turns an Objective-C object into a managed value of the given type, as key-value coding does for setters.</summary>
		internal static object FromObjC (NSObject value, Type type)
		{
			if (value is NSNull)
				value = null;
			if (type.IsInstanceOfType (value))
				return value;
			if (value is NSObjectBox box && (box.Value == null || type.IsInstanceOfType (box.Value)))
				return box.Value;
			var underlying = Nullable.GetUnderlyingType (type);
			if (value == null)
				return type.IsValueType && underlying == null ? Activator.CreateInstance (type) : null;
			if (underlying != null)
				type = underlying;
			if (type == typeof (string))
				return value.ToString ();
			if (value is NSNumber n) {
				if (type == typeof (bool)) return n.BoolValue;
				if (type.IsEnum) return Enum.ToObject (type, n.Int64Value);
				if (type == typeof (nfloat)) return (nfloat) n.DoubleValue;
				if (type == typeof (IntPtr)) return new IntPtr (n.Int64Value);
				if (type == typeof (UIntPtr)) return new UIntPtr (n.UInt64Value);
				if (type == typeof (object)) return n;
				return Convert.ChangeType (n.DoubleValue, type);
			}
			if (value is NSString s) {
				string str = s;
				if (type == typeof (bool)) return bool.TryParse (str, out var b) ? b : (double.TryParse (str, out var db) && db != 0);
				if (type.IsEnum) return Enum.Parse (type, str, true);
				if (type == typeof (nfloat)) return (nfloat) double.Parse (str);
				// a field's text set on a number: AppKit stores the string, whose intValue the code reads
				if (type == typeof (NSNumber)) return NSNumber.FromDouble (double.TryParse (str, out var dn) ? dn : 0);
				return Convert.ChangeType (str, type);
			}
			if (value is NSDate date && type == typeof (DateTime))
				return (DateTime) date;
			if (value is NSArray array && type.IsArray && typeof (NSObject).IsAssignableFrom (type.GetElementType ())) {
				// an NSArray set on an exported array of objects (NSIndexPath[], ...) is that array
				var items = array.ToArray ();
				var typed = Array.CreateInstance (type.GetElementType (), items.Length);
				Array.Copy (items, typed, items.Length);
				return typed;
			}
			if (value is NSValue v) {
				if (type == typeof (CoreGraphics.CGRect)) return v.CGRectValue;
				if (type == typeof (CoreGraphics.CGPoint)) return v.CGPointValue;
				if (type == typeof (CoreGraphics.CGSize)) return v.CGSizeValue;
				if (type == typeof (NSRange)) return v.RangeValue;
			}
			throw new InvalidCastException ("Cannot convert " + value.GetType ().Name + " to " + type.Name);
		}

		// ---- key-value observing ----

		sealed class Observation
		{
			public NSObject Observer;
			public Action<NSObservedChange> Callback;
			public string KeyPath;
			public NSKeyValueObservingOptions Options;
			public IntPtr Context;
			public NSObject OldValue;
			// for a key path a.b.c: the object that holds the rest of the path and the observation on it
			public NSObject Inner;
			public Observation InnerObservation;
			public Observation Outer;
			public NSObject Owner;
			// observations of the key paths that the key depends on (keyPathsForValuesAffecting<Key>)
			public List<Observation> Dependents;
			public bool Dependent;
		}

		readonly object kvoLock = new object ();
		Dictionary<string, List<Observation>> observations;
		Dictionary<string, int> changeDepth;

		[Export ("addObserver:forKeyPath:options:context:")]
		public virtual void AddObserver (NSObject observer, NSString keyPath, NSKeyValueObservingOptions options, IntPtr context)
		{
			if (observer == null)
				throw new ArgumentNullException (nameof (observer));
			AddObservation (new Observation { Observer = observer, KeyPath = keyPath, Options = options, Context = context });
		}

		public void AddObserver (NSObject observer, string keyPath, NSKeyValueObservingOptions options, IntPtr context)
		{
			AddObserver (observer, new NSString (keyPath), options, context);
		}

		public IDisposable AddObserver (string key, NSKeyValueObservingOptions options, Action<NSObservedChange> observer)
		{
			return AddObserver (new NSString (key), options, observer);
		}

		public IDisposable AddObserver (NSString key, NSKeyValueObservingOptions options, Action<NSObservedChange> observer)
		{
			if (observer == null)
				throw new ArgumentNullException (nameof (observer));
			var o = new Observation { Callback = observer, KeyPath = key, Options = options };
			AddObservation (o);
			return new ObservationToken (this, o);
		}

		sealed class ObservationToken : NSObject
		{
			NSObject target;
			readonly Observation observation;

			public ObservationToken (NSObject target, Observation observation)
			{
				this.target = target;
				this.observation = observation;
			}

			protected override void Dispose (bool disposing)
			{
				target?.RemoveObservation (observation);
				target = null;
				base.Dispose (disposing);
			}
		}

		[Export ("removeObserver:forKeyPath:")]
		public virtual void RemoveObserver (NSObject observer, NSString keyPath)
		{
			RemoveObservations (observer, keyPath, null);
		}

		public void RemoveObserver (NSObject observer, string keyPath)
		{
			RemoveObservations (observer, keyPath, null);
		}

		[Export ("removeObserver:forKeyPath:context:")]
		public virtual void RemoveObserver (NSObject observer, NSString keyPath, IntPtr context)
		{
			RemoveObservations (observer, keyPath, context);
		}

		public void RemoveObserver (NSObject observer, string keyPath, IntPtr context)
		{
			RemoveObservations (observer, keyPath, context);
		}

		[Export ("observeValueForKeyPath:ofObject:change:context:")]
		public virtual void ObserveValue (NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
		}

		[Export ("willChangeValueForKey:")]
		public virtual void WillChangeValue (string forKey)
		{
			List<Observation> list;
			lock (kvoLock) {
				if (changeDepth == null)
					changeDepth = new Dictionary<string, int> ();
				changeDepth.TryGetValue (forKey, out int depth);
				changeDepth [forKey] = depth + 1;
				if (depth > 0 || observations == null || !observations.TryGetValue (FirstKey (forKey), out list))
					return;
				list = list.ToList ();
			}
			foreach (var o in list) {
				if (FirstKey (o.KeyPath) != forKey)
					continue;
				if ((o.Options & NSKeyValueObservingOptions.Old) != 0 || (o.Options & NSKeyValueObservingOptions.Prior) != 0)
					o.OldValue = SafeValue (this, o.KeyPath);
				if ((o.Options & NSKeyValueObservingOptions.Prior) != 0) {
					var d = new NSMutableDictionary ();
					d [ChangeKindKey] = NSNumber.FromUInt64 ((ulong) NSKeyValueChange.Setting);
					d [ChangeNotificationIsPriorKey] = NSNumber.FromBoolean (true);
					if ((o.Options & NSKeyValueObservingOptions.Old) != 0)
						d [ChangeOldKey] = o.OldValue ?? NSNull.Null;
					Notify (o, d);
				}
			}
		}

		[Export ("didChangeValueForKey:")]
		public virtual void DidChangeValue (string forKey)
		{
			List<Observation> list;
			lock (kvoLock) {
				if (changeDepth != null && changeDepth.TryGetValue (forKey, out int depth)) {
					if (depth > 1) {
						changeDepth [forKey] = depth - 1;
						return;
					}
					changeDepth.Remove (forKey);
				}
				if (observations == null || !observations.TryGetValue (forKey, out list))
					return;
				list = list.ToList ();
			}
			foreach (var o in list) {
				if (o.InnerObservation != null || o.KeyPath.IndexOf ('.') >= 0)
					Rehook (o);
				Notify (o, MakeChange (o, SafeValue (this, o.KeyPath)));
				o.OldValue = null;
			}
		}

		[Export ("willChange:valuesAtIndexes:forKey:")]
		public virtual void WillChange (NSKeyValueChange changeKind, NSIndexSet indexes, NSString forKey)
		{
			WillChangeValue (forKey);
		}

		[Export ("didChange:valuesAtIndexes:forKey:")]
		public virtual void DidChange (NSKeyValueChange changeKind, NSIndexSet indexes, NSString forKey)
		{
			DidChangeValue (forKey);
		}

		static string FirstKey (string keyPath)
		{
			int dot = keyPath.IndexOf ('.');
			return dot < 0 ? keyPath : keyPath.Substring (0, dot);
		}

		static NSObject SafeValue (NSObject target, string keyPath)
		{
			try {
				return target.ValueForKeyPath (new NSString (keyPath));
			} catch (ObjCException) {
				return null;
			}
		}

		NSDictionary MakeChange (Observation o, NSObject newValue)
		{
			var d = new NSMutableDictionary ();
			d [ChangeKindKey] = NSNumber.FromUInt64 ((ulong) NSKeyValueChange.Setting);
			if ((o.Options & NSKeyValueObservingOptions.New) != 0)
				d [ChangeNewKey] = newValue ?? NSNull.Null;
			if ((o.Options & NSKeyValueObservingOptions.Old) != 0)
				d [ChangeOldKey] = o.OldValue ?? NSNull.Null;
			return d;
		}

		void Notify (Observation o, NSDictionary change)
		{
			if (o.Callback != null)
				o.Callback (new NSObservedChange (this, new NSString (o.KeyPath), change));
			else
				o.Observer.ObserveValue (new NSString (o.KeyPath), this, change, o.Context);
		}

		void AddObservation (Observation o)
		{
			o.Owner = this;
			lock (kvoLock) {
				if (observations == null)
					observations = new Dictionary<string, List<Observation>> ();
				var key = FirstKey (o.KeyPath);
				if (!observations.TryGetValue (key, out var list))
					observations [key] = list = new List<Observation> ();
				list.Add (o);
			}
			if (o.KeyPath.IndexOf ('.') >= 0)
				Rehook (o);
			else if (!o.Dependent)
				HookDependents (o);
			if ((o.Options & NSKeyValueObservingOptions.Initial) != 0) {
				var d = new NSMutableDictionary ();
				d [ChangeKindKey] = NSNumber.FromUInt64 ((ulong) NSKeyValueChange.Setting);
				if ((o.Options & NSKeyValueObservingOptions.New) != 0)
					d [ChangeNewKey] = SafeValue (this, o.KeyPath) ?? NSNull.Null;
				Notify (o, d);
			}
		}

		// Observes the rest of a key path on the object that its first key names now.
		void Rehook (Observation o)
		{
			Unhook (o);
			int dot = o.KeyPath.IndexOf ('.');
			if (dot < 0)
				return;
			var rest = o.KeyPath.Substring (dot + 1);
			if (rest.StartsWith ("@", StringComparison.Ordinal))
				return;
			NSObject inner;
			try {
				inner = ValueForKey (new NSString (o.KeyPath.Substring (0, dot)));
			} catch (ObjCException) {
				inner = null;
			}
			if (inner == null || inner is NSNull || inner is NSArray)
				return;
			var outer = o;
			var io = new Observation {
				KeyPath = rest,
				Options = o.Options & ~NSKeyValueObservingOptions.Initial,
				Outer = o,
				Callback = change => {
					if (change.IsPrior)
						return;
					outer.Owner.Notify (outer, outer.Owner.MakeChange (outer, SafeValue (outer.Owner, outer.KeyPath)));
				},
			};
			o.Inner = inner;
			o.InnerObservation = io;
			inner.AddObservation (io);
		}

		void HookDependents (Observation o)
		{
			// the key paths affecting the key and, through them, those affecting these (as Foundation, also where two keys affect each other)
			var paths = new List<string> ();
			var pending = new Queue<string> (new [] { o.KeyPath });
			while (pending.Count > 0)
				foreach (var affecting in KeyValueAccess.AffectingKeyPaths (GetType (), pending.Dequeue ()))
					if (affecting != o.KeyPath && !paths.Contains (affecting)) {
						paths.Add (affecting);
						pending.Enqueue (affecting);
					}
			foreach (var path in paths) {
				var outer = o;
				var dep = new Observation {
					KeyPath = path,
					Options = NSKeyValueObservingOptions.New,
					Dependent = true,
					Callback = change => {
						if (change.IsPrior)
							return;
						outer.Owner.Notify (outer, outer.Owner.MakeChange (outer, SafeValue (outer.Owner, outer.KeyPath)));
					},
				};
				if (o.Dependents == null)
					o.Dependents = new List<Observation> ();
				o.Dependents.Add (dep);
				AddObservation (dep);
			}
		}

		[Export ("keyPathsForValuesAffectingValueForKey:")]
		public static NSSet GetKeyPathsForValuesAffecting (NSString key)
		{
			return new NSSet ();
		}

		static void Unhook (Observation o)
		{
			if (o.InnerObservation == null)
				return;
			o.Inner.RemoveObservation (o.InnerObservation);
			o.Inner = null;
			o.InnerObservation = null;
		}

		void RemoveObservation (Observation o)
		{
			lock (kvoLock) {
				if (observations == null || !observations.TryGetValue (FirstKey (o.KeyPath), out var list))
					return;
				list.Remove (o);
				if (list.Count == 0)
					observations.Remove (FirstKey (o.KeyPath));
			}
			Unhook (o);
			if (o.Dependents != null) {
				foreach (var dep in o.Dependents)
					RemoveObservation (dep);
				o.Dependents = null;
			}
		}

		void RemoveObservations (NSObject observer, string keyPath, IntPtr? context)
		{
			List<Observation> found;
			lock (kvoLock) {
				if (observations == null || !observations.TryGetValue (FirstKey (keyPath), out var list))
					return;
				found = list.Where (o => o.Observer == observer && o.KeyPath == keyPath && (context == null || o.Context == context.Value)).ToList ();
				// Objective-C removes the most recent matching registration only
				if (found.Count > 1)
					found = found.Skip (found.Count - 1).ToList ();
			}
			foreach (var o in found)
				RemoveObservation (o);
		}
	}

	/// <summary>Finds the managed member that answers a key: an [Export]ed property or method, else (for the stand-in's own types) a public property of that name.</summary>
	static class KeyValueAccess
	{
		sealed class Accessor
		{
			public Func<object, object> Get;
			public Type SetType;
			public Action<object, object> Set;
		}

		static readonly Dictionary<(Type, string), Accessor> cache = new Dictionary<(Type, string), Accessor> ();
		static readonly Assembly standIn = typeof (NSObject).Assembly;

		public static bool TryGet (NSObject target, string key, out object value)
		{
			var a = Find (target.GetType (), key);
			if (a?.Get == null) {
				value = null;
				return false;
			}
			try {
				value = a.Get (target);
			} catch (TargetInvocationException e) when (e.InnerException != null) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
			return true;
		}

		public static bool TrySet (NSObject target, string key, NSObject value)
		{
			var a = Find (target.GetType (), key);
			if (a?.Set == null)
				return false;
			if (value == null && a.SetType.IsValueType && Nullable.GetUnderlyingType (a.SetType) == null && a.SetType != typeof (bool)) {
				target.SetNilValueForKey (new NSString (key));
				return true;
			}
			try {
				a.Set (target, NSObject.FromObjC (value, a.SetType));
			} catch (TargetInvocationException e) when (e.InnerException != null) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
			return true;
		}

		/// <summary>The collection operators of key paths: @count, @sum.x, @avg.x, @min.x, @max.x.</summary>
		public static NSObject Operator (NSObject target, string path)
		{
			int dot = path.IndexOf ('.');
			var op = dot < 0 ? path : path.Substring (0, dot);
			var rest = dot < 0 ? null : path.Substring (dot + 1);
			var items = Items (target);
			if (op == "@count")
				return NSNumber.FromInt64 (items.Count);
			var values = items.Select (i => rest == null ? i : i?.ValueForKeyPath (new NSString (rest))).ToList ();
			var numbers = values.OfType<NSNumber> ().Select (n => n.DoubleValue).ToList ();
			switch (op) {
			case "@sum": return NSNumber.FromDouble (numbers.Sum ());
			case "@avg": return NSNumber.FromDouble (numbers.Count == 0 ? 0 : numbers.Average ());
			case "@min": return numbers.Count == 0 ? null : NSNumber.FromDouble (numbers.Min ());
			case "@max": return numbers.Count == 0 ? null : NSNumber.FromDouble (numbers.Max ());
			case "@distinctUnionOfObjects": return NSArray.FromNSObjects (values.Where (v => v != null).Distinct ().ToArray ());
			case "@unionOfObjects": return NSArray.FromNSObjects (values.Where (v => v != null).ToArray ());
			}
			throw new ObjCException (new NSException ("NSInvalidArgumentException", "Unsupported KVC aggregate operator " + op, null));
		}

		static List<NSObject> Items (NSObject target)
		{
			switch (target) {
			case NSArray a: return a.ToList ();
			case NSSet s: return s.ToArray ().ToList ();
			case NSDictionary d: return d.Values.ToList ();
			}
			return new List<NSObject> { target };
		}

		static Accessor Find (Type type, string key)
		{
			lock (cache) {
				if (cache.TryGetValue ((type, key), out var found))
					return found;
			}
			var a = Build (type, key);
			lock (cache)
				cache [(type, key)] = a;
			return a;
		}

		static Accessor Build (Type type, string key)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var a = new Accessor ();
			string setter = "set" + char.ToUpperInvariant (key [0]) + key.Substring (1) + ":";
			string isGetter = "is" + char.ToUpperInvariant (key [0]) + key.Substring (1);
			for (var t = type; t != null && t != typeof (object); t = t.BaseType) {
				foreach (var p in t.GetProperties (flags | BindingFlags.DeclaredOnly)) {
					if (p.GetIndexParameters ().Length != 0)
						continue;
					foreach (var ex in Exports (p)) {
						if (ex == key || ex == isGetter) {
							if (a.Get == null && p.GetGetMethod (true) != null) {
								var pp = p;
								a.Get = o => pp.GetValue (o);
							}
							if (a.Set == null && p.GetSetMethod (true) != null) {
								var pp = p;
								a.SetType = p.PropertyType;
								a.Set = (o, v) => pp.SetValue (o, v);
							}
						}
					}
					var getter = p.GetGetMethod (true);
					if (a.Get == null && getter != null && Exports (getter).Any (ex => ex == key || ex == isGetter)) {
						var pp = p;
						a.Get = o => pp.GetValue (o);
					}
					var set = p.GetSetMethod (true);
					if (a.Set == null && set != null && Exports (set).Any (ex => ex == setter)) {
						var pp = p;
						a.SetType = p.PropertyType;
						a.Set = (o, v) => pp.SetValue (o, v);
					}
				}
				foreach (var m in t.GetMethods (flags | BindingFlags.DeclaredOnly)) {
					if (m.IsSpecialName)
						continue;
					foreach (var ex in Exports (m)) {
						if (a.Get == null && (ex == key || ex == isGetter) && m.GetParameters ().Length == 0 && m.ReturnType != typeof (void)) {
							var mm = m;
							a.Get = o => mm.Invoke (o, null);
						} else if (a.Set == null && ex == setter && m.GetParameters ().Length == 1) {
							var mm = m;
							a.SetType = m.GetParameters () [0].ParameterType;
							a.Set = (o, v) => mm.Invoke (o, new [] { v });
						}
					}
				}
				if (a.Get != null && a.Set != null)
					break;
			}
			if (a.Get == null || a.Set == null) {
				// the stand-in's own types keep their state in plain properties named after the key
				for (var t = type; t != null && t != typeof (object); t = t.BaseType) {
					if (t.Assembly != standIn)
						continue;
					var p = t.GetProperty (char.ToUpperInvariant (key [0]) + key.Substring (1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase);
					if (p == null || p.GetIndexParameters ().Length != 0)
						continue;
					// as in Objective-C, the getter is the key itself (view), the setter set<Key>: (setView:): a key
					// that starts with a capital (View) names no getter
					if (a.Get == null && p.CanRead && !char.IsUpper (key [0])) {
						var pp = p;
						a.Get = o => pp.GetValue (o);
					}
					if (a.Set == null && p.CanWrite) {
						var pp = p;
						a.SetType = p.PropertyType;
						a.Set = (o, v) => pp.SetValue (o, v);
					}
					break;
				}
			}
			return a.Get == null && a.Set == null ? null : a;
		}

		/// <summary>The key paths whose changes also change the key: keyPathsForValuesAffecting&lt;Key&gt; and keyPathsForValuesAffectingValueForKey:.</summary>
		public static IEnumerable<string> AffectingKeyPaths (Type type, string key)
		{
			string single = "keyPathsForValuesAffecting" + char.ToUpperInvariant (key [0]) + key.Substring (1);
			var result = new List<string> ();
			for (var t = type; t != null && t != typeof (NSObject); t = t.BaseType) {
				foreach (var m in t.GetMethods (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					foreach (var ex in Exports (m)) {
						object set = null;
						if (ex == single && m.GetParameters ().Length == 0)
							set = m.Invoke (null, null);
						else if (ex == "keyPathsForValuesAffectingValueForKey:" && m.GetParameters ().Length == 1)
							set = m.Invoke (null, new object [] { new NSString (key) });
						if (set is NSSet s)
							result.AddRange (s.ToArray ().Select (x => x.ToString ()));
					}
				}
			}
			return result.Distinct ();
		}

		static IEnumerable<string> Exports (MemberInfo m)
		{
			foreach (ExportAttribute e in m.GetCustomAttributes (typeof (ExportAttribute), false))
				yield return e.Selector ?? m.Name;
		}
	}
}
