using System;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralUserInterfaceViewController")]
	public class BatchEditGeneralUserInterfaceViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideTabTitle;
		private bool overrideSortPriority;
		private bool overridePinEmbeddedMode;

		public BatchEditGeneralUserInterfaceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralUserInterfaceViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralUserInterfaceViewController() : base(nameof(BatchEditGeneralUserInterfaceViewController))
		{
		}

		/// <summary>The box of each override, beside the tab title, the sort priority and the pinned box.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.lblTabTitle, "overrideTabTitle");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.lblTabTitle }, "TabTitle");
			this.AddBox(UIResources.lblSortPriority, "overrideSortPriority");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.lblSortPriority }, "SortPriority");
			this.AddBox(UIResources.lblPinEmbeddedMode, "overridePinEmbeddedMode");
			this.AddBox(UIResources.lblPinned, "connectionOverride.PinEmbeddedMode");
		}

		[Export("overrideTabTitle")]
		public bool OverrideTabTitle
		{
			get { return this.overrideTabTitle; }
			set { this.SetOverride(ref this.overrideTabTitle, value, "overrideTabTitle"); }
		}

		[Export("overrideSortPriority")]
		public bool OverrideSortPriority
		{
			get { return this.overrideSortPriority; }
			set { this.SetOverride(ref this.overrideSortPriority, value, "overrideSortPriority"); }
		}

		[Export("overridePinEmbeddedMode")]
		public bool OverridePinEmbeddedMode
		{
			get { return this.overridePinEmbeddedMode; }
			set { this.SetOverride(ref this.overridePinEmbeddedMode, value, "overridePinEmbeddedMode"); }
		}
	}
}
