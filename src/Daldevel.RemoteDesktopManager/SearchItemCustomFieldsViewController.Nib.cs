using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchItemCustomFieldsViewController
	{
		/// <summary>The nib's popup of the custom fields, then those of a text criterion.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			var fields = new NSPopUpButton();
			fields.Bind("content", this, "customComboContent", ObjectHelper.NSDictionaryEmpty);
			fields.Bind("selectedValue", this, "customComboSelectedValue", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(fields);
			AddTextControls();
		}
	}
}
