namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ReportExportType
	{
		Html,
	}
}
