using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class ConnectionTypeDescriptorSubModeExtensions
    {
        public static string[] GetSubModes(this IConnectionTypeDescriptor descriptor)
        {
            if (descriptor is FtpConnectionTypeDescriptor || descriptor is NativeFtpConnectionTypeDescriptor)
            {
                return Enum.GetValues(typeof(ConnectionTypeFileTransferSubMode)).Cast<ConnectionTypeFileTransferSubMode>().Select(m => m.ToString()).ToArray();
            }

            return new string[0];
        }
    }
}
