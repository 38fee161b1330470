using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public class CertificateTrustPanel
	{
		private static readonly CertificateTrustPanel shared = new CertificateTrustPanel();

		public static CertificateTrustPanel SharedCertificateTrustPanel
		{
			get { return shared; }
		}

		public string DefaultButtonTitle { get; set; }

		public string AlternateButtonTitle { get; set; }

		/// <summary>Shows the message about the trust (a SecTrust handle); 1 when the user continues, 0 otherwise.</summary>
		public int RunModal(IntPtr trust, string message)
		{
			var buttons = new[] { DefaultButtonTitle ?? UIResources.butContinue, AlternateButtonTitle ?? UIResources.butCancel };

			return DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, null, null, buttons) == 0 ? 1 : 0;
		}
	}
}
