/*
 * Exposes the application-lock settings held in the static ApplicationLock and runs the sequence
 * that unlocks the application and its data source. EnsureApplicationUnlocked is the entry point.
 * It returns at once when nothing is locked. Otherwise it calls UnlockDataSource, which, when
 * unlocking is delegated to the application, runs the biometry, Yubikey, Google Authenticator and
 * password checks in order before clearing the lock flag. Most members only forward to
 * ApplicationLock, so the lock state is shared through that class. The only instance state is a
 * flag that guards against reentrant unlocking.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class LockService : ILockService
    {
        /// <summary>
        /// Results carrying this code are treated as the user dismissing the prompt: the check
        /// fails without showing a message.
        /// </summary>
        private const int UserCancelErrorCode = -2;
        /// <summary>
        /// When the can-evaluate check reports this code, the user is prompted through
        /// EvaluatePolicy(false, ...) and biometry is retried if that prompt succeeds.
        /// </summary>
        private const int BiometryLockoutErrorCode = -8;
        /// <summary>
        /// Set while EnsureApplicationUnlocked runs, so a reentrant call returns false instead of
        /// starting a second unlock; it is cleared in the finally block.
        /// </summary>
        private bool _unlocking;

        public LockService()
        {

        }

        public bool CanLockApplication
        {
            get { return ApplicationLock.CanLockApplication; }
        }

        public bool CanLockWithApplicationPassword
        {
            get { return ApplicationLock.CanLockWithApplicationPassword; }
        }

        public bool CanLockWithGoogleAuthenticator
        {
            get { return ApplicationLock.CanLockWithGoogleAuthenticator; }
        }

        public bool CanLockWithWindowsPassword
        {
            get { return ApplicationLock.CanLockWithWindowsPassword; }
        }

        public bool CanLockWithYubikey
        {
            get { return ApplicationLock.CanLockWithYubikey; }
        }

        public string GoogleAuthenticatorKey
        {
            get { return ApplicationLock.GoogleAuthenticatorKey; }
            set { ApplicationLock.GoogleAuthenticatorKey = value; }
        }

        public string IntegratedValue
        {
            get { return "Daldevel_RDM_Lock"; }
        }

        public bool IsLocked
        {
            get { return ApplicationLock.IsLocked; }
        }

        public bool ProtectWithFingerprint
        {
            get { return ApplicationLock.ProtectWithFingerprint; }
            set { ApplicationLock.ProtectWithFingerprint = value; }
        }

        public string ServiceName
        {
            get { return "LockService"; }
        }

        public string Yubikey
        {
            get { return ApplicationLock.Yubikey; }
            set { ApplicationLock.Yubikey = value; }
        }

        public void CheckApplicationPasswordPolicy()
        {
            ApplicationLock.CheckApplicationPasswordPolicy();
        }

        public void ClearApplicationLogon()
        {
            ApplicationLock.ClearApplicationLogon();
        }

        /// <summary>
        /// Succeeds without prompting when neither ApplicationLock nor DataSourceManager reports a
        /// lock. Otherwise, once UnlockDataSource passes, a data source that is still locked gets
        /// one unlock attempt.
        /// </summary>
        public bool EnsureApplicationUnlocked(string password)
        {
            if (!IsLocked && !DataSourceManager.IsLocked)
                return true;

            if (_unlocking)
                return false;

            _unlocking = true;
            try
            {
                if (!LockService.UnlockDataSource(password))
                    return false;

                if (DataSourceManager.DataSource != null)
                {
                    if (DataSourceManager.DataSource.IsLocked)
                    {
                        // UnlockDataSource has already cleared the lock flag, so a failed
                        // data-source unlock relocks the application (minimized) instead of
                        // leaving it open.
                        if (!ConnectionManager.DataSource.Unlock())
                        {
                            this.Lock(true);
                            return false;
                        }
                    }
                }

                return true;
            }
            finally
            {
                _unlocking = false;
            }
        }

        /// <summary>
        /// The application is locked if any protection is configured. For example, with an empty
        /// Yubikey, an empty authenticator key, no stored logon, encryption off and fingerprint
        /// off, IsLocked becomes false.
        /// </summary>
        public void EnsureLockedIfNeeded()
        {
            ApplicationLock.IsLocked = !string.IsNullOrEmpty(Yubikey) || !string.IsNullOrEmpty(GoogleAuthenticatorKey) || !string.IsNullOrEmpty(ApplicationLock.ApplicationLogon) || OptionManager.Options.ApplicationPasswordEncrypt || ProtectWithFingerprint;
        }

        public void Lock(bool minimize)
        {
            ApplicationLock.Lock(minimize);
        }

        /// <summary>
        /// The iteration count defaults to 1000 and is passed unchanged to ApplicationLock.
        /// </summary>
        public void SaveApplicationLogon(string password, int nIterations = 1000)
        {
            ApplicationLock.SaveApplicationLogon(password, nIterations);
        }

        /// <summary>
        /// Without delegation, no check runs and the flag is simply cleared. With delegation, the
        /// checks run in order, the first failure returns false, and the flag is cleared only after
        /// all of them pass.
        /// </summary>
        private static bool UnlockDataSource(string appPassword)
        {
            if (ApplicationLock.DelegateUnlockToApplication)
            {
                if (!VerifyApplicationLockWithBiometry())
                    return false;

                if (!SecurityManager.YubikeyDescriptor.ValidateApplicationMode())
                    return false;

                if (!SecurityManager.GoogleAuthenticatorDescriptor.ValidateApplicationMode())
                    return false;

                if (!UnlockApplicationForPasswordValidation(appPassword))
                    return false;
            }
            
            ApplicationLock.IsLocked = false;
            return true;
        }

        /// <summary>
        /// Yields an empty stamp when there are no data sources or the first one has none. Whenever
        /// at least one data source exists, it also copies the first one's stamp into
        /// ApplicationLock.VersionStamp.
        /// </summary>
        private static void GetVersionStamp(out string versionStamp)
        {
            versionStamp = string.Empty;
            if (OptionManager.Options.DataSources.Length == 0)
                return;

            ApplicationLock.VersionStamp = OptionManager.Options.DataSources[0].VersionStamp;

            if (string.IsNullOrEmpty(ApplicationLock.VersionStamp))
                return;

            versionStamp = ApplicationLock.VersionStamp;
        }

        /// <summary>
        /// Succeeds at once when fingerprint protection is off. Biometry is attempted only on macOS
        /// Sierra or later.
        /// </summary>
        private static bool VerifyApplicationLockWithBiometry()
        {
            if (!ApplicationLock.ProtectWithFingerprint)
                return true;

            if (SystemHelper.GetOSXVersion() >= SystemHelper.OSXSierra)
            {
                LocalAuthenticationPolicyEvaluationResult canEvaluateResult = LocalAuthenticationHelper.CanEvaluatePolicy(true);
                if (canEvaluateResult.HasSucceeded)
                {
                    LocalAuthenticationPolicyEvaluationResult evaluateResult = LocalAuthenticationHelper.EvaluatePolicy(true, string.Format(MsgResources.UnlockX, Kernel.ApplicationService.ApplicationName), string.Empty);
                    // An error from the prompt fails the check. A message is shown unless the user
                    // cancelled, with a generic failure text used when no localized reason is
                    // given.
                    if (evaluateResult.ReturnedError)
                    {
                        if (evaluateResult.ErrorCode != UserCancelErrorCode)
                        {
                            string failureReason = evaluateResult.LocalizedFailureReason;
                            if (string.IsNullOrEmpty(failureReason))
                                failureReason = MsgResources.BiometryAuthenticationFailed;

                            Kernel.UIService.ShowErrorMessage(failureReason, evaluateResult.LocalizedDescription, false);
                        }
                        return false;
                    }

                    if (!evaluateResult.HasSucceeded && evaluateResult.ErrorCode != UserCancelErrorCode)
                        Kernel.UIService.ShowMessage(MsgResources.BiometryAuthenticationFailed);

                    return evaluateResult.HasSucceeded;
                }

                if (canEvaluateResult.ReturnedError)
                {
                    // A lockout success re-enters this method, so biometry is evaluated again from
                    // the start.
                    if (canEvaluateResult.ErrorCode == BiometryLockoutErrorCode)
                    {
                        LocalAuthenticationPolicyEvaluationResult unlockResult = LocalAuthenticationHelper.EvaluatePolicy(false, MsgResources.UnlockBiometryAuthentication, null);
                        if (unlockResult.HasSucceeded)
                            return VerifyApplicationLockWithBiometry();

                        if (unlockResult.ErrorCode != UserCancelErrorCode)
                        {
                            string unlockFailureReason = unlockResult.LocalizedFailureReason;
                            if (string.IsNullOrEmpty(unlockFailureReason))
                                unlockFailureReason = MsgResources.FailedToUnlockBiometryAuthentication;

                            Kernel.UIService.ShowErrorMessage(unlockFailureReason, unlockResult.LocalizedDescription, false);
                        }
                        return false;
                    }

                    // Any other can-evaluate error shows its reason, or a generic one, and fails.
                    string reason = canEvaluateResult.LocalizedFailureReason;
                    if (string.IsNullOrEmpty(reason))
                        reason = MsgResources.CantAuthenticateWithBiometrics;

                    Kernel.UIService.ShowErrorMessage(reason, canEvaluateResult.LocalizedDescription, false);
                    return false;
                }
            }
            else
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.BiometryAuthenticationIsOnlyAvailableOnMacOSSierraOrHigher, false);
            }

            // Also reached when the can-evaluate check neither succeeded nor returned an error;
            // that case fails with no message.
            return false;
        }
        
        /// <summary>
        /// Skips validation only when there is no version stamp and password encryption is off. For
        /// example, with an empty stamp but encryption on, validation still runs.
        /// </summary>
        private static bool UnlockApplicationForPasswordValidation(string appPassword)
        {
            string versionStamp;
            GetVersionStamp(out versionStamp);

            if (string.IsNullOrEmpty(versionStamp) && !OptionManager.Options.ApplicationPasswordEncrypt)
                return true;

            //in any case we lock the UI to avoid click
            ApplicationLock.IsLocked = true;

            // If the stamp passes ValidatePassword, the password is checked against the current OS
            // user name. Otherwise it is tried as a Windows password and, if accepted, the stored
            // logon is upgraded with it.
            if (ApplicationLock.ValidatePassword(versionStamp))
            {
                return ApplicationLock.ValidateApplicationPassword(Environment.UserName, appPassword);
            }
            else
            {
                if (ApplicationLock.ValidateWindowsPassword(appPassword))
                {
                    ApplicationLock.UpgradeApplicationLogon(appPassword);
                    return true;
                }
            }

            return false;
        }
    }
}
