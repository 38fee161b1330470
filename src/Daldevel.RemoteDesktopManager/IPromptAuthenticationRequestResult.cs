namespace Daldevel.RemoteDesktopManager
{
	public interface IPromptAuthenticationRequestResult
	{
		bool Cancel { get; set; }

		Rebex.Net.SshAuthenticationRequestItemCollection Items { get; set; }
	}
}
