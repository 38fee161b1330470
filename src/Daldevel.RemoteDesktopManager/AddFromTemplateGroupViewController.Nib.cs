using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AddFromTemplateGroupViewController
	{
		/// <summary>The nib's field of the folder the template group's entries are added in, bound to its name.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var group = new NSTextField { PlaceholderString = UIResources.gbFolder };
			group.Bind("value", this, "groupName", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(group);
		}
	}
}
