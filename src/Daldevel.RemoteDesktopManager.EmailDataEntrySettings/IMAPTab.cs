/*
 * Builds the IMAP settings tab. The controller loads the IMAPTabView nib, and the nib fills the
 * password and port outlets. LoadView then ties those controls to the connection model through
 * Cocoa bindings. The base LoadView must run first so the outlets exist before they are bound.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.EmailDataEntrySettings
{
	[Register("IMAPTabView")]
	public class IMAPTabView : BaseView
	{
		public IMAPTabView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public IMAPTabView(NSCoder coder) : base(coder)
		{ }

		private void ReleaseDesignerOutlets()
		{

		}
	}

	[Register("IMAPTabViewController")]
	public class IMAPTabViewController : BaseSettingsViewController
	{
		public IMAPTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public IMAPTabViewController(NSCoder coder) : base(coder)
		{ }

		public IMAPTabViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "IMAPTabView", NSBundle.MainBundle)
		{
		}

		[Outlet]
		private PortSelectorView psPort { get; set; }

		[Outlet]
		private RDMPasswordView pvPassword { get; set; }

		/// <summary>
		/// Disposes each outlet's managed wrapper and clears the reference. The null checks skip
		/// outlets that were never connected.
		/// </summary>
		private void ReleaseDesignerOutlets()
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

		new public IMAPTabView View
		{
			get
			{
				return (IMAPTabView)base.View;
			}
		}

		public override void LoadView()
		{
			base.LoadView();

			pvPassword.ShowOptionButton = false;
			pvPassword.ShowToggleButton = true;

			// The continuous-update option is set to 1, so each keystroke is written to
			// DataEntry.Password instead of waiting for editing to end.
			pvPassword.TextField.Bind("value", this.ConnectionModel.DataEntry, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
			pvPassword.TextField.Bind("toolTip", this, "placeholderPassword", null);
			// The error display follows the model's HasPasswordError key.
			pvPassword.Bind("hasError", this.ConnectionModel, "HasPasswordError", null);

			// The key path runs through DataEntry to IMAPSettings.Port, and the selector keeps it
			// in sync as the port changes.
			this.psPort.Bind("port", this.ConnectionModel, "DataEntry.IMAPSettings.Port", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
		}

	}
}
