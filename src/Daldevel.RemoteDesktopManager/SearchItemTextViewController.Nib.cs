namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchItemTextViewController
	{
		/// <summary>The nib's popup of the search expressions, field of the value and case sensitive box.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			AddTextControls();
		}
	}
}
