using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionViewController
	{
		/// <summary>The nib's name label and field, the popups of the credential source, the credential and the display mode with the monitor and the unsupported mode's note, the private vault search and the security group, each shown when it applies, and its buttons: the folder's and the credentials' Browse and the others of the credentials.</summary>
		public override void LoadView()
		{
			base.LoadView();
			if (ConnectionModel == null)
			{
				return;
			}

			txtName.PlaceholderString = IsTemplateMode ? UIResources.lblTemplateName : UIResources.lblName;
			txtName.Bind("value", ConnectionModel, "Name", ObjectHelper.NSDictionaryEmpty);
			var nameLabel = new NSTextField { Editable = false };
			nameLabel.Bind("value", this, "lblNameText", ObjectHelper.NSDictionaryEmpty);
			nameLabel.Bind("textColor", this, "lblNameTextColor", ObjectHelper.NSDictionaryEmpty);
			var credentialModes = NibPopups.Popup(ConnectionModel, "AvailableCredentialModes", ConnectionModel, "CredentialSourceModeValue");
			credentialModes.Bind("enabled", this, "canChangeCredentialsMode", ObjectHelper.NSDictionaryEmpty);
			NibPopups.Popup(ConnectionModel, "AvailableCredentials", ConnectionModel, "CredentialConnection", "Name", cbCredentials);
			var securityGroup = new NSTextField { Editable = false };
			securityGroup.Bind("value", ConnectionModel, "SecurityGroup.Text", ObjectHelper.NSDictionaryEmpty);
			securityGroup.Bind("hidden", this, "isSecurityGroupAvailable", ShownWhen);
			foreach (var control in new NSView[] { nameLabel, credentialModes, PrivateVaultSearchField(), securityGroup }.Concat(DisplayModeControls()))
			{
				View.AddSubview(control);
			}

			foreach (var button in new[] { (btnBrowseCredentials, UIResources.butBrowseCredentials, "butBrowseCredentialsClick:"), (butChangeCredentialsGroup, UIResources.butChangeCredentialsFolder, "butChangeCredentialsGroupClick:"), (butSetEmbeddedCredential, UIResources.butSetEmbeddedCredentials, "butSetEmbeddedCredentialClick:"), (butChangeEmbeddedCredential, UIResources.butChangeEmbeddedCredentials, "butChangeEmbededCredentialClick:"), (butMyCredentials, UIResources.butMyCredentials, "butMyCredentialsClick:"), (btnSelectFromList, UIResources.butSelectFromList, "btnSelectFromList_Click:"), (btnDeleteSelectedLastPass, UIResources.butClear, "btnDeleteSelectedLastPass_Click:") })
			{
				button.Item1.Title = button.Item2;
				button.Item1.Target = this;
				button.Item1.Action = new Selector(button.Item3);
			}

			butJump.Target = this;
			butJump.Action = new Selector("butJumpClick:");

			var privileged = new NSButton { Title = UIResources.butBrowsePrivilegedAccounts, Action = new Selector("butBrowsePrivilegedAccessesClick:"), Target = this };
			privileged.Bind("hidden", this, "privilegedAccount", ShownWhen);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
			View.AddSubview(privileged);
		}
	}
}
