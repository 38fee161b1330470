// IStatusMessageResult: what the dialog behind UIService returns (StatusMessageResult in UIService implements it).
namespace Core
{
	public interface IStatusMessageResult
	{
		bool Canceled { get; set; }

		string Message { get; set; }
	}
}
