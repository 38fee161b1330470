/*
 * Bridges .NET certificate requests to the macOS keychain through KeychainManager, looking
 * certificates up by thumbprint for finding, validating and private-key decryption.
 */
using Daldevel.NativeHelper;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using System;
using System.Security.Cryptography.X509Certificates;
using Client;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class CertificateService : ICertificateService, IService
    {
        public CertificateService()
        {

        }

        #region Public Properties

        public string ServiceName { get { return "Certificate Service"; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns an empty array both when no keychain certificate matches the thumbprint and when
        /// decryption reports an error, so callers cannot tell the two apart from the result.
        /// </summary>
        public byte[] DecryptData(byte[] data, X509Certificate2 certificate)
        {
            var keychainCertificate = KeychainManager.FindCertificate(certificate.Thumbprint);
            if (keychainCertificate == null)
            {
                return new byte[0];
            }
            NSError error = null;

            // The bytes are passed as Base64 so NSData decodes them back to the same bytes.
            // Decryption uses the keychain private key with OAEP padding and yields a Base64
            // string, which is converted back to bytes below.
            var result = KeychainHelper.DecryptData(new NSData(Convert.ToBase64String(data), NSDataBase64DecodingOptions.IgnoreUnknownCharacters), keychainCertificate.PrivateKey.Handle, SecurityConstants.kSecPaddingOAEPKey, out error);

            if (error != null)
            {
                Kernel.LogService.LogSilentError(error.LocalizedDescription);
                return new byte[0];
            }

            return Convert.FromBase64String(result);
        }

        public X509Certificate2 FindCertificate(CertificateSecurityProviderConfiguration configuration)
        {
            var certificate = KeychainManager.FindCertificate(configuration.Thumbprint);

            if (certificate != null)
            {
                return certificate.Certificate.ToX509Certificate2();
            }

            return null;
        }

        public bool IsValidateCertificate(CertificateSecurityProviderConfiguration configuration)
        {
            return KeychainManager.IsValidateCertificate(configuration.Thumbprint);
        }

        #endregion
    }
}
