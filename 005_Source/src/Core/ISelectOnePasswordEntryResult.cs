// ISelectOnePasswordEntryResult: what the dialog behind UIService returns (SelectOnePasswordEntryResult in UIService implements it).
namespace Core
{
	public interface ISelectOnePasswordEntryResult
	{
		bool Canceled { get; set; }

		string Name { get; set; }

		string UuId { get; set; }
	}
}
