using System;
using System.Linq;
using Amazon;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("S3BucketSettingsViewController")]
	public class S3BucketSettingsViewController : BaseViewController
	{
		private readonly NSTextField nameField = new NSTextField();
		private readonly NSPopUpButton regionPopUp = new NSPopUpButton();
		private readonly NSTextField regionField = new NSTextField();
		private readonly S3ProviderType provider;

		public S3BucketSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public S3BucketSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public S3BucketSettingsViewController(S3ProviderType provider) : base("S3BucketSettingsViewController", NSBundle.MainBundle)
		{
			this.provider = provider;
		}

		/// <summary>The bucket's name.</summary>
		public string Name => nameField.StringValue?.Trim() ?? string.Empty;

		/// <summary>The system name of the bucket's region ("us-east-1").</summary>
		public string Region => provider == S3ProviderType.Amazon
			? regionPopUp.TitleOfSelectedItem ?? RegionEndpoint.USEast1.SystemName
			: regionField.StringValue?.Trim() ?? string.Empty;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			nameField.PlaceholderString = UIResources.lblName;
			View.AddSubview(nameField);

			if (provider == S3ProviderType.Amazon)
			{
				regionPopUp.AddItems(RegionEndpoint.EnumerableAllRegions.Select(r => r.SystemName).ToArray());
				regionPopUp.SelectItemWithTitle(RegionEndpoint.USEast1.SystemName);
				View.AddSubview(regionPopUp);
			}
			else
			{
				View.AddSubview(regionField);
			}
		}

		public override bool OnBeforeOKClick()
		{
			if (string.IsNullOrEmpty(Name))
			{
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
