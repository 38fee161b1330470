// IConnectionEditorResult: what UIService.ShowConnectionEditor returns: whether the entry was saved.
namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionEditorResult
	{
		bool Edited { get; set; }
	}
}
