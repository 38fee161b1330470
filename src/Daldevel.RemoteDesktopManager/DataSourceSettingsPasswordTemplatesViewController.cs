using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceSettingsPasswordTemplatesViewController")]
	public class DataSourceSettingsPasswordTemplatesViewController : BaseDataSourceSettingsViewController
	{
		public DataSourceSettingsPasswordTemplatesViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DataSourceSettingsPasswordTemplatesViewController(NSCoder coder) : base(coder)
		{
		}

		public DataSourceSettingsPasswordTemplatesViewController() : base("DataSourceSettingsPasswordTemplatesView", NSBundle.MainBundle)
		{
		}
	}
}
