using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Form = System.Windows.Forms.Form;
using DialogResult = System.Windows.Forms.DialogResult;
using PointF = System.Drawing.PointF;
using Screen = System.Windows.Forms.Screen;
using Control = System.Windows.Forms.Control;
using Security;

namespace Daldevel.RemoteDesktopManager.Services
{
    using System;
    #if MONOMAC
	using MonoMac.AppKit;
    #else
	using AppKit;
	#endif
	using Daldevel.NativeHelper;
    using Client;
	using System.Security.Principal;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Core;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using System.Text.RegularExpressions;
    using CoreGraphics;

    using Utils;
    using Client.Controls;
    using FreeRDP;
    using Newtonsoft.Json;
    using TrueKeyManagement;
    using VMware;
    using Foundation;
	public partial class UIService : IUIService, IService
	{
		private class SkipStopReplaceResult : ISkipStopReplaceResult
		{
			private Daldevel.RemoteDesktopManager.FileMovingAction action;

			private bool applyToAll;

			public Daldevel.RemoteDesktopManager.FileMovingAction Action
			{
				get
				{
					return this.action;
				}
				set
				{
					this.action = value;
				}
			}

			public bool ApplyToAll
			{
				get
				{
					return this.applyToAll;
				}
				set
				{
					this.applyToAll = value;
				}
			}
		}

		private class TerminalTargetTypeResult : ITerminalTargetTypeResult
		{
			private bool canceled;

			private Daldevel.RemoteDesktopManager.BatchActionDaldevelTerminalConnectionType targetType;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public Daldevel.RemoteDesktopManager.BatchActionDaldevelTerminalConnectionType TargetType
			{
				get
				{
					return this.targetType;
				}
				set
				{
					this.targetType = value;
				}
			}
		}

		private class UntrustedCertificateResult : IUntrustedCertificateResult
		{
			private bool alwaysTrust;

			private bool canceled;

			public bool AlwaysTrust
			{
				get
				{
					return this.alwaysTrust;
				}
				set
				{
					this.alwaysTrust = value;
				}
			}

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}
		}

		private class UserChallengeQuestionResult : IUserChallengeQuestionResult
		{
			private bool cancel;

			private string response;

			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string Response
			{
				get
				{
					return this.response;
				}
				set
				{
					this.response = value;
				}
			}
		}

		private class UserChallengeResult : IUserChallengeResult
		{
			private bool cancel;

			private string friendlyName;

			private string friendlyText;

			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string FriendlyName
			{
				get
				{
					return this.friendlyName;
				}
				set
				{
					this.friendlyName = value;
				}
			}

			public string FriendlyText
			{
				get
				{
					return this.friendlyText;
				}
				set
				{
					this.friendlyText = value;
				}
			}
		}

		private class UserLoginResult : IUserLoginResult
		{
			private bool cancel;

			private string domain;

			private string password;

			private string userName;

			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string Domain
			{
				get
				{
					return this.domain;
				}
				set
				{
					this.domain = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}

			public string UserName
			{
				get
				{
					return this.userName;
				}
				set
				{
					this.userName = value;
				}
			}
		}

		private class SystemMessageResult : ISystemMessageResult
		{
			private bool dontShowMessageAgain;

			public bool DontShowMessageAgain
			{
				get
				{
					return this.dontShowMessageAgain;
				}
				set
				{
					this.dontShowMessageAgain = value;
				}
			}
		}

		private class StatusMessageResult : Core.IStatusMessageResult
		{
			private bool canceled;

			private string message;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string Message
			{
				get
				{
					return this.message;
				}
				set
				{
					this.message = value;
				}
			}
		}

		private class SupportMessageResult : Core.ISupportMessageResult
		{
			private bool canceled;

			private EmailInfo emailInfo;

			private bool sendDataSourceInfo;

			private bool sendDiagnostic;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public EmailInfo EmailInfo
			{
				get
				{
					return this.emailInfo;
				}
				set
				{
					this.emailInfo = value;
				}
			}

			public bool SendDataSourceInfo
			{
				get
				{
					return this.sendDataSourceInfo;
				}
				set
				{
					this.sendDataSourceInfo = value;
				}
			}

			public bool SendDiagnostic
			{
				get
				{
					return this.sendDiagnostic;
				}
				set
				{
					this.sendDiagnostic = value;
				}
			}
		}

		private partial class SQLServerLoginResult : ISQLServerLoginResult
		{
			private bool cancel;

			private string domain;

			private string password;

			private bool rememberCredentials;

			private string userName;

			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string Domain
			{
				get
				{
					return this.domain;
				}
				set
				{
					this.domain = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}

			public bool RememberCredentials
			{
				get
				{
					return this.rememberCredentials;
				}
				set
				{
					this.rememberCredentials = value;
				}
			}

			public string UserName
			{
				get
				{
					return this.userName;
				}
				set
				{
					this.userName = value;
				}
			}
		}

		private class SQLiteLoginResult : ISQLiteLoginResult
		{
			private bool cancel;

			private string password;

			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}
		}

		private class XmlMasterKeyResult : IXmlMasterKeyResult
		{
			private bool canceled;

			private string masterKey;

			public bool Canceled
			{
				get
				{
					return this.canceled;
				}
				set
				{
					this.canceled = value;
				}
			}

