namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface ISplitableForm
	{
		/// <summary>
		/// Splits the tab area around the selected tab: <paramref name="vertical"/> puts the halves one above the other.
		/// </summary>
		void SplitTabView(bool vertical);

		/// <summary>
		/// The tab area of the window, as it is split now.
		/// </summary>
		SplitableTabContainer SplitableTabContainer { get; }

		/// <summary>
		/// Removes the area of the tab area whose last tab closed.
		/// </summary>
		void RemoveTabArea(AppKit.NSTabView tabView);
	}
}
