namespace Daldevel.RemoteDesktopManager
{
	public interface IAwsCreateConnectionOptionsResult
	{
		bool Canceled { get; set; }

		string SelectedHost { get; set; }
	}
}
