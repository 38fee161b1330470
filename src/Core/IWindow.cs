namespace Core
{
	public interface IWindow
	{
	}
}
