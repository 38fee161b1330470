// IZohoLoginResult: what the dialog behind UIService returns (ZohoLoginResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IZohoLoginResult
	{
		bool Cancel { get; set; }

		string Password { get; set; }
	}
}
