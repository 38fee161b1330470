using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseSettingsViewController
	{
		private bool _enableSettings = true;

		/// <summary>
		/// The page's settings can be changed (false while they are given from elsewhere, a template or a parent).
		/// </summary>
		[Export("enableSettings")]
		public bool EnableSettings
		{
			get { return _enableSettings; }
			set
			{
				WillChangeValue("enableSettings");
				_enableSettings = value;
				DidChangeValue("enableSettings");
			}
		}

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
