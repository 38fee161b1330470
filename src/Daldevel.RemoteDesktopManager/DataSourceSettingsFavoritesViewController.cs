/*
 * A view controller whose parameterless constructor loads a named nib from the main bundle, and
 * whose View property returns the root view as its concrete type.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceSettingsFavoritesViewController")]
	public class DataSourceSettingsFavoritesViewController : BaseDataSourceSettingsViewController
	{
		public DataSourceSettingsFavoritesViewController(IntPtr handle) : base(handle)
		{
			// Only the handle constructor runs Initialize.
			this.Initialize();
		}

		[Export("initWithCoder:")]
		public DataSourceSettingsFavoritesViewController(NSCoder coder) : base(coder)
		{
		}

		public DataSourceSettingsFavoritesViewController() : base("DataSourceSettingsFavoritesView",
			NSBundle.MainBundle)
		{
		}

		public DataSourceSettingsFavoritesView View => (DataSourceSettingsFavoritesView) base.View;
	}
}
