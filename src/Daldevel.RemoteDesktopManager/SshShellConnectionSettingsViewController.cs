using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>The SSH shell editor: the host, port and credentials the embedded SSH terminal logs in with, and its port forwards.</summary>
	[EditorForTypeDescriptor(typeof(SshTerminalConnectionTypeDescriptor))]
	public class SshShellConnectionSettingsViewController : TabbedSettingsViewController
	{
		public SshShellConnectionSettingsViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor,
				new TabPage<BaseSettingsViewController>(UIResources.gbGeneral, new HostCredentialsTabViewController(descriptor, m => m.Terminal, "Host", "Port", "Username", "Password")),
				new TabPage<BaseSettingsViewController>(UIResources.gbPortForwarding, new ITermConnectionPortForwardingSettingsViewController(descriptor)))
		{
		}
	}
}
