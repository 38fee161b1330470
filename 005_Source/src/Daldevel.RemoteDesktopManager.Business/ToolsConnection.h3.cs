// Where the macro/script tool is offered by default.
namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class ToolsConnection
	{
		public MacroScriptToolVisibility DefaultVisibility { get; set; }
	}
}
