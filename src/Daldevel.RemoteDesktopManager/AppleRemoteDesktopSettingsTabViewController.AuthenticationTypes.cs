using System;
using System.Linq;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class AppleRemoteDesktopSettingsTabViewController
	{
		private NSArray _availableVNCAuthentificationType;

		[Export("AvailableVNCAuthentificationType")]
		public NSArray AvailableVNCAuthentificationType
		{
			get
			{
				return _availableVNCAuthentificationType ?? (_availableVNCAuthentificationType = NSArray.FromNSObjects(
					Enum.GetValues(typeof(VNCAuthentificationType)).Cast<object>().Select(v => (NSObject)new EnumValueModel(v)).ToArray()));
			}
		}
	}
}
