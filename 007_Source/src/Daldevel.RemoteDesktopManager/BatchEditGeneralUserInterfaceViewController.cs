using System;
using Foundation;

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
