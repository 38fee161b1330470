using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entries;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class DaldevelHubManager
    {
        /// <summary>
        /// The vaults of the connected Hub; none when the Hub refuses the call (the reason is logged).
        /// </summary>
        public static HubVault[] GetVaults()
        {
            var result = HubManager.GetVaults();
            if (result.Result != SaveResult.Success)
            {
                LogManager.LogDebug(string.Format(MsgResources.AnErrorOccuredX, result.DetailedMessage));
                return new HubVault[0];
            }

            return result.Data ?? new HubVault[0];
        }

        /// <summary>
        /// Adds the entry to its vault in the Hub; false, with the reason logged, when the Hub refuses it.
        /// </summary>
        public static bool ImportEntryToHub(HubEntry hubEntry)
        {
            var result = HubManager.SaveEntry(hubEntry);
            if (result.Result != SaveResult.Success)
            {
                LogManager.LogError(string.Format(MsgResources.AnErrorOccuredX, result.Message + " " + result.DetailedMessage));
                return false;
            }

            return true;
        }
    }
}
