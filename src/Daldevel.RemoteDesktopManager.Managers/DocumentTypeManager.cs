using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DocumentTypeManager
    {
        public static DocumentTypeDescriptor[] Descriptors
        {
            get { return ConnectionTypeManager.DocumentDescriptors; }
        }

        public static DocumentTypeDescriptor Find(DocumentConnectionType connectionType, string connectionSubType)
        {
            var subType = connectionSubType.NullToEmpty().ToUpper();
            var candidates = Descriptors.Where(d => d.ConnectionType == connectionType).ToList();

            return candidates.FirstOrDefault(d => d.SubType.NullToEmpty().ToUpper() == subType)
                ?? candidates.FirstOrDefault(d => string.IsNullOrEmpty(d.SubType));
        }
    }
}
