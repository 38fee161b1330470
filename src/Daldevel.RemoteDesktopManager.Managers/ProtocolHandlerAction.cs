namespace Daldevel.RemoteDesktopManager.Managers
{
	public enum ProtocolHandlerAction
	{
		None,
		Open,
		Launch,
		Edit,
		ViewPassword,
		Embedded,
		ExternalWindow,
	}

	public enum TabPageFocusType
	{
		Default,
		Document,
	}
}
