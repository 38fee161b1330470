// DataEntryWalletConnectionTypeDescriptor: the wallet data entry type (driver's license, membership, social security number).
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
