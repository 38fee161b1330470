// A list of entries shown in a Mac view (the navigation, a dashboard list): what the dashboards and menus read from it.
namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IConnectionSourceMac : IConnectionSource
	{
		/// <summary>
		/// The entry under the keyboard focus.
		/// </summary>
		Daldevel.RemoteDesktopManager.Business.Connection CurrentFocusedConnection { get; }
	}
}
