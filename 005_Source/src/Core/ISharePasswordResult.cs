// ISharePasswordResult: what the dialog behind UIService returns (SharePasswordResult in UIService implements it).
namespace Core
{
	public interface ISharePasswordResult
	{
		bool Canceled { get; set; }

		string Key { get; set; }

		string Passphrase { get; set; }

		bool TrustThisDevice { get; set; }
	}
}
