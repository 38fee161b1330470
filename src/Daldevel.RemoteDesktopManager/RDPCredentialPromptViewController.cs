using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDPCredentialPromptViewController")]
	public class RDPCredentialPromptViewController : BaseViewController
	{
		private string _username;
		private string _domain;
		private string _password;
		private string _serverExplanation;

		#region Constructors

		public RDPCredentialPromptViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDPCredentialPromptViewController(NSCoder coder) : base(coder)
		{
		}

		public RDPCredentialPromptViewController(string server) : base(nameof(RDPCredentialPromptViewController), NSBundle.MainBundle)
		{
			Server = server;
		}

		#endregion

		/// <summary>The server the credentials are for.</summary>
		public string Server { get; private set; }

		[Export("username")]
		public string Username
		{
			get { return _username; }
			set
			{
				WillChangeValue("username");
				_username = value;
				DidChangeValue("username");
			}
		}

		[Export("domain")]
		public string Domain
		{
			get { return _domain; }
			set
			{
				WillChangeValue("domain");
				_domain = value;
				DidChangeValue("domain");
			}
		}

		[Export("password")]
		public string Password
		{
			get { return _password; }
			set
			{
				WillChangeValue("password");
				_password = value;
				DidChangeValue("password");
			}
		}

		/// <summary>The sentence above the fields: which server asks.</summary>
		[Export("serverExplanation")]
		public string ServerExplanation
		{
			get { return _serverExplanation; }
			set
			{
				WillChangeValue("serverExplanation");
				_serverExplanation = value;
				DidChangeValue("serverExplanation");
			}
		}

		/// <summary>The sentence naming the server, and the user name, domain and password fields bound to the credentials.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var explanation = NSTextField.CreateLabel(string.Empty);
			explanation.Bind("value", this, "serverExplanation", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(explanation);
			foreach (var field in new (NSTextField Field, string Key)[] { (new NSTextField { PlaceholderString = Properties.UIResources.lblUserName }, "username"), (new NSTextField { PlaceholderString = Properties.UIResources.lblDomainName }, "domain"), (new NSSecureTextField { PlaceholderString = Properties.UIResources.lblPassword }, "password") })
			{
				field.Field.Bind("value", this, field.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field.Field);
			}
		}
	}
}
