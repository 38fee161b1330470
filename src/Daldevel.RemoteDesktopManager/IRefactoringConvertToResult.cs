namespace Daldevel.RemoteDesktopManager
{
	public interface IRefactoringConvertToResult
	{
		bool Canceled { get; set; }

		string EntryName { get; set; }

		bool KeepInTheSameGroup { get; set; }
	}
}
