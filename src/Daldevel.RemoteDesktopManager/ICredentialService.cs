namespace Daldevel.RemoteDesktopManager
{
	public interface ICredentialService : IService
	{
		/// <summary>Reads the user name and password kept for the target; false when there are none.</summary>
		bool Read(string target, ref string username, ref string password);

		/// <summary>Keeps the user name and password for the target, replacing what was kept; false on failure.</summary>
		bool Write(string target, string username, string password, string comment);

		/// <summary>Credentials are kept for the target.</summary>
		bool TargetNameExists(string target);

		/// <summary>The entries of the store, by name.</summary>
		Managers.ICredentialEntry[] GetAvailableEntries();
	}
}
