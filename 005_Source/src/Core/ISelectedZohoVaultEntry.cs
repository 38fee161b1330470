// ISelectedZohoVaultEntry: what the dialog behind UIService returns (SelectedZohoVaultEntry in UIService implements it).
namespace Core
{
	public interface ISelectedZohoVaultEntry
	{
		PasswordManagement.ZohoVault.Account Account { get; set; }

		bool Canceled { get; set; }
	}
}
