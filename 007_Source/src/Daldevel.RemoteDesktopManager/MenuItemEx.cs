// The menu item of the entry menus built in code, with an on/off state shown as a check mark (MultiState).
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
