// Stands in for the macOS framework (AppKit): loading a nib without nib files. The view (or window) a controller
// expects is made from the class its nib names ([Register] name) or the type of the controller's own View (Window)
// property; every [Outlet] of the controller and of the objects made is filled with a new instance of its declared
// type; then AwakeFromNib is called on the objects made and on the controller.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	static class NibLoader
	{
		const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 4;

		static Dictionary<string, List<Type>> registered;

		/// <summary>The classes of all loaded assemblies by their [Register] name.</summary>
		static List<Type> Registered (string name)
		{
			if (registered == null) {
				var map = new Dictionary<string, List<Type>> ();
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ()) {
					Type [] types;
					try {
						types = asm.GetTypes ();
					} catch (ReflectionTypeLoadException e) {
						types = e.Types.Where (t => t != null).ToArray ();
					}
					foreach (var t in types) {
						var reg = t.GetCustomAttribute<RegisterAttribute> (false);
						var key = reg?.Name ?? (typeof (NSObject).IsAssignableFrom (t) ? t.Name : null);
						if (key == null)
							continue;
						if (!map.TryGetValue (key, out var list))
							map [key] = list = new List<Type> ();
						list.Add (t);
					}
				}
				registered = map;
			}
			return name != null && registered.TryGetValue (name, out var found) ? found : new List<Type> ();
		}

		static string RegisterName (Type t) => t.GetCustomAttribute<RegisterAttribute> (false)?.Name ?? t.Name;

		/// <summary>The type of the most derived property of this name that redeclares the base one with a narrower type.</summary>
		static Type DeclaredType (Type owner, string property, Type baseType)
		{
			for (var t = owner; t != null && t != typeof (NSObject); t = t.BaseType) {
				var p = t.GetProperties (InstanceMembers).FirstOrDefault (x => x.Name == property && x.GetIndexParameters ().Length == 0);
				if (p != null && baseType.IsAssignableFrom (p.PropertyType))
					return p.PropertyType;
			}
			return baseType;
		}

		/// <summary>The class of the top object of a nib: a class registered under one of the names, that fits the required type.</summary>
		static Type NibClass (Type required, params string [] names)
		{
			foreach (var name in names.Where (n => !string.IsNullOrEmpty (n))) {
				var type = Registered (name).FirstOrDefault (t => required.IsAssignableFrom (t) && !t.IsAbstract);
				if (type != null)
					return type;
			}
			return required.IsAbstract ? null : required;
		}

		static string WithoutSuffix (string name, string suffix)
		{
			if (name == null)
				return null;
			var dot = name.LastIndexOf ('.');
			if (dot >= 0)
				name = name.Substring (dot + 1);
			return name.EndsWith (suffix, StringComparison.Ordinal) && name.Length > suffix.Length ? name.Substring (0, name.Length - suffix.Length) : name;
		}

		internal static NSView LoadView (NSViewController controller)
		{
			var required = DeclaredType (controller.GetType (), "View", typeof (NSView));
			var nibName = controller.NibName;
			var ownName = WithoutSuffix (RegisterName (controller.GetType ()), "Controller");
			var type = NibClass (required, nibName, WithoutSuffix (nibName, "Controller"), ownName) ?? typeof (NSView);
			var view = (Create (type) as NSView) ?? new NSView ();
			var made = new List<NSObject> ();
			Fill (view, made, 0, view);
			Fill (controller, made, 0, view);
			controller.SetLoadedView (view);
			foreach (var o in made)
				Awake (o);
			Awake (view);
			Awake (controller);
			return view;
		}

		internal static NSWindow LoadWindow (NSWindowController controller)
		{
			var required = DeclaredType (controller.GetType (), "Window", typeof (NSWindow));
			var nibName = controller.WindowNibName;
			var ownName = WithoutSuffix (RegisterName (controller.GetType ()), "Controller");
			var type = NibClass (required, nibName, WithoutSuffix (nibName, "Controller"), ownName) ?? typeof (NSWindow);
			var window = (Create (type) as NSWindow) ?? new NSWindow ();
			if (window.ContentView == null)
				window.ContentView = new NSView (new CGRect (CGPoint.Empty, window.Frame.Size));
			var made = new List<NSObject> ();
			Fill (window, made, 0, window.ContentView);
			Fill (controller, made, 0, window.ContentView);
			controller.SetLoadedWindow (window);
			foreach (var o in made)
				Awake (o);
			Awake (window);
			Awake (controller);
			return window;
		}

		static void Awake (NSObject o)
		{
			if (o is NSResponder r)
				r.AwakeFromNib ();
		}

		/// <summary>Fills the empty [Outlet] properties of an object; views made go into the root view.</summary>
		static void Fill (NSObject owner, List<NSObject> made, int depth, NSView root)
		{
			if (depth > MaxDepth)
				return;
			for (var t = owner.GetType (); t != null && t != typeof (NSObject); t = t.BaseType) {
				foreach (var p in t.GetProperties (InstanceMembers)) {
					if (p.GetCustomAttribute<OutletAttribute> (true) == null || p.GetIndexParameters ().Length > 0)
						continue;
					var setter = p.GetSetMethod (true);
					var getter = p.GetGetMethod (true);
					if (setter == null || getter == null || Get (getter, owner) != null)
						continue;
					var value = Create (p.PropertyType);
					if (value == null)
						continue;
					setter.Invoke (owner, new object [] { value });
					made.Add (value);
					if (value is NSView v && root != null && v != root && v.Superview == null)
						root.AddSubview (v);
					if (!(value is NSViewController) && !(value is NSWindowController))
						Fill (value, made, depth + 1, null);
				}
				foreach (var f in t.GetFields (InstanceMembers)) {
					if (f.GetCustomAttribute<OutletAttribute> (true) == null || f.GetValue (owner) != null)
						continue;
					var value = Create (f.FieldType);
					if (value == null)
						continue;
					f.SetValue (owner, value);
					made.Add (value);
					if (value is NSView v && root != null && v != root && v.Superview == null)
						root.AddSubview (v);
					if (!(value is NSViewController) && !(value is NSWindowController))
						Fill (value, made, depth + 1, null);
				}
			}
		}

		static object Get (MethodInfo getter, object owner)
		{
			try {
				return getter.Invoke (owner, null);
			} catch (TargetInvocationException) {
				return owner;
			}
		}

		/// <summary>A new instance, made as a nib would make it: initWithCoder:, else init, else the handle constructor.</summary>
		internal static NSObject Create (Type type)
		{
			if (type == null || type.IsAbstract || type.IsInterface || !typeof (NSObject).IsAssignableFrom (type) || type.ContainsGenericParameters)
				return null;
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var tries = new [] {
				new object [] { (NSCoder) null },
				new object [0],
				new object [] { IntPtr.Zero },
				new object [] { CGRect.Empty },
			};
			var argTypes = new [] { new [] { typeof (NSCoder) }, Type.EmptyTypes, new [] { typeof (IntPtr) }, new [] { typeof (CGRect) } };
			Exception last = null;
			for (int i = 0; i < tries.Length; i++) {
				var ctor = type.GetConstructor (flags, null, argTypes [i], null);
				if (ctor == null)
					continue;
				try {
					var made = (NSObject) ctor.Invoke (tries [i]);
					// a split view of a nib holds its two panes
					if (made is NSSplitView split && split.Subviews.Length == 0) {
						split.AddSubview (new NSView ());
						split.AddSubview (new NSView ());
					}
					// a scroll view of a nib holds the view it scrolls
					if (made is NSScrollView scroll && scroll.DocumentView == null)
						scroll.DocumentView = new NSView ();
					return made;
				} catch (TargetInvocationException e) {
					last = e.InnerException;
				}
			}
			if (last != null)
				throw new InvalidOperationException ($"The stand-in could not make a {type.FullName} for a nib.", last);
			return null;
		}
	}
}
