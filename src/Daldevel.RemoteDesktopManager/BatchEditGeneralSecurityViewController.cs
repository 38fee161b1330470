/*
 * Backs a batch-edit panel for general security settings. It holds three override flags that Cocoa
 * bindings reach through their exported key names. AwakeFromNib registers a check box for each
 * flag and for two connection-override key paths, then a popup for the password-template usage,
 * all through base-class helpers keyed by those strings.
 */
using System;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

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

		/// <summary>The box of each override, beside the password variable and clipboard boxes and the password template usage.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// The keys overrideGeneral, overridePermission and overrideTemplates match the Export
			// names of the properties below, which ties each box to its flag.
			this.AddBox(UIResources.gbGeneral, "overrideGeneral");
			this.AddBox(UIResources.lblAllowPasswordVariable, "connectionOverride.AllowPasswordVariable");
			this.AddBox(UIResources.lblAllowClipboard, "connectionOverride.AllowClipboard");
			this.AddBox(UIResources.gbPermissions, "overridePermission");
			this.AddBox(UIResources.gbPasswordTemplates, "overrideTemplates");
			this.AddPopup("Security.PasswordComplexityUsages", "Security.PasswordComplexityUsageValue");
		}

		[Export("overrideGeneral")]
		public bool OverrideGeneral
		{
			get { return this.overrideGeneral; }
			// Each setter passes its backing field by reference to SetOverride, together with its
			// own key. That key has to stay in step with the Export name above it.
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
