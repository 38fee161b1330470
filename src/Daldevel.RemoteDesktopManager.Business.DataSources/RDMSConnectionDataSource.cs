using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	/// <summary>What the entry editors need of a Devolutions Server data source.</summary>
	public interface IRDMSConnectionDataSource
	{
		string Server { get; }

		string UserName { get; }
	}

	/// <summary>What the server said of itself at login; all false until a login succeeded.</summary>
	public class RDMSServerInfo
	{
		public string Version { get; set; }

		public bool SupportsChildGroupRename { get; set; }
	}

	[Serializable]
	public partial class RDMSConnectionDataSource : BaseConnectionDataSource, IRDMSConnectionDataSource
	{
		private RDMSWebClient client;

		public string Server { get; set; }

		public string UserName { get; set; }

		public string SafePassword { get; set; }

		[XmlIgnore]
		public string Password
		{
			get { return string.IsNullOrEmpty(SafePassword) ? string.Empty : EncryptionManager.DecryptBasic(SafePassword, ID.ToString()); }
			set { SafePassword = string.IsNullOrEmpty(value) ? string.Empty : EncryptionManager.EncryptBasic(value, ID.ToString()); }
		}

		public bool UseAzureADAuthentication { get; set; }

		public bool UseWindowsAuthentication { get; set; }

		[System.ComponentModel.DefaultValue(true)]
		public bool CanShowOffline { get; set; } = true;

		[XmlIgnore]
		public RDMSWebClient Client => client ?? (client = new RDMSWebClient(Server));

		[XmlIgnore]
		public RDMSServerInfo ServerInfo { get; private set; } = new RDMSServerInfo();

		/// <summary>True when the server lets its users log in with Azure AD; it is asked through the web API.</summary>
		[XmlIgnore]
		public bool AuthenticationWithAzureAD => Client.IsReachable && UseAzureADAuthentication;

		public override DataSourceType DataSourceType => DataSourceType.DVLS;

		public override string TypeName => "Devolutions Server";

		public override string Description => string.Format("{0} ({1})", Name, Server);

		public override bool IsAdvancedDataSource => true;

		public override bool IsEnterpriseDataSource => true;

		protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
		{
			return new RDMSAttachmentSubDataSource();
		}

		protected override SecuritySubDataSource CreateSecuritySubDataSource()
		{
			return new RDMSSecuritySubDataSource();
		}

		public override Connection[] GetConnections()
		{
			if (!IsLogged)
			{
				Login();
			}

			return new Connection[0];
		}

		/// <summary>Refuses the login: the server's web API cannot be reached from this build.</summary>
		public override void Login()
		{
			IsLogged = false;
			var message = string.Format("Unable to connect to the Devolutions Server {0}: this build has no client for its web API.", Server);
			LogManager.LogError(message);
			UIService.ShowErrorMessage(message);
		}

		public override string GetErrorMessageInformation()
		{
			return string.Format("{0} - {1}", TypeName, Server);
		}

		/// <summary>Lets the user pick one of the server's vaults; the server cannot be reached, so the login is refused first.</summary>
		public RepositoryEntity SelectRepository(bool includeAll)
		{
			Login();
			throw new InvalidOperationException(string.Format("Not connected to the Devolutions Server {0}.", Server));
		}

		public override void Assign(BaseConnectionDataSource dataSource)
		{
			base.Assign(dataSource);

			if (dataSource is RDMSConnectionDataSource target)
			{
				target.Server = Server;
				target.UserName = UserName;
				target.SafePassword = SafePassword;
				target.UseAzureADAuthentication = UseAzureADAuthentication;
				target.UseWindowsAuthentication = UseWindowsAuthentication;
				target.CanShowOffline = CanShowOffline;
			}
		}
	}

	/// <summary>
	/// The calls a Devolutions Server data source makes to the server. No session with the server is ever opened in this
	/// build (the login is refused), so every call reports that the server is not connected.
	/// </summary>
	public partial class RDMSWebClient
	{
		public RDMSWebClient(string server)
		{
			Server = server;
		}

		public string Server { get; }

		/// <summary>False: no session with the server is open.</summary>
		public bool IsReachable => false;

		private InvalidOperationException NotConnected()
		{
			return new InvalidOperationException(string.Format("Not connected to the Devolutions Server {0}.", Server));
		}

		public int GetTwoFactorEmailInterval()
		{
			throw NotConnected();
		}

		public bool DeleteAttachment(AttachmentItem attachmentItem)
		{
			throw NotConnected();
		}

		public AttachmentItem[] GetAttachments(string connectionID)
		{
			throw NotConnected();
		}

		public AttachmentItem[] GetPrivateAttachments(string connectionID, PrivateAttachmentType privateSubType)
		{
			throw NotConnected();
		}

		public string GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
		{
			throw NotConnected();
		}

		public byte[] DownloadAttachmentDocument(Guid? attachmentID)
		{
			throw NotConnected();
		}

		public SaveInfoItem SaveAttachment(AttachmentItem attachmentItem)
		{
			throw NotConnected();
		}

		public void UploadAttachmentDocument(Guid? attachmentID, byte[] data)
		{
			throw NotConnected();
		}

		public bool ChangePassword(Guid userID, string newPassword)
		{
			throw NotConnected();
		}
	}

	/// <summary>The users of a Devolutions Server; a password is changed by the server through its web API.</summary>
	public class RDMSSecuritySubDataSource : SecuritySubDataSource
	{
		public override bool IsChangePasswordAllowed => true;

		/// <summary>Asks the server to change the password of the user; throws while the server is not connected.</summary>
		public bool ChangePassword(Guid userID, string newPassword)
		{
			var dataSource = (RDMSConnectionDataSource)Parent;
			return dataSource.Client.ChangePassword(userID, newPassword);
		}
	}
}
