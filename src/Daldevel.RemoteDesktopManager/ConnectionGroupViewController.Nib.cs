using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionGroupViewController
	{
		/// <summary>The nib's name and parent folder fields, the popups of the credential source and of the credential, the private vault search, Jump, and the credentials' buttons, each shown when its source takes it.</summary>
		public override void LoadView()
		{
			base.LoadView();

			txtName.PlaceholderString = UIResources.lblName;
			txtName.Bind("value", ConnectionModel, "Name", ObjectHelper.NSDictionaryEmpty);
			cbxGroups.PlaceholderString = UIResources.gbFolder;
			cbxGroups.Bind("value", this, "group", ObjectHelper.NSDictionaryEmpty);
			var credentialModes = NibPopups.Popup(ConnectionModel, "AvailableCredentialModes", ConnectionModel, "CredentialSourceModeValue");
			View.AddSubview(credentialModes);
			butJump.Target = this;
			butJump.Action = new Selector("butJumpClick:");

			foreach (var button in new[] { (UIResources.butBrowseCredentials, "butBrowseCredentialsList:", "showCredentialsPopup"), (UIResources.butChangeCredentialsFolder, "butChangeCredentialsGroupClick:", "showCredentialsGroup"), (UIResources.butSetEmbeddedCredentials, "butSetEmbeddedCredentialsClick:", "showSetEmbeddedCredentials"), (UIResources.butChangeEmbeddedCredentials, "butChangeEmbeddedCredentialsClick:", "showEmbeddedCredentials"), (UIResources.butMyCredentials, "butMyCredentialsClick:", "showMyCredentials"), (UIResources.butSelectFromList, "butSelectFromListClick:", "showSelectFromList"), (UIResources.butClear, "butDeleteSelectedLastPassClick:", "showDeleteSelectedLastPass") })
			{
				var control = new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this };
				control.Bind("hidden", this, button.Item3, ShownWhen);
				View.AddSubview(control);
			}

			var credentials = NibPopups.Popup(ConnectionModel, "AvailableCredentials", ConnectionModel, "CredentialConnection", "Name");
			credentials.Bind("hidden", this, "showCredentialsPopup", ShownWhen);
			View.AddSubview(credentials);
			View.AddSubview(PrivateVaultSearchField());
		}
	}
}
