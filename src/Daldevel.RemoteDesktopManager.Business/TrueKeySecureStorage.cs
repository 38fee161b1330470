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
            string s = String.Empty;

            if (name == TrueKeyManagementConst.DeviceID)
            {
                s = OptionManager.Options.TrueKeyDeviceID;
            }

            if (name == TrueKeyManagementConst.DeviceToken)
            {
                s = OptionManager.Options.TrueKeyDeviceToken;
            }

            return s;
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
            OptionManager.SaveOptions();
        }
    }
}
