namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactTypeFamillyDescriptor : ContactTypeDescriptor
    {
        public ContactTypeFamillyDescriptor()
            : base(ContactConnectionType.Familly, "Family", "ContactFamilly")
        {
        }
    }
}
