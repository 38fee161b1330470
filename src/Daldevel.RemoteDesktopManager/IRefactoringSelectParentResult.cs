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
