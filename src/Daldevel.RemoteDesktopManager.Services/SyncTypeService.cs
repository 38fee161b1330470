/*
 * Exposes sync type descriptors and lookups as a service instance, forwarding each member to the
 * static SyncTypeManager.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class SyncTypeService : IBaseConnectionTypeService<SyncConnectionType, SyncTypeDescriptor>, ISyncTypeService
	{
		public SyncTypeService()
		{
		}

        public IConnectionTypeDescriptor[] Descriptors
        {
            get
            {
                return SyncTypeManager.Descriptors;
            }
        }

		/// <summary>
		/// Both explicit implementations cast the same array without copying it. The cast succeeds
		/// only when the runtime array is a SyncTypeDescriptor array or an array of a derived type;
		/// otherwise it throws InvalidCastException.
		/// </summary>
		SyncTypeDescriptor[] IBaseConnectionTypeService<SyncConnectionType, SyncTypeDescriptor>.Descriptors => (SyncTypeDescriptor[])Descriptors;

        SyncTypeDescriptor[] ISyncTypeService.Descriptors => (SyncTypeDescriptor[])Descriptors;

        public string ServiceName
        {
            get
            {
                return System.Reflection.MethodInfo.GetCurrentMethod().GetSummary();
            }
        }

        public SyncTypeDescriptor Find(SyncConnectionType connectionType, string connectionSubType)
		{
			return SyncTypeManager.Find(connectionType, connectionSubType);
		}

		public string GetTypeID(SyncConnectionType connectionType, string connectionSubType)
		{
			return SyncTypeManager.GetTypeID(connectionType, connectionSubType);
		}
	}
}
