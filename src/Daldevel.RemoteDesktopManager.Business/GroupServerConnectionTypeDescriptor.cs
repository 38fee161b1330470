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
