using System.Collections.Generic;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class SplitableTabContainerViewController : NSViewController
	{
		private readonly List<TabContainerViewController> tabContainers = new List<TabContainerViewController>();
		private readonly UndockedContainerWindowController window;
		private NSView area;

		/// <summary>
		/// The tab area of the main window, which starts as its tab view.
		/// </summary>
		public SplitableTabContainerViewController(NSTabView tabView)
			: this((UndockedContainerWindowController)null)
		{
			area = tabView;
		}

		/// <summary>
		/// The tab area of an undocked window (of the main window when <paramref name="window"/> is null).
		/// </summary>
		public SplitableTabContainerViewController(UndockedContainerWindowController window)
		{
			this.window = window;
			tabContainers.Add(new TabContainerViewController(window));
		}

		/// <summary>
		/// Every area of tabs of the window.
		/// </summary>
		public IEnumerable<TabContainerViewController> GetAllTabContainers()
		{
			return tabContainers;
		}

		/// <summary>
		/// The tab area as it is split now, each area with the tabs it holds (one area holding the tabs of the window
		/// when it has no tab view of its own).
		/// </summary>
		public SplitableTabContainer SplitableTabContainer
		{
			get { return area != null ? ContainerOf(area) : new SplitableTabContainer(EmbeddedViewManager.Children); }
		}

		/// <summary>
		/// Splits the tab area in two around the tab: the tab moves to a new area after the others (below them when
		/// <paramref name="vertical"/>, else beside them). A tab alone in its area stays.
		/// </summary>
		public void Split(NSTabViewItem item, bool vertical)
		{
			var tabView = item != null ? item.TabView : null;
			if (area == null || tabView == null || tabView.Items.Length < 2)
			{
				return;
			}

			var split = new NSSplitView(area.Frame) { IsVertical = !vertical };
			Replace(area, split);

			var second = new Forms.MainForm.SessionTabView(tabView.Frame) { Delegate = tabView.Delegate, Menu = tabView.Menu };
			split.Subviews = new[] { area, second };
			area = split;
			tabView.Remove(item);
			second.Add(item);
			split.AdjustSubviews();
			tabContainers.Add(new TabContainerViewController(window));
		}

		/// <summary>
		/// Removes an area left without tabs: the other area of its split takes the split's place (the tab view of the
		/// window again once no split is left).
		/// </summary>
		public void RemoveArea(NSTabView tabView)
		{
			var split = tabView.Superview as NSSplitView;
			if (split == null)
			{
				return;
			}

			var other = split.Subviews.First(v => v != tabView);
			other.Frame = split.Frame;
			Replace(split, other);

			if (area == split)
			{
				area = other;
			}

			tabContainers.RemoveAt(tabContainers.Count - 1);
		}

		// The other view takes the place of the view among the subviews of its superview.
		private static void Replace(NSView view, NSView other)
		{
			var parent = view.Superview;
			if (parent != null)
			{
				parent.Subviews = parent.Subviews.Select(v => v == view ? other : v).ToArray();
			}
		}

		private static SplitableTabContainer ContainerOf(NSView view)
		{
			var split = view as NSSplitView;
			if (split != null)
			{
				return new SplitableTabContainer(ContainerOf(split.Subviews[0]), ContainerOf(split.Subviews[1]), !split.IsVertical);
			}

			return new SplitableTabContainer(((NSTabView)view).Items.Select(item => EmbeddedViewManager.Children.FirstOrDefault(c => c.EmbeddedView is NSViewController controller && controller.View == item.View)));
		}

		/// <summary>
		/// Gives every tab the name and image of its entry again (a custom title the user gave stays).
		/// </summary>
		public void RefreshDisplay()
		{
			foreach (var container in EmbeddedViewManager.Children)
			{
				var connection = container.Connection;
				if (connection == null)
				{
					continue;
				}

				container.StandardTitle = connection.Name;
				container.Image = connection.SmallImage;
			}
		}
	}
}
