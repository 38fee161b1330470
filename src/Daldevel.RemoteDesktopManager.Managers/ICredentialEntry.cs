namespace Daldevel.RemoteDesktopManager.Managers
{
	public interface ICredentialEntry
	{
		string Name { get; }
	}
}
