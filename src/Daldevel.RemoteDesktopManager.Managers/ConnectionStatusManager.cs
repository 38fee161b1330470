using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public class ConnectionStatusDescriptor
	{
		public ConnectionStatusDescriptor(ConnectionStatus status, string name, IImage smallImage)
		{
			Status = status;
			Name = name;
			SmallImage = smallImage;
		}

		public ConnectionStatus Status { get; private set; }

		public string Name { get; private set; }

		public IImage SmallImage { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}

	public static class ConnectionStatusManager
	{
		private static ConnectionStatusDescriptor[] descriptors;

		public static ConnectionStatusDescriptor[] ConnectionStatusDecriptors
		{
			get
			{
				if (descriptors == null)
				{
					descriptors = new[]
					{
						new ConnectionStatusDescriptor(ConnectionStatus.Default, UIResources.lblStatusDefault, ImageResources.Named("StatusDefaultSmall")),
						new ConnectionStatusDescriptor(ConnectionStatus.Expire, UIResources.lblStatusExpired, ImageResources.Named("StatusExpiredSmall"))
					};
				}

				return descriptors;
			}
		}

		public static ConnectionStatusDescriptor Find(ConnectionStatus status)
		{
			return ConnectionStatusDecriptors.FirstOrDefault(d => d.Status == status);
		}

		/// <summary>
		/// The entry has no status of its own (the loading may mark it expired).
		/// </summary>
		public static bool IsDefault(Connection connection)
		{
			return connection != null && connection.Status == ConnectionStatus.Default;
		}
	}
}
