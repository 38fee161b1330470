namespace Core
{
	public interface ISelectedZohoVaultEntry
	{
		PasswordManagement.ZohoVault.Account Account { get; set; }

		bool Canceled { get; set; }
	}
}
