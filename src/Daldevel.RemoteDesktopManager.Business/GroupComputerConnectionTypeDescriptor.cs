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
