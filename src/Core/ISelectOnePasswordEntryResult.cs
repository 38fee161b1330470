namespace Core
{
	public interface ISelectOnePasswordEntryResult
	{
		bool Canceled { get; set; }

		string Name { get; set; }

		string UuId { get; set; }
	}
}
