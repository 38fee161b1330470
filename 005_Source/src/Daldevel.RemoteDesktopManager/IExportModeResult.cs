// IExportModeResult: what the dialog behind UIService returns (ExportModeResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IExportModeResult
	{
		bool Canceled { get; set; }

		string FileName { get; set; }

		bool IncludeCredentials { get; set; }

		string MasterKey { get; set; }
	}
}
