// IAwsCreateConnectionOptionsResult: what the dialog behind UIService returns (AwsCreateConnectionOptionsResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IAwsCreateConnectionOptionsResult
	{
		bool Canceled { get; set; }

		string SelectedHost { get; set; }
	}
}
