namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
	public class SonicWallVPNTypeDescriptor : VPNTypeDescriptor
	{
		public SonicWallVPNTypeDescriptor()
			: base(VPNApplication.SonicWall, "SonicWall", "VPN" + VPNApplication.SonicWall)
		{
		}
	}
}
