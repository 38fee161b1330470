// GroupWorkstationConnectionTypeDescriptor: the folder type "Workstation" (a folder that stands for a workstation: its host and credentials).
namespace Daldevel.RemoteDesktopManager.Business
{
	public class GroupWorkstationConnectionTypeDescriptor : GroupConnectionTypeDescriptor
	{
		public GroupWorkstationConnectionTypeDescriptor()
			: base(GroupConnectionType.Workstation, "Workstation", "GroupWorkstation")
		{
		}
	}
}
