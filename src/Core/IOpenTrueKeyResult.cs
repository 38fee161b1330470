namespace Core
{
	public interface IOpenTrueKeyResult
	{
		bool Canceled { get; set; }

		Daldevel.TrueKeyManagement.Vault Vault { get; set; }
	}
}
