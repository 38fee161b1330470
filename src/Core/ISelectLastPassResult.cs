namespace Core
{
	public interface ISelectLastPassResult
	{
		bool Canceled { get; set; }

		string Name { get; set; }

		string UuId { get; set; }
	}
}
