namespace Daldevel.RemoteDesktopManager.Business
{
	public enum MacroScriptToolVisibility
	{
		Contextual,
		ToolBar,
		ContextualAndToolBar,
		Launch,
		None,
	}
}
