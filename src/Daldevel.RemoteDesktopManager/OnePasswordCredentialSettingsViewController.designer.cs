// WARNING
//
// This file has been generated automatically by Xamarin Studio Community to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using System;
using System.CodeDom.Compiler;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("OnePasswordCredentialSettingsViewController")]
	[EditorForTypeDescriptor(typeof(OnePasswordCredentialResolverConnectionTypeDescriptor))]
	partial class OnePasswordCredentialSettingsViewController
	{
		[Outlet]
		private Client.Controls.RDMPasswordView pvPassword { get; set; }


		[Outlet]
		private Client.Controls.RDMPasswordView pvSecretKey { get; set; }


		[Outlet]
		private Client.Controls.RDMPasswordView pvWebPassword { get; set; }


		[Outlet]
		private AppKit.NSTabView tvHostMode { get; set; }


		[Action ("butBrowseDatabaseClick:")]
		partial void butBrowseDatabaseClick (Foundation.NSObject sender);


		[Action ("butBrowseKeyItemClick:")]
		partial void butBrowseKeyItemClick (Foundation.NSObject sender);


		[Action ("butBrowseVaultsClick:")]
		partial void butBrowseVaultsClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (pvPassword != null) {
				pvPassword.Dispose ();
				pvPassword = null;
			}

			if (pvSecretKey != null) {
				pvSecretKey.Dispose ();
				pvSecretKey = null;
			}

			if (pvWebPassword != null) {
				pvWebPassword.Dispose ();
				pvWebPassword = null;
			}

			if (tvHostMode != null) {
				tvHostMode.Dispose ();
				tvHostMode = null;
			}
		}
	}
}
