// IPromptAuthenticationRequestResult: what the dialog behind UIService returns (PromptAuthenticationRequestResult in UIService implements it).
namespace Daldevel.RemoteDesktopManager
{
	public interface IPromptAuthenticationRequestResult
	{
		bool Cancel { get; set; }

		Rebex.Net.SshAuthenticationRequestItemCollection Items { get; set; }
	}
}
