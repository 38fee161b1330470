/*
 * Designer halves of the partial classes: Register gives each one its Objective-C class name,
 * Outlet properties receive controls connected in the nib, and the Action method receives the
 * browse button's click.
 */
namespace Daldevel.RemoteDesktopManager {
	[global::Foundation.Register ("AppleRemoteDesktopGeneralTabView")]
	public partial class AppleRemoteDesktopGeneralTabView : global::Client.BaseView {
		void ReleaseDesignerOutlets ()
		{
		}
	}

	[global::Foundation.Register ("AppleRemoteDesktopGeneralTabViewController")]
	public partial class AppleRemoteDesktopGeneralTabViewController {
		/// <summary>
		/// Port selector whose Value is bound to VNCPort in AwakeFromNib.
		/// </summary>
		[global::Foundation.Outlet]
		global::Client.Controls.PortSelectorView psPort { get; set; }

		[global::Foundation.Outlet]
		global::Client.Controls.RDMPasswordView pvMsPassword { get; set; }

		[global::Foundation.Action ("butBrowseClick:")]
		partial void butBrowseClick (global::Foundation.NSObject sender);

		/// <summary>
		/// Disposes each outlet and nulls it, so a repeated call skips outlets that are already
		/// released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (pvMsPassword != null) {
				pvMsPassword.Dispose ();
				pvMsPassword = null;
			}

			if (psPort != null) {
				psPort.Dispose ();
				psPort = null;
			}
		}
	}

	[global::Foundation.Register ("AppleRemoteDesktopSettingsTabView")]
	public partial class AppleRemoteDesktopSettingsTabView : global::Client.BaseView {
	}

	[global::Foundation.Register ("AppleRemoteDesktopSettingsTabViewController")]
	public partial class AppleRemoteDesktopSettingsTabViewController {
	}

	[global::Foundation.Register ("ConnectionHistoryView")]
	public partial class ConnectionHistoryView : global::Client.BaseView {
		void ReleaseDesignerOutlets ()
		{
		}
	}
}
