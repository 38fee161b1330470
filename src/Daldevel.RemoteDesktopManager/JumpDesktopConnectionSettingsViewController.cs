/*
 * Edits the settings of a Jump Desktop connection. On nib load it binds the port selector and the
 * password field to ConnectionModel.JumpDesktop, then observes that object's protocol. This keeps
 * the vncSelected flag and the default port label in step with the chosen protocol. The observed
 * object is remembered so Dispose can unregister from it, and OnBeforeOKClick refuses while the
 * host is empty.
 */
using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client;
using Daldevel.RemoteDesktopManager.Services;
using Client.Controls;
using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register("JumpDesktopConnectionSettingsViewController")]
	[EditorForTypeDescriptor(typeof(Daldevel.RemoteDesktopManager.Business.JumpDesktopConnectionTypeDescriptor))]
	public partial class JumpDesktopConnectionSettingsViewController : BaseSettingsViewController
	{
		public JumpDesktopConnectionSettingsViewController(IntPtr handle) : base(handle) { }
		[Export("initWithCoder:")]
		public JumpDesktopConnectionSettingsViewController(NSCoder coder) : base(coder) { }

		public JumpDesktopConnectionSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "JumpDesktopConnectionSettingsView", NSBundle.MainBundle) { }


		public new JumpDesktopConnectionSettingsView View { get { return base.View as JumpDesktopConnectionSettingsView; } }

		NSObject observedJumpDesktop;

		/// <summary>
		/// A bindable flag whose change notifications let views bound to vncSelected update.
		/// </summary>
		bool _vncSelected = false;
		[Export("vncSelected")]
		public bool VncSelected {
			get { return _vncSelected; }
			set {
				WillChangeValue("vncSelected");
				_vncSelected = value;
				DidChangeValue("vncSelected");
			}
		}

		[Outlet]
		private PortSelectorView psPort { get; set; }

		[Outlet]
		private RDMPasswordView pvPassword { get; set; }


		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			pvPassword.ShowOptionButton = true;
			pvPassword.ShowToggleButton = true;

			psPort.Bind("Port", ConnectionModel.JumpDesktop, "Port");
			// The continuous-update option writes the password to the model on each edit, not only
			// when editing ends.
			pvPassword.TextField.Bind(new NSString("value"), ConnectionModel.JumpDesktop, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));

			// If the protocol text equals the VNC name, the label shows 5900; any other protocol
			// shows 3389.
			VncSelected = ConnectionModel.JumpDesktop.JumpDesktopProtocolValue.Text == JumpDesktopProtocol.Vnc.GetNameValue();

			if(VncSelected)
				psPort.DefaultPortLabel = 5900;
			else
				psPort.DefaultPortLabel = 3389;

			ConnectionModel.JumpDesktop.AddObserver(this, new NSString("JumpDesktopProtocol"), NSKeyValueObservingOptions.New, IntPtr.Zero);
			// Dispose removes the observer from this stored object, not from whatever
			// ConnectionModel.JumpDesktop returns at that time.
			observedJumpDesktop = ConnectionModel.JumpDesktop;
		}

		protected override void Dispose(bool disposing)
		{
			if (observedJumpDesktop != null)
			{
				observedJumpDesktop.RemoveObserver(this, new NSString("JumpDesktopProtocol"));
				observedJumpDesktop = null;
			}

			base.Dispose(disposing);
		}

		public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
			// Only the protocol key on the current JumpDesktop model is handled here, with the
			// same port choice as AwakeFromNib. Every other notification goes to the base class.
			if (ofObject == ConnectionModel.JumpDesktop)
			{
				if (keyPath == "JumpDesktopProtocol")
				{
					VncSelected = ConnectionModel.JumpDesktop.JumpDesktopProtocolValue.Text == JumpDesktopProtocol.Vnc.GetNameValue();
					if (VncSelected)
						psPort.DefaultPortLabel = 5900;
					else
						psPort.DefaultPortLabel = 3389;
					return;
				}
			}

			base.ObserveValue(keyPath, ofObject, change, context);
		}

		public override bool OnBeforeOKClick()
		{
			// A null or empty host shows the message and returns false, refusing the OK click.
			if (string.IsNullOrEmpty(ConnectionModel.JumpDesktop.Host))
			{
				MessageManager.ShowDialog(Properties.MsgResources.TheHostIsRequired);
				return false;
			}
			return true;
		}

		private void ReleaseDesignerOutlets()
		{
			if (psPort != null)
			{
				psPort.Dispose();
				psPort = null;
			}

			if (pvPassword != null)
			{
				pvPassword.Dispose();
				pvPassword = null;
			}
		}
	}
}
