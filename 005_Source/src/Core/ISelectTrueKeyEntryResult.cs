// ISelectTrueKeyEntryResult: what the dialog behind UIService returns (SelectTrueKeyEntryResult in UIService implements it).
namespace Core
{
	public interface ISelectTrueKeyEntryResult
	{
		bool Canceled { get; set; }

		Daldevel.TrueKeyManagement.TrueKeyAccount SelectedAccount { get; set; }
	}
}
