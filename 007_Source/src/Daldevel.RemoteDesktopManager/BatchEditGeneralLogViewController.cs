using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralLogViewController")]
	public class BatchEditGeneralLogViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideLogs;

		public BatchEditGeneralLogViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralLogViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralLogViewController() : base(nameof(BatchEditGeneralLogViewController))
		{
		}

		[Export("overrideLogs")]
		public bool OverrideLogs
		{
			get { return this.overrideLogs; }
			set { this.SetOverride(ref this.overrideLogs, value, "overrideLogs"); }
		}
	}
}
