/*
 * Drives the Tunnelblick application through AppleScript to connect and disconnect a named
 * configuration. It can also fill in credentials and a passphrase with scripts built from text
 * templates in ManifestManager. Each value placed inside a script goes through
 * EscapeAppleScriptString first. A script error is shown to the user and turned into a false
 * result rather than an exception.
 */
using System;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TunnelblickService : ITunnelblickService, IService
    {
        public TunnelblickService()
        {
        }

        #region Public Properties

        public string ServiceName { get { return "Tunnelblick Service"; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// The connect script runs first. Credential autofill runs only if autofillCredentials is
        /// set and the connect script returned true. The passphrase step runs only if everything
        /// before it succeeded, so the first failing step decides the result.
        /// </summary>
        public bool Connect(string configuration, bool autofillCredentials, string username, string password, bool autofillPassphrase, string passphrase)
        {
            Foundation.NSDictionary errorDictionary;
            var result = new Foundation.NSAppleScript(string.Format("tell application \"Tunnelblick\" to connect \"{0}\" with name and password", EscapeAppleScriptString(configuration))).ExecuteAndReturnError(out errorDictionary);

            if (errorDictionary != null)
            {
                AppleScriptError error = new AppleScriptError(errorDictionary);
                // The message shows the configuration name as given, not the escaped form used in
                // the script.
                Kernel.UIService.ShowErrorMessage(String.Format(MsgResources.CouldNotConnectToTunnelblickConfigurationX, configuration), error.Message);
                return false;
            }

            var isSuccessful = result.BooleanValue;
            if (isSuccessful && autofillCredentials)
            {
                isSuccessful = AuthenticateTunnelblick(configuration, username, password);
            }

            if (isSuccessful && autofillPassphrase)
            {
                isSuccessful = ProvidePassphraseTunnelblick(configuration, passphrase);
            }


            return isSuccessful;
        }


        /// <summary>
        /// Returns the script's boolean result, or false after showing the error when the script
        /// fails.
        /// </summary>
        public bool Disconnect(string configuration)
        {
            Foundation.NSDictionary errorDictionary;
            var result = new Foundation.NSAppleScript(String.Format("tell application \"Tunnelblick\" to disconnect \"{0}\"", EscapeAppleScriptString(configuration))).ExecuteAndReturnError(out errorDictionary);

            if (errorDictionary != null)
            {
                AppleScriptError error = new AppleScriptError(errorDictionary);
                var test = Kernel.UIService.ShowErrorMessage(String.Format(MsgResources.CouldNotDisconnectTunnelblickConfigurationX, configuration), error.Message);
                return false;
            }

            return result.BooleanValue;
        }

        #endregion

        #region Private Methods

        private static bool AuthenticateTunnelblick(string configuration, string username, string password)
        {
            // The template is formatted with 5 followed by the escaped configuration, user name
            // and password.
            var result = new Foundation.NSAppleScript(string.Format(ManifestManager.GetText("AppleScriptTemplateTunnelblickAuth"), 5, EscapeAppleScriptString(configuration), EscapeAppleScriptString(username), EscapeAppleScriptString(password))).ExecuteAndReturnError(out Foundation.NSDictionary errorDictionary);
            if (errorDictionary != null)
            {
                AppleScriptError error = new AppleScriptError(errorDictionary);
                Kernel.UIService.ShowErrorMessage(MsgResources.FailedToAutofillTunnelblickSession, error.Message);
                return false;
            }
            return result.BooleanValue;
        }

        private static bool ProvidePassphraseTunnelblick(string configuration, string passphrase)
        {
            var result = new Foundation.NSAppleScript(string.Format(ManifestManager.GetText("AppleScriptTemplateTunnelblickPassphrase"), 5, EscapeAppleScriptString(configuration), EscapeAppleScriptString(passphrase))).ExecuteAndReturnError(out Foundation.NSDictionary errorDictionary);
            if (errorDictionary != null)
            {
                AppleScriptError error = new AppleScriptError(errorDictionary);
                var test = Kernel.UIService.ShowErrorMessage(MsgResources.FailedToAutofillTunnelblickSession, error.Message);
                return false;
            }

            return result.BooleanValue;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; in the other order the backslash
        /// added before each quote would be doubled too. For example a"b\c becomes a\"b\\c, and
        /// null is returned unchanged.
        /// </summary>
        private static string EscapeAppleScriptString(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        #endregion
    }
}
