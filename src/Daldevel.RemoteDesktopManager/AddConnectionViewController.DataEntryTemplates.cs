using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AddConnectionViewController
	{
		public DataEntryTemplate[] CurrentDataEntryTemplates { get; set; } = new DataEntryTemplate[0];
	}
}
