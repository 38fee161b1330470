using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Core.Graphics;

namespace Client
{
	public interface IToolStripItem
	{
		string Name { get; set; }

		string Text { get; set; }

		bool Enabled { get; set; }

		bool Visible { get; set; }

		object Tag { get; set; }
	}

	public interface IToolStripMenuItem : IToolStripItem
	{
		bool Checked { get; set; }

		bool Alternate { get; set; }

		bool CanLock { get; set; }

		Func<bool> ShouldEnable { get; set; }

		Command Command { get; set; }

		List<IToolStripMenuItem> DropDownItems { get; set; }

		string SvgName { get; set; }

		string TextRibbon { get; set; }

		string KeyEquivalent { get; set; }

		NSEventModifierMask KeyEquivalentModifierMask { get; set; }

		IImage TemplateImage { get; set; }

		IImage RibbonLargeImage { get; set; }

		IImage RibbonSmallImage { get; set; }

		event EventHandler SubMenuWillNeedsUpdate;

		event EventHandler SubMenuDidNeedsUpdate;
	}

	/// <summary>
	/// What a menu item runs when chosen: the handler, called with the item as sender, and the object it acts for.
	/// </summary>
	public class Command
	{
		public object Target { get; set; }

		public EventHandler Handler { get; set; }

		public void Execute(object sender)
		{
			if (Handler != null)
			{
				Handler(sender, EventArgs.Empty);
			}
		}
	}

	public class ToolStripMenuItem : NSMenuItem, IToolStripMenuItem
	{
		private string _svgName;
		private List<IToolStripMenuItem> _dropDownItems = new List<IToolStripMenuItem>();

		public ToolStripMenuItem()
		{
			Activated += (sender, e) => PerformAction(this);
		}

		public ToolStripMenuItem(string text)
			: this()
		{
			Text = text;
		}

		/// <summary>
		/// An item drawn as a separator line when <paramref name="isSeparator"/> is true.
		/// </summary>
		public ToolStripMenuItem(bool isSeparator)
			: this()
		{
			separator = isSeparator;
		}

		private readonly bool separator;

		public override bool IsSeparatorItem
		{
			get { return separator || base.IsSeparatorItem; }
		}

		public event EventHandler SubMenuWillNeedsUpdate;

		public event EventHandler SubMenuDidNeedsUpdate;

		/// <summary>Raised when the item is chosen (before its command runs), with the item as sender.</summary>
		public event EventHandler Click;

		#region Properties

		public string Name
		{
			get { return Identifier; }
			set { Identifier = value; }
		}

		public string Text
		{
			get { return Title; }
			set { Title = value ?? string.Empty; }
		}

		public bool Visible
		{
			get { return !Hidden; }
			set { Hidden = !value; }
		}

		public bool Checked
		{
			get { return State == NSCellStateValue.On; }
			set { State = value ? NSCellStateValue.On : NSCellStateValue.Off; }
		}

		/// <summary>
		/// Enabled as set, and as the ShouldEnable check says when there is one.
		/// </summary>
		public override bool Enabled
		{
			get { return base.Enabled && (ShouldEnable == null || ShouldEnable()); }
			set { base.Enabled = value; }
		}

		public Func<bool> ShouldEnable { get; set; }

		/// <summary>
		/// The item is locked with the application: while it is locked, choosing the item asks to unlock it first.
		/// </summary>
		public bool CanLock { get; set; } = true;

		public new object Tag { get; set; }

		public Command Command { get; set; }

		public string SvgName
		{
			get { return _svgName; }
			set
			{
				_svgName = value;
				base.Image = string.IsNullOrEmpty(value) ? null : NSImage.ImageNamed(value);
			}
		}

		public string TextRibbon { get; set; }

		public new IImage Image { get; set; }

		public IImage LargeImage { get; set; }

		public IImage TemplateImage { get; set; }

		public IImage RibbonLargeImage { get; set; }

		public IImage RibbonSmallImage { get; set; }

		/// <summary>
		/// The menu the item is in. When it leaves it, the items of its drop-down leave its sub-menu, so that the menu
		/// filled next takes them as a ToolStripItem would (a menu that holds them again gives them back to the sub-menu).
		/// </summary>
		public override NSMenu Menu
		{
			get { return base.Menu; }
			set
			{
				if (value == null)
				{
					base.Submenu?.RemoveAllItems();
				}

				base.Menu = value;
			}
		}

		public List<IToolStripMenuItem> DropDownItems
		{
			get { return _dropDownItems; }
			set { _dropDownItems = value ?? new List<IToolStripMenuItem>(); }
		}

		/// <summary>
		/// The sub-menu, made from DropDownItems when the item has any.
		/// </summary>
		public override NSMenu Submenu
		{
			get
			{
				if (_dropDownItems.Count == 0)
				{
					return base.Submenu;
				}

				if (base.Submenu == null)
				{
					base.Submenu = new NSMenu(Text) { Delegate = new DropDownDelegate(this) };
				}

				FillSubmenu(base.Submenu);
				return base.Submenu;
			}
			set { base.Submenu = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs the item's command as choosing it would, when the item is enabled.
		/// </summary>
		public void PerformAction(object sender)
		{
			if (!Enabled || (CanLock && !Daldevel.RemoteDesktopManager.App.UnlockApplication()))
			{
				return;
			}

			var source = sender is IToolStripMenuItem ? sender : this;
			Click?.Invoke(source, EventArgs.Empty);

			if (Command != null)
			{
				Command.Execute(source);
			}
		}

		private void FillSubmenu(NSMenu menu)
		{
			menu.RemoveAllItems();

			foreach (var item in _dropDownItems.OfType<NSMenuItem>())
			{
				if (item.Menu != null)
				{
					item.Menu.RemoveItem(item);
				}

				menu.AddItem(item);
			}
		}

		public override string ToString()
		{
			return Text;
		}

		#endregion

		private class DropDownDelegate : NSMenuDelegate
		{
			private readonly ToolStripMenuItem _owner;

			public DropDownDelegate(ToolStripMenuItem owner)
			{
				_owner = owner;
			}

			public override void NeedsUpdate(NSMenu menu)
			{
				var handler = _owner.SubMenuWillNeedsUpdate;
				if (handler != null)
				{
					handler(menu, EventArgs.Empty);
				}

				handler = _owner.SubMenuDidNeedsUpdate;
				if (handler != null)
				{
					handler(menu, EventArgs.Empty);
				}

				_owner.FillSubmenu(menu);
			}
		}
	}

	/// <summary>
	/// A separator among menu items.
	/// </summary>
	public interface IToolStripSeparator : IToolStripItem
	{
	}

	public class ToolStripSeparator : ToolStripMenuItem, IToolStripSeparator
	{
		public override bool IsSeparatorItem
		{
			get { return true; }
		}
	}
}
