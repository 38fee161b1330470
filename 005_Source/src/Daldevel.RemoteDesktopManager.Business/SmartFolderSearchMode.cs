// SmartFolderSearchMode: where a smart folder looks for the entries it lists: among all the entries, or only those its
// own name and tag criteria match.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum SmartFolderSearchMode
	{
		Default,
		InSmartFolderOnly,
	}
}
