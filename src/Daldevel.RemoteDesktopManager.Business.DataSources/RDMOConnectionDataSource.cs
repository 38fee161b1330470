using System;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources.RDMO;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
	[Serializable]
	public class RDMOConnectionDataSource : BaseConnectionDataSource
	{
		private RDMOWebClient client;

		/// <summary>The name of the data source on the service.</summary>
		public string FileName { get; set; }

		public string UserName { get; set; }

		/// <summary>The subscription of the data source, as the service said at the last login.</summary>
		[XmlIgnore]
		public RDMOSubscriptionType SubscriptionType { get; private set; }

		[XmlIgnore]
		public RDMOWebClient Client => client ?? (client = new RDMOWebClient());

		public override DataSourceType DataSourceType => DataSourceType.RDMO;

		public override string TypeName => "Remote Desktop Manager Online";

		public override string Description => string.Format("{0} ({1})", Name, UserName);

		public override bool IsAdvancedDataSource => true;

		protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
		{
			return new RDMOAttachmentSubDataSource();
		}

		protected override TodoSubDataSource CreateTodoSubDataSource()
		{
			return new RDMOTodoSubDataSource();
		}

		public override Connection[] GetConnections()
		{
			if (!IsLogged)
			{
				Login();
			}

			return new Connection[0];
		}

		/// <summary>Refuses the login: the service cannot be reached from this build, so the loading of the source stops.</summary>
		public override void Login()
		{
			IsLogged = false;
			var message = string.Format("Unable to connect to Remote Desktop Manager Online as {0}: this build has no client for the service.", UserName);
			LogManager.LogError(message);
			UIService.ShowErrorMessage(message);
			throw new UserCancelConnectionException();
		}

		/// <summary>Applies a subscription key; the service checks it, so without the service no key is applied.</summary>
		public RDMOApplyLicenseResult ApplyLicense(string subscriptionKey)
		{
			throw new InvalidOperationException("Not connected to Remote Desktop Manager Online: the subscription key cannot be checked.");
		}

		public override void Assign(BaseConnectionDataSource dataSource)
		{
			base.Assign(dataSource);

			if (dataSource is RDMOConnectionDataSource target)
			{
				target.FileName = FileName;
				target.UserName = UserName;
			}
		}
	}

	/// <summary>What the service answers to a subscription key.</summary>
	public enum RDMOApplyLicenseResult
	{
		Success,
		InvalidKey,
		AlreadyUsed,
		Expired,
		Error,
	}

	/// <summary>
	/// The calls a Remote Desktop Manager Online data source makes to the service. No session with the service is ever
	/// opened in this build (the login is refused), so every call reports that it is not connected.
	/// </summary>
	public class RDMOWebClient
	{
		private static InvalidOperationException NotConnected()
		{
			return new InvalidOperationException("Not connected to Remote Desktop Manager Online.");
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

		public byte[] GetAttachmentDocument(string connectionID, string attachmentID)
		{
			throw NotConnected();
		}

		public string GetEmbeddedAttachment(string connectionID, string privateSubType)
		{
			throw NotConnected();
		}

		public SaveInfoItem SaveAttachment(AttachmentItem attachmentItem)
		{
			throw NotConnected();
		}

		public bool SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
		{
			throw NotConnected();
		}
	}
}
