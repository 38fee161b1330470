using System;
using AppKit;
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

		/// <summary>The box of the override, beside the comment and warning settings of the opening and closing.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.gbLogs, "overrideLogs");
			this.AddBox(UIResources.lblOpenCommentIsRequired, "connectionOverride.OpenCommentIsRequired");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.lblOpenCommentPrompt }, "OpenCommentPrompt");
			this.AddBox(UIResources.lblWarnIfAlreadyOpened, "connectionOverride.WarnIfAlreadyOpened");
			this.AddBox(UIResources.lblCloseCommentIsRequired, "connectionOverride.CloseCommentIsRequired");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.lblCloseCommentPrompt }, "CloseCommentPrompt");
		}

		[Export("overrideLogs")]
		public bool OverrideLogs
		{
			get { return this.overrideLogs; }
			set { this.SetOverride(ref this.overrideLogs, value, "overrideLogs"); }
		}
	}
}
