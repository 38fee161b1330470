// Stands in for the macOS framework (AppKit): controls. A control keeps its value, title, state and flags as plain
// state (observable by key-value observing, so bindings follow it); PerformClick sends its action.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	/// <summary>Sends an action selector to a target: the method exported under the selector's name.</summary>
	static class Actions
	{
		public static bool Perform (Selector selector, NSObject target, params object [] args)
		{
			if (selector == null || target == null)
				return false;
			var name = selector.Name;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (var t = target.GetType (); t != null; t = t.BaseType) {
				foreach (var m in t.GetMethods (flags | BindingFlags.DeclaredOnly)) {
					if (!m.GetCustomAttributes<ExportAttribute> (false).Any (e => (e.Selector ?? m.Name) == name))
						continue;
					var ps = m.GetParameters ();
					var call = new object [ps.Length];
					for (int i = 0; i < ps.Length; i++)
						call [i] = i < args.Length ? args [i] : (ps [i].ParameterType.IsValueType ? Activator.CreateInstance (ps [i].ParameterType) : null);
					try {
						m.Invoke (target, call);
					} catch (TargetInvocationException e) when (e.InnerException != null) {
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
					}
					return true;
				}
			}
			return false;
		}
	}

	public partial class NSControl : NSView
	{
		NSObject objectValue;
		bool enabled = true;

		public NSControl () { }

		public NSControl (CGRect frameRect) : base (frameRect) { }

		public NSControl (NSCoder coder) : base (coder) { }

		public NSControl (NSObjectFlag t) : base (t) { }

		public NSControl (IntPtr handle) : base (handle) { }

		/// <summary>Raised when the control sends its action.</summary>
		public event EventHandler Activated;

		public virtual Selector Action { get; set; }

		public virtual NSObject Target { get; set; }

		public virtual NSCell Cell { get; set; }

		public virtual NSFont Font { get; set; }

		public virtual NSTextAlignment Alignment { get; set; }

		public virtual NSFormatter Formatter { get; set; }

		public virtual NSControlSize ControlSize { get; set; }

		public virtual bool Enabled {
			get => enabled;
			set => Change ("enabled", ref enabled, value);
		}

		public virtual NSObject ObjectValue {
			get => objectValue;
			set {
				WillChangeValue ("objectValue");
				objectValue = value;
				DidChangeValue ("objectValue");
			}
		}

		public virtual string StringValue {
			get => ObjectValue?.ToString () ?? string.Empty;
			set => ObjectValue = new NSString (value ?? string.Empty);
		}

		public virtual int IntValue {
			get => (int) DoubleValue;
			set => ObjectValue = NSNumber.FromInt32 (value);
		}

		public virtual bool BoolValue {
			get => IntValue != 0;
			set => IntValue = value ? 1 : 0;
		}

		public virtual double DoubleValue {
			get => ObjectValue is NSNumber n ? n.DoubleValue : double.TryParse (StringValue, out var d) ? d : 0;
			set => ObjectValue = NSNumber.FromDouble (value);
		}

		/// <summary>Sets a field that key-value observing (and so bindings) can follow.</summary>
		protected internal void Change<T> (string key, ref T field, T value)
		{
			if (EqualityComparer<T>.Default.Equals (field, value))
				return;
			WillChangeValue (key);
			field = value;
			DidChangeValue (key);
		}

		public virtual void SizeToFit () { }

		/// <summary>Sends the action: raises Activated, then calls the target's method exported under the action's name.</summary>
		public virtual bool SendAction (Selector theAction, NSObject theTarget)
		{
			Activated?.Invoke (this, EventArgs.Empty);
			return Actions.Perform (theAction, theTarget, this) || Activated != null;
		}

		public virtual void PerformClick (NSObject sender)
		{
			if (!Enabled)
				return;
			SendAction (Action, Target);
		}

		public virtual NSText CurrentEditor => null;
	}

	public enum NSButtonType : ulong
	{
		MomentaryLightButton = 0, PushOnPushOff = 1, Toggle = 2, Switch = 3, Radio = 4, MomentaryChange = 5, OnOff = 6, MomentaryPushIn = 7, Accelerator = 8, MultiLevelAccelerator = 9,
		MomentaryLight = MomentaryLightButton,
	}

	public enum NSBezelStyle : ulong
	{
		Rounded = 1, RegularSquare = 2, ThickSquare = 3, ThickerSquare = 4, Disclosure = 5, ShadowlessSquare = 6, Circular = 7, TexturedSquare = 8, HelpButton = 9, SmallSquare = 10, TexturedRounded = 11, RoundRect = 12, Recessed = 13, RoundedDisclosure = 14, Inline = 15,
		Texture = TexturedSquare,
	}

	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }

	public enum NSCellImagePosition : ulong { NoImage = 0, ImageOnly = 1, ImageLeft = 2, ImageRight = 3, ImageBelow = 4, ImageAbove = 5, ImageOverlaps = 6, ImageLeading = 7, ImageTrailing = 8 }

	public enum NSControlSize : ulong { Regular = 0, Small = 1, Mini = 2, Large = 3 }

	public enum NSTextAlignment : ulong { Left = 0, Right = 1, Center = 2, Justified = 3, Natural = 4 }

	public partial class NSButton : NSControl
	{
		string title = "Button";
		NSCellStateValue state;
		NSImage image;
		NSButtonType buttonType;

		public NSButton () { }

		public NSButton (CGRect frameRect) : base (frameRect) { }

		public NSButton (NSCoder coder) : base (coder) { }

		public NSButton (NSObjectFlag t) : base (t) { }

		public NSButton (IntPtr handle) : base (handle) { }

		public virtual string Title {
			get => title;
			set => Change ("title", ref title, value ?? string.Empty);
		}

		public virtual NSAttributedString AttributedTitle {
			get => new NSAttributedString (Title);
			set => Title = value?.Value;
		}

		public virtual NSCellStateValue State {
			get => state;
			set => Change ("state", ref state, value);
		}

		/// <summary>A button has its button cell.</summary>
		public override NSCell Cell {
			get => base.Cell ?? (base.Cell = new NSButtonCell ());
			set => base.Cell = value;
		}

		public virtual NSImage Image {
			get => image;
			set => Change ("image", ref image, value);
		}

		public virtual NSCellImagePosition ImagePosition { get; set; }

		public virtual NSBezelStyle BezelStyle { get; set; }

		public virtual bool Bordered { get; set; } = true;

		public virtual bool Transparent { get; set; }

		public virtual string KeyEquivalent { get; set; } = string.Empty;

		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; }

		public override string StringValue {
			get => Title;
			set => Title = value;
		}

		public override int IntValue {
			get => (int) State;
			set => State = (NSCellStateValue) value;
		}

		public virtual void SetButtonType (NSButtonType aType) => buttonType = aType;

		/// <summary>A switch, radio or toggle button changes its state, then sends its action.</summary>
		public override void PerformClick (NSObject sender)
		{
			if (!Enabled)
				return;
			switch (buttonType) {
			case NSButtonType.Switch:
			case NSButtonType.PushOnPushOff:
			case NSButtonType.Toggle:
			case NSButtonType.OnOff:
				State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
				break;
			case NSButtonType.Radio:
				State = NSCellStateValue.On;
				break;
			}
			SendAction (Action, Target);
		}
	}

	public partial class NSTextField : NSControl
	{
		string stringValue = string.Empty;
		bool editable = true, selectable = true;

		public NSTextField () { }

		public NSTextField (CGRect frameRect) : base (frameRect) { }

		public NSTextField (NSCoder coder) : base (coder) { }

		public NSTextField (NSObjectFlag t) : base (t) { }

		public NSTextField (IntPtr handle) : base (handle) { }

		public override string StringValue {
			get => stringValue;
			set => Change ("stringValue", ref stringValue, value ?? string.Empty);
		}

		public override NSObject ObjectValue {
			get => new NSString (StringValue);
			set => StringValue = value?.ToString ();
		}

		public virtual bool Editable {
			get => editable;
			set => Change ("editable", ref editable, value);
		}

		public virtual bool Selectable {
			get => selectable;
			set => Change ("selectable", ref selectable, value);
		}

		public virtual bool Bordered { get; set; }

		public virtual bool Bezeled { get; set; }

		public virtual bool DrawsBackground { get; set; }

		public virtual NSColor TextColor { get; set; }

		public virtual NSColor BackgroundColor { get; set; }

		public virtual string PlaceholderString { get; set; }

		public virtual NSObject WeakDelegate { get; set; }

		public virtual NSTextFieldDelegate Delegate { get => WeakDelegate as NSTextFieldDelegate; set => WeakDelegate = value; }

		public virtual NSTextFieldBezelStyle BezelStyle { get; set; }

		/// <summary>A label: not editable, not selectable, without border or background.</summary>
		public static NSTextField CreateLabel (string stringValue)
		{
			return new NSTextField {
				StringValue = stringValue,
				Editable = false,
				Selectable = false,
				Bordered = false,
				DrawsBackground = false,
			};
		}

		NSText fieldEditor;

		/// <summary>The field editor, while the user types into the field.</summary>
		public override NSText CurrentEditor => fieldEditor;

		/// <summary>The user types the text into the field: the field takes it and tells its delegate (controlTextDidChange:,
		/// whose NSFieldEditor is the field's editor while it edits), as AppKit does as the user types.</summary>
		public virtual void TypeText (string text)
		{
			fieldEditor = new NSTextView ();
			try {
				StringValue = text;
				var notification = NSNotification.FromName ("NSControlTextDidChangeNotification", this, NSDictionary.FromObjectAndKey (fieldEditor, new NSString ("NSFieldEditor")));
				if (WeakDelegate is NSTextFieldDelegate typed)
					typed.Changed (notification);
				else
					Actions.Perform (new Selector ("controlTextDidChange:"), WeakDelegate, notification);
			} finally {
				fieldEditor = null;
			}
		}

		/// <summary>Raised when the text changes through editing.</summary>
		public event EventHandler Changed;

		public event EventHandler EditingEnded;
	}

	public class NSSecureTextField : NSTextField
	{
		public NSSecureTextField () { }

		public NSSecureTextField (CGRect frameRect) : base (frameRect) { }

		public NSSecureTextField (NSCoder coder) : base (coder) { }

		public NSSecureTextField (IntPtr handle) : base (handle) { }
	}

	public class NSSearchField : NSTextField
	{
		public NSSearchField () { }

		public NSSearchField (CGRect frameRect) : base (frameRect) { }

		public NSSearchField (NSCoder coder) : base (coder) { }

		public NSSearchField (IntPtr handle) : base (handle) { }

		public new virtual NSSearchFieldCell Cell { get; } = new NSSearchFieldCell ();

		public virtual NSMenu SearchMenuTemplate { get => Cell.SearchMenuTemplate; set => Cell.SearchMenuTemplate = value; }

		public override string PlaceholderString { get => Cell.PlaceholderString; set => Cell.PlaceholderString = value; }
	}

	public partial class NSSearchFieldCell : NSTextFieldCell
	{
		public virtual NSMenu SearchMenuTemplate { get; set; }
	}

	public enum NSTextFieldBezelStyle : ulong { Square = 0, Rounded = 1 }

	public class NSTextFieldDelegate : NSObject
	{
		public NSTextFieldDelegate () { }

		public NSTextFieldDelegate (IntPtr handle) : base (handle) { }

		public virtual void Changed (NSNotification notification) { }

		public virtual void EditingEnded (NSNotification notification) { }

		public virtual bool DoCommandBySelector (NSControl control, NSTextView textView, Selector commandSelector) => false;
	}

	public class NSSearchFieldDelegate : NSTextFieldDelegate
	{
	}

	public partial class NSComboBox : NSTextField
	{
		readonly List<NSObject> items = new List<NSObject> ();
		nint selected = -1;

		public NSComboBox () { }

		public NSComboBox (CGRect frameRect) : base (frameRect) { }

		public NSComboBox (NSCoder coder) : base (coder) { }

		public NSComboBox (IntPtr handle) : base (handle) { }

		public virtual nint Count => items.Count;

		public virtual NSObject [] Values => items.ToArray ();

		public virtual nint SelectedIndex => selected;

		public virtual NSObject SelectedValue => selected >= 0 && selected < items.Count ? items [(int) selected] : null;

		public event EventHandler WillPopUp;

		public event EventHandler SelectionChanged;

		public virtual void Add (NSObject value) => items.Add (value);

		public virtual void Add (NSObject [] values) => items.AddRange (values);

		public virtual void RemoveAll ()
		{
			items.Clear ();
			SelectItem (-1);
		}

		public virtual void SelectItem (nint index)
		{
			WillChangeValue ("indexOfSelectedItem");
			selected = index >= 0 && index < items.Count ? index : -1;
			DidChangeValue ("indexOfSelectedItem");
			if (selected >= 0)
				StringValue = items [(int) selected].ToString ();
			SelectionChanged?.Invoke (this, EventArgs.Empty);
		}
	}

	public partial class NSPopUpButton : NSButton
	{
		readonly NSMenu menu = new NSMenu ();
		nint selected = -1;

		public NSPopUpButton () { }

		public NSPopUpButton (CGRect frameRect) : base (frameRect) { }

		public NSPopUpButton (CGRect buttonFrame, bool pullsDown) : base (buttonFrame) { }

		public NSPopUpButton (NSCoder coder) : base (coder) { }

		public NSPopUpButton (IntPtr handle) : base (handle) { }

		public override NSMenu Menu {
			get => menu;
			set {
				menu.RemoveAllItems ();
				foreach (var item in value?.Items ?? new NSMenuItem [0])
					menu.AddItem (item);
				SelectItem (menu.Count > 0 ? 0 : -1);
			}
		}

		public virtual NSMenuItem [] Items () => menu.Items;

		public virtual nint ItemCount => menu.Count;

		public virtual NSMenuItem LastItem => menu.Count > 0 ? menu.ItemAt (menu.Count - 1) : null;

		public virtual nint IndexOfSelectedItem => selected;

		public virtual NSMenuItem SelectedItem => selected >= 0 && selected < menu.Count ? menu.ItemAt (selected) : null;

		public virtual string TitleOfSelectedItem => SelectedItem?.Title;

		public override string Title {
			get => TitleOfSelectedItem ?? string.Empty;
			set {
				if (IndexOfItem (value) < 0)
					AddItem (value);
				SelectItemWithTitle (value);
			}
		}

		public virtual void AddItem (string title)
		{
			menu.AddItem (new NSMenuItem (title));
			if (selected < 0)
				SelectItem (0);
		}

		public virtual void AddItems (string [] itemTitles)
		{
			foreach (var t in itemTitles ?? new string [0])
				AddItem (t);
		}

		public virtual void RemoveAllItems ()
		{
			menu.RemoveAllItems ();
			SelectItem (-1);
		}

		public virtual void RemoveItem (nint index)
		{
			menu.RemoveItemAt (index);
			if (selected >= menu.Count)
				SelectItem (menu.Count - 1);
		}

		public virtual nint IndexOfItem (string title) => Array.FindIndex (menu.Items, i => i.Title == title);

		public virtual void SelectItem (nint index)
		{
			WillChangeValue ("indexOfSelectedItem");
			selected = index >= 0 && index < menu.Count ? index : -1;
			DidChangeValue ("indexOfSelectedItem");
		}

		public virtual void SelectItemWithTitle (string title) => SelectItem (IndexOfItem (title));

		public virtual void SelectItem (NSMenuItem item) => SelectItem ((nint) Array.IndexOf (menu.Items, item));

		/// <summary>The items of a content or contentValues binding (the titles of contentValues keep the objects of content).</summary>
		internal void SetContent (NSObject content, bool objects)
		{
			var title = TitleOfSelectedItem;
			var old = menu.Items;
			menu.RemoveAllItems ();
			if (content is NSArray array)
				foreach (var o in array)
					menu.AddItem (new NSMenuItem (o?.ToString () ?? string.Empty) { RepresentedObject = objects ? o : menu.Count < old.Length ? old [menu.Count].RepresentedObject : null });
			var i = title == null ? -1 : IndexOfItem (title);
			SelectItem (i >= 0 ? i : menu.Count > 0 ? 0 : -1);
		}

		/// <summary>Choosing an item: selects it and sends the action.</summary>
		public override void PerformClick (NSObject sender)
		{
			if (!Enabled)
				return;
			SendAction (Action, Target);
		}
	}

	public partial class NSSegmentedControl : NSControl
	{
		readonly List<(string label, NSImage image)> segments = new List<(string, NSImage)> ();
		nint selected = -1;

		public NSSegmentedControl () { }

		public NSSegmentedControl (CGRect frameRect) : base (frameRect) { }

		public NSSegmentedControl (NSCoder coder) : base (coder) { }

		public NSSegmentedControl (IntPtr handle) : base (handle) { }

		public virtual nint SegmentCount {
			get => segments.Count;
			set {
				while (segments.Count < value)
					segments.Add ((string.Empty, null));
				while (segments.Count > value)
					segments.RemoveAt (segments.Count - 1);
			}
		}

		public virtual nint SelectedSegment {
			get => selected;
			set => Change ("selectedSegment", ref selected, value);
		}

		public virtual void SetLabel (string label, nint segment)
		{
			if (segment >= SegmentCount)
				SegmentCount = segment + 1;
			segments [(int) segment] = (label, segments [(int) segment].image);
		}

		public virtual void SetImage (NSImage image, nint segment)
		{
			if (segment >= SegmentCount)
				SegmentCount = segment + 1;
			segments [(int) segment] = (segments [(int) segment].label, image);
		}
	}

	public partial class NSSlider : NSControl
	{
		public NSSlider () { }

		public NSSlider (CGRect frameRect) : base (frameRect) { }

		public NSSlider (NSCoder coder) : base (coder) { }

		public NSSlider (IntPtr handle) : base (handle) { }

		public virtual double MinValue { get; set; }

		public virtual double MaxValue { get; set; } = 1;
	}

	public partial class NSImageView : NSControl
	{
		NSImage image;

		public NSImageView () { }

		public NSImageView (CGRect frameRect) : base (frameRect) { }

		public NSImageView (NSCoder coder) : base (coder) { }

		public NSImageView (IntPtr handle) : base (handle) { }

		public virtual NSImage Image {
			get => image;
			set => Change ("image", ref image, value);
		}

		public virtual bool Animates { get; set; }

		public virtual bool Editable { get; set; }

		public virtual NSImageFrameStyle ImageFrameStyle { get; set; }
	}

	public partial class NSProgressIndicator : NSView
	{
		public NSProgressIndicator () { }

		public NSProgressIndicator (CGRect frameRect) : base (frameRect) { }

		public NSProgressIndicator (NSCoder coder) : base (coder) { }

		public NSProgressIndicator (IntPtr handle) : base (handle) { }

		public virtual double DoubleValue { get; set; }

		public virtual double MinValue { get; set; }

		public virtual double MaxValue { get; set; } = 100;

		public virtual void StartAnimation (NSObject sender) { }

		public virtual void StopAnimation (NSObject sender) { }
	}

	public partial class NSCell : NSObject
	{
		public NSCell () { }

		public NSCell (string aString) { Title = aString; }

		public NSCell (NSCoder coder) { }

		public NSCell (IntPtr handle) : base (handle) { }

		public virtual string Title { get; set; } = string.Empty;

		public virtual string StringValue {
			get => Title;
			set {
				WillChangeValue ("stringValue");
				Title = value;
				DidChangeValue ("stringValue");
			}
		}

		public virtual NSObject ObjectValue { get; set; }

		public virtual int IntValue { get => int.TryParse (StringValue, out var i) ? i : 0; set => StringValue = value.ToString (); }

		public virtual NSObject RepresentedObject { get; set; }

		public virtual NSImage Image { get; set; }

		public virtual NSFont Font { get; set; }

		public virtual bool Enabled { get; set; } = true;

		public virtual bool Editable { get; set; }

		public virtual bool Selectable { get; set; }

		public virtual bool Bezeled { get; set; }

		public virtual bool Scrollable { get; set; }

		public virtual NSCellStateValue State { get; set; }

		public virtual NSControlSize ControlSize { get; set; }

		public virtual NSFormatter Formatter { get; set; }

		public virtual NSMenu Menu { get; set; }
	}

	public partial class NSActionCell : NSCell
	{
		public NSActionCell () { }

		public NSActionCell (IntPtr handle) : base (handle) { }
	}

	public partial class NSButtonCell : NSActionCell
	{
		public NSButtonCell () { }

		public NSButtonCell (IntPtr handle) : base (handle) { }
	}

	public partial class NSTextFieldCell : NSActionCell
	{
		public NSTextFieldCell () { }

		public NSTextFieldCell (string aString) { Title = aString; }

		public NSTextFieldCell (IntPtr handle) : base (handle) { }

		public virtual NSColor TextColor { get; set; }

		public virtual string PlaceholderString { get; set; }
	}

	public partial class NSSecureTextFieldCell : NSTextFieldCell
	{
		public NSSecureTextFieldCell () { }

		public NSSecureTextFieldCell (IntPtr handle) : base (handle) { }
	}
}
