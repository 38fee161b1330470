// ICredentialEntry: an entry of the system's credential store (the keychain on a Mac), known by its name.
namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface ICredentialEntry
	{
		string Name { get; }
	}
}
