namespace Core
{
	public interface ISelectPasswordBoxEntryResult
	{
		bool Canceled { get; set; }

		string Name { get; set; }

		string UuId { get; set; }
	}
}
