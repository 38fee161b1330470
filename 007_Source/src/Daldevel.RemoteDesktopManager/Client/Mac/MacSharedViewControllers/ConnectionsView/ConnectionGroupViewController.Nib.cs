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
			var credentialModes = new NSPopUpButton();
			credentialModes.Bind("content", ConnectionModel, "AvailableCredentialModes", ObjectHelper.NSDictionaryEmpty);
			credentialModes.Bind("contentValues", ConnectionModel, "AvailableCredentialModes.Text", ObjectHelper.NSDictionaryEmpty);
			credentialModes.Bind("selectedObject", ConnectionModel, "CredentialSourceModeValue", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(credentialModes);
			butJump.Target = this;
			butJump.Action = new Selector("butJumpClick:");

			var shownWhen = new NSDictionary(AppkitConstants.NSValueTransformerNameBindingOption, AppkitConstants.NSNegateBooleanTransformerName);
			foreach (var button in new[] { (UIResources.butBrowseCredentials, "butBrowseCredentialsList:", "showCredentialsPopup"), (UIResources.butChangeCredentialsFolder, "butChangeCredentialsGroupClick:", "showCredentialsGroup"), (UIResources.butSetEmbeddedCredentials, "butSetEmbeddedCredentialsClick:", "showSetEmbeddedCredentials"), (UIResources.butChangeEmbeddedCredentials, "butChangeEmbeddedCredentialsClick:", "showEmbeddedCredentials"), (UIResources.butMyCredentials, "butMyCredentialsClick:", "showMyCredentials"), (UIResources.butSelectFromList, "butSelectFromListClick:", "showSelectFromList"), (UIResources.butClear, "butDeleteSelectedLastPassClick:", "showDeleteSelectedLastPass") })
			{
				var control = new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this };
				control.Bind("hidden", this, button.Item3, shownWhen);
				View.AddSubview(control);
			}

			var credentials = new NSPopUpButton();
			credentials.Bind("content", ConnectionModel, "AvailableCredentials", ObjectHelper.NSDictionaryEmpty);
			credentials.Bind("contentValues", ConnectionModel, "AvailableCredentials.Name", ObjectHelper.NSDictionaryEmpty);
			credentials.Bind("selectedObject", ConnectionModel, "CredentialConnection", ObjectHelper.NSDictionaryEmpty);
			credentials.Bind("hidden", this, "showCredentialsPopup", shownWhen);
			var search = new NSTextField { PlaceholderString = UIResources.lblPrivateVaultSearchString };
			search.Bind("value", ConnectionModel, "CredentialPrivateVaultSearchString", ObjectHelper.NSDictionaryEmpty);
			search.Bind("hidden", this, "privateVaultSearch", shownWhen);
			View.AddSubview(credentials);
			View.AddSubview(search);
		}
	}
}
