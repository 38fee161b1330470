namespace Daldevel.RemoteDesktopManager
{
	public interface IZohoLoginResult
	{
		bool Cancel { get; set; }

		string Password { get; set; }
	}
}
