// Base of the settings pages: the name a page proposes for an entry whose name the user left empty.
namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseSettingsViewController
	{
		/// <summary>
		/// The name the entry takes when the user gives none, made from the page's values (a vault account's
		/// resource and name...); empty when the page has nothing to propose.
		/// </summary>
		public virtual string DefaultName
		{
			get { return string.Empty; }
		}
	}
}