			public string MasterKey
			{
				get
				{
					return this.masterKey;
				}
				set
				{
					this.masterKey = value;
				}
			}
		}

		private sealed class CertificateTrustPrompt
		{
			public bool Trusted;

			public SecTrust Trust;

			public string HostName;

			internal void Show()
			{
				CertificateTrustPanel panel = CertificateTrustPanel.SharedCertificateTrustPanel;
				panel.AlternateButtonTitle = UIResources.butCancel;
				this.Trusted = panel.RunModal(this.Trust.Handle, string.Format(UIResources.lblTheCertificateForXCouldntBeVerifiedDoYouWantToContinue, this.HostName)) == 1;
			}
		}

		[Serializable]
		private sealed class CachedDelegates
		{
			public static readonly CachedDelegates Instance = new CachedDelegates();

			public static Func<Tuple<string, DuplicateAction>, string> DuplicateNameSelector;

			public static Action EmptyAction;

			public static Func<Connection, bool> WebAccessFilter;

			public static Func<Connection, bool> WebAccessSelector;

			internal string GetName(Tuple<string, DuplicateAction> item)
			{
				return item.Item1;
			}

			internal void DoNothing()
			{
			}

			internal bool IsWebAccessConnection(Connection connection)
			{
				if (connection.ConnectionType == ConnectionType.WebBrowser)
				{
					return true;
				}
				if (connection.ConnectionType == ConnectionType.DataEntry)
				{
					return connection.DataEntry.HasType(DataEntryConnectionType.Web);
				}
				return false;
			}

			internal bool IsWebAccessEntry(Connection connection)
			{
				if (connection.ConnectionType == ConnectionType.WebBrowser)
				{
					return true;
				}
				if (connection.ConnectionType == ConnectionType.DataEntry)
				{
					return connection.DataEntry.HasType(DataEntryConnectionType.Web);
				}
				return false;
			}
		}
		private class TeamPassCredentialSelectionResult : Core.ITeamPassCredentialSelectionResult
		{
			private string accountID;

			private string accountName;

			private bool cancel;

			private string login;

			private string password;

			public string AccountID
			{
				get
				{
					return this.accountID;
				}
				set
				{
					this.accountID = value;
				}
			}

			public string AccountName
			{
				get
				{
					return this.accountName;
				}
				set
				{
					this.accountName = value;
				}
			}

			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string Login
			{
				get
				{
					return this.login;
				}
				set
				{
					this.login = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}
		}
		private class SSHLoginResult : Core.ISSHLoginResult
		{
			private bool cancel;

			private string password;

			private string userName;
			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}
			public string UserName
			{
				get
				{
					return this.userName;
				}
				set
				{
					this.userName = value;
				}
			}
		}

		private sealed class MySQLLoginPrompt
		{
			public string UserName;

			public string Schema;

			public bool UserNameEditable;

			public bool IsOfflinePrompt;

			public MySQLLoginResult Result;

			internal void Show()
			{
				MySQLLoginViewController controller = new MySQLLoginViewController
				{
					UserName = this.UserName,
					Schema = this.Schema,
					UserNameEditable = this.UserNameEditable,
					IsOfflinePrompt = this.IsOfflinePrompt
				};
				if (DialogHelper.RunSheetForController(controller) == DialogResult.OK)
				{
					this.Result.UserName = controller.UserName;
					this.Result.Password = StringUtils.ToSecureString(controller.Password);
					this.Result.Cancel = false;
				}
			}
		}

		private sealed class SendErrorMessagePrompt
		{
			public Core.IWindow Owner;

			public EmailInfo EmailInfo;

			public EmailInfo Result;

			internal void Show()
			{
				NSWindow window = null;
				if (this.Owner != null)
				{
					window = this.Owner.ToNSWindow();
				}
				RDMOSendErrorMessageViewController controller = new RDMOSendErrorMessageViewController();
				controller.LoadInControls(this.EmailInfo);
				if (DialogHelper.RunSheetForController(controller, window) == DialogResult.OK)
				{
					this.Result = controller.SaveFromControls();
				}
			}
		}
		private class ZohoLoginResult : IZohoLoginResult
		{
			private bool cancel;

			private string password;

			public bool Cancel
			{
				get
				{
					return this.cancel;
				}
				set
				{
					this.cancel = value;
				}
			}

			public string Password
			{
				get
				{
					return this.password;
				}
				set
				{
					this.password = value;
				}
			}
		}

		private sealed class SshPromptMatcher
		{
			public DynamicQuestion Question;

			internal bool Matches(Rebex.Net.SshAuthenticationRequestItem item)
			{
				return item.Prompt == this.Question.Question;
			}
		}

		private sealed class PrivateVaultGroupFilter
		{
			public string Group;

			internal bool Matches(Connection connection)
			{
				bool available = connection.PrivateVaultGlobalAvailability == PrivateVaultGlobalAvailability.True
					|| (connection.PrivateVaultGlobalAvailability == PrivateVaultGlobalAvailability.Default && OptionManager.Options.PrivateVaultGlobalAvailability == PrivateVaultGlobalAvailability.True);
				return (connection.Groups.Contains(this.Group) || string.IsNullOrEmpty(this.Group)) && available;
			}
		}
	}
}
