// IRefactoringSelectParentResult: what the dialog behind UIService returns (RefactoringSelectParentResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IRefactoringSelectParentResult
	{
		bool Canceled { get; set; }

		Daldevel.RemoteDesktopManager.Business.Connection NewParent { get; set; }

		bool UseInheritedVPN { get; set; }

		bool UseParentCredentials { get; set; }
	}
}
