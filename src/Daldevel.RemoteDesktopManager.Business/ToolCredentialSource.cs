namespace Daldevel.RemoteDesktopManager.Business
{
	public enum ToolCredentialSource
	{
		Default,
		PromptForAuthentifyContext,
	}
}
