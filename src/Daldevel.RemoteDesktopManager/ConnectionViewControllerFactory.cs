using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public class ConnectionViewControllerFactory
	{
		public BaseConnectionViewController CreateController(Connection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
					return new ConnectionGroupViewController(connection);
				case ConnectionType.Document:
					return new ConnectionDocumentViewController(connection);
				case ConnectionType.Contact:
					return new ConnectionContactViewController(connection);
				default:
					return new ConnectionViewController(connection);
			}
		}
	}
}
