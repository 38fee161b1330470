using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class SessionToolManager
	{
		public static SessionTool[] SessionTools
		{
			get
			{
				var connections = ConnectionManager.Connections ?? new Connection[0];
				return connections
					.Where(c => c != null && c.ConnectionType == ConnectionType.SessionTool)
					.Select(c => new SessionTool(c))
					.ToArray();
			}
		}
	}
}
