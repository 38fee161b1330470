namespace Daldevel.RemoteDesktopManager.Business
{
	public class GroupDeviceConnectionTypeDescriptor : GroupConnectionTypeDescriptor
	{
		public GroupDeviceConnectionTypeDescriptor()
			: base(GroupConnectionType.Device, "Device", "GroupDevice")
		{
		}
	}
}
