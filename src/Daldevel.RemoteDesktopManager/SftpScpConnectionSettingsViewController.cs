using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>The SFTP and SCP editor: the host, port and credentials the embedded file browser connects with (an SFTP entry's FTP settings, an SCP entry's SCP settings).</summary>
	[EditorForTypeDescriptor(typeof(SFTPConnectionTypeDescriptor))]
	[EditorForTypeDescriptor(typeof(ScpConnectionTypeDescriptor))]
	public class SftpScpConnectionSettingsViewController : TabbedSettingsViewController
	{
		public SftpScpConnectionSettingsViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor,
				new TabPage<BaseSettingsViewController>(UIResources.gbGeneral, new HostCredentialsTabViewController(descriptor, m => descriptor is ScpConnectionTypeDescriptor ? (NSObject)m.SCP : m.FTP, "Host", "Port", "UserName", "Password")))
		{
		}
	}
}
