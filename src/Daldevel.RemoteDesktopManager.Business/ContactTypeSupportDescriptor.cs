namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactTypeSupportDescriptor : ContactTypeDescriptor
    {
        public ContactTypeSupportDescriptor()
            : base(ContactConnectionType.Support, "Support", "ContactSupport")
        {
        }
    }
}
