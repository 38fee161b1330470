/*
 * Builds the POP3 settings tab. It mirrors the IMAP tab but loads the POP3TabView nib and binds
 * the port to the POP3 settings. The base LoadView has to run before the bindings are made,
 * because it is what connects the pvPassword and psPort outlets.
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
	[Register("POP3TabView")]
	public class POP3TabView : BaseView
	{
		public POP3TabView(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public POP3TabView(NSCoder coder) : base(coder)
		{ }

		private void ReleaseDesignerOutlets()
		{

		}
	}

	[Register("POP3TabViewController")]
	public class POP3TabViewController : BaseSettingsViewController
	{
		public POP3TabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public POP3TabViewController(NSCoder coder) : base(coder)
		{ }

		public POP3TabViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "POP3TabView", NSBundle.MainBundle)
		{
		}

		[Outlet]
		private PortSelectorView psPort { get; set; }

		[Outlet]
		private RDMPasswordView pvPassword { get; set; }

		/// <summary>
		/// Disposes and nulls both outlets. An outlet that is still null is skipped.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (this.pvPassword != null)
			{
				this.pvPassword.Dispose();
				this.pvPassword = null;
			}

			if (this.psPort != null)
			{
				this.psPort.Dispose();
				this.psPort = null;
			}
		}

		new public POP3TabView View
		{
			get
			{
				return (POP3TabView)base.View;
			}
		}

		public override void LoadView()
		{
			base.LoadView();

			// The option button is hidden and only the show/hide toggle stays.
			pvPassword.ShowOptionButton = false;
			pvPassword.ShowToggleButton = true;

			// A continuous-update value of 1 pushes every edit straight into DataEntry.Password.
			// The tooltip comes from this controller's placeholderPassword key.
			pvPassword.TextField.Bind("value", this.ConnectionModel.DataEntry, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
			pvPassword.TextField.Bind("toolTip", this, "placeholderPassword", null);
			pvPassword.Bind("hasError", this.ConnectionModel, "HasPasswordError", null);

			// The port is bound by key path to DataEntry.POP3Settings.Port, so the selector reads
			// and writes it on the model.
			this.psPort.Bind("port", this.ConnectionModel, "DataEntry.POP3Settings.Port", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
		}
	}
}
