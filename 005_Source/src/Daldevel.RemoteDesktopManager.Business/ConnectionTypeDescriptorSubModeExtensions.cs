// The sub modes an entry type offers (the choices of its SubMode): the protocols of the file-transfer types, none for the others.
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
