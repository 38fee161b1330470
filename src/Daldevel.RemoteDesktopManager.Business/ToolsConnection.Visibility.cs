namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class ToolsConnection
	{
		public MacroScriptToolVisibility DefaultVisibility { get; set; }
	}
}
