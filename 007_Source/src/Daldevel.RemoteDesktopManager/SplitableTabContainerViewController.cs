using System.Collections.Generic;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class SplitableTabContainerViewController : NSViewController
	{
		private readonly TabContainerViewController tabContainer;

		/// <summary>
		/// The tab area of the main window.
		/// </summary>
		public SplitableTabContainerViewController()
			: this(null)
		{
		}

		/// <summary>
		/// The tab area of an undocked window (of the main window when <paramref name="window"/> is null).
		/// </summary>
		public SplitableTabContainerViewController(UndockedContainerWindowController window)
		{
			tabContainer = new TabContainerViewController(window);
		}

		/// <summary>
		/// Every area of tabs of the window (the tab area is not split: its one area).
		/// </summary>
		public IEnumerable<TabContainerViewController> GetAllTabContainers()
		{
			yield return tabContainer;
		}

		/// <summary>
		/// The tab area as it is split now (one area holding the tabs of the window).
		/// </summary>
		public SplitableTabContainer SplitableTabContainer
		{
			get { return new SplitableTabContainer(EmbeddedViewManager.Children); }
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
