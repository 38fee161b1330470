/*
 * Sends power-state commands to an Intel AMT device's web interface. RequestPowerStateChange
 * splits a combined state such as a power-on or reset into a CD-ROM boot into a base state and a
 * boot option. Inside a wait-progress callback it first sends the boot-configuration commands and
 * then the power command. Every command is a form-encoded POST to /index.htm on the device's web
 * port, using Basic credentials taken from the connection. AMTWebHandler holds the host,
 * credentials and a TLS flag, which comes from the AMTWebSecurityType option and picks both the
 * scheme and the port.
 */
using System;
using System.IO;
using System.Net;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class IntelAMTManager
    {
        /// <summary>
        /// Returns true unconditionally, so the guard in RequestPowerStateChange never stops a
        /// request.
        /// </summary>
        public static bool IsIntelAMTSupport()
        {
            return true;
        }

        public static void RequestPowerStateChange(Business.Connection connection, PowerState requestedState, string commandText)
        {
            if (!IsIntelAMTSupport())
            {
                return;
            }

            // The host and status message are computed before the callback, so the callback only
            // captures finished values.
            string host = ConnectionTypeManager.GetHost(connection);
            string s = string.Format(MsgResources.IntelAMTSendingCommand, commandText);

            UIService.ShowWaitProgress(s, delegate
            {
                // Combined states are rewritten into PowerOn or Reset plus a PowerOption, so the
                // cmd value sent later is always a base state. For example, ResetToCdRom becomes
                // Reset with BootToCDRom. States not listed keep their value, and the option stays
                // None.
                PowerOption powerOption = PowerOption.None;
                switch (requestedState)
                {
                    case PowerState.PowerToBios:
                        requestedState = PowerState.PowerOn;
                        powerOption = PowerOption.BootToBios;
                        break;
                    case PowerState.ResetToBios:
                        requestedState = PowerState.Reset;
                        powerOption = PowerOption.BootToBios;
                        break;
                    case PowerState.PowerToFloppy:
                        requestedState = PowerState.PowerOn;
                        powerOption = PowerOption.BootToFloppy;
                        break;
                    case PowerState.ResetToFloppy:
                        requestedState = PowerState.Reset;
                        powerOption = PowerOption.BootToFloppy;
                        break;
                    case PowerState.PowerToCdRom:
                        requestedState = PowerState.PowerOn;
                        powerOption = PowerOption.BootToCDRom;
                        break;
                    case PowerState.ResetToCdRom:
                        requestedState = PowerState.Reset;
                        powerOption = PowerOption.BootToCDRom;
                        break;
                    case PowerState.PowerToPxe:
                        requestedState = PowerState.PowerOn;
                        powerOption = PowerOption.BootToPxe;
                        break;
                    case PowerState.ResetToPxe:
                        requestedState = PowerState.Reset;
                        powerOption = PowerOption.BootToPxe;
                        break;
                }

                // The handler uses TLS only when the security option is Verified. Any other
                // setting uses plain HTTP on the non-TLS ports.
                AMTWebHandler webHandler = new AMTWebHandler(host, connection.Intel.Username, connection.Intel.Password, OptionManager.Options.AMTWebSecurityType == IntelAMTWebSecurityType.Verified);
                // Boot configuration is sent before the power command, so the boot option is
                // already in place when the power change happens.
                SetBootConfiguration(webHandler, powerOption);

                // The body is the enum's integer value, for example "cmd=" followed by the numeric
                // value of Reset.
                string sUri = string.Format("cmd={0}", (int) requestedState);
                SendAMTWebHandlerCommand(webHandler, sUri);

            }, null);
        }
        
        /// <summary>
        /// Posts one form body to /index.htm and returns the response text. It returns an empty
        /// string if getting the response throws a WebException.
        /// </summary>
        private static string SendAMTWebHandlerCommand(AMTWebHandler webHandler, string command)
        {
            // Credentials are registered for the base URI, built with an empty path, under the
            // Basic scheme, so they apply to the /index.htm request below it.
            CredentialCache myCache = new CredentialCache();
            Uri uri = webHandler.GetUri(string.Empty);
            NetworkCredential networkCredential = new NetworkCredential(webHandler.Username, webHandler.Password);
            myCache.Add(uri, "Basic", networkCredential);

            HttpWebRequest request = (HttpWebRequest) WebRequest.Create(webHandler.GetUri("/index.htm"));
            request.Method = "POST";
            request.Credentials = myCache;
            request.UserAgent = "RDM";
            request.KeepAlive = true;
            request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
            request.Timeout = 10000; // 10 seconds, after which we abort
            // The body is encoded as ASCII, and ContentLength must equal its byte count before the
            // request stream is opened.
            byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(command);
            request.ContentLength = byteArray.Length;
            // Exceptions from opening or writing the request stream happen outside the try block
            // and reach the caller.
            Stream dataStream = request.GetRequestStream();
            dataStream.Write(byteArray, 0, byteArray.Length);
            dataStream.Close();

            string responseString = string.Empty;
            try
            {
                WebResponse response = request.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                
                char[] buffer = new char[256];
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // The reader is read in 256-character chunks until Read returns 0 at the end of
                // the stream.
                int count = reader.Read(buffer, 0, 256);
                while (count > 0)
                {
                    String str = new String(buffer, 0, count);
                    sb.Append(str);
                    count = reader.Read(buffer, 0, 256);
                }
                responseString = sb.ToString();
            }
            catch (WebException e)
            {
                // A failed response is only written to the console, and the method still returns
                // an empty string.
                Console.WriteLine(e.Message);
            }

            return responseString;

        }
        
        /// <summary>
        /// Sends up to three commands in order: set-boot flags, create-connection, then a PXE or
        /// ISO boot command. With BootToCDRom, OneShot is NUC, IDER is SUC and Boot is 3. With
        /// None, all three flags are NUC and Boot is 0.
        /// </summary>
        private static void SetBootConfiguration(AMTWebHandler webHandler, PowerOption powerOption)
        {
            string OneShot = powerOption == PowerOption.BootToBios ? "SUC" : "NUC";
            string IDER = powerOption == PowerOption.BootToFloppy || powerOption == PowerOption.BootToCDRom ? "SUC" : "NUC";
            string boot = powerOption == PowerOption.BootToCDRom ? "3" : "0";

            //setboot
            string command = string.Format("OneShot={0}&IDER={1}&Boot={2}&FloppyImage=&CdromImage=&http=NUC&FloppyLength=0&CdromLength=0&Win7=&USB=3&EnableSOL=0&index.htm=Go&cmd=42",
                OneShot,
                IDER,
                boot);
            // The response from this first command is kept in result and not used afterwards.
            string result = SendAMTWebHandlerCommand(webHandler, command);

            //Create connection
            command = string.Format("createcon.htm?uri={0}&port=3310",
                webHandler.GetUri("/index.htm"));
            SendAMTWebHandlerCommand(webHandler, command);

            // Every option other than BootToPxe, including None and BootToBios, takes the
            // SetBootToISO branch.
            if (powerOption == PowerOption.BootToPxe)
            {
                //Set PXE boot
                command = string.Format("SetBootToPXE.cgi?uri={0}",
                    webHandler.GetUri("/index.htm"));
                SendAMTWebHandlerCommand(webHandler, command);
            }
            else
            {
                //SetBootToISO
                command = string.Format("SetBootToISO.cgi?uri={0}&FW=1&VB=0&IDER=1&SGNL=0&changed=changed",
                    webHandler.GetUri("/index.htm"));
                SendAMTWebHandlerCommand(webHandler, command);
            }

        }
        
        /// <summary>
        /// Builds the device URIs from the host and TLS flag. The properties are set only in the
        /// constructor.
        /// </summary>
        class AMTWebHandler
        {
            private const int KVM_TLS = 16995;
            private const int WEB_TLS = 16993;
            private const int KVM_NOTLS = 16994;
            private const int WEB_NOTLS = 16992;
            
            public AMTWebHandler(string host, string username, string password, bool useTls)
            {
                Host = host;
                Username = username;
                Password = password;
                UseTls = useTls;
            }
            
            public string Host { get; private set; }
            public string Password { get; private set; }
            public string Username { get; private set; }
            public bool UseTls { get; private set; }

            /// <summary>
            /// Picks the TLS or non-TLS port for the given kind. For example, WEB with TLS gives
            /// 16993, and WEB without TLS gives 16992.
            /// </summary>
            public int Port(PortType portType)
            {
                switch (portType)
                {
                    case PortType.KVM:
                        return UseTls ? KVM_TLS : KVM_NOTLS;
                    case PortType.WEB:
                        return UseTls ? WEB_TLS : WEB_NOTLS;
                }
                // Reached only for a value outside the two PortType members.
                return 0;
            }
            
            internal Uri GetUri(string path)
            {
                string url = UseTls ? "https" : "http";
                return new Uri(string.Format("{0}://{1}:{2}{3}", url, Host, this.Port(PortType.WEB), path)); 
            }
        }

        enum PortType
        {
            KVM,
            WEB
        }

        enum PowerOption
        {
            None,
            BootToBios,
            BootToFloppy,
            BootToCDRom,
            BootToPxe
        }
    }
}
