// The credential store of the Mac client: generic passwords of the keychain, one per target (the service name),
// holding the user name as the account and the password as the data.
using System.Text;
using Foundation;
using Security;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class KeychainCredentialService : ICredentialService
	{
		public string ServiceName
		{
			get { return @"Credential Service"; }
		}

		public bool Read(string target, ref string username, ref string password)
		{
			if (string.IsNullOrEmpty(target))
			{
				return false;
			}

			SecStatusCode status;
			SecRecord record = SecKeyChain.QueryAsRecord(new SecRecord(SecKind.GenericPassword) { Service = target }, out status);
			if (status != SecStatusCode.Success || record == null)
			{
				return false;
			}

			username = record.Account ?? string.Empty;
			password = record.ValueData != null ? Encoding.UTF8.GetString(record.ValueData.ToArray()) : string.Empty;
			return true;
		}

		public bool Write(string target, string username, string password, string comment)
		{
			if (string.IsNullOrEmpty(target))
			{
				return false;
			}

			var query = new SecRecord(SecKind.GenericPassword) { Service = target };
			SecKeyChain.Remove(query);

			var record = new SecRecord(SecKind.GenericPassword)
			{
				Service = target,
				Label = target,
				Account = username ?? string.Empty,
				Comment = comment,
				ValueData = NSData.FromArray(Encoding.UTF8.GetBytes(password ?? string.Empty))
			};
			return SecKeyChain.Add(record) == SecStatusCode.Success;
		}

		public bool TargetNameExists(string target)
		{
			if (string.IsNullOrEmpty(target))
			{
				return false;
			}

			SecStatusCode status;
			SecKeyChain.QueryAsRecord(new SecRecord(SecKind.GenericPassword) { Service = target }, out status);
			return status == SecStatusCode.Success;
		}
	}
}
