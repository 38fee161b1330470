using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Client.Controls
{
	[Register("ActionBar")]
	public class ActionBar : Client.BaseView
	{
		/// <summary>One entry of a menu button's menu.</summary>
		public class MenuItem
		{
			public MenuItem(string title, EventHandler onClick = null)
			{
				NativeItem = new NSMenuItem(title);
				if (onClick != null)
				{
					NativeItem.Activated += onClick;
				}
			}

			public NSMenuItem NativeItem { get; }

			public bool Hidden
			{
				get { return NativeItem.Hidden; }
				set { NativeItem.Hidden = value; }
			}
		}

		#region Constructors

		public ActionBar()
		{
		}

		public ActionBar(CGRect frame)
			: base(frame)
		{
		}

		public ActionBar(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ActionBar(NSCoder coder)
			: base(coder)
		{
		}

		#endregion

		/// <summary>Adds a button showing the image, with the text as tool tip, that calls onClick when pressed.</summary>
		public NSButton AddActionButton(EventHandler onClick, NSImage image, string toolTip)
		{
			var button = CreateButton(image, toolTip);
			if (onClick != null)
			{
				button.Activated += onClick;
			}

			return button;
		}

		/// <summary>Adds a button showing the image, with the text as tool tip, that sends the action to the target.</summary>
		public NSButton AddActionButton(NSObject target, ObjCRuntime.Selector action, NSImage image, string toolTip)
		{
			var button = CreateButton(image, toolTip);
			button.Target = target;
			button.Action = action;
			return button;
		}

		/// <summary>Adds a button showing the image that opens a menu of the given items when pressed.</summary>
		public NSButton AddMenuButton(NSImage image, params MenuItem[] items)
		{
			var button = CreateButton(image, null);
			var menu = new NSMenu();
			foreach (var item in items)
			{
				menu.AddItem(item.NativeItem);
			}

			button.Menu = menu;
			button.Activated += (sender, e) => menu.PopUpMenu(null, new CGPoint(0, button.Bounds.Height), button);
			return button;
		}

		private NSButton CreateButton(NSImage image, string toolTip)
		{
			var button = new NSButton
			{
				Image = image,
				Title = string.Empty,
				ToolTip = toolTip,
				Bordered = false
			};
			AddSubview(button);
			return button;
		}
	}
}
