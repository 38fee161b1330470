using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class TemplateGroupSettingsViewController
	{
		/// <summary>The template name field, bound to the template's name.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var name = new NSTextField { PlaceholderString = UIResources.lblTemplateName };
			name.Bind("value", this, "templateName", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(name);
		}
	}
}
