// ReportExportType: the form a report is exported in.
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ReportExportType
	{
		Html,
	}
}
