// SplitableTabContainerViewController: the tab area of the main window; after the options change it shows its tabs
// again with the names and images of their entries.
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class SplitableTabContainerViewController : NSViewController
	{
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
