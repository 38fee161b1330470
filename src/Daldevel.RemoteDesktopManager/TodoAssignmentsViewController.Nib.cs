using AppKit;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class TodoAssignmentsViewController
	{
		/// <summary>The nib's popup of the statuses, the comment field, and the popup of the users with Current user (shown where the data source has users).</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var statuses = NibPopups.Popup(this, "statuses", this, "currentStatus");
			var comment = new NSTextField { PlaceholderString = UIResources.lblComment };
			comment.Bind("value", this, "comment", ObjectHelper.NSDictionaryEmpty);
			var users = NibPopups.Popup(this, "userNames", this, "currentUserName", "key");
			var currentUser = new NSButton { Title = UIResources.butCurrentUser, Action = new Selector("butCurrentUser_Click:"), Target = this };
			var notSupported = new NSDictionary(Client.AppkitConstants.NSValueTransformerNameBindingOption, Client.AppkitConstants.NSNegateBooleanTransformerName);
			users.Bind("hidden", this, "isUserSupported", notSupported);
			currentUser.Bind("hidden", this, "isUserSupported", notSupported);
			foreach (var control in new NSView[] { statuses, comment, users, currentUser })
			{
				View.AddSubview(control);
			}
		}
	}
}
