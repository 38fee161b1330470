namespace Core
{
	public interface ISelectOnePasswordWebEntryResult
	{
		OnePassword.Account Account { get; set; }

		bool Canceled { get; set; }
	}
}
