using System;
using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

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

		/// <summary>The box of each override, beside the display mode and monitor, the folder, the image and the clipboard box.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.lblDisplay, "overrideDisplay");
			this.AddPopup("AvailableDisplayModes", "DisplayModeValue");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.gbMonitors }, "DisplayMonitor");
			this.AddBox(UIResources.gbFolder, "overrideGroup");
			this.AddControl(new NSTextField { PlaceholderString = UIResources.gbFolder }, "Group");
			this.AddBox(UIResources.lblImage, "overrideImage");
			this.AddControl(new NSImageView(), "Image");
			this.AddBox(UIResources.mnuClipboard, "overrideClipboard");
			this.AddBox(UIResources.lblAllowClipboard, "connectionOverride.AllowClipboard");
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
