/*
 * Lets the user pick a keychain identity for the certificate security provider and keeps its
 * thumbprint as the dialog's value. The select button gathers all keychain identities, keeps those
 * with both a certificate and a private key, and sorts them by friendly name. It then shows them
 * in a shared choose-identity sheet, whose end callback stores the chosen identity's thumbprint.
 * Each thumbprint change re-evaluates the OK button, and OnBeforeOKClick re-checks the thumbprint
 * against the keychain before the dialog may close.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Client.Controls;
using Core.Graphics;
using System.Security.Cryptography.X509Certificates;
using CoreGraphics;
using Daldevel.NativeHelper;
using System.Linq;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityProviderCertificateViewController")]
	public class SecurityProviderCertificateViewController : BaseViewController
	{
		[Outlet] HeaderView hvHeaderView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (hvHeaderView != null) { hvHeaderView.Dispose(); hvHeaderView = null; }
		}

		private string _Thumbprint = null;
		/// <summary>
		/// Key-value observable as "thumbprint"; the getter turns null into an empty string, so
		/// callers and the OK check never see null.
		/// </summary>
		[Export("thumbprint")]
		public string Thumbprint
		{
			get
			{
				if (!String.IsNullOrEmpty(this._Thumbprint))
				{
					return this._Thumbprint;
				}
				return String.Empty;
			}
			// The Will/DidChangeValue pair notifies bound observers, and the OK state is refreshed
			// between them so it reflects the new value.
			set
			{
				WillChangeValue("thumbprint");
				this._Thumbprint = value;
				SetOKEnabledState();
				DidChangeValue("thumbprint");
			}
		}

		public new SecurityProviderCertificateView View { get => (SecurityProviderCertificateView)base.View; }

		public SecurityProviderCertificateViewController(IntPtr handle) : base(handle)
		{ }

		[Export("initWithCoder:")]
		public SecurityProviderCertificateViewController(NSCoder coder) : base(coder)
		{ }

		public SecurityProviderCertificateViewController() : base("SecurityProviderCertificateView", NSBundle.MainBundle)
		{ }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Image = ImageResources.RibbonSecurityProviderLarge;
			this.hvHeaderView.Title = UIResources.FrmSecurityProviderCertificate_WizardTitle;

			this.SetOKEnabledState();
		}

		/// <summary>
		/// Runs the base check first, then the two keychain checks in order; the first failure
		/// shows its error and keeps the dialog open.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			if (!KeychainManager.IsValidateCertificate(Thumbprint))
			{
				MessageBox.Error(MsgResources.InvalidCertificateThumbprintSpecified);
				return false;
			}
			if (!KeychainManager.IsCertificateHasPrivateKey(Thumbprint))
			{
				MessageBox.Error(MsgResources.InvalidCertificateNoPrivateKeyFound);
				return false;
			}
			return true;
		}

		[Action("butSelectCertificateClick:")]
		private void SelectCertificateClick(NSObject sender)
		{
			var identities = KeychainHelper.AllIdentitites;
			if(identities == null)
			{
				return;
			}

			// Identities are reduced to native handles, which serve as dictionary keys below and
			// are what the sheet finally receives.
			var nsIdArray = identities.ToManagedArray<NSObject>().Select(x => x.Handle ).ToArray();

			if (nsIdArray.Length == 0)
			{
				return;
			}

			var managedKeychainCertificateName = new Dictionary<IntPtr, KeychainCertificate>();
			foreach(var nsId in nsIdArray)
			{
				var managedKeychainCertificate = KeychainCertificate.FromIdentity(nsId);
				// Only identities that yield both a certificate and a private key are offered,
				// matching what OnBeforeOKClick later requires.
				if(managedKeychainCertificate != null && managedKeychainCertificate.Certificate != null && managedKeychainCertificate.PrivateKey != null)
				{
					managedKeychainCertificateName.Add(nsId, managedKeychainCertificate) ;
				}
			}

			var sortedNsIdArray = managedKeychainCertificateName.OrderBy(x => x.Value.X509Certificate2.FriendlyName).Select(x => x.Key).ToArray();

			// The controller's own handle is passed as the sheet's delegate, so this selector
			// string must match the Export on CreatePanelDidEnd.
			ChooseIdentityPanel.SharedChooseIdentityPanel.BeginSheet(View.Window, Handle, new ObjCRuntime.Selector("createPanelDidEnd:returnCode:contextInfo:"), IntPtr.Zero, NSArray.FromIntPtrs(sortedNsIdArray), UIResources.FrmSecurityProviderCertificate_WizardTitle);
		}

		[Export("createPanelDidEnd:returnCode:contextInfo:")]
		private void CreatePanelDidEnd(NSWindow sheet, int returnCode, IntPtr contextInfo)
		{
			var chooseIdentityPanel = ChooseIdentityPanel.SharedChooseIdentityPanel;
			// A zero identity means nothing was chosen, and the thumbprint is left unchanged.
			if (chooseIdentityPanel.Identity != IntPtr.Zero)
			{
				var identity = Daldevel.NativeHelper.KeychainCertificate.FromIdentity(chooseIdentityPanel.Identity);
				if(identity.X509Certificate2 != null)
				{
					this.Thumbprint = identity.X509Certificate2.Thumbprint;
				}
			}
		}

		/// <summary>
		/// While DialogHost is null this does nothing, and the button keeps whatever state it had.
		/// </summary>
		private void SetOKEnabledState()
		{
			if (this.DialogHost != null)
				this.DialogHost.OKButton.Enabled = !String.IsNullOrEmpty(this.Thumbprint);
		}
	}
}
