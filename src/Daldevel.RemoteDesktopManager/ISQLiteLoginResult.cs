namespace Daldevel.RemoteDesktopManager
{
	public interface ISQLiteLoginResult
	{
		bool Cancel { get; set; }

		string Password { get; set; }
	}
}
