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
