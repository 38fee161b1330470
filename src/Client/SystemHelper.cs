/*
 * Gives the client facts about the macOS host it runs on. It reads the OS version either from the
 * process info or by mapping the environment's major version onto a table of named releases. It
 * also lists the display names of visible mounted volumes and returns the serial ports that the
 * native helper reports, as a string-to-string dictionary. Every member is static and nothing is
 * kept between calls except the fixed version constants.
 */
using System;
using AppKit;
using System.Collections.Generic;
using Foundation;
using Daldevel.NativeHelper;

namespace Client
{
    public static class SystemHelper
    {
        /// <summary>
        /// These constants set only major and minor, so they sort below a Version that also has a
        /// build part: 10.13 is lower than 10.13.0.
        /// </summary>
        private static readonly Version OSXLionVersion = new Version(10, 7);
        private static readonly Version OSXMountainLionVersion = new Version(10, 8);
        private static readonly Version OSXMaverickVersion = new Version(10, 9);
        private static readonly Version OSXYosemiteVersion = new Version(10, 10);
        private static readonly Version OSXElCapitanVersion = new Version(10, 11);
        private static readonly Version OSXSierraVersion = new Version(10, 12);
        private static readonly Version OSXHighSierraVersion = new Version(10, 13);
        private static readonly Version OSXMojaveVersion = new Version(10, 14);
 
        /// <summary>
        /// Builds a new three-part Version from the process info on every read. On 10.13.6 it
        /// yields 10.13.6, which compares greater than two-part constants such as OSXHighSierra.
        /// </summary>
        public static Version OSVersion => new Version((int)NSProcessInfo.ProcessInfo.OperatingSystemVersion.Major, (int)NSProcessInfo.ProcessInfo.OperatingSystemVersion.Minor, (int)NSProcessInfo.ProcessInfo.OperatingSystemVersion.PatchVersion);

        public static Version OSXElCapitan => OSXElCapitanVersion;

        public static Version OSXHighSierra => OSXHighSierraVersion;

        public static Version OSXLion => OSXLionVersion;

        public static Version OSXMaverick => OSXMaverickVersion;

        public static Version OSXMojave => OSXMojaveVersion;

        public static Version OSXMountainLion => OSXMountainLionVersion;

        public static Version OSXSierra => OSXSierraVersion;

        public static Version OSXYosemite => OSXYosemiteVersion;

        public static string[] GetDrivesDisplayName()
        {
            // Only the volume name resource is requested and hidden volumes are skipped. A volume
            // whose name can't be read is left out, so the array can be shorter than the mount
            // list, or empty.
            var volumes = NSFileManager.DefaultManager.GetMountedVolumes(NSArray.FromNSObjects(AppkitConstants.NSURLVolumeNameKey), NSVolumeEnumerationOptions.SkipHiddenVolumes);
            var names = new List<string>();

            foreach (var volume in volumes)
            {
                if (volume.TryGetResource(AppkitConstants.NSURLVolumeNameKey, out NSObject value))
                {
                    names.Add(value.ToString());
                }
            }

            return names.ToArray();
        }

        public static Version GetOSXVersion()
        {
            // Each major number maps to minor release number minus four, from 5 up to 18. For
            // example, 15 gives 10.11 and 18 gives 10.14, and from 11 on the result is the
            // matching named constant.
            switch (Environment.OSVersion.Version.Major)
            {
                case 5:
                    return new Version(10, 1);
                case 6:
                    return new Version(10, 2);
                case 7:
                    return new Version(10, 3);
                case 8:
                    return new Version(10, 4);
                case 9:
                    return new Version(10, 5);
                case 10:
                    return new Version(10, 6);
                case 11:
                    return OSXLion;
                case 12:
                    return OSXMountainLion;
                case 13:
                    return OSXMaverick;
                case 14:
                    return OSXYosemite;
                case 15:
                    return OSXElCapitan;
                case 16:
                    return OSXSierra;
                case 17:
                    return OSXHighSierra;
                case 18:
                    return OSXMojave;
                default:
                    // Only values outside 5 to 18 reach this test, so it is true from 19 up. Those
                    // hosts get 999.999, which is above every named release, while values below 5
                    // return null and callers must check for it.
                    if (Environment.OSVersion.Version.Major > 17)
                    {
                        return new Version(999, 999);
                    }

                    return null;
            }
        }

        public static Dictionary<string, string> GetSerialPorts()
        {
            var serialPorts = NativeHelper.SerialPorts;
            var ports = new Dictionary<string, string>();

            foreach (var port in serialPorts)
            {
                // Key and value both go through ToString. Dictionary.Add throws ArgumentException
                // if two entries produce the same key string.
                ports.Add(port.Key.ToString(), port.Value.ToString());
            }

            return ports;
        }
    }
}
