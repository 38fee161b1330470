/*
 * Exposes the encryption, hashing and encrypted-file operations of IEncryptionService as instance
 * methods. Each method passes its arguments unchanged to the matching static method of
 * EncryptionManager and returns that result, so callers can depend on the interface instead of the
 * static class. The service holds no state of its own, and its constructor does nothing.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class EncryptionService : IEncryptionService
    {
        public EncryptionService()
        {
        }

        /// <summary>
        /// The name comes from GetSummary called on the MethodInfo of this getter, which reflection
        /// looks up again on every read.
        /// </summary>
        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public string CalculateMD5(byte[] image)
        {
            return EncryptionManager.CalculateMD5(image);
        }

        public string CalculateMD5(string value)
        {
            return EncryptionManager.CalculateMD5(value);
        }

        public string CreateHash(string value)
        {
            return EncryptionManager.CreateHash(value);
        }

        /// <summary>
        /// The byte-array and string overloads of DecryptBasic and EncryptBasic differ only in the
        /// argument types they hand to the manager.
        /// </summary>
        public byte[] DecryptBasic(byte[] data, string passPhrase)
        {
            return EncryptionManager.DecryptBasic(data, passPhrase);
        }

        public string DecryptBasic(string cipherText, string passPhrase)
        {
            return EncryptionManager.DecryptBasic(cipherText, passPhrase);
        }

        /// <summary>
        /// The salted variants pass passPhrase and saltValue in the same order as they receive
        /// them, so a value encrypted with one salt must be decrypted with that same salt string.
        /// </summary>
        public string DecryptWithSalt(string cipherText, string passPhrase, string saltValue)
        {
            return EncryptionManager.DecryptWithSalt(cipherText, passPhrase, saltValue);
        }

        public byte[] DecryptWithSalt(byte[] cipherText, string passPhrase, string saltValue)
        {
            return EncryptionManager.DecryptWithSalt(cipherText, passPhrase, saltValue);
        }

        public string EncryptBasic(string plainText, string passPhrase)
        {
            return EncryptionManager.EncryptBasic(plainText, passPhrase);
        }

        /// <summary>
        /// The Stream overload returns whatever Stream the manager produces and does not dispose
        /// the input here.
        /// </summary>
        public Stream EncryptBasic(Stream plainText, string passPhrase)
        {
            return EncryptionManager.EncryptBasic(plainText, passPhrase);
        }

        public string EncryptWithSalt(string plainText, string passPhrase, string saltValue)
        {
            return EncryptionManager.EncryptWithSalt(plainText, passPhrase, saltValue);
        }

        public byte[] EncryptWithSalt(byte[] plainText, string passPhrase, string saltValue)
        {
            return EncryptionManager.EncryptWithSalt(plainText, passPhrase, saltValue);
        }

        public byte[] GenerateKey()
        {
            return EncryptionManager.GenerateKey();
        }

        /// <summary>
        /// machineName defaults to null when omitted, and that null is passed on to the manager
        /// together with createAnInstanceIfNotExists.
        /// </summary>
        public T LoadObjectFromEncryptedFile<T>(string fileName, bool createAnInstanceIfNotExists, string machineName = null)
        {
            return EncryptionManager.LoadObjectFromEncryptedFile<T>(fileName, createAnInstanceIfNotExists, machineName);
        }

        /// <summary>
        /// The salt and the ntfsEncrypt flag are forwarded as given, and no result is returned to
        /// the caller.
        /// </summary>
        public void SaveObjectToEncryptedFile(string fileName, object value, string salt, bool ntfsEncrypt)
        {
            EncryptionManager.SaveObjectToEncryptedFile(fileName, value, salt, ntfsEncrypt);
        }
    }
}
