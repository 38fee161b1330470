namespace Core
{
	public interface IStatusMessageResult
	{
		bool Canceled { get; set; }

		string Message { get; set; }
	}
}
