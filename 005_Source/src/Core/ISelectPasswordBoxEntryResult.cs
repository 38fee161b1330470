// ISelectPasswordBoxEntryResult: what the dialog behind UIService returns (SelectPasswordBoxEntryResult in UIService implements it).
namespace Core
{
	public interface ISelectPasswordBoxEntryResult
	{
		bool Canceled { get; set; }

		string Name { get; set; }

		string UuId { get; set; }
	}
}
