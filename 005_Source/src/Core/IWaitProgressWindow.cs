// IWaitProgressWindow: the wait window that UIService.ShowWaitProgress hands to the work it runs, to report progress.
namespace Core
{
	public interface IWaitProgressWindow
	{
	}
}
