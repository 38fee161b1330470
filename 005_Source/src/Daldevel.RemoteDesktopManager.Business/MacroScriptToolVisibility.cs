// Where a macro/script tool is offered by default: in the context menu of the entries, in the tool bar,
// both, only when an entry is launched, or nowhere.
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
