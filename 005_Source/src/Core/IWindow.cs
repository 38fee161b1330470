// IWindow: a window the business code hands to the UI service (to place a dialog over it) without knowing the platform.
namespace Core
{
	public interface IWindow
	{
	}
}
