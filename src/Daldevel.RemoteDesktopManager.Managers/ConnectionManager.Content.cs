using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static Connection[] FindConnections(ConnectionContent content)
		{
			var connections = Connections ?? new Connection[0];

			switch (content)
			{
				case ConnectionContent.Credentials:
					return connections.Where(c => c != null && ConnectionDefinitionManager.IsCredentialType(c)).ToArray();

				default:
					return new Connection[0];
			}
		}
	}
}
