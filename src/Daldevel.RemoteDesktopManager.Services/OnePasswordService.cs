/*
 * Wraps the static OnePasswordManager behind IOnePasswordService. Each method and the Vaults
 * property forward their arguments to the manager and return its result unchanged, so this class
 * keeps no state of its own.
 */
using OnePassword;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class OnePasswordService : IOnePasswordService
    {
        public OnePasswordService()
        {
        }

        public string ServiceName
        {
            get { return "OnePasswordService"; }
        }

        /// <summary>
        /// The three GetKeyChain overloads pick a keychain by database name, by database name and
        /// password, or from a credentials connection.
        /// </summary>
        public Keychain GetKeyChain(string databaseName)
        {
            return OnePasswordManager.GetKeyChain(databaseName);
        }

        public Keychain GetKeyChain(string databaseName, string password)
        {
            return OnePasswordManager.GetKeyChain(databaseName, password);
        }

        public Keychain GetKeyChain(CredentialsConnection credentialsConnection)
        {
            return OnePasswordManager.GetKeyChain(credentialsConnection);
        }

        public KeychainItem SelectOnePasswordEntry(CredentialsConnection credentialConnection)
        {
            return OnePasswordManager.SelectOnePasswordEntry(credentialConnection);
        }

        public bool Initialize(string username, string password, string accountKey, string uuid, string url)
        {
            return OnePasswordManager.Initialize(username, password, accountKey, uuid, url);
        }

        /// <summary>
        /// Same as the URL overload, but the server is given as an OnePasswordWebEndpoint value.
        /// </summary>
        public bool Initialize(string username, string password, string accountKey, string uuid, OnePasswordWebEndpoint endpoint)
        {
            return OnePasswordManager.Initialize(username, password, accountKey, uuid, endpoint);
        }

        /// <summary>
        /// Read from the manager on each access rather than cached here.
        /// </summary>
        public Vault[] Vaults { get { return OnePasswordManager.Vaults; } }
    }
}
