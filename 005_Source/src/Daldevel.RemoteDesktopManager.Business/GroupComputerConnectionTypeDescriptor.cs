// GroupComputerConnectionTypeDescriptor: the folder type "Computer" (a folder that stands for a computer: its host and credentials).
namespace Daldevel.RemoteDesktopManager.Business
{
	public class GroupComputerConnectionTypeDescriptor : GroupConnectionTypeDescriptor
	{
		public GroupComputerConnectionTypeDescriptor()
			: base(GroupConnectionType.Computer, "Computer", "GroupComputer")
		{
		}
	}
}
