// Stands in for the macOS framework (ObjCRuntime): selectors, classes and the handle-to-object map of the stand-in.
// There is no Objective-C runtime here: a selector is its name; a message is sent by finding the [Export]ed member.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Foundation;

namespace ObjCRuntime
{
	public interface INativeObject
	{
		IntPtr Handle { get; }
	}

	public class Selector : IEquatable<Selector>, INativeObject
	{
		static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr> ();
		static readonly Dictionary<IntPtr, string> names = new Dictionary<IntPtr, string> ();
		static long last = 0x10000;

		public Selector (string name)
		{
			Name = name ?? throw new ArgumentNullException (nameof (name));
			Handle = GetHandle (name);
		}

		public Selector (IntPtr sel)
		{
			Handle = sel;
			lock (handles)
				Name = names.TryGetValue (sel, out var n) ? n : null;
		}

		public IntPtr Handle { get; }

		public string Name { get; }

		public static IntPtr GetHandle (string name)
		{
			lock (handles) {
				if (!handles.TryGetValue (name, out var h)) {
					h = new IntPtr (last += 8);
					handles [name] = h;
					names [h] = name;
				}
				return h;
			}
		}

		public static Selector FromHandle (IntPtr sel) => sel == IntPtr.Zero ? null : new Selector (sel);

		public static Selector Register (IntPtr handle) => new Selector (handle);

		public bool Equals (Selector other) => other != null && other.Handle == Handle;

		public override bool Equals (object obj) => Equals (obj as Selector);

		public override int GetHashCode () => Handle.GetHashCode ();

		public override string ToString () => Name;

		public static bool operator == (Selector left, Selector right) => ReferenceEquals (left, right) || (!ReferenceEquals (left, null) && left.Equals (right));

		public static bool operator != (Selector left, Selector right) => !(left == right);
	}

	public class Class : INativeObject
	{
		static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr> ();
		static readonly Dictionary<IntPtr, Type> types = new Dictionary<IntPtr, Type> ();
		static long last = 0x20000;

		public Class (string name)
		{
			Name = name;
			Handle = GetHandle (name);
		}

		public Class (Type type) : this (RegisteredName (type))
		{
			lock (handles)
				types [Handle] = type;
		}

		public Class (IntPtr handle)
		{
			Handle = handle;
			lock (handles)
				Name = handles.FirstOrDefault (p => p.Value == handle).Key;
		}

		public IntPtr Handle { get; }

		public string Name { get; }

		internal static string RegisteredName (Type type)
		{
			var reg = type.GetCustomAttributes (typeof (RegisterAttribute), false).OfType<RegisterAttribute> ().FirstOrDefault ();
			return string.IsNullOrEmpty (reg?.Name) ? type.Name : reg.Name;
		}

		public static IntPtr GetHandle (string name)
		{
			lock (handles) {
				if (!handles.TryGetValue (name, out var h)) {
					h = new IntPtr (last += 8);
					handles [name] = h;
				}
				return h;
			}
		}

		public static IntPtr GetHandle (Type type) => new Class (type).Handle;

		public static Type Lookup (Class @class)
		{
			lock (handles)
				return types.TryGetValue (@class.Handle, out var t) ? t : null;
		}

		public override string ToString () => Name;
	}

	public class ObjCException : Exception
	{
		public ObjCException () { }

		public ObjCException (NSException exc) : base (exc?.Reason)
		{
			NSException = exc;
		}

		public NSException NSException { get; }

		public string Name => NSException?.Name;

		public string Reason => NSException?.Reason;

		public override string Message => string.Format ("Objective-C exception thrown.  Name: {0} Reason: {1}", Name, Reason);
	}

	public static class Runtime
	{
		public static NSObject GetNSObject (IntPtr ptr) => ptr == IntPtr.Zero ? null : NSObject.Lookup (ptr);

		public static NSObject GetNSObject (IntPtr ptr, bool owns) => GetNSObject (ptr);

		public static T GetNSObject<T> (IntPtr ptr) where T : NSObject => GetNSObject (ptr) as T;

		public static T GetNSObject<T> (IntPtr ptr, bool owns) where T : NSObject => GetNSObject (ptr) as T;

