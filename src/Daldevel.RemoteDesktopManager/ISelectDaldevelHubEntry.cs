namespace Daldevel.RemoteDesktopManager
{
	public interface ISelectDaldevelHubEntry
	{
		bool Canceled { get; set; }

		Daldevel.Hub.Interoperability.Entities.Entries.HubEntry SelectedEntry { get; set; }
	}
}
