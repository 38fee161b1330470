namespace Daldevel.RemoteDesktopManager
{
	public class MenuItemEx : BaseMenuItem
	{
		/// <summary>The item is on (checked) or off.</summary>
		public bool MultiState
		{
			get { return Checked; }
			set { Checked = value; }
		}
	}
}
