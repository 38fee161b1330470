using System;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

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

		/// <summary>The box of the override.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.gbLogs, "overrideLogs");
		}

		[Export("overrideLogs")]
		public bool OverrideLogs
		{
			get { return this.overrideLogs; }
			set { this.SetOverride(ref this.overrideLogs, value, "overrideLogs"); }
		}
	}
}
