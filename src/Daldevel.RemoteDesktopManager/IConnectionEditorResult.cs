namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionEditorResult
	{
		bool Edited { get; set; }
	}
}
