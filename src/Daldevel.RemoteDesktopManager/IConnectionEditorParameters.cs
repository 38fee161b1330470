using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public interface IConnectionEditorParameters
	{
		Connection Connection { get; }
	}

	public class ConnectionEditorParameters : IConnectionEditorParameters
	{
		public Connection Connection { get; set; }

		public bool IsNew { get; set; }

		public bool ShowSidebar { get; set; } = true;

		public ConnectionEditMode ConnectionEditMode { get; set; }

		public bool ShowGeneralTab { get; set; } = true;

		public bool CanChangeType { get; set; }

		public bool IsMyDefaultPrivateKeyMode { get; set; }
	}
}
