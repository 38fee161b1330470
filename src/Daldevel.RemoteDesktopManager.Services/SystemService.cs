/*
 * Reports facts about the running system: assembly and runtime details and the current process
 * come from EnvironmentEx, while the OS support check, Metal availability and the OS description
 * are read from macOS APIs. Each property is computed on every read.
 */
using Core.Graphics;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SystemService : ISystemService
    {
        public string AssemblyCompany => EnvironmentEx.AssemblyCompany;
        public string AssemblyVersion => EnvironmentEx.AssemblyVersion;
        public string DotNetRunTime => EnvironmentEx.DotNetRunTime;
        public bool IsDevelopmentComputer => EnvironmentEx.IsDevelopmentComputer;

        public bool IsSupportedOS
        {

            get
            {
                var osInformation = Foundation.NSProcessInfo.ProcessInfo.OperatingSystemVersion;

                // Any major version above 10 passes; under 10 only minor 9 or later passes, so
                // 10.8 gives false and 10.9 gives true, and majors below 10 give false.
                if (osInformation.Major > 10)
                {
                    return true;
                }
                if (osInformation.Major == 10)
                {
                    return osInformation.Minor >= 9;
                }
                return false;
            }
        }

        public bool MetalSupported => Metal.MTLDevice.SystemDefault != null;

        public string OSInfo
        {
            get
            {
                if (System.IO.File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
                {
                    var systemVersion = Foundation.NSDictionary.FromFile("/System/Library/CoreServices/SystemVersion.plist");
                    // Builds "<ProductUserVisibleVersion> (<ProductBuildVersion>)\nDarwin
                    // <ProductVersion>", with the build in parentheses and the product version
                    // after the line break.
                    var end = (systemVersion.ValueForKey(new Foundation.NSString("ProductUserVisibleVersion")) as Foundation.NSString).ToString();
                    var middle = string.Format(" ({0})" + "\nDarwin ", (systemVersion.ValueForKey(new Foundation.NSString("ProductBuildVersion")) as Foundation.NSString).ToString(), (systemVersion.ValueForKey(new Foundation.NSString("ProductVersion")) as Foundation.NSString).ToString());
                    return end + middle;
                }

                // Without the plist the text falls back to the process info version string behind
                // a fixed prefix.
                var info = Foundation.NSProcessInfo.ProcessInfo.OperatingSystemVersionString;
                return "Mac OS X " + info;
            }
        }

        public Process Process => EnvironmentEx.CurrentProcess;

        public string RunningArchitectureBit => EnvironmentEx.RunningArchitectureBit;

        public string ServiceName { get => "System"; }
    }
}
