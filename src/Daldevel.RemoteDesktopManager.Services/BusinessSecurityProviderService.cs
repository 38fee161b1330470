/*
 * Drives the configuration dialogs for certificate and shared-password security providers and
 * turns the user's choice into a serialized configuration string wrapped in a
 * SecurityProviderConfigurationResult. The Configure*Provider methods set up a new provider for a
 * data source. The ConfigureClient* methods prompt for the passphrase of an existing
 * configuration, check it and can persist key data. Each method first checks the provider's
 * concrete type, and a mismatch yields null or false rather than a failure result.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using IO = System.IO;
using System.Security;
using Core;
using SecurityProviderConfigurationResult = Daldevel.RemoteDesktopManager.Business.SecurityProviderConfigurationResult;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class BusinessSecurityProviderService : IBusinessSecurityProviderService
    {
        public BusinessSecurityProviderService()
        {
        }

        /// <summary>
        /// Returns null when the provider is not a certificate provider. It returns a failure
        /// result when the dialog is dismissed or the chosen thumbprint resolves to no certificate,
        /// and otherwise a success result holding the serialized configuration.
        /// </summary>
        public SecurityProviderConfigurationResult ConfigureCertificateProvider(ISecurityProvider provider, IConnectionDataSource dataSource)
        {
            var certificateProvider = provider as CertificateSecurityProvider;
            if (certificateProvider == null)
            {
                return null;
            }

            var form = new SecurityProviderCertificateViewController();

            if (DialogHelper.RunSheetForController(form) == DialogResult.OK)
            {
                var configuration = new CertificateSecurityProviderConfiguration();
                configuration.Thumbprint = form.Thumbprint;

                // A fresh key is generated for each accepted dialog. It is encrypted against the
                // certificate into Hash and also kept on the provider as a Base64 SecureKey, so
                // both come from the same key.
                var key = Kernel.EncryptionService.GenerateKey();

                // Make sure that the selected certificate is valid
                var certificate = CertificateSecurityProvider.FindCertificate(configuration);
                // The provider is left unchanged on this path, since Configuration and SecureKey
                // are only assigned once the certificate is found.
                if (certificate == null)
                    return new SecurityProviderConfigurationResult(dataSource, false);

                configuration.Hash = CertificateSecurityProvider.EncryptHash(key, certificate);

                // Assigned before serialization, so the returned string carries the same
                // Thumbprint and Hash that the provider now holds.
                certificateProvider.Configuration = configuration;

                string configurationString = SerializationManager.SaveObjectToString(configuration);
                certificateProvider.SecureKey = StringUtils.ToSecureString(Convert.ToBase64String(key));

                return new SecurityProviderConfigurationResult(dataSource, true, configurationString);
            }

            return new SecurityProviderConfigurationResult(dataSource, false);
        }

        /// <summary>
        /// Allows five passphrase attempts. Cancel returns false at once, and each wrong entry
        /// shows an invalid-passphrase message before the next prompt.
        /// </summary>
        public bool ConfigureClientSharedPasswordProvider(ISecurityProvider provider, IConnectionDataSource dataSource, object configuration, bool persist = true)
        {
            var sharedProvider = provider as SharedPasswordSecurityProvider;
            if (sharedProvider == null)
            {
                return false;
            }

            if (!(configuration is SharedPasswordSecurityProviderConfiguration sharedPasswordConfiguration))
            {
                return false;
            }

            for (int i = 0; i < 5; i++)
            {
                ISharePasswordResult sharePasswordResult = Kernel.UIService.ShowSharePasswordPrompt();
                if (sharePasswordResult.Canceled) { return false; }

                // The stamp is the unsalted derived password as Base64, so the same passphrase
                // always gives the same stamp to validate and store.
                var stamp = Convert.ToBase64String(AdvancedEncryptionManager.DerivePasswordWithoutSalt(sharePasswordResult.Passphrase));

                if (sharedProvider.Validate(sharedPasswordConfiguration, StringUtils.ToSecureString(stamp), false))
                {
                    // With persist false the check still succeeds, but nothing is saved for the
                    // data source.
                    if (persist) SharedPasswordSecurityProvider.SaveKeyData(dataSource, stamp, false);

                    return true;
                }
                else
                {
                    Kernel.UIService.UserInteractive(MsgResources.ThePassphraseEnteredIsInvalid);
                }
            }

            // Reached only after five invalid passphrases.
            return false;
        }

        /// <summary>
        /// Uses the same five-attempt loop as the non-legacy method. Here validation compares the
        /// prepared passphrase with the configuration's PassphraseStamp, and persisting saves the
        /// entered passphrase rather than a derived stamp.
        /// </summary>
        public bool ConfigureClientSharedPasswordProviderLegacy(ISecurityProvider provider, IConnectionDataSource dataSource, object configuration, bool persist = true)
        {
            var sharedProvider = provider as SharedPasswordSecurityProviderLegacy;
            if (sharedProvider == null)
            {
                return false;
            }

            if (!(configuration is SharedPasswordSecurityProviderConfigurationLegacy sharedPasswordConfiguration))
            {
                return false;
            }

            for (int i = 0; i < 5; i++)
            {
                ISharePasswordResult sharePasswordResult = Kernel.UIService.ShowSharePasswordPrompt();
                if (sharePasswordResult.Canceled) { return false; }

                if (SharedPasswordSecurityProviderLegacy.Validate(sharedPasswordConfiguration.PassphraseStamp, SharedPasswordSecurityProviderLegacy.PreparePassphrase(sharePasswordResult.Passphrase)))
                {
                    if (persist) SharedPasswordSecurityProviderLegacy.SaveKeyData(dataSource, sharePasswordResult.Passphrase);

                    return true;
                }
                else
                {
                    Kernel.UIService.UserInteractive(MsgResources.ThePassphraseEnteredIsInvalid);
                }
            }

            return false;
        }

        /// <summary>
        /// Only the provider's type is checked, and the provider is not modified. On OK the
        /// password builds a new configuration, and the result carries both that password and its
        /// serialized form.
        /// </summary>
        public SecurityProviderConfigurationResult ConfigureSharedPasswordProvider(ISecurityProvider provider, IConnectionDataSource dataSource)
        {
            var sharedProvider = provider as SharedPasswordSecurityProvider;
            if (sharedProvider == null)
            {
                return null;
            }

            var form = new SecurityProviderSharePasswordViewController();

            if (DialogHelper.RunSheetForController(form) == DialogResult.OK)
            {
                var configurationString = SerializationManager.SaveObjectToString(new SharedPasswordSecurityProviderConfiguration(form.Password, true));

                return new SharedPasswordSecurityProviderConfigurationResult(dataSource, form.Password, configurationString, true);
            }

            return new SecurityProviderConfigurationResult(dataSource, false);
        }

        public SecurityProviderConfigurationResult ConfigureSharedPasswordProviderLegacy(ISecurityProvider provider, IConnectionDataSource dataSource)
        {
            var sharedProvider = provider as SharedPasswordSecurityProviderLegacy;
            if (sharedProvider == null)
            {
                return null;
            }

            var form = new SecurityProviderSharePasswordViewController();

            if (DialogHelper.RunSheetForController(form) == DialogResult.OK)
            {
                // Only a stamp of the password goes into the stored configuration, while the
                // provider itself receives the prepared passphrase.
                var stamp = SharedPasswordSecurityProviderLegacy.CreateStamp(form.Password);
                var configurationString = SerializationManager.SaveObjectToString(new SharedPasswordSecurityProviderConfigurationLegacy(stamp));

                sharedProvider.Passphrase = SharedPasswordSecurityProviderLegacy.PreparePassphrase(form.Password);

                return new SharedPasswordSecurityProviderConfigurationResultLegacy(dataSource, form.Password, configurationString);
            }

            return new SecurityProviderConfigurationResult(dataSource, false);
        }

        public void EncryptPassphraseFiles(bool oldApplicationPasswordEncrypt)
        {
        }


        /// <summary>
        /// The data source is not consulted, so every call returns the local application directory.
        /// </summary>
        public string GetConfigurationPath(Business.DataSources.IConnectionDataSource dataSource)
        {
            return FileManager.LocalApplicationDirectory;
        }
    }
}
