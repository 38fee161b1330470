using System;
using AppKit;
using Client;
using Client.Controls;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.EmailDataEntrySettings
{
	[Register("SMTPTabViewController")]
	public class SMTPTabViewController : BaseSettingsViewController
	{
		public SMTPTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SMTPTabViewController(NSCoder coder) : base(coder)
		{ }

		public SMTPTabViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "SMTPTabView", NSBundle.MainBundle)
		{
		}

		[Outlet]
		private PortSelectorView psPort { get; set; }

		[Outlet]
		private RDMPasswordView pvPassword { get; set; }

		new public SMTPTabView View
		{
			get
			{
				return (SMTPTabView)base.View;
			}
		}

		public override void LoadView()
		{
			base.LoadView();

			pvPassword.ShowOptionButton = false;
			pvPassword.ShowToggleButton = true;

			pvPassword.TextField.Bind("value", this.ConnectionModel.DataEntry, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
			pvPassword.TextField.Bind("toolTip", this, "placeholderPassword", null);
			pvPassword.Bind("hasError", this.ConnectionModel, "HasPasswordError", null);

			this.psPort.Bind("port", this.ConnectionModel, "DataEntry.SMTPSettings.Port", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.psPort != null)
				{
					this.psPort.Dispose();
					this.psPort = null;
				}

				if (this.pvPassword != null)
				{
					this.pvPassword.Dispose();
					this.pvPassword = null;
				}
			}

			base.Dispose(disposing);
		}
	}
}
