// GroupPrinterConnectionTypeDescriptor: the folder type "Printer" (a folder that stands for a printer: its host and credentials).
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
