// What a handler URL (rdmhandler://open?...) asks for, and which tab gets the focus after it.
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
