// GroupServerConnectionTypeDescriptor: the folder type "Server" (a folder that stands for a server: its host and credentials).
namespace Daldevel.RemoteDesktopManager.Business
{
	public class GroupServerConnectionTypeDescriptor : GroupConnectionTypeDescriptor
	{
		public GroupServerConnectionTypeDescriptor()
			: base(GroupConnectionType.Server, "Server", "GroupServer")
		{
		}
	}
}
