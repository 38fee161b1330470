using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public interface IEncryptionService : IService
	{
		string CreateHash(string value);
		byte[] DecryptBasic(byte[] data, string passPhrase);
		string DecryptBasic(string cipherText, string passPhrase);
		string EncryptWithSalt(string plainText, string passPhrase, string saltValue);
		byte[] EncryptWithSalt(byte[] plainText, string passPhrase, string saltValue);
		byte[] GenerateKey();
	}
}
