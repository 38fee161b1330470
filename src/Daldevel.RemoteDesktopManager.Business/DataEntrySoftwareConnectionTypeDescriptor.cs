namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntrySoftwareConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntrySoftwareConnectionTypeDescriptor()
			: base(DataEntryConnectionType.Software, "Software", "DataEntry" + DataEntryConnectionType.Software)
		{
		}
	}
}
