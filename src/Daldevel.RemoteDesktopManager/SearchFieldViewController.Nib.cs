namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchFieldViewController
	{
		/// <summary>The nib's popup of the fields a criterion searches.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			View.AddSubview(NibPopups.Popup(this, "searchItemTypes", this, "selectedSearchItem"));
		}
	}
}
