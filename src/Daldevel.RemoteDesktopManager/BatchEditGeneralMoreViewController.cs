using System;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralMoreViewController")]
	public class BatchEditGeneralMoreViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideDescription;
		private bool overrideKeywords;
		private bool overrideExpiration;
		private bool expires = true;

		public BatchEditGeneralMoreViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralMoreViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralMoreViewController() : base(nameof(BatchEditGeneralMoreViewController))
		{
		}

		/// <summary>The box of each override, beside the description, the keywords, and the expires box and date.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.lblDescription, "overrideDescription");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.lblDescription }, "ConnectionDescription");
			this.AddBox(UIResources.lblKeywords, "overrideKeywords");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.lblKeywords }, "MetaInformation.Keywords");
			this.AddBox(UIResources.lblExpiration, "overrideExpiration");
			this.AddBox(UIResources.lblExpires, "expires");
			this.AddControl(new NSDatePicker(), "MetaInformation.Expiration");
		}

		[Export("overrideDescription")]
		public bool OverrideDescription
		{
			get { return this.overrideDescription; }
			set { this.SetOverride(ref this.overrideDescription, value, "overrideDescription"); }
		}

		[Export("overrideKeywords")]
		public bool OverrideKeywords
		{
			get { return this.overrideKeywords; }
			set { this.SetOverride(ref this.overrideKeywords, value, "overrideKeywords"); }
		}

		[Export("overrideExpiration")]
		public bool OverrideExpiration
		{
			get { return this.overrideExpiration; }
			set { this.SetOverride(ref this.overrideExpiration, value, "overrideExpiration"); }
		}

		/// <summary>True to give the entries the expiration date; false to take their expiration off.</summary>
		[Export("expires")]
		public bool Expires
		{
			get { return this.expires; }
			set { this.SetOverride(ref this.expires, value, "expires"); }
		}
	}
}
