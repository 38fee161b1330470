namespace Daldevel.RemoteDesktopManager.Forms
{
	public interface IConnectionSourceMac : IConnectionSource
	{
		/// <summary>
		/// The entry under the keyboard focus.
		/// </summary>
		Daldevel.RemoteDesktopManager.Business.Connection CurrentFocusedConnection { get; }

		/// <summary>
		/// The model of the selected entry, as the detail panes bind it (key "ConnectionModel"); null when none is selected.
		/// </summary>
		Client.Scaffolds.ConnectionModel ConnectionModel { get; }
	}
}
