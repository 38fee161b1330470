/*
 * Keeps the two TrueKey device values in the application options. LoadString and StoreString map
 * the device ID and device token names onto two option fields.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.TrueKeyManagement;
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TrueKeySecureStorage : ITrueKeySecureStorage
    {
        public TrueKeySecureStorage()
        {
        }

        public string LoadString(string name)
        {
            string value = String.Empty;

            // Any other name leaves the result as the empty string.
            if (name == TrueKeyManagementConst.DeviceID)
            {
                value = OptionManager.Options.TrueKeyDeviceID;
            }

            if (name == TrueKeyManagementConst.DeviceToken)
            {
                value = OptionManager.Options.TrueKeyDeviceToken;
            }

            return value;
        }

        public void StoreString(string name, string value)
        {
            if (name == TrueKeyManagementConst.DeviceID)
            {
                OptionManager.Options.TrueKeyDeviceID = value;
            }

            if (name == TrueKeyManagementConst.DeviceToken)
            {
                OptionManager.Options.TrueKeyDeviceToken = value;
            }
            // Options are saved on every call, even when the name matches neither field.
            OptionManager.SaveOptions();
        }
    }
}
