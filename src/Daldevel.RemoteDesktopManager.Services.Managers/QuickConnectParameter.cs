using System.Security;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
	public class QuickConnectParameter
	{
		/// <summary>
		/// An entry to open instead of one made from the template, or null.
		/// </summary>
		public Connection Connection { get; set; }

		public OpenConnectionMode ConnectionMode { get; set; } = OpenConnectionMode.Default;

		public string CredentialID { get; set; }

		public string Domain { get; set; }

		public string DynamicCredentialID { get; set; }

		public string HostName { get; set; }

		public SecureString Password { get; set; }

		public int Port { get; set; }

		/// <summary>
		/// "RDP", "VNC", "FTP", "SSH", "SFTP", "HTTP" or the ID of a template.
		/// </summary>
		public string QuickConnectType { get; set; }

		public string RDGateway { get; set; }

		public string TabTitle { get; set; }

		public string UserName { get; set; }
	}
}
