using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ScreenConnectLoginViewController
	{
		/// <summary>The nib's user name and password fields, bound to the login.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new (NSTextField Field, string Key)[] { (new NSTextField { PlaceholderString = UIResources.lblUserName }, "loginName"), (new NSSecureTextField { PlaceholderString = UIResources.lblPassword }, "password") })
			{
				field.Field.Bind("value", this, field.Key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(field.Field);
			}
		}
	}
}
