/*
 * Registers a VPN add-on with a fixed Guid, display name, description and two images taken from
 * resources. The static path properties and GetConnections return empty values whatever they are
 * given, so nothing here reads files or holds state, and calls may come in any order.
 */
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections.Generic;

namespace RemoteDesktopManager.AddOn
{
    public class TheGreenBowVPNAddOn : BaseVPNAddOn3
    {
        /// <summary>
        /// AddOnID parses this text into a Guid on every read, so it must stay a valid Guid string,
        /// braces included, or that property throws.
        /// </summary>
        public const string ADDON_ID = "{8EF45E41-D957-43a9-9B12-07EB6C07665F}";

        private const string APPLICATION_NAME = "TheGreenBow IPSEC VPN Client";

        public TheGreenBowVPNAddOn()
        {
        }

        public static string ApplicationPath
        {
            get
            {
                return string.Empty;
            }
        }

        public static string InstallationPath
        {
            get
            {
                return string.Empty;
            }
        }

        public static string TempConnectionPath
        {
            get
            {
                return string.Empty;
            }
        }

        public static string TempFileName
        {
            get
            {
                return string.Empty;
            }
        }

        public override string AddOnDescription
        {
            get
            {
                return "Importation tool";
            }
        }

        public override Guid AddOnID
        {
            get
            {
                return new Guid(ADDON_ID);
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return Resources.VPNTheGreenBowVPNLarge;
            }
        }

        public override string Name
        {
            get
            {
                return @"TheGreenBow VPN";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return Resources.VPNTheGreenBowVPNSmall;
            }
        }

        /// <summary>
        /// A new list is created on each call, so a caller may change the returned list without
        /// affecting what later calls return.
        /// </summary>
        public static List<string> GetConnections(string encryptedPassword, bool forceRefresh)
        {
            List<string> connections = new List<string>();

            return connections;
        }
    }
}
