namespace Daldevel.RemoteDesktopManager
{
	public interface ISelectPMProEntry
	{
		string AccountID { get; set; }

		string AccountName { get; set; }

		bool Canceled { get; set; }

		string ResourceID { get; set; }

		string ResourceName { get; set; }
	}
}
