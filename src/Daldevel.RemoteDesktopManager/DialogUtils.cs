using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager
{
	public static class DialogUtils
	{
		/// <summary>
		/// The server's certificate is not trusted: the user may connect this one time anyway, else the connection is refused.
		/// </summary>
		public static SslCertificateVerifyResponse HandleSslCertificateVerify(object sender, SslCertificateVerifyCode code, X509Certificate certificate)
		{
			var result = SslCertificateVerifyResponse.Disable;
			Kernel.UIService.Invoke(() =>
			{
				var subject = certificate == null ? string.Empty : certificate.Subject;
				var question = string.Format("The certificate of the server ({0}) is not trusted: {1}. Connect anyway?", subject, code);
				if (Kernel.UIService.ShowYesNoQuestionMessage(question) == DialogResult.Yes)
				{
					result = SslCertificateVerifyResponse.AllowOneTime;
				}
			});

			return result;
		}
	}
}
