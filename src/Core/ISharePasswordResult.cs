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
