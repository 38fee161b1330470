// ISelectLastPassResult: what the dialog behind UIService returns (SelectLastPassResult in UIService implements it).
namespace Core
{
	public interface ISelectLastPassResult
	{
		bool Canceled { get; set; }

		string Name { get; set; }

		string UuId { get; set; }
	}
}
