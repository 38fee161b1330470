using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DefaultCredentialSettingsViewController
	{
		/// <summary>The nib's user name and domain fields, bound to the entry's credentials.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			foreach (var field in new[] { (UIResources.lblUserName, "UserName"), (UIResources.lblDomainName, "Domain") })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", ConnectionModel.Credentials, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}
		}
	}
}
