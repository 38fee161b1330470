using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ConnectionManager
	{
		public static IConnectionTypeDescriptor[] GetDescriptors(ItemTypeEnum itemType)
		{
			IEnumerable<object> descriptors;
			switch (itemType)
			{
				case ItemTypeEnum.Session:
					descriptors = ConnectionTypeManager.Descriptors;
					break;
				case ItemTypeEnum.Information:
					descriptors = DataEntryConnectionTypeManager.Descriptors;
					break;
				case ItemTypeEnum.Contact:
					descriptors = ContactTypeManager.Descriptors.Cast<object>();
					break;
				case ItemTypeEnum.Document:
					descriptors = DocumentTypeManager.Descriptors;
					break;
				case ItemTypeEnum.CredentialEntry:
					descriptors = GroupConnectionTypeManager.Descriptors;
					break;
				case ItemTypeEnum.Credential:
					descriptors = CredentialTypeManager.Descriptors;
					break;
				case ItemTypeEnum.CredentialRepository:
					descriptors = SyncTypeManager.Descriptors;
					break;
				case ItemTypeEnum.VPN:
					descriptors = VPNManager.Descriptors;
					break;
				case ItemTypeEnum.MacroShellScript:
					descriptors = SessionToolTypeManager.Descriptors;
					break;
				default:
					descriptors = null;
					break;
			}

			return (descriptors ?? Enumerable.Empty<object>()).OfType<IConnectionTypeDescriptor>().ToArray();
		}
	}
}
