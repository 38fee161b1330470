using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralGeneralViewController")]
	public class BatchEditGeneralGeneralViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideDisplay;
		private bool overrideGroup;
		private bool overrideImage;
		private bool overrideClipboard;

		public BatchEditGeneralGeneralViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralGeneralViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralGeneralViewController() : base(nameof(BatchEditGeneralGeneralViewController))
		{
		}

		[Export("overrideDisplay")]
		public bool OverrideDisplay
		{
			get { return this.overrideDisplay; }
			set { this.SetOverride(ref this.overrideDisplay, value, "overrideDisplay"); }
		}

		[Export("overrideGroup")]
		public bool OverrideGroup
		{
			get { return this.overrideGroup; }
			set { this.SetOverride(ref this.overrideGroup, value, "overrideGroup"); }
		}

		[Export("overrideImage")]
		public bool OverrideImage
		{
			get { return this.overrideImage; }
			set { this.SetOverride(ref this.overrideImage, value, "overrideImage"); }
		}

		[Export("overrideClipboard")]
		public bool OverrideClipboard
		{
			get { return this.overrideClipboard; }
			set { this.SetOverride(ref this.overrideClipboard, value, "overrideClipboard"); }
		}
	}
}
