/*
 * Registers a view class with the Objective-C runtime under a fixed name.
 */
using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceSettingsFavoritesView")]
	public class DataSourceSettingsFavoritesView : Client.BaseView
	{
		public DataSourceSettingsFavoritesView(IntPtr handle) : base(handle)
		{
		}

		/// <summary>
		/// Called when the view is decoded from an archived nib.
		/// </summary>
		[Export("initWithCoder:")]
		public DataSourceSettingsFavoritesView(NSCoder coder) : base(coder)
		{
		}
	}
}
