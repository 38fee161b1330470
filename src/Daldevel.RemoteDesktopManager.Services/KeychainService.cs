/*
 * Wraps the static KeychainManager as an instance service and passes every call through unchanged.
 * Byte-array storage and encrypted-object storage therefore behave exactly as the manager
 * implements them. The class keeps no state of its own, and each save or load call is keyed by a
 * service name and an account name.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class KeychainService : IKeychainService, IService
    {
        public KeychainService()
        {

        }

        #region Public Properties

        public string ServiceName { get { return "Keychain Service"; } }

        #endregion

        #region Public Methods

        public byte[] LoadByteArrayFromKeychain(string serviceName, string accountName)
        {
            return KeychainManager.LoadByteArrayFromKeychain(serviceName, accountName);
        }

        /// <summary>
        /// The machineName argument defaults to null and is forwarded as is. The caller chooses T,
        /// and this method does not check it.
        /// </summary>
        public T LoadObjectFromEncryptedKeychainPassword<T>(string serviceName, string accountName, string machineName = null)
        {
            return KeychainManager.LoadObjectFromEncryptedKeychainPassword<T>(serviceName, accountName, machineName);
        }

        public bool SaveByteArrayToKeychain(string serviceName, string accountName, byte[] bytes)
        {
            return KeychainManager.SaveByteArrayToKeychain(serviceName, accountName, bytes);
        }

        /// <summary>
        /// The salt and the value are handed to the manager as given, and its success flag is
        /// returned directly.
        /// </summary>
        public bool SaveObjectToEncryptedKeychainPassword(string serviceName, string accountName, object value, string salt)
        {
            return KeychainManager.SaveObjectToEncryptedKeychainPassword(serviceName, accountName, value, salt);
        }

        #endregion
    }
}
