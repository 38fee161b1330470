using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class ConnectionListViewController
	{
		/// <summary>
		/// The model of the selected entry; null when none is selected.
		/// </summary>
		[Export("ConnectionModel")]
		public ConnectionModel ConnectionModel
		{
			get { return CurrentConnectionModel; }
		}
	}
}
