// IOpenTrueKeyResult: what the dialog behind UIService returns (OpenTrueKeyResult in UIService implements it).
namespace Core
{
	public interface IOpenTrueKeyResult
	{
		bool Canceled { get; set; }

		Daldevel.TrueKeyManagement.Vault Vault { get; set; }
	}
}
