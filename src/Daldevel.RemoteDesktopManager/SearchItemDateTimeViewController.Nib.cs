using AppKit;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchItemDateTimeViewController
	{
		/// <summary>The nib's popup of the date filters and its pickers of the first and last days (for a custom filter).</summary>
		public override void LoadView()
		{
			base.LoadView();
			View.AddSubview(NibPopups.Popup(this, "dateFilters", this, "selectedDateFilter"));
			foreach (var key in new[] { "startDateTime", "endDateTime" })
			{
				var picker = new NSDatePicker();
				picker.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				picker.Bind("enabled", this, "useCustomDate", ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(picker);
			}
		}
	}
}
