namespace Daldevel.RemoteDesktopManager.Business
{
	public class DataEntrySecureNoteConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public DataEntrySecureNoteConnectionTypeDescriptor()
			: base(DataEntryConnectionType.SecureNote, "Secure Note", "DataEntry" + DataEntryConnectionType.SecureNote)
		{
		}
	}
}
