using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    public partial class BatchEditChangeCredentialViewController
    {
        /// <summary>
        /// Applies the chosen credentials to an entry: its own user name, domain and password (the ones ticked) when the
        /// credentials are specified, else the credential entry, its folder, dynamic value and private vault search.
        /// </summary>
        public Action<Connection> EditAction
        {
            get
            {
                var credentialConnectionID = CredentialConnectionID;
                var ownCredentials = specifiedCredentials_;
                var changeUserName = ownCredentials && hasUserName_;
                var changeDomain = ownCredentials && hasDomain_;
                var changePassword = ownCredentials && hasPassword_;
                var userName = UserName;
                var domain = Domain;
                var password = Password;
                var group = CredentialConnectionGroup;
                var dynamicValue = CredentialDynamicValue;
                var dynamicDescription = CredentialDynamicDescription;
                var privateVaultSearch = CredentialPrivateVaultSearchString;

                return connection =>
                {
                    if (connection == null)
                    {
                        return;
                    }

                    connection.CredentialConnectionID = credentialConnectionID ?? string.Empty;

                    if (ownCredentials)
                    {
                        if (changeUserName)
                        {
                            connection.SetUserName(userName);
                        }

                        if (changeDomain)
                        {
                            connection.SetDomain(domain);
                        }

                        if (changePassword)
                        {
                            connection.SetPassword(password);
                        }

                        return;
                    }

                    connection.CredentialConnectionGroup = group ?? string.Empty;
                    connection.CredentialDynamicValue = dynamicValue ?? string.Empty;
                    connection.CredentialDynamicDescription = dynamicDescription ?? string.Empty;
                    connection.CredentialPrivateVaultSearchString = privateVaultSearch ?? string.Empty;
                };
            }
        }
    }
}
