// GroupDeviceConnectionTypeDescriptor: the folder type "Device" (a folder that stands for a device: its host and credentials).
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
