namespace Daldevel.RemoteDesktopManager.Managers
{
	public partial class OptionExtension
	{
		public int DashboardCredentialSelectedTab { get; set; }
		public int DashboardMacroScriptSelectedTab { get; set; }
		public int DashboardSmartFolderSelectedTab { get; set; }
		public float DashboardRootViewVerticalSplitterPosition { get; set; } = -1;
	}
}
