// IRefactoringConvertToResult: what the dialog behind UIService returns (RefactoringConvertToResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IRefactoringConvertToResult
	{
		bool Canceled { get; set; }

		string EntryName { get; set; }

		bool KeepInTheSameGroup { get; set; }
	}
}
