namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactTypeCompanyDescriptor : ContactTypeDescriptor
    {
        public ContactTypeCompanyDescriptor()
            : base(ContactConnectionType.Company, "Company", "ContactCompany")
        {
        }
    }
}
