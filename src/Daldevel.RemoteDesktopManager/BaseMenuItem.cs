using System;
using System.Collections.Generic;
using Client;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	public class BaseMenuItem : ToolStripMenuItem
	{
		public BaseMenuItem()
		{
			Click += (sender, e) => Action?.Invoke();
			SubMenuWillNeedsUpdate += (sender, e) => RaisePreOpen();
		}

		/// <summary>The sub-items (the same list as DropDownItems).</summary>
		public List<IToolStripMenuItem> Children
		{
			get { return DropDownItems; }
		}

		/// <summary>What choosing the item does, besides the Click handlers.</summary>
		public Action Action { get; set; }

		/// <summary>Tells whether the item is enabled, checked each time the menu shows it.</summary>
		public Func<bool> GetEnabled
		{
			get { return ShouldEnable; }
			set { ShouldEnable = value; }
		}

		/// <summary>Gives the image of the item when the menu shows it; Image holds the fixed one.</summary>
		public Func<IImage> GetImage { get; set; }

		/// <summary>The item applies to several selected entries at once.</summary>
		public bool IsMultiSelectEnabled { get; set; }

		public string Tooltip
		{
			get { return ToolTip; }
			set { ToolTip = value; }
		}

		/// <summary>The key the items are ordered by in their menu.</summary>
		public string SortKey { get; set; }

		/// <summary>Raised before the sub-menu of the item opens (to fill it).</summary>
		public event EventHandler PreOpen;

		public void Add(IToolStripMenuItem item)
		{
			if (item != null)
			{
				Children.Add(item);
			}
		}

		public void Clear()
		{
			Children.Clear();
		}

		/// <summary>Lets the PreOpen handlers fill the item before it is shown.</summary>
		public void RaisePreOpen()
		{
			PreOpen?.Invoke(this, EventArgs.Empty);
		}
	}
}
