// DataEntryEmailAccountConnectionTypeDescriptor: the email account data entry type (POP3/IMAP and SMTP settings).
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
