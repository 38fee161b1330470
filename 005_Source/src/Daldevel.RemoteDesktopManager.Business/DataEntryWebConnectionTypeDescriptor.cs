// DataEntryWebConnectionTypeDescriptor: the web site login data entry type.
namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryWebConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryWebConnectionTypeDescriptor()
			: base(DataEntryConnectionType.Web, "Web", "DataEntry" + DataEntryConnectionType.Web)
		{
		}
	}
}
