namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactTypeDefaultDescriptor : ContactTypeDescriptor
    {
        public ContactTypeDefaultDescriptor()
            : base(ContactConnectionType.Default, "Contact", "ContactDefault")
        {
        }
    }
}
