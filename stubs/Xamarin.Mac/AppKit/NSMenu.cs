// Stands in for the macOS framework (AppKit): menus, menu items, the status bar. A menu keeps its items, an item its
// title, state, flags, submenu and action; PerformActionForItem sends the item's action as choosing it would.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
	public partial class NSMenu : NSObject
	{
		readonly List<NSMenuItem> items = new List<NSMenuItem> ();

		public NSMenu () : this (string.Empty) { }

		public NSMenu (string aTitle) { Title = aTitle ?? string.Empty; }

		public NSMenu (NSCoder coder) { }

		public NSMenu (IntPtr handle) : base (handle) { }

		public virtual string Title { get; set; }

		public virtual NSMenuDelegate Delegate { get; set; }

		public virtual NSMenu Supermenu { get; internal set; }

		public virtual NSFont Font { get; set; }

		public virtual NSMenuItem [] Items {
			get => items.ToArray ();
			set {
				RemoveAllItems ();
				foreach (var i in value ?? new NSMenuItem [0])
					AddItem (i);
			}
		}

		public virtual nint Count => items.Count;

		public virtual NSMenuItem [] ItemArray () => items.ToArray ();

		public virtual NSMenuItem ItemAt (nint index) => index >= 0 && index < items.Count ? items [(int) index] : null;

		public virtual nint IndexOf (NSMenuItem item) => items.IndexOf (item);

		public virtual void AddItem (NSMenuItem newItem) => InsertItem (newItem, items.Count);

		public virtual NSMenuItem AddItem (string title, Selector action, string charCode)
		{
			var item = new NSMenuItem (title, action, charCode);
			AddItem (item);
			return item;
		}

		public virtual void InsertItem (NSMenuItem newItem, nint index)
		{
			if (newItem == null)
				throw new ArgumentNullException (nameof (newItem));
			if (newItem.Menu != null)
				throw new InvalidOperationException ($"Item to be inserted into menu already is in another menu");
			items.Insert ((int) Math.Max (0, Math.Min ((long) index, items.Count)), newItem);
			newItem.Menu = this;
			if (newItem.Submenu != null)
				newItem.Submenu.Supermenu = this;
		}

		public virtual void RemoveItem (NSMenuItem item)
		{
			if (items.Remove (item))
				item.Menu = null;
		}

		public virtual void RemoveItemAt (nint index) => RemoveItem (ItemAt (index));

		public virtual void RemoveAllItems ()
		{
			foreach (var i in items)
				i.Menu = null;
			items.Clear ();
		}

		public virtual void SetSubmenu (NSMenu aMenu, NSMenuItem anItem) => anItem.Submenu = aMenu;

		/// <summary>Tells the delegate the menu opens (MenuWillOpen, NeedsUpdate); nothing is shown.</summary>
		public virtual void Update ()
		{
			Delegate?.MenuWillOpen (this);
			Delegate?.NeedsUpdate (this);
		}

		public virtual bool PopUpMenu (NSMenuItem item, CGPoint location, NSView view)
		{
			Update ();
			return false;
		}

		/// <summary>Chooses an item: sends its action (Activated, then the target's exported method).</summary>
		public virtual void PerformActionForItem (nint index) => ItemAt (index)?.PerformAction ();
	}

	public partial class NSMenuItem : NSObject
	{
		NSMenu submenu;

		public NSMenuItem () : this (string.Empty) { }

		public NSMenuItem (string title) : this (title, (Selector) null, string.Empty) { }

		public NSMenuItem (string title, Selector selectorAction, string charCode)
		{
			Title = title ?? string.Empty;
			Action = selectorAction;
			KeyEquivalent = charCode ?? string.Empty;
		}

		public NSMenuItem (string title, EventHandler handler) : this (title)
		{
			Activated += handler;
		}

		public NSMenuItem (string title, string charCode, EventHandler handler) : this (title, (Selector) null, charCode)
		{
			Activated += handler;
		}

		public NSMenuItem (NSCoder coder) { }

		public NSMenuItem (IntPtr handle) : base (handle) { }

		public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };

		public event EventHandler Activated;

		public virtual string Title { get; set; }

		public virtual NSAttributedString AttributedTitle { get; set; }

		public virtual Selector Action { get; set; }

		public virtual NSObject Target { get; set; }

		public virtual NSCellStateValue State { get; set; }

		public virtual bool Enabled { get; set; } = true;

		public virtual bool Hidden { get; set; }

		public virtual bool Alternate { get; set; }

		public virtual nint Tag { get; set; }

		public virtual string KeyEquivalent { get; set; }

		public virtual NSEventModifierMask KeyEquivalentModifierMask { get; set; } = NSEventModifierMask.CommandKeyMask;

		public virtual NSImage Image { get; set; }

		public virtual NSObject RepresentedObject { get; set; }

		public virtual NSView View { get; set; }

		public virtual string ToolTip { get; set; }

		public virtual string Identifier { get; set; }

		public virtual bool IsSeparatorItem { get; private set; }

		public virtual NSMenu Menu { get; set; }

		public virtual NSMenuItem ParentItem {
			get {
				var parent = Menu?.Supermenu;
				if (parent == null)
					return null;
				foreach (var i in parent.Items)
					if (i.Submenu == Menu)
						return i;
				return null;
			}
		}

		public virtual NSMenu Submenu {
			get => submenu;
			set {
				if (submenu != null)
					submenu.Supermenu = null;
				submenu = value;
				if (value != null)
					value.Supermenu = Menu;
			}
		}

		/// <summary>Sends the item's action as choosing it would: Activated, then the target's method exported under the action's name.</summary>
		public virtual void PerformAction ()
		{
			if (!Enabled || Hidden)
				return;
			Activated?.Invoke (this, EventArgs.Empty);
			Actions.Perform (Action, Target, this);
		}
	}

	public class NSMenuDelegate : NSObject
	{
		public NSMenuDelegate () { }

		public NSMenuDelegate (IntPtr handle) : base (handle) { }

		public virtual void MenuWillHighlightItem (NSMenu menu, NSMenuItem item) { }

		public virtual void MenuWillOpen (NSMenu menu) { }

		public virtual void NeedsUpdate (NSMenu menu) { }
	}

	public enum NSStatusItemLength { Variable = -1, Square = -2 }

	public class NSStatusBar : NSObject
	{
		readonly List<NSStatusItem> items = new List<NSStatusItem> ();

		public static NSStatusBar SystemStatusBar { get; } = new NSStatusBar ();

		public virtual NSStatusItem CreateStatusItem (nfloat length)
		{
			var item = new NSStatusItem { Length = length };
			items.Add (item);
			return item;
		}

		public virtual NSStatusItem CreateStatusItem (NSStatusItemLength length) => CreateStatusItem ((nfloat) (int) length);

		public virtual void RemoveStatusItem (NSStatusItem item) => items.Remove (item);
	}

	public class NSStatusItem : NSObject
	{
		public virtual nfloat Length { get; set; }

		public virtual NSMenu Menu { get; set; }

		public virtual NSStatusBarButton Button { get; } = new NSStatusBarButton ();

		public virtual NSImage Image { get; set; }

		public virtual string Title { get; set; }

		public virtual string ToolTip { get; set; }

		public virtual bool Visible { get; set; } = true;
	}

	public class NSStatusBarButton : NSButton
	{
	}
}
