// Stands in for the macOS framework (AppKit): Cocoa bindings. Bind keeps a property of the receiver and a key path of
// the observed object in step through key-value observing: model to receiver always, and receiver to model for the
// value and selection bindings. Value transformers (NSValueTransformer, NSValueTransformerName) are applied; text that is
// not a number, set on a number, is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Foundation
{
	public partial class NSObject
	{
		[Export ("bind:toObject:withKeyPath:options:")]
		public virtual void Bind (NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			BindingSupport.Bind (this, binding, observable, keyPath, options);
		}

		public virtual void Bind (string binding, NSObject observable, string keyPath, NSDictionary options)
		{
			Bind (new NSString (binding), observable, keyPath, options);
		}

		[Export ("unbind:")]
		public virtual void Unbind (NSString binding)
		{
			BindingSupport.Unbind (this, binding);
		}

		public virtual void Unbind (string binding)
		{
			Unbind (new NSString (binding));
		}
	}
}

namespace AppKit
{
	static class BindingSupport
	{
		const string TransformerOption = "NSValueTransformer";
		const string TransformerNameOption = "NSValueTransformerName";

		sealed class Binding
		{
			public NSObject Target;
			public string Name;
			public string Family;
			public NSObject Observable;
			public string KeyPath;
			public NSValueTransformer Transformer;
			public string TransformerName;
			public Accessor Accessor;
			public bool TwoWay;
			public bool Busy;
			public object Last;
			public IDisposable ModelObservation;
			public IDisposable TargetObservation;
		}

		/// <summary>How a binding reads and writes the receiver, and the key whose changes it observes there.</summary>
		sealed class Accessor
		{
			public string Key;
			public Func<NSObject> Get;
			public Action<NSObject> Set;
		}

		static readonly ConditionalWeakTable<NSObject, Dictionary<string, Binding>> table = new ConditionalWeakTable<NSObject, Dictionary<string, Binding>> ();

		static readonly string [] standard = { "value", "enabled", "hidden", "editable", "selectable", "title", "toolTip", "image", "selectedIndex", "selectedValue", "selectedObject", "content", "contentValues", "textColor", "backgroundColor", "selectionIndexPaths", "selectionIndexes", "attributedString" };

		static readonly string [] twoWay = { "value", "selectedIndex", "selectedValue", "selectedObject", "selectionIndexPaths", "selectionIndexes", "attributedString" };

		public static void Bind (NSObject target, NSString binding, NSObject observable, string keyPath, NSDictionary options)
		{
			if (binding == null || observable == null || keyPath == null)
				throw new ArgumentNullException (binding == null ? nameof (binding) : observable == null ? nameof (observable) : nameof (keyPath));
			string name = binding;
			Unbind (target, binding);

			// "enabled2", "hidden3"...: more bindings of one family, joined (enabled: all; hidden: any)
			var family = name.TrimEnd ('0', '1', '2', '3', '4', '5', '6', '7', '8', '9');
			var std = standard.FirstOrDefault (s => string.Equals (s, family, StringComparison.OrdinalIgnoreCase));
			if (std == null || (family.Length != name.Length && std != "enabled" && std != "hidden" && std != "editable"))
				std = null;
			var b = new Binding {
				Target = target,
				Name = name,
				Family = std ?? name,
				Observable = observable,
				KeyPath = keyPath,
				Transformer = options? [TransformerOption] as NSValueTransformer,
				TransformerName = options? [TransformerNameOption]?.ToString (),
			};
			b.Accessor = AccessorFor (target, std ?? name);
			b.TwoWay = std != null && twoWay.Contains (std);
			if (b.Transformer == null && b.TransformerName != null)
				b.Transformer = NSValueTransformer.GetValueTransformer (b.TransformerName);

			table.GetOrCreateValue (target) [name] = b;
			b.ModelObservation = observable.AddObserver (keyPath, NSKeyValueObservingOptions.Initial, change => ModelChanged (b));
			if (b.TwoWay && b.Accessor.Key != null)
				b.TargetObservation = target.AddObserver (b.Accessor.Key, 0, change => TargetChanged (b));
		}

		public static void Unbind (NSObject target, string binding)
		{
			if (binding == null || !table.TryGetValue (target, out var bindings) || !bindings.TryGetValue (binding, out var b))
				return;
			bindings.Remove (binding);
			b.ModelObservation?.Dispose ();
			b.TargetObservation?.Dispose ();
		}

		/// <summary>The object and key path that a binding of the receiver follows; null when it is not bound.</summary>
		public static Tuple<NSObject, string> Info (NSObject target, string binding) =>
			table.TryGetValue (target, out var bindings) && bindings.TryGetValue (binding, out var b) ? Tuple.Create (b.Observable, b.KeyPath) : null;

		static void ModelChanged (Binding b)
		{
			if (b.Busy)
				return;
			NSObject value;
			try {
				value = b.Observable.ValueForKeyPath (new NSString (b.KeyPath));
			} catch (ObjCException) {
				value = null;
			}
			value = Transform (b, value is NSNull ? null : value);
			b.Last = value;
			if (b.Family == "enabled" || b.Family == "hidden" || b.Family == "editable")
				value = Joined (b);
			b.Busy = true;
			try {
				b.Accessor.Set?.Invoke (value);
			} catch (ObjCException) when (b.Target.GetType ().Assembly == typeof (BindingSupport).Assembly) {
				// a binding of AppKit that the stand-in's class does not model: nothing to show
			} finally {
				b.Busy = false;
			}
		}

