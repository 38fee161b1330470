namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntryCredentialConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntryCredentialConnectionTypeDescriptor()
			: base(DataEntryConnectionType.Credential, "Credential", "DataEntry" + DataEntryConnectionType.Credential)
		{
		}
	}
}
