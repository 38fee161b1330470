namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchItemComboTextViewController
	{
		/// <summary>The nib's popup of the search expressions, combo box of the values (hosts, domains, OS or contacts) and case sensitive box.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			AddTextControls(true);
		}
	}
}
