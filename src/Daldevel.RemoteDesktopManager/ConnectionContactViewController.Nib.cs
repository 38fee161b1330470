using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionContactViewController
	{
		/// <summary>The nib's first name, last name, company, email, Skype and website fields, and its Email, Skype and Website buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();
			if (ConnectionModel == null)
			{
				return;
			}

			txtFirstName.PlaceholderString = UIResources.lblFirstName;
			txtFirstName.Bind("value", ConnectionModel.MetaInformation, "FirstName", ObjectHelper.NSDictionaryEmpty);
			foreach (var field in new[] { (UIResources.lblLastName, "LastName"), (UIResources.lblCompany, "Company"), (UIResources.lblEmailAddress, "Email"), (UIResources.lblSkype, "Skype"), (UIResources.lblWebsite, "Website") })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", ConnectionModel.MetaInformation, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			foreach (var button in new[] { (UIResources.lblEmailAddress, "butEmail_Click:"), (UIResources.lblSkype, "butSkype_Click:"), (UIResources.lblWebsite, "butWebSite_Click:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new Selector(button.Item2), Target = this });
			}
		}
	}
}
