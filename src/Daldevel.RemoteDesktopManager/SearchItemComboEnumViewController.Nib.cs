using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchItemComboEnumViewController
	{
		/// <summary>The nib's popup of the values (entry types, statuses, password strengths or server roles).</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			var values = new NSPopUpButton();
			values.Bind("content", this, "comboContent", ObjectHelper.NSDictionaryEmpty);
			values.Bind("selectedValue", this, "comboSelectedValue", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(values);
		}
	}
}
