namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryEmailAccountConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryEmailAccountConnectionTypeDescriptor()
			: base(DataEntryConnectionType.Email, "Email Account", "DataEntry" + DataEntryConnectionType.Email)
		{
		}
	}
}
