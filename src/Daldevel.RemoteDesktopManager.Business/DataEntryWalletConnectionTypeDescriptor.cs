namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryWalletConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryWalletConnectionTypeDescriptor()
			: base(DataEntryConnectionType.Wallet, "Wallet", "DataEntry" + DataEntryConnectionType.Wallet)
		{
		}
	}
}
