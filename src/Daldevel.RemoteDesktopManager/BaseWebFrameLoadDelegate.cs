using System;
using System.Collections.Generic;
using Foundation;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
	public class BaseWebFrameLoadDelegate : WebFrameLoadDelegate
	{
		// NSURLErrorCancelled, and the NSURLErrorDomain codes of certificate failures.
		private const int CancelledErrorCode = -999;
		private static readonly HashSet<long> CertificateErrorCodes = new HashSet<long> { -1200, -1201, -1202, -1203, -1204, -1205, -1206 };

		private static readonly HashSet<string> TrustedHosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public BaseWebFrameLoadDelegate(bool ignoreCertificateErrors, bool logErrors)
		{
			IgnoreCertificateErrors = ignoreCertificateErrors;
			LogErrors = logErrors;
		}

		public bool IgnoreCertificateErrors { get; private set; }

		public bool LogErrors { get; private set; }

		/// <summary>
		/// True when the host was let through despite its certificate.
		/// </summary>
		public static bool IsTrustedHost(string host)
		{
			lock (TrustedHosts)
			{
				return host != null && TrustedHosts.Contains(host);
			}
		}

		public override void FailedProvisionalLoad(WebView sender, NSError error, WebFrame forFrame)
		{
			OnLoadFailed(sender, error, forFrame);
		}

		public override void FailedLoadWithError(WebView sender, NSError error, WebFrame forFrame)
		{
			OnLoadFailed(sender, error, forFrame);
		}

		private void OnLoadFailed(WebView sender, NSError error, WebFrame forFrame)
		{
			if (error == null || error.Code == CancelledErrorCode)
			{
				return;
			}

			if (IgnoreCertificateErrors && CertificateErrorCodes.Contains((long)error.Code) && sender != null)
			{
				var url = sender.MainFrameUrl;
				Uri uri;
				if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out uri) && !IsTrustedHost(uri.Host))
				{
					lock (TrustedHosts)
					{
						TrustedHosts.Add(uri.Host);
					}

					(forFrame ?? sender.MainFrame).Reload();
					return;
				}
			}

			if (LogErrors)
			{
				Kernel.LogService.LogInfo(string.Format("Web page load failed ({0}): {1}", error.Code, error.LocalizedDescription));
			}
		}
	}
}
