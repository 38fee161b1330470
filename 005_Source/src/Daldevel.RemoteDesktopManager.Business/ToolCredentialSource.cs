// Where a tool takes the credentials it runs with: the host credentials of the entry, or those the entry's own
// authentication context gives (asked for when the entry has none).
namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ToolCredentialSource
	{
		Default,
		PromptForAuthentifyContext,
	}
}
