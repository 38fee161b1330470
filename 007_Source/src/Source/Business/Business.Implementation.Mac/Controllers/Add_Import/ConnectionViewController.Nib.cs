using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionViewController
	{
		/// <summary>The nib's name field, the popups of the credential source and display mode, and its buttons: the folder's and the credentials' Browse and the others of the credentials.</summary>
		public override void LoadView()
		{
			base.LoadView();
			if (ConnectionModel == null)
			{
				return;
			}

			txtName.PlaceholderString = IsTemplateMode ? UIResources.lblTemplateName : UIResources.lblName;
			txtName.Bind("value", ConnectionModel, "Name", ObjectHelper.NSDictionaryEmpty);
			var credentialModes = new NSPopUpButton();
			credentialModes.Bind("content", ConnectionModel, "AvailableCredentialModes", ObjectHelper.NSDictionaryEmpty);
			credentialModes.Bind("contentValues", ConnectionModel, "AvailableCredentialModes.Text", ObjectHelper.NSDictionaryEmpty);
			credentialModes.Bind("selectedObject", ConnectionModel, "CredentialSourceModeValue", ObjectHelper.NSDictionaryEmpty);
			credentialModes.Bind("enabled", this, "canChangeCredentialsMode", ObjectHelper.NSDictionaryEmpty);
			var displayModes = new NSPopUpButton();
			displayModes.Bind("content", this, "availableDisplayModes", ObjectHelper.NSDictionaryEmpty);
			displayModes.Bind("contentValues", this, "availableDisplayModes.Text", ObjectHelper.NSDictionaryEmpty);
			displayModes.Bind("selectedObject", ConnectionModel, "DisplayModeValue", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(credentialModes);
			View.AddSubview(displayModes);

			foreach (var button in new[] { (btnBrowseCredentials, UIResources.butBrowseCredentials, "butBrowseCredentialsClick:"), (butChangeCredentialsGroup, UIResources.butChangeCredentialsFolder, "butChangeCredentialsGroupClick:"), (butSetEmbeddedCredential, UIResources.butSetEmbeddedCredentials, "butSetEmbeddedCredentialClick:"), (butChangeEmbeddedCredential, UIResources.butChangeEmbeddedCredentials, "butChangeEmbededCredentialClick:"), (butMyCredentials, UIResources.butMyCredentials, "butMyCredentialsClick:"), (btnSelectFromList, UIResources.butSelectFromList, "btnSelectFromList_Click:"), (btnDeleteSelectedLastPass, UIResources.butClear, "btnDeleteSelectedLastPass_Click:") })
			{
				button.Item1.Title = button.Item2;
				button.Item1.Target = this;
				button.Item1.Action = new Selector(button.Item3);
			}

			butJump.Target = this;
			butJump.Action = new Selector("butJumpClick:");

			var privileged = new NSButton { Title = UIResources.butBrowsePrivilegedAccounts, Action = new Selector("butBrowsePrivilegedAccessesClick:"), Target = this };
			privileged.Bind("hidden", this, "privilegedAccount", new NSDictionary(AppkitConstants.NSValueTransformerNameBindingOption, AppkitConstants.NSNegateBooleanTransformerName));
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
			View.AddSubview(privileged);
		}
	}
}
