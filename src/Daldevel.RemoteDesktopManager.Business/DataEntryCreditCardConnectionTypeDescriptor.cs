namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryCreditCardConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryCreditCardConnectionTypeDescriptor()
			: base(DataEntryConnectionType.CreditCard, "Credit Card", "DataEntry" + DataEntryConnectionType.CreditCard)
		{
		}
	}
}
