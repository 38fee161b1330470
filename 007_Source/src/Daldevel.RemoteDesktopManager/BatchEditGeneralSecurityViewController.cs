using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralSecurityViewController")]
	public class BatchEditGeneralSecurityViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideGeneral;
		private bool overridePermission;
		private bool overrideTemplates;

		public BatchEditGeneralSecurityViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralSecurityViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralSecurityViewController() : base(nameof(BatchEditGeneralSecurityViewController))
		{
		}

		[Export("overrideGeneral")]
		public bool OverrideGeneral
		{
			get { return this.overrideGeneral; }
			set { this.SetOverride(ref this.overrideGeneral, value, "overrideGeneral"); }
		}

		[Export("overridePermission")]
		public bool OverridePermission
		{
			get { return this.overridePermission; }
			set { this.SetOverride(ref this.overridePermission, value, "overridePermission"); }
		}

		[Export("overrideTemplates")]
		public bool OverrideTemplates
		{
			get { return this.overrideTemplates; }
			set { this.SetOverride(ref this.overrideTemplates, value, "overrideTemplates"); }
		}
	}
}
