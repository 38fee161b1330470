using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register(nameof(UntrustedCertificateViewController))]
	public class UntrustedCertificateViewController : BaseViewController
	{
		private readonly X509Certificate certificate;
		private readonly NSButton alwaysTrustButton = new NSButton();

		public UntrustedCertificateViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public UntrustedCertificateViewController(NSCoder coder) : base(coder)
		{
		}

		public UntrustedCertificateViewController(X509Certificate certificate)
			: base(nameof(UntrustedCertificateViewController), NSBundle.MainBundle)
		{
			this.certificate = certificate;
		}

		/// <summary>The user chose to trust the certificate from now on, not only this once.</summary>
		public bool AlwaysTrust { get; private set; }

		public override IEnumerable<NSControl> AdditionalDialogControls => new[] { alwaysTrustButton };

		[Export("message")]
		public string Message => string.Format(UIResources.lblTheCertificateForXCouldntBeVerifiedDoYouWantToContinue, certificate?.Subject ?? string.Empty);

		/// <summary>Who issued the certificate, its validity and its fingerprint.</summary>
		[Export("details")]
		public string Details
		{
			get
			{
				if (certificate == null)
				{
					return string.Empty;
				}

				return string.Join(Environment.NewLine, certificate.Issuer, certificate.GetEffectiveDateString() + " - " + certificate.GetExpirationDateString(), certificate.GetCertHashString());
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			DialogHost.OKButton.Title = UIResources.butContinue;

			alwaysTrustButton.Title = UIResources.butAlwaysTrust;
			alwaysTrustButton.BezelStyle = NSBezelStyle.Rounded;
			alwaysTrustButton.SetButtonType(NSButtonType.MomentaryPushIn);
			alwaysTrustButton.Activated += (o, args) =>
			{
				AlwaysTrust = true;
				DialogHost.Close(DialogResult.OK);
			};

			foreach (var key in new[] { "message", "details" })
			{
				var label = NSTextField.CreateLabel(string.Empty);
				label.Bind("value", this, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(label);
			}
		}
	}
}
