// ISelectOnePasswordWebEntryResult: what the dialog behind UIService returns (SelectOnePasswordWebEntryResult in UIService implements it).
namespace Core
{
	public interface ISelectOnePasswordWebEntryResult
	{
		OnePassword.Account Account { get; set; }

		bool Canceled { get; set; }
	}
}
