namespace Core
{
	public interface ISelectPasswordListEntryResult
	{
		bool Canceled { get; set; }

		Daldevel.RemoteDesktopManager.Business.PasswordListItem Result { get; set; }
	}
}
