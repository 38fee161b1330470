// The dialog that lists the kinds of entries: the data entry templates the user picked (when the view model loads them).
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AddConnectionViewController
	{
		public DataEntryTemplate[] CurrentDataEntryTemplates { get; set; } = new DataEntryTemplate[0];
	}
}
