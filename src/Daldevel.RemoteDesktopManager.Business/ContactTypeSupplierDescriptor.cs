namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactTypeSupplierDescriptor : ContactTypeDescriptor
    {
        public ContactTypeSupplierDescriptor()
            : base(ContactConnectionType.Supplier, "Supplier", "ContactSupplier")
        {
        }
    }
}
