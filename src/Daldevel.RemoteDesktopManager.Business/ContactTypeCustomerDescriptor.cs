namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactTypeCustomerDescriptor : ContactTypeDescriptor
    {
        public ContactTypeCustomerDescriptor()
            : base(ContactConnectionType.Customer, "Customer", "ContactCustomer")
        {
        }
    }
}
