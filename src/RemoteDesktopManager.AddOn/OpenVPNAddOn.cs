using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
    public class OpenVPNAddOn : BaseVPNAddOn3
    {
        public const string ADDON_ID = "{2E9B4C61-7A3D-4F08-B5C2-8D1E6F4A9C37}";

        private const string APPLICATION_NAME = "openvpn";

        private static readonly Dictionary<string, Process> _processes = new Dictionary<string, Process>();

        public OpenVPNAddOn()
        {
        }

        public override string AddOnDescription
        {
            get
            {
                return "OpenVPN client";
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
                return ImageResources.VPNCustomLarge;
            }
        }

        public override string Name
        {
            get
            {
                return @"OpenVPN";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return ImageResources.VPNCustomSmall;
            }
        }

        /// <summary>
        /// The openvpn program on the PATH; null when it is not installed.
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
                return path.Split(Path.PathSeparator)
                    .Where(d => !string.IsNullOrEmpty(d))
                    .Select(d => Path.Combine(d, APPLICATION_NAME))
                    .FirstOrDefault(File.Exists);
            }
        }

        public override bool Close(string vpnName, string parameters)
        {
            Process process;
            lock (_processes)
            {
                if (string.IsNullOrEmpty(vpnName) || !_processes.TryGetValue(vpnName, out process))
                    return false;

                _processes.Remove(vpnName);
            }

            try
            {
                if (!process.HasExited)
                {
                    process.Kill();
                }

                return true;
            }
            catch (InvalidOperationException)
            {
                return true;
            }
        }

        public override string GetHost(string parameters)
        {
            var host = OpenVPNConfiguration.FromXml(parameters).HostConfigurations.FirstOrDefault();
            return host != null ? host.Host ?? string.Empty : string.Empty;
        }

        public override VPNOpenResult Open(string parameters)
        {
            var application = ApplicationPath;
            if (application == null)
            {
                Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage("OpenVPN is not installed (openvpn was not found).", false);
                return null;
            }

            var configuration = OpenVPNConfiguration.FromXml(parameters);
            var directory = Path.Combine(FileManager.TempDirectory, "OpenVPN", Guid.NewGuid().ToString("N"));
            var configFile = OpenVPNHelper.Export(configuration, directory, false);
            if (configFile == null)
                return null;

            var startInfo = new ProcessStartInfo(application, "--config \"" + configFile + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = directory
            };

            var process = Process.Start(startInfo);
            var vpnName = string.IsNullOrEmpty(configuration.Name) ? Path.GetFileName(directory) : configuration.Name;

            lock (_processes)
            {
                _processes[vpnName] = process;
            }

            return new VPNOpenResult(vpnName) { Process = process };
        }

        public override string SetHost(string parameters, string host)
        {
            var configuration = OpenVPNConfiguration.FromXml(parameters);
            var first = configuration.HostConfigurations.FirstOrDefault();
            if (first == null)
            {
                first = new OpenVPNConnection { Port = 1194 };
                configuration.HostConfigurations.Add(first);
            }

            first.Host = host;
            return configuration.ToXml();
        }
    }
}
