using Daldevel.RemoteDesktopManager.Managers;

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

			string user;
			string secret;
			if (!MacCredentialManager.Read(target, out user, out secret))
			{
				return false;
			}

			username = user;
			password = secret;
			return true;
		}

		public bool Write(string target, string username, string password, string comment)
		{
			return !string.IsNullOrEmpty(target) && MacCredentialManager.Write(target, username, password, comment);
		}

		public bool TargetNameExists(string target)
		{
			return !string.IsNullOrEmpty(target) && MacCredentialManager.TargetNameExists(target);
		}

		public ICredentialEntry[] GetAvailableEntries()
		{
			return MacCredentialManager.GetAvailableEntries();
		}
	}
}
