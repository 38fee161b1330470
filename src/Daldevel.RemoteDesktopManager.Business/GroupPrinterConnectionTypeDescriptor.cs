namespace Daldevel.RemoteDesktopManager.Business
{
	public class GroupPrinterConnectionTypeDescriptor : GroupConnectionTypeDescriptor
	{
		public GroupPrinterConnectionTypeDescriptor()
			: base(GroupConnectionType.Printer, "Printer", "GroupPrinter")
		{
		}
	}
}
