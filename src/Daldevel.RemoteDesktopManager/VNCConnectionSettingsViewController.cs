using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>The VNC editor: the host, port and credentials the vnc:// address is made of, and the advanced (encoding) tab.</summary>
	[EditorForTypeDescriptor(typeof(VNCConnectionTypeDescriptor))]
	public class VNCConnectionSettingsViewController : TabbedSettingsViewController
	{
		public VNCConnectionSettingsViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor,
				new TabPage<BaseSettingsViewController>(UIResources.gbGeneral, new HostCredentialsTabViewController(descriptor, m => m.VNC, "Host", "Port", "MsUser", "MsPassword")),
				new TabPage<BaseSettingsViewController>(UIResources.gbAdvanced, new VNCAdvancedTabViewController(descriptor)))
		{
		}
	}
}
