namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionLogResult
	{
		bool Canceled { get; set; }

		string Message { get; set; }
	}
}