		static void TargetChanged (Binding b)
		{
			if (b.Busy)
				return;
			var value = b.Accessor.Get?.Invoke ();
			if (!Reverse (b, ref value))
				return;
			bool refused = false;
			b.Busy = true;
			try {
				b.Observable.SetValueForKeyPath (value, new NSString (b.KeyPath));
			} catch (FormatException) when (value is NSString) {
				refused = true; // text that isn't a number, on a number: the field's number formatter refuses it
			} finally {
				b.Busy = false;
			}
			if (refused)
				ModelChanged (b);
		}

		/// <summary>All bindings of a family on one receiver: enabled and editable when all say so, hidden when any does.</summary>
		static NSObject Joined (Binding b)
		{
			var all = table.TryGetValue (b.Target, out var bindings) ? bindings.Values.Where (x => x.Family == b.Family).ToList () : new List<Binding> { b };
			bool any = b.Family == "hidden";
			bool result = any ? all.Any (x => Truth (x.Last)) : all.All (x => Truth (x.Last));
			return NSNumber.FromBoolean (result);
		}

		static bool Truth (object value)
		{
			switch (value) {
			case null: return false;
			case NSNumber n: return n.BoolValue;
			case NSString s: return ((string) s).Length > 0;
			default: return true;
			}
		}

		static NSObject Transform (Binding b, NSObject value)
		{
			return b.Transformer != null ? b.Transformer.TransformedValue (value) : value;
		}

		static bool Reverse (Binding b, ref NSObject value)
		{
			if (b.Transformer == null)
				return true;
			if (!b.Transformer.AllowsReverse ())
				return false;
			value = b.Transformer.ReverseTransformedValue (value);
			return true;
		}

		// How each binding reads and writes the receiver

		static Accessor AccessorFor (NSObject target, string binding)
		{
			switch (binding) {
			case "value":
				switch (target) {
				case NSButton button:
					return Kvc (target, "state");
				case NSTextField field:
					return new Accessor { Key = "stringValue", Get = () => new NSString (field.StringValue ?? string.Empty), Set = v => field.StringValue = Text (v) };
				case NSTextView text:
					return new Accessor { Key = "value", Get = () => new NSString (text.Value ?? string.Empty), Set = v => text.Value = Text (v) };
				case NSSlider slider:
					return Kvc (target, "doubleValue");
				case NSImageView image:
					return Kvc (target, "image");
				case NSControl control when control.GetType ().Assembly == typeof (NSControl).Assembly:
					return Kvc (target, "objectValue");
				case NSCell cell:
					return new Accessor { Key = "stringValue", Get = () => new NSString (cell.StringValue ?? string.Empty), Set = v => cell.StringValue = Text (v) };
				}
				break;
			case "selectedIndex":
				switch (target) {
				case NSPopUpButton popup:
					return new Accessor { Key = "indexOfSelectedItem", Get = () => NSNumber.FromInt64 (popup.IndexOfSelectedItem), Set = v => popup.SelectItem ((nint) Number (v, -1)) };
				case NSComboBox combo:
					return new Accessor { Key = "indexOfSelectedItem", Get = () => NSNumber.FromInt64 (combo.SelectedIndex), Set = v => combo.SelectItem ((nint) Number (v, -1)) };
				case NSSegmentedControl segmented:
					return new Accessor { Key = "selectedSegment", Get = () => NSNumber.FromInt64 (segmented.SelectedSegment), Set = v => segmented.SelectedSegment = (nint) Number (v, -1) };
				case NSTabView tabs:
					return new Accessor { Key = "indexOfSelectedItem", Get = () => NSNumber.FromInt64 (tabs.IndexOfSelectedItem), Set = v => tabs.SelectAt ((nint) Number (v, 0)) };
				}
				break;
			case "selectedValue":
				if (target is NSPopUpButton pv)
					return new Accessor { Key = "indexOfSelectedItem", Get = () => pv.TitleOfSelectedItem == null ? null : new NSString (pv.TitleOfSelectedItem), Set = v => pv.SelectItemWithTitle (Text (v)) };
				break;
			case "selectedObject":
				if (target is NSPopUpButton po)
					return new Accessor { Key = "indexOfSelectedItem", Get = () => po.SelectedItem?.RepresentedObject, Set = v => po.SelectItem ((nint) Array.FindIndex (po.Items (), i => Equals (i.RepresentedObject, v))) };
				break;
			case "attributedString":
				if (target is NSTextView rich)
					return new Accessor { Key = "value", Get = () => new NSAttributedString (rich.Value), Set = v => rich.Value = (v as NSAttributedString)?.Value ?? Text (v) };
				break;
			case "content":
			case "contentValues":
				if (target is NSPopUpButton pc)
					return new Accessor { Set = v => pc.SetContent (v, binding == "content") };
				if (target is NSComboBox cc)
					return new Accessor { Set = v => { cc.RemoveAll (); cc.Add ((v as NSArray)?.ToArray () ?? new NSObject [0]); } };
				break;
			}
			return Kvc (target, binding);
		}

		static Accessor Kvc (NSObject target, string key)
		{
			return new Accessor {
				Key = key,
				Get = () => target.ValueForKey (new NSString (key)),
				Set = v => target.SetValueForKey (v, new NSString (key)),
			};
		}

		static string Text (NSObject value) => value == null || value is NSNull ? string.Empty : value.ToString ();

		static long Number (NSObject value, long empty)
		{
			switch (value) {
			case NSNumber n: return n.Int64Value;
			case NSString s when long.TryParse (s, out var l): return l;
			default: return empty;
			}
		}
	}
}
