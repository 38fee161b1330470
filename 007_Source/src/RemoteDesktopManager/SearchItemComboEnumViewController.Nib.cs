namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchItemComboEnumViewController
	{
		/// <summary>The nib's popup of the values (entry types, statuses, password strengths or server roles).</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			AddComboPopup();
		}
	}
}
