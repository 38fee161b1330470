// Stands in for the macOS framework (AppKit): container views (box, scroll view, tab view, split view, popover,
// toolbar), the text view, layout constraints and tracking areas, as plain state.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSBox : NSView
	{
		NSView contentView;

		public NSBox () { ContentView = new NSView (); }

		public NSBox (CGRect frameRect) : base (frameRect) { ContentView = new NSView (new CGRect (CGPoint.Empty, frameRect.Size)); }

		public NSBox (NSCoder coder) : base (coder) { ContentView = new NSView (); }

		public NSBox (IntPtr handle) : base (handle) { ContentView = new NSView (); }

		public virtual string Title { get; set; } = "Title";

		public virtual NSTitlePosition TitlePosition { get; set; } = NSTitlePosition.AtTop;

		public virtual NSBoxType BoxType { get; set; }

		public virtual NSBorderType BorderType { get; set; }

		public virtual bool Transparent { get; set; }

		public virtual NSColor FillColor { get; set; }

		public virtual NSColor BorderColor { get; set; }

		public virtual CGSize ContentViewMargins { get; set; } = new CGSize (5, 5);

		public virtual NSView ContentView {
			get => contentView;
			set {
				contentView?.RemoveFromSuperview ();
				contentView = value;
				if (value != null)
					AddSubview (value);
			}
		}
	}

	public partial class NSClipView : NSView
	{
		public NSClipView () { }

		public NSClipView (CGRect frameRect) : base (frameRect) { }

		public NSClipView (NSCoder coder) : base (coder) { }

		public NSClipView (IntPtr handle) : base (handle) { }

		public virtual NSColor BackgroundColor { get; set; }

		public virtual NSView DocumentView { get; set; }

		public virtual bool DrawsBackground { get; set; }

		public virtual CGRect ConstrainBoundsRect (CGRect proposedBounds) => proposedBounds;
	}

	public partial class NSScrollView : NSView
	{
		public NSScrollView () { AddSubview (ContentView = new NSClipView ()); }

		public NSScrollView (CGRect frameRect) : base (frameRect) { AddSubview (ContentView = new NSClipView (new CGRect (CGPoint.Empty, frameRect.Size))); }

		public NSScrollView (NSCoder coder) : base (coder) { AddSubview (ContentView = new NSClipView ()); }

		public NSScrollView (IntPtr handle) : base (handle) { AddSubview (ContentView = new NSClipView ()); }

		public virtual NSClipView ContentView { get; set; }

		public virtual bool AllowsMagnification { get; set; }

		/// <summary>The part of the document view shown: the clip view's bounds.</summary>
		public virtual CGRect DocumentVisibleRect => ContentView != null ? ContentView.Bounds : CGRect.Empty;

		public virtual NSView DocumentView {
			get => ContentView?.DocumentView;
			set {
				ContentView.DocumentView?.RemoveFromSuperview ();
				ContentView.DocumentView = value;
				if (value != null)
					ContentView.AddSubview (value);
			}
		}

		public virtual bool HasVerticalScroller { get; set; }

		public virtual bool HasHorizontalScroller { get; set; }

		public virtual bool AutohidesScrollers { get; set; }

		public virtual NSBorderType BorderType { get; set; }

		public virtual bool DrawsBackground { get; set; } = true;

		public virtual NSColor BackgroundColor { get; set; }

		public virtual NSScrollerStyle ScrollerStyle { get; set; }

		public virtual CGSize ContentSize => Frame.Size;
	}

	public enum NSTabViewType : ulong
	{
		NSTopTabsBezelBorder = 0, NSLeftTabsBezelBorder = 1, NSBottomTabsBezelBorder = 2, NSRightTabsBezelBorder = 3, NSNoTabsBezelBorder = 4, NSNoTabsLineBorder = 5, NSNoTabsNoBorder = 6,
	}

	public partial class NSTabViewItem : NSObject
	{
		NSView view;

		public NSTabViewItem () { }

		public NSTabViewItem (NSObject identifier) { Identifier = identifier; }

		public NSTabViewItem (NSCoder coder) { }

		public NSTabViewItem (IntPtr handle) : base (handle) { }

		public virtual NSObject Identifier { get; set; }

		public virtual string Label { get; set; } = string.Empty;

		public virtual string ToolTip { get; set; }

		public virtual NSImage Image { get; set; }

		public virtual NSTabView TabView { get; internal set; }

		public virtual NSViewController ViewController { get; set; }

		public virtual NSView View {
			get => view ?? ViewController?.View;
			set {
				var shown = TabView?.Selected == this;
				if (shown)
					View?.RemoveFromSuperview ();
				view = value;
				if (shown && value != null) {
					value.Frame = TabView.Bounds;
					TabView.AddSubview (value);
				}
			}
		}
	}

	public class NSTabViewDelegate : NSObject
	{
		public virtual void DidSelect (NSTabView tabView, NSTabViewItem item) { }
	}

	public partial class NSTabView : NSView
	{
		readonly List<NSTabViewItem> items = new List<NSTabViewItem> ();
		NSTabViewItem selected;

		public NSTabView () { }

		public NSTabView (CGRect frameRect) : base (frameRect) { }

		public NSTabView (NSCoder coder) : base (coder) { }

		public NSTabView (IntPtr handle) : base (handle) { }

		public virtual NSTabViewDelegate Delegate { get; set; }

		/// <summary>Raised after a tab is selected.</summary>
		public event EventHandler<NSTabViewItemEventArgs> DidSelect;

		public virtual NSTabViewType TabViewType { get; set; }

		public virtual bool DrawsBackground { get; set; } = true;

		public virtual NSTabViewItem [] Items => items.ToArray ();

		public virtual nint Count => items.Count;

		public virtual NSTabViewItem Selected => selected;

		internal nint IndexOfSelectedItem => selected == null ? -1 : items.IndexOf (selected);

		public virtual nint IndexOf (NSTabViewItem tabViewItem) => items.IndexOf (tabViewItem);

		public virtual NSTabViewItem Item (nint index) => items [(int) index];

		public virtual void Add (NSTabViewItem tabViewItem) => Insert (tabViewItem, items.Count);

		public virtual void Insert (NSTabViewItem tabViewItem, nint index)
		{
			items.Insert ((int) index, tabViewItem);
			tabViewItem.TabView = this;
			if (selected == null)
				Select (tabViewItem);
		}

		public virtual void Remove (NSTabViewItem tabViewItem)
		{
			var index = items.IndexOf (tabViewItem);
			if (index < 0)
				return;
			items.RemoveAt (index);
			tabViewItem.TabView = null;
			if (selected == tabViewItem) {
				selected = null;
				tabViewItem.View?.RemoveFromSuperview ();
				if (items.Count > 0)
					Select (items [Math.Min (index, items.Count - 1)]);
			}
		}

		public virtual void Select (NSTabViewItem tabViewItem)
		{
			if (tabViewItem == null || tabViewItem == selected || !items.Contains (tabViewItem))
				return;
			WillChangeValue ("indexOfSelectedItem");
			selected?.View?.RemoveFromSuperview ();
			selected = tabViewItem;
			if (tabViewItem.View is NSView view) {
				view.Frame = Bounds;
				AddSubview (view);
			}
			DidChangeValue ("indexOfSelectedItem");
			Delegate?.DidSelect (this, tabViewItem);
			DidSelect?.Invoke (this, new NSTabViewItemEventArgs (tabViewItem));
		}

		public virtual void SelectAt (nint index)
		{
			if (index >= 0 && index < items.Count)
				Select (items [(int) index]);
		}

		public virtual void SelectTabViewItem (NSTabViewItem tabViewItem) => Select (tabViewItem);

		/// <summary>The tab drawn at a point of the view: the tabs stand in a row from the left of its top edge, each
		/// TabWidth wide and TabHeight high; null where no tab is.</summary>
		public virtual NSTabViewItem TabViewItemAtPoint (CGPoint point)
		{
			var index = (int) Math.Floor (point.X / TabWidth);
			return point.Y >= 0 && point.Y < TabHeight && index >= 0 && index < items.Count ? items [index] : null;
		}

		public const int TabWidth = 120, TabHeight = 24;
	}

	public class NSTabViewItemEventArgs : EventArgs
	{
		public NSTabViewItemEventArgs (NSTabViewItem item) { Item = item; }

		public NSTabViewItem Item { get; }
	}

	public enum NSSplitViewDividerStyle : long { Thick = 1, Thin = 2, PaneSplitter = 3 }

	public partial class NSSplitView : NSView
	{
		public NSSplitView () { }

		public NSSplitView (CGRect frameRect) : base (frameRect) { }

		public NSSplitView (NSCoder coder) : base (coder) { }

		public NSSplitView (IntPtr handle) : base (handle) { }

		public virtual NSObject WeakDelegate { get; set; }

		public virtual NSSplitViewDelegate Delegate { get => WeakDelegate as NSSplitViewDelegate; set => WeakDelegate = value; }

		public virtual bool IsVertical { get; set; }

		public virtual NSSplitViewDividerStyle DividerStyle { get; set; } = NSSplitViewDividerStyle.Thick;

		public virtual nfloat DividerThickness => DividerStyle == NSSplitViewDividerStyle.Thin ? 1 : 9;

		public virtual void AdjustSubviews () { }

		/// <summary>Moves a divider: the view before it ends at the position, the one after starts past the divider.</summary>
		public virtual void SetPositionOfDivider (nfloat position, nint dividerIndex)
		{
			var views = Subviews;
			if (dividerIndex < 0 || dividerIndex + 1 >= views.Length)
				return;
			var before = views [dividerIndex];
			var after = views [dividerIndex + 1];
			var f = before.Frame;
			var g = after.Frame;
			if (IsVertical) {
				var end = g.X + g.Width;
				before.Frame = new CGRect (f.X, f.Y, position - f.X, f.Height);
				after.Frame = new CGRect (position + DividerThickness, g.Y, end - position - DividerThickness, g.Height);
			} else {
				var end = g.Y + g.Height;
				before.Frame = new CGRect (f.X, f.Y, f.Width, position - f.Y);
				after.Frame = new CGRect (g.X, position + DividerThickness, g.Width, end - position - DividerThickness);
			}
		}

		public virtual nfloat MinPositionOfDivider (nint dividerIndex)
		{
			var views = Subviews;
			if (dividerIndex < 0 || dividerIndex >= views.Length)
				return 0;
			var f = views [dividerIndex].Frame;
			return IsVertical ? f.X : f.Y;
		}
	}

	public class NSSplitViewDelegate : NSObject
	{
		public NSSplitViewDelegate () { }

		public NSSplitViewDelegate (IntPtr handle) : base (handle) { }

		public virtual bool ShouldAdjustSize (NSSplitView splitView, NSView view) => true;

		public virtual bool ShouldHideDivider (NSSplitView splitView, nint dividerIndex) => false;

		public virtual CGRect GetEffectiveRect (NSSplitView splitView, CGRect proposedEffectiveRect, CGRect drawnRect, nint dividerIndex) => proposedEffectiveRect;
	}

	public enum NSPopoverBehavior : long { ApplicationDefined = 0, Transient = 1, Semitransient = 2 }

	public enum NSPopoverAppearance : long { Minimal = 0, HUD = 1 }

	public partial class NSPopover : NSResponder
	{
		public NSPopover () { }

		public NSPopover (NSCoder coder) : base (coder) { }

		public NSPopover (IntPtr handle) : base (handle) { }

		public virtual NSViewController ContentViewController { get; set; }

		public virtual CGSize ContentSize { get; set; }

		public virtual NSPopoverBehavior Behavior { get; set; }

		public virtual NSPopoverAppearance Appearance { get; set; }

		public virtual bool Animates { get; set; } = true;

		public virtual bool Shown { get; private set; }

		public virtual NSPopoverDelegate Delegate { get; set; }

		public event EventHandler DidClose;

		NSWindow window;

		/// <summary>Shows the content in a window of its own, as AppKit does beside the positioning view.</summary>
		public virtual void Show (CGRect relativeToRect, NSView positioningView, NSRectEdge preferredEdge)
		{
			var view = ContentViewController?.View;
			if (view != null && window == null) {
				window = new NSWindow (new CGRect (CGPoint.Empty, ContentSize), NSWindowStyle.Borderless, NSBackingStore.Buffered, false) { ContentView = view };
				window.IsVisible = true;
			}
			Shown = true;
		}

		public virtual void Close ()
		{
			if (!Shown)
				return;
			Shown = false;
			window?.Close ();
			window = null;
			Delegate?.DidClose (NSNotification.FromName ("NSPopoverDidCloseNotification", this));
			DidClose?.Invoke (this, EventArgs.Empty);
		}

		public virtual void PerformClose (NSObject sender) => Close ();
	}

	public class NSPopoverDelegate : NSObject
	{
		public virtual void DidClose (NSNotification notification) { }
	}

	public partial class NSToolbar : NSObject
	{
		readonly List<NSToolbarItem> items = new List<NSToolbarItem> ();

		public NSToolbar () { }

		public NSToolbar (string identifier) { Identifier = identifier; }

		public NSToolbar (IntPtr handle) : base (handle) { }

		public virtual string Identifier { get; }

		public virtual NSToolbarDelegate Delegate { get; set; }

		public virtual bool Visible { get; set; } = true;

		public virtual string SelectedItemIdentifier { get; set; }

		public virtual bool AllowsUserCustomization { get; set; }

		public virtual NSToolbarItem [] Items => items.ToArray ();

		/// <summary>Asks the delegate for the item of this identifier, as the toolbar does when it shows it.</summary>
		public virtual void InsertItem (string itemIdentifier, nint index)
		{
			var item = Delegate?.WillInsertItem (this, itemIdentifier, true) ?? new NSToolbarItem (itemIdentifier);
			items.Insert ((int) Math.Max (0, Math.Min ((long) index, items.Count)), item);
			Delegate?.WillAddItem (NSNotification.FromName ("NSToolbarWillAddItemNotification", this, NSDictionary.FromObjectAndKey (item, new NSString ("item"))));
		}

		public virtual void RemoveItem (nint index)
		{
			var item = items [(int) index];
			items.RemoveAt ((int) index);
			Delegate?.DidRemoveItem (NSNotification.FromName ("NSToolbarDidRemoveItemNotification", this, NSDictionary.FromObjectAndKey (item, new NSString ("item"))));
		}
	}

	public partial class NSToolbarItem : NSObject
	{
		public NSToolbarItem () { }

		public NSToolbarItem (string itemIdentifier) { Identifier = itemIdentifier; }

		public NSToolbarItem (IntPtr handle) : base (handle) { }

		public virtual string Identifier { get; }

		public virtual string Label { get; set; } = string.Empty;

		public virtual string ToolTip { get; set; }

		public virtual NSImage Image { get; set; }

		public virtual NSView View { get; set; }

		public virtual bool Enabled { get; set; } = true;

		public virtual nint Tag { get; set; }

		public virtual Selector Action { get; set; }

		public virtual NSObject Target { get; set; }

		public virtual CGSize MinSize { get; set; }

		public virtual CGSize MaxSize { get; set; }

		public event EventHandler Activated;

		public virtual void Validate () { }
	}

	public class NSToolbarDelegate : NSObject
	{
		public virtual NSToolbarItem WillInsertItem (NSToolbar toolbar, string itemIdentifier, bool willBeInserted) => null;

		public virtual string [] AllowedItemIdentifiers (NSToolbar toolbar) => new string [0];

		public virtual string [] DefaultItemIdentifiers (NSToolbar toolbar) => new string [0];

		public virtual string [] SelectableItemIdentifiers (NSToolbar toolbar) => new string [0];

		public virtual void WillAddItem (NSNotification notification) { }

		public virtual void DidRemoveItem (NSNotification notification) { }
	}

	public partial class NSText : NSView
	{
		string value = string.Empty;

		public NSText () { }

		public NSText (CGRect frameRect) : base (frameRect) { }

		public NSText (NSCoder coder) : base (coder) { }

		public NSText (NSObjectFlag t) : base (t) { }

		public NSText (IntPtr handle) : base (handle) { }

		/// <summary>The text; key-value observable as "value".</summary>
		public virtual string Value {
			get => value;
			set {
				WillChangeValue ("value");
				this.value = value ?? string.Empty;
				DidChangeValue ("value");
			}
		}

		public virtual bool Editable { get; set; } = true;

		public virtual bool Selectable { get; set; } = true;

		public virtual bool RichText { get; set; } = true;

		public virtual bool DrawsBackground { get; set; } = true;

		public virtual NSColor BackgroundColor { get; set; }

		public virtual NSColor TextColor { get; set; }

		public virtual NSFont Font { get; set; }

		public virtual NSTextAlignment Alignment { get; set; }

		public virtual bool HorizontallyResizable { get; set; }

		public virtual CGSize MinSize { get; set; }

		public virtual CGSize MaxSize { get; set; }

		public virtual NSRange SelectedRange { get; set; }

		/// <summary>The text, as the "string" property.</summary>
		public virtual string String {
			get => Value;
			set => Value = value;
		}

		public virtual void Replace (NSRange range, string aString)
		{
			var start = (int) Math.Max (0, Math.Min (range.Location, Value.Length));
			var length = (int) Math.Max (0, Math.Min (range.Length, Value.Length - start));
			Value = Value.Remove (start, length).Insert (start, aString ?? string.Empty);
		}

		public virtual void ScrollRangeToVisible (NSRange range) { }

		public virtual void SelectAll (NSObject sender) => SelectedRange = new NSRange (0, Value.Length);
	}

	public partial class NSTextView : NSText
	{
		public NSTextView () { }

		public NSTextView (CGRect frameRect) : base (frameRect) { }

		public NSTextView (NSCoder coder) : base (coder) { }

		public NSTextView (NSObjectFlag t) : base (t) { }

		public NSTextView (IntPtr handle) : base (handle) { }

		public virtual NSTextViewDelegate Delegate { get; set; }

		public virtual NSTextStorage TextStorage => new NSTextStorage (this);

		public virtual NSTextContainer TextContainer { get; set; } = new NSTextContainer ();

		public virtual void InsertText (NSObject insertString)
		{
			var r = SelectedRange;
			var start = (int) Math.Min (r.Location, Value.Length);
			var length = (int) Math.Min (r.Length, Value.Length - start);
			Value = Value.Remove (start, length).Insert (start, insertString?.ToString () ?? string.Empty);
			SelectedRange = new NSRange (start + (insertString?.ToString ()?.Length ?? 0), 0);
			Delegate?.TextDidChange (NSNotification.FromName ("NSTextDidChangeNotification", this));
		}
	}

	/// <summary>The text of a text view, as an attributed string that edits go through.</summary>
	public class NSTextStorage : NSMutableAttributedString
	{
		readonly NSTextView owner;

		internal NSTextStorage (NSTextView owner) : base (owner.Value) { this.owner = owner; }

		public override void Append (NSAttributedString attrString)
		{
			base.Append (attrString);
			owner.Value = Value;
		}

		public override void SetString (NSAttributedString attrString)
		{
			base.SetString (attrString);
			owner.Value = Value;
		}
	}

	public class NSTextContainer : NSObject
	{
		public virtual CGSize ContainerSize { get; set; }

		public virtual bool WidthTracksTextView { get; set; }
	}

	public class NSTextViewDelegate : NSObject
	{
		public virtual void TextDidChange (NSNotification notification) { }
	}

	public partial class NSLayoutConstraint : NSObject
	{
		public NSLayoutConstraint () { }

		public NSLayoutConstraint (IntPtr handle) : base (handle) { }

		public virtual NSObject FirstItem { get; private set; }

		public virtual NSLayoutAttribute FirstAttribute { get; private set; }

		public virtual NSLayoutRelation Relation { get; private set; }

		public virtual NSObject SecondItem { get; private set; }

		public virtual NSLayoutAttribute SecondAttribute { get; private set; }

		public virtual nfloat Multiplier { get; private set; } = 1;

		public virtual nfloat Constant { get; set; }

		public virtual float Priority { get; set; } = 1000;

		public virtual bool Active { get; set; }

		public virtual string Identifier { get; set; }

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
		{
			return new NSLayoutConstraint {
				FirstItem = view1,
				FirstAttribute = attribute1,
				Relation = relation,
				SecondItem = view2,
				SecondAttribute = attribute2,
				Multiplier = multiplier,
				Constant = constant,
			};
		}

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
			=> Create (view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);

		public static NSLayoutConstraint Create (NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation)
			=> Create (view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, 1, 0);

		/// <summary>The visual format is not read: one constraint stands for the line, with the views it names.</summary>
		public static NSLayoutConstraint [] FromVisualFormat (string format, NSLayoutFormatOptions formatOptions, NSDictionary metrics, NSDictionary views)
		{
			var items = views?.Values?.ToArray () ?? new NSObject [0];
			return new [] { Create (items.FirstOrDefault (), NSLayoutAttribute.NoAttribute, NSLayoutRelation.Equal, items.Skip (1).FirstOrDefault (), NSLayoutAttribute.NoAttribute, 1, 0) };
		}

		public static NSLayoutConstraint [] FromVisualFormat (string format, NSLayoutFormatOptions formatOptions, params object [] viewsAndMetrics)
		{
			var items = viewsAndMetrics?.OfType<NSObject> ().ToArray () ?? new NSObject [0];
			return new [] { Create (items.FirstOrDefault (), NSLayoutAttribute.NoAttribute, NSLayoutRelation.Equal, items.Skip (1).FirstOrDefault (), NSLayoutAttribute.NoAttribute, 1, 0) };
		}
	}

	public partial class NSTrackingArea : NSObject
	{
		public NSTrackingArea (CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo)
		{
			Rect = rect;
			Options = options;
			Owner = owner;
			UserInfo = userInfo;
		}

		public NSTrackingArea (IntPtr handle) : base (handle) { }

		public virtual CGRect Rect { get; }

		public virtual NSTrackingAreaOptions Options { get; }

		public virtual NSObject Owner { get; }

		public virtual NSDictionary UserInfo { get; }
	}
}
