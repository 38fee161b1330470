namespace Daldevel.RemoteDesktopManager.Business
{
    public class ContactTypeEmployeeDescriptor : ContactTypeDescriptor
    {
        public ContactTypeEmployeeDescriptor()
            : base(ContactConnectionType.Employee, "Employee", "ContactEmployee")
        {
        }
    }
}