		/// <summary>Sends a message: calls the member of the target exported under the selector's name.</summary>
		internal static object InvokeSelector (NSObject target, Selector selector, params object [] args)
		{
			if (target == null || selector == null)
				return null;
			var m = FindExport (target.GetType (), selector.Name, args?.Length ?? 0);
			if (m == null)
				throw new ObjCException (new NSException ("NSInvalidArgumentException", "-[" + Class.RegisteredName (target.GetType ()) + " " + selector.Name + "]: unrecognized selector sent to instance", null));
			var ps = m.GetParameters ();
			var call = new object [ps.Length];
			for (int i = 0; i < ps.Length && args != null && i < args.Length; i++)
				call [i] = args [i] is NSObject o && !ps [i].ParameterType.IsInstanceOfType (o) ? NSObject.FromObjC (o, ps [i].ParameterType) : args [i];
			try {
				return m.Invoke (target, call);
			} catch (TargetInvocationException e) when (e.InnerException != null) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
		}

		internal static bool RespondsTo (NSObject target, Selector selector)
		{
			if (target == null || selector?.Name == null)
				return false;
			int args = selector.Name.Count (c => c == ':');
			return FindExport (target.GetType (), selector.Name, args) != null;
		}

		static MethodInfo FindExport (Type type, string selector, int args)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = type; t != null; t = t.BaseType) {
				foreach (var m in t.GetMethods (flags | BindingFlags.DeclaredOnly)) {
					foreach (ExportAttribute e in m.GetCustomAttributes (typeof (ExportAttribute), false))
						if ((e.Selector ?? m.Name) == selector)
							return m;
				}
				foreach (var p in t.GetProperties (flags | BindingFlags.DeclaredOnly)) {
					foreach (ExportAttribute e in p.GetCustomAttributes (typeof (ExportAttribute), false)) {
						if (e.Selector == selector && args == 0 && p.GetGetMethod (true) != null)
							return p.GetGetMethod (true);
						if (e.Selector != null && args == 1 && selector == "set" + char.ToUpperInvariant (e.Selector [0]) + e.Selector.Substring (1) + ":" && p.GetSetMethod (true) != null)
							return p.GetSetMethod (true);
					}
				}
			}
			return null;
		}
	}

	public static class Dlfcn
	{
		[DllImport ("libdl.so.2", EntryPoint = "dlopen")]
		static extern IntPtr dlopen_native (string path, int mode);

		[DllImport ("libdl.so.2", EntryPoint = "dlsym")]
		static extern IntPtr dlsym_native (IntPtr handle, string symbol);

		[DllImport ("libdl.so.2", EntryPoint = "dlclose")]
		static extern int dlclose_native (IntPtr handle);

		public static IntPtr dlopen (string path, int mode)
		{
			try {
				return dlopen_native (path, mode == 0 ? 2 : mode);
			} catch (DllNotFoundException) {
				return IntPtr.Zero;
			} catch (EntryPointNotFoundException) {
				return IntPtr.Zero;
			}
		}

		public static IntPtr dlsym (IntPtr handle, string symbol)
		{
			if (handle == IntPtr.Zero)
				return IntPtr.Zero;
			try {
				return dlsym_native (handle, symbol);
			} catch (DllNotFoundException) {
				return IntPtr.Zero;
			}
		}

		public static int dlclose (IntPtr handle)
		{
			if (handle == IntPtr.Zero)
				return 0;
			try {
				return dlclose_native (handle);
			} catch (DllNotFoundException) {
				return -1;
			}
		}

		/// <summary>An Objective-C string constant of a library: there is no Objective-C here, so none is found.</summary>
		public static NSString GetStringConstant (IntPtr handle, string symbol) => Runtime.GetNSObject (GetIndirect (handle, symbol)) as NSString;

		public static IntPtr GetIndirect (IntPtr handle, string symbol)
		{
			var p = dlsym (handle, symbol);
			return p == IntPtr.Zero ? IntPtr.Zero : Marshal.ReadIntPtr (p);
		}

		public static int GetInt32 (IntPtr handle, string symbol)
		{
			var p = dlsym (handle, symbol);
			return p == IntPtr.Zero ? 0 : Marshal.ReadInt32 (p);
		}

		public static double GetDouble (IntPtr handle, string symbol)
		{
			var p = dlsym (handle, symbol);
			return p == IntPtr.Zero ? 0 : BitConverter.Int64BitsToDouble (Marshal.ReadInt64 (p));
		}
	}
}

namespace ObjCRuntime
{
	[Flags]
	public enum BindingImplOptions
	{
		GeneratedCode = 1,
		Optimizable = 2,
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Interface)]
	public sealed class BindingImplAttribute : Attribute
	{
		public BindingImplAttribute (BindingImplOptions options) { Options = options; }

		public BindingImplOptions Options { get; set; }
	}

	[AttributeUsage (AttributeTargets.Constructor)]
	public sealed class DesignatedInitializerAttribute : Attribute
	{
	}
}
