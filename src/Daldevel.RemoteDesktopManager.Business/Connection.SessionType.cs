namespace Daldevel.RemoteDesktopManager.Business
{
	public partial class Connection
	{
		public bool IsSessionType(bool includeSessionTools)
		{
			switch (ConnectionType)
			{
				case ConnectionType.Group:
				case ConnectionType.Credential:
				case ConnectionType.DataEntry:
				case ConnectionType.Document:
				case ConnectionType.Contact:
					return false;
				case ConnectionType.Macro:
				case ConnectionType.MacroMac:
				case ConnectionType.MacroSession:
				case ConnectionType.SessionTool:
					return includeSessionTools;
				default:
					return true;
			}
		}
	}
}
