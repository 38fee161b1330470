/*
 * Defines the small result holders that UIService returns through the matching I...Result
 * interfaces. Each nested class pairs private backing fields with public get/set properties and
 * has no other logic. Setters store the value exactly as given, with no validation or trimming,
 * and getters return the stored field, so each holder is just mutable state between whoever fills
 * it and whoever reads it. Every holder except ExtractCredentialResult carries a cancel flag next
 * to its payload, and none of them ties that flag to the other fields. Fields start at their type
 * defaults until set: false for flags, null for strings and objects, and the zero value for enums.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Sparkle;
using System.Security;
using Rebex.Net;

namespace Daldevel.RemoteDesktopManager.Services
{
    public partial class UIService : IUIService, IService
    {
        private partial class OpenTrueKeyResult : Core.IOpenTrueKeyResult
        {
            /// <summary>
            /// Starts false. Setting it to true leaves Vault untouched, so a canceled result can
            /// still return whatever Vault was last assigned.
            /// </summary>
            private bool canceled;

            /// <summary>
            /// Null until the Vault setter runs. The setter assigns the incoming value straight to
            /// this field, with no conversion.
            /// </summary>
            private Daldevel.TrueKeyManagement.Vault vault;

            /// <summary>
            /// Exposes the flag for the interface. Readers must check it themselves, because
            /// nothing here resets the payload when it changes.
            /// </summary>
            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public Daldevel.TrueKeyManagement.Vault Vault
            {
                get
                {

                    return this.vault;
                }
                set
                {

                    this.vault = value;
                }
            }
        }

        private partial class MySQLLoginResult : IMySQLLoginResult
        {
            /// <summary>
            /// Named Cancel, as in PromptAuthenticationRequestResult, while the other holders use
            /// Canceled. The name each class exposes follows its interface, so the two spellings
            /// cannot be merged here without changing those interfaces.
            /// </summary>
            private bool cancel;

            /// <summary>
            /// Kept as a SecureString, which is a reference type, so the holder shares the same
            /// instance the setter received. Clearing or disposing that instance elsewhere also
            /// changes what Password returns.
            /// </summary>
            private SecureString password;

            /// <summary>
            /// A plain string with no check for null or empty input. An empty user name is stored
            /// as is.
            /// </summary>
            private string userName;

            public bool Cancel
            {
                get
                {

                    return this.cancel;
                }
                set
                {

                    this.cancel = value;
                }
            }

            public SecureString Password
            {
                get
                {

                    return this.password;
                }
                set
                {

                    this.password = value;
                }
            }

            public string UserName
            {
                get
                {

                    return this.userName;
                }
                set
                {

                    this.userName = value;
                }
            }
        }

        /// <summary>
        /// The only holder here without a cancel flag. All three properties are payload, so this
        /// object by itself cannot tell a dismissed prompt apart from one that left every value at
        /// its default.
        /// </summary>
        private class ExtractCredentialResult : IExtractCredentialResult
        {
            /// <summary>
            /// Defaults to false, so the choice is limited to one session unless a caller sets it
            /// explicitly.
            /// </summary>
            private bool applyToAllMatchingSession;

            private bool createCredentialInSameGroup;

            /// <summary>
            /// Null until set. This holder does no check for empty or duplicate entry names.
            /// </summary>
            private string newCredentialEntryName;

            public bool ApplyToAllMatchingSession
            {
                get
                {

                    return this.applyToAllMatchingSession;
                }
                set
                {

                    this.applyToAllMatchingSession = value;
                }
            }

            public bool CreateCredentialInSameGroup
            {
                get
                {

                    return this.createCredentialInSameGroup;
                }
                set
                {

                    this.createCredentialInSameGroup = value;
                }
            }

            public string NewCredentialEntryName
            {
                get
                {

                    return this.newCredentialEntryName;
                }
                set
                {

                    this.newCredentialEntryName = value;
                }
            }
        }

        /// <summary>
        /// Canceled, GoOffline and IsTwoFactor are independent flags. Nothing here stops Canceled
        /// and GoOffline from both being true, so readers decide which one takes precedence.
        /// </summary>
        private class RDMS2FLoginResult : IRDMS2FLoginResult
        {
            private bool canceled;

            private bool goOffline;

            private bool isTwoFactor;

            /// <summary>
            /// Held as a string so the code keeps its exact characters: "012345" stays six
            /// characters, whereas parsing it to an int would yield 12345 and drop the leading
            /// zero.
            /// </summary>
            private string validationCode;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public bool GoOffline
            {
                get
                {

                    return this.goOffline;
                }
                set
                {

                    this.goOffline = value;
                }
            }

            public bool IsTwoFactor
            {
                get
                {

                    return this.isTwoFactor;
                }
                set
                {

                    this.isTwoFactor = value;
                }
            }

            public string ValidationCode
            {
                get
                {

                    return this.validationCode;
                }
                set
                {

                    this.validationCode = value;
                }
            }
        }

        /// <summary>
        /// Has the same cancel and offline flags as RDMS2FLoginResult but carries credentials
        /// instead of a code. Its Password is a plain string, unlike the SecureString in
        /// MySQLLoginResult.
        /// </summary>
        private class RDMSLoginResult : IRDMSLoginResult
        {
            private bool canceled;

            private bool goOffline;

            /// <summary>
            /// A plain string, so it cannot be wiped in place the way a SecureString can be
            /// cleared. It stays as an ordinary managed string for as long as references to it
            /// exist.
            /// </summary>
            private string password;

            /// <summary>
            /// Only records the user's choice. This holder writes nothing anywhere, so the choice
            /// has no effect until other code reads it.
            /// </summary>
            private bool rememberPassword;

            private string userName;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public bool GoOffline
            {
                get
                {

                    return this.goOffline;
                }
                set
                {

                    this.goOffline = value;
                }
            }

            public string Password
            {
                get
                {

                    return this.password;
                }
                set
                {

                    this.password = value;
                }
            }

            public bool RememberPassword
            {
                get
                {

                    return this.rememberPassword;
                }
                set
                {

                    this.rememberPassword = value;
                }
            }

            public string UserName
            {
                get
                {

                    return this.userName;
                }
                set
                {

                    this.userName = value;
                }
            }
        }

        /// <summary>
        /// Identifies the account by Email rather than UserName. It adds AutomaticSignIn, which
        /// S3LoginResult lacks.
        /// </summary>
        private class RDMOLoginResult : IRDMOLoginResult
        {
            /// <summary>
            /// Defaults to false. It is independent of Canceled, so a canceled result may still
            /// report true if it was set earlier.
            /// </summary>
            private bool automaticSignIn;

            private bool canceled;

            /// <summary>
            /// Stored without any format check. An address with no "@" is kept exactly as entered.
            /// </summary>
            private string email;

            private string password;

            public bool AutomaticSignIn
            {
                get
                {

                    return this.automaticSignIn;
                }
                set
                {

                    this.automaticSignIn = value;
                }
            }

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string Email
            {
                get
                {

                    return this.email;
                }
                set
                {

                    this.email = value;
                }
            }

            public string Password
            {
                get
                {

                    return this.password;
                }
                set
                {

                    this.password = value;
                }
            }
        }

        /// <summary>
        /// The same shape as RDMOLoginResult minus AutomaticSignIn: a cancel flag plus an email and
        /// a plain-string password.
        /// </summary>
        private class S3LoginResult : IS3LoginResult
        {
            private bool canceled;

            private string email;

            private string password;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string Email
            {
                get
                {

                    return this.email;
                }
                set
                {

                    this.email = value;
                }
            }

            public string Password
            {
                get
                {

                    return this.password;
                }
                set
                {

                    this.password = value;
                }
            }
        }

        /// <summary>
        /// Holds a Token and Secret pair. Nothing requires the two to be set together, so one can
        /// be null while the other has a value.
        /// </summary>
        private class DropBoxLoginResult : IDropBoxLoginResult
        {
            private bool canceled;

            /// <summary>
            /// Plain string, null until assigned.
            /// </summary>
            private string secret;

            private string token;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string Secret
            {
                get
                {

                    return this.secret;
                }
                set
                {

                    this.secret = value;
                }
            }

            public string Token
            {
                get
                {

                    return this.token;
                }
                set
                {

                    this.token = value;
                }
            }
        }

        /// <summary>
        /// The smallest holder with a payload: one flag and one new password string. It has no
        /// confirmation field, so any matching of two entries happens before the value is stored.
        /// </summary>
        private class ResetPasswordResult : IResetPasswordResult
        {
            private bool canceled;

            private string password;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string Password
            {
                get
                {

                    return this.password;
                }
                set
                {

                    this.password = value;
                }
            }
        }

        /// <summary>
        /// Cleared and Password are separate. Setting Cleared to true does not null Password, so a
        /// holder can report both a clear and a stored password.
        /// </summary>
        private class OfflinePasswordResult : IOfflinePasswordResult
        {
            private bool canceled;

            /// <summary>
            /// Defaults to false and is independent of Canceled.
            /// </summary>
            private bool cleared;

            private string password;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public bool Cleared
            {
                get
                {

                    return this.cleared;
                }
                set
                {

                    this.cleared = value;
                }
            }

            public string Password
            {
                get
                {

                    return this.password;
                }
                set
                {

                    this.password = value;
                }
            }
        }

        /// <summary>
        /// Carries the name for a converted entry and whether it stays in its current group. A null
        /// or empty EntryName is accepted unchanged.
        /// </summary>
        private class RefactoringConvertToResult : IRefactoringConvertToResult
        {
            private bool canceled;

            private string entryName;

            /// <summary>
            /// Defaults to false when never set.
            /// </summary>
            private bool keepInTheSameGroup;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string EntryName
            {
                get
                {

                    return this.entryName;
                }
                set
                {

                    this.entryName = value;
                }
            }

            public bool KeepInTheSameGroup
            {
                get
                {

                    return this.keepInTheSameGroup;
                }
                set
                {

                    this.keepInTheSameGroup = value;
                }
            }
        }

        private partial class ExportModeResult : IExportModeResult
        {
            /// <summary>
            /// Defaults to false. When true, FileName and MasterKey keep whatever they held before.
            /// </summary>
            private bool canceled;

            /// <summary>
            /// Stored as given, with no check that the path exists or has an extension.
            /// </summary>
            private string fileName;

            private bool includeCredentials;

            /// <summary>
            /// A plain string kept beside IncludeCredentials. Nothing here requires a key when
            /// IncludeCredentials is true, or clears it when false.
            /// </summary>
            private string masterKey;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string FileName
            {
                get
                {

                    return this.fileName;
                }
                set
                {

                    this.fileName = value;
                }
            }

            public bool IncludeCredentials
            {
                get
                {

                    return this.includeCredentials;
                }
                set
                {

                    this.includeCredentials = value;
                }
            }

            public string MasterKey
            {
                get
                {

                    return this.masterKey;
                }
                set
                {

                    this.masterKey = value;
                }
            }
        }

        /// <summary>
        /// Holds the outcome of a Duo step: the flags, the login info it relates to, and an
        /// optional passcode. None of these fields depend on each other.
        /// </summary>
        private class DuoAuthenticationResult : IDuoAuthenticationResult
        {
            private bool canceled;

            /// <summary>
            /// Separate from Canceled. A result can have IsAllowed false and Canceled false at
            /// once, which these fields alone do not explain.
            /// </summary>
            private bool isAllowed;

            /// <summary>
            /// Null until set. The setter stores the given value directly.
            /// </summary>
            private RDMSLoginInfo loginInfo;

            /// <summary>
            /// Kept as a string so leading zeros and exact digits survive.
            /// </summary>
            private string passcode;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public bool IsAllowed
            {
                get
                {

                    return this.isAllowed;
                }
                set
                {

                    this.isAllowed = value;
                }
            }

            public RDMSLoginInfo LoginInfo
            {
                get
                {

                    return this.loginInfo;
                }
                set
                {

                    this.loginInfo = value;
                }
            }

            public string Passcode
            {
                get
                {

                    return this.passcode;
                }
                set
                {

                    this.passcode = value;
                }
            }
        }

        /// <summary>
        /// Describes a move under a new parent plus two inheritance choices. Both booleans default
        /// to false.
        /// </summary>
        private class RefactoringSelectParentResult : IRefactoringSelectParentResult
        {
            private bool canceled;

            /// <summary>
            /// Null until set, and null is also an accepted value. Readers must check for it before
            /// dereferencing.
            /// </summary>
            private Daldevel.RemoteDesktopManager.Business.Connection newParent;

            private bool useInheritedVPN;

            private bool useParentCredentials;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public Daldevel.RemoteDesktopManager.Business.Connection NewParent
            {
                get
                {

                    return this.newParent;
                }
                set
                {

                    this.newParent = value;
                }
            }

            public bool UseInheritedVPN
            {
                get
                {

                    return this.useInheritedVPN;
                }
                set
                {

                    this.useInheritedVPN = value;
                }
            }

            public bool UseParentCredentials
            {
                get
                {

                    return this.useParentCredentials;
                }
                set
                {

                    this.useParentCredentials = value;
                }
            }
        }

        /// <summary>
        /// Pairs the Cancel flag with the Rebex SSH authentication item collection. The collection
        /// is null until assigned.
        /// </summary>
        private class PromptAuthenticationRequestResult : IPromptAuthenticationRequestResult
        {
            private bool cancel;

            /// <summary>
            /// The setter keeps the same collection object it receives. Changes made to that
            /// collection afterward are seen through Items.
            /// </summary>
            private SshAuthenticationRequestItemCollection items;

            public bool Cancel
            {
                get
                {

                    return this.cancel;
                }
                set
                {

                    this.cancel = value;
                }
            }

            public SshAuthenticationRequestItemCollection Items
            {
                get
                {

                    return this.items;
                }
                set
                {

                    this.items = value;
                }
            }
        }

        /// <summary>
        /// Carries a cancel flag and a connection type chosen from an enum.
        /// </summary>
        private class RebexTargetTypeResult : IRebexTargetTypeResult
        {
            private bool canceled;

            /// <summary>
            /// If the setter never runs, this holds the enum's zero value, which reads like a
            /// normal selection. Check Canceled before relying on it.
            /// </summary>
            private BatchActionPuttyRebexConnectionType targetType;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public BatchActionPuttyRebexConnectionType TargetType
            {
                get
                {

                    return this.targetType;
                }
                set
                {

                    this.targetType = value;
                }
            }
        }

        /// <summary>
        /// Holds a single string result beside the cancel flag. The string is null until set and is
        /// not parsed here.
        /// </summary>
        private class PromptCyberArkAIMResult : IPromptCyberArkAIMResult
        {
            private bool canceled;

            private string result;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string Result
            {
                get
                {

                    return this.result;
                }
                set
                {

                    this.result = value;
                }
            }
        }

        /// <summary>
        /// Holds an enum type together with a free-form subtype string. Nothing checks that the two
        /// match.
        /// </summary>
        private class CredentialTypeResult : ICredentialTypeResult
        {
            private bool canceled;

            /// <summary>
            /// Null until set, and it is not validated against CredentialType.
            /// </summary>
            private string connectionSubType;

            /// <summary>
            /// Defaults to the enum's zero value when never assigned, the same as TargetType above.
            /// </summary>
            private CredentialResolverConnectionType credentialType;

            public bool Canceled
            {
                get
                {

                    return this.canceled;
                }
                set
                {

                    this.canceled = value;
                }
            }

            public string ConnectionSubType
            {
                get
                {

                    return this.connectionSubType;
                }
                set
                {

                    this.connectionSubType = value;
                }
            }

            public CredentialResolverConnectionType CredentialType
            {
                get
                {

                    return this.credentialType;
                }
                set
                {

                    this.credentialType = value;
                }
            }
        }
    }
}
