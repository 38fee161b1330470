using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public static class KernelService
	{
		/// <summary>
		/// True when this instance handles entries of the type: the built-in kinds (group, credential, data entry, contact,
		/// document) and the session types it has a descriptor for.
		/// </summary>
		public static bool IsInstanceTypeAllowedValidate(ConnectionType connectionType)
		{
			switch (connectionType)
			{
				case ConnectionType.Group:
				case ConnectionType.Credential:
				case ConnectionType.DataEntry:
				case ConnectionType.Contact:
				case ConnectionType.Document:
					return true;
				default:
					var descriptors = ConnectionTypeManager.Descriptors;
					return descriptors != null && descriptors.Any(d => d.ConnectionType == connectionType);
			}
		}
	}
}
