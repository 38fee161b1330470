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
