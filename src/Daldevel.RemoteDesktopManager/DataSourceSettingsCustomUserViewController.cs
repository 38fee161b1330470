using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceSettingsCustomUserViewController")]
	public class DataSourceSettingsCustomUserViewController : BaseDataSourceSettingsViewController
	{
		public DataSourceSettingsCustomUserViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DataSourceSettingsCustomUserViewController(NSCoder coder) : base(coder)
		{
		}

		public DataSourceSettingsCustomUserViewController() : base("DataSourceSettingsCustomUserView", NSBundle.MainBundle)
		{
		}
	}
}
