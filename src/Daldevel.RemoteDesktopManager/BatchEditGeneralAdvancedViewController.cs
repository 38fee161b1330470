using System;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditGeneralAdvancedViewController")]
	public class BatchEditGeneralAdvancedViewController : BaseBatchEditGeneralViewController
	{
		private bool overrideAllowOpenMultiple;
		private bool overrideUsernameFormat;

		public BatchEditGeneralAdvancedViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditGeneralAdvancedViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditGeneralAdvancedViewController() : base(nameof(BatchEditGeneralAdvancedViewController))
		{
		}

		/// <summary>The box of each override, beside the popups of the multiple sessions setting and the user name format.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.AddBox(UIResources.lblAllowMultipleConnectionPerSession, "overrideAllowOpenMultiple");
			this.AddPopup("AvailableDefaultBooleans", "AllowMultipleConnectionsValue");
			this.AddBox(UIResources.lblUserNameFormat, "overrideUsernameFormat");
			this.AddPopup("AvailableUserNameFormats", "UserNameFormatValue");
		}

		[Export("overrideAllowOpenMultiple")]
		public bool OverrideAllowOpenMultiple
		{
			get { return this.overrideAllowOpenMultiple; }
			set { this.SetOverride(ref this.overrideAllowOpenMultiple, value, "overrideAllowOpenMultiple"); }
		}

		[Export("overrideUsernameFormat")]
		public bool OverrideUsernameFormat
		{
			get { return this.overrideUsernameFormat; }
			set { this.SetOverride(ref this.overrideUsernameFormat, value, "overrideUsernameFormat"); }
		}
	}
}
