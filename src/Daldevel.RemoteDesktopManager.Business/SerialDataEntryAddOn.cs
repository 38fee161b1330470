/*
 * Holds only the fixed Guid that identifies the serial data entry add-on.
 */
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SerialDataEntryAddOn
    {
        public static readonly Guid ADDON_ID = new Guid("{B4351CC7-BBEA-44A7-BB15-8E5AFA749DAF}");

        public SerialDataEntryAddOn()
        {
        }
    }
}
