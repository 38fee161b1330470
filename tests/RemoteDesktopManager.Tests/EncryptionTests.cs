using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace RemoteDesktopManager.Tests
{
	public class EncryptionTests
	{
		[Fact]
		public void ValueDecryptsWithItsKeyAndNotWithAnother()
		{
			var encryption = new EncryptionService();

			var cipher = encryption.EncryptBasic("s3cret", "key one");

			Assert.NotEqual("s3cret", cipher);
			Assert.Equal("s3cret", encryption.DecryptBasic(cipher, "key one"));
			Assert.ThrowsAny<CryptographicException>(() => { encryption.DecryptBasic(cipher, "key two"); });
		}
	}
}
