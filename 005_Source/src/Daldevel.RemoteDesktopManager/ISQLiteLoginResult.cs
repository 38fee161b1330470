// ISQLiteLoginResult: what the dialog behind UIService returns (SQLiteLoginResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface ISQLiteLoginResult
	{
		bool Cancel { get; set; }

		string Password { get; set; }
	}
}
