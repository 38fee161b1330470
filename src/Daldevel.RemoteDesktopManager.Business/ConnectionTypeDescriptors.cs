namespace Daldevel.RemoteDesktopManager.Business
{
    public class RDPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public RDPConnectionTypeDescriptor()
            : base(ConnectionType.RDPConfigured, "Microsoft Remote Desktop (RDP)", "SessionRDP")
        {
        }

        public override int DefaultPort
        {
            get { return 3389; }
        }

        public override bool SupportLogoff
        {
            get { return true; }
        }
    }

    public class VNCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public VNCConnectionTypeDescriptor()
            : base(ConnectionType.VNC, "VNC", "SessionVNC")
        {
        }

        public override int DefaultPort
        {
            get { return 5900; }
        }
    }

    public class AppleRemoteDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AppleRemoteDesktopConnectionTypeDescriptor()
            : base(ConnectionType.AppleRemoteDesktop, "Apple Remote Desktop", "SessionAppleRemoteDesktop")
        {
        }

        public override int DefaultPort
        {
            get { return 5900; }
        }
    }

    public class PuttyConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public PuttyConnectionTypeDescriptor()
            : base(ConnectionType.Putty, "Putty (SSH, Telnet)", "SessionPutty")
        {
        }

        /// <summary>
        /// Types the commands to run after connecting (the macros of the terminal settings) in the session, one after
        /// the other, each followed by Enter if the entry asks for it and by the delay between commands.
        /// </summary>
        public static void SendCommands(Connection connection)
        {
            var terminal = connection == null ? null : connection.Terminal;
            if (terminal == null || terminal.AfterConnectMacros == null || terminal.AfterConnectMacros.Length == 0)
            {
                return;
            }

            foreach (var command in terminal.AfterConnectMacros)
            {
                var text = terminal.AfterConnectMacroEnterAfterCommand ? command + "\r" : command;
                Kernel.SendKeyService.Send(text, 200, terminal.AfterConnectMacroDelay, connection, connection.AllowPasswordVariable);
                System.Threading.Thread.Sleep(terminal.AfterConnectMacroDelay);
            }
        }

        public override int DefaultPort
        {
            get { return 22; }
        }
    }

    public class SshTerminalConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public SshTerminalConnectionTypeDescriptor()
            : base(ConnectionType.SSHShell, "SSH Shell", "SessionSSHShell")
        {
        }

        public override int DefaultPort
        {
            get { return 22; }
        }
    }

    public class TelnetTerminalConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public TelnetTerminalConnectionTypeDescriptor()
            : base(ConnectionType.Telnet, "Telnet", "SessionTelnet")
        {
        }

        public override int DefaultPort
        {
            get { return 23; }
        }
    }

    public class SshTerminalTunnelConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public SshTerminalTunnelConnectionTypeDescriptor()
            : base(ConnectionType.SSHTunnel, "SSH Tunnel", "SessionSSHTunnel")
        {
        }

        public override int DefaultPort
        {
            get { return 22; }
        }
    }

    public class PortForwardConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public PortForwardConnectionTypeDescriptor()
            : base(ConnectionType.SSHPortForward, "SSH Port Forward", "SessionSSHPortForward")
        {
        }

        public override int DefaultPort
        {
            get { return 22; }
        }
    }

    public class ProxyTunnelConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ProxyTunnelConnectionTypeDescriptor()
            : base(ConnectionType.ProxyTunnel, "Proxy Tunnel", "SessionProxyTunnel")
        {
        }
    }

    public class ProxyServerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ProxyServerConnectionTypeDescriptor()
            : base(ConnectionType.ProxyServer, "Proxy Server", "SessionProxyServer")
        {
        }
    }

    public class WebBrowserConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public WebBrowserConnectionTypeDescriptor()
            : base(ConnectionType.WebBrowser, "Web Browser (http/https)", "SessionWebBrowser")
        {
        }
    }

    public class CitrixWebConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CitrixWebConnectionTypeDescriptor()
            : base(ConnectionType.CitrixWeb, "Citrix Web", "SessionCitrixWeb")
        {
        }
    }

    public class SplunkConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public SplunkConnectionTypeDescriptor()
            : base(ConnectionType.Splunk, "Splunk", "SessionSplunk")
        {
        }

        public override int DefaultPort
        {
            get { return 8000; }
        }
    }

    public class LogMeInConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public LogMeInConnectionTypeDescriptor()
            : base(ConnectionType.LogMeIn, "LogMeIn", "SessionLogMeIn")
        {
        }
    }

    public class ILOConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ILOConnectionTypeDescriptor()
            : base(ConnectionType.ILO, "HP Integrated Lights-Out (iLO)", "SessionILO")
        {
        }

        public override int DefaultPort
        {
            get { return 443; }
        }
    }

    public class IDracConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public IDracConnectionTypeDescriptor()
            : base(ConnectionType.IDrac, "Dell iDRAC", "SessionIDrac")
        {
        }

        public override int DefaultPort
        {
            get { return 443; }
        }
    }

    public class IntelAMTConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public IntelAMTConnectionTypeDescriptor()
            : base(ConnectionType.IntelAMT, "Intel AMT", "SessionIntelAMT")
        {
        }

        public override int DefaultPort
        {
            get { return 16992; }
        }
    }

    public class FtpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public FtpConnectionTypeDescriptor()
            : base(ConnectionType.FTP, "FTP (FileZilla)", "SessionFTP")
        {
        }

        public override int DefaultPort
        {
            get { return 21; }
        }
    }

    public class NativeFtpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public NativeFtpConnectionTypeDescriptor()
            : base(ConnectionType.FTPNative, "FTP", "SessionFTPNative")
        {
        }

        public override int DefaultPort
        {
            get { return 21; }
        }
    }

    public class NativeTftpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public NativeTftpConnectionTypeDescriptor()
            : base(ConnectionType.TFTP, "TFTP", "SessionTFTP")
        {
        }

        public override int DefaultPort
        {
            get { return 69; }
        }
    }

    public class SFTPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public SFTPConnectionTypeDescriptor()
            : base(ConnectionType.SFTP, "SFTP", "SessionSFTP")
        {
        }

        public override int DefaultPort
        {
            get { return 22; }
        }
    }

    public class ScpConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ScpConnectionTypeDescriptor()
            : base(ConnectionType.SCP, "SCP", "SessionSCP")
        {
        }

        public override int DefaultPort
        {
            get { return 22; }
        }
    }

    public class S3ConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public S3ConnectionTypeDescriptor()
            : base(ConnectionType.S3, "Amazon S3", "SessionS3Console")
        {
        }
    }

    public class OneDriveExplorerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public OneDriveExplorerConnectionTypeDescriptor()
            : base(ConnectionType.OneDrive, "OneDrive Explorer", "SessionOneDrive")
        {
        }
    }

    public class GoogleDriveConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public GoogleDriveConnectionTypeDescriptor()
            : base(ConnectionType.GoogleDrive, "Google Drive Explorer", "SessionGoogleDrive")
        {
        }
    }

    public class CommandLineConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public CommandLineConnectionTypeDescriptor()
            : base(ConnectionType.CommandLine, "Command Line", "SessionCommandLine")
        {
        }
    }

    public class DataSourceConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DataSourceConnectionTypeDescriptor()
            : base(ConnectionType.DataSource, "Data Source", "SessionDataSource")
        {
        }
    }

    public class HostConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public HostConnectionTypeDescriptor()
            : base(ConnectionType.Host, "Host", "SessionHost")
        {
        }
    }

    public class PlayListConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public PlayListConnectionTypeDescriptor()
            : base(ConnectionType.PlayList, "Play List", "RibbonPlayList")
        {
        }
    }

    public class VPNConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public VPNConnectionTypeDescriptor()
            : base(ConnectionType.VPN, "VPN", "SessionVPN")
        {
        }
    }

    public class HyperVConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public HyperVConsoleConnectionTypeDescriptor()
            : base(ConnectionType.HyperV, "Hyper-V Dashboard", "SessionHyperV")
        {
        }
    }

    public class InventoryReportConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public InventoryReportConnectionTypeDescriptor()
            : base(ConnectionType.InventoryReport, "Inventory Report", "SessionInventoryReport")
        {
        }
    }

    public class ITermConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ITermConnectionTypeDescriptor()
            : base(ConnectionType.ITerm, "iTerm", "SessioniTerm")
        {
        }
    }

    public class JumpDesktopConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public JumpDesktopConnectionTypeDescriptor()
            : base(ConnectionType.JumpDesktop, "Jump Desktop", "SessionJumpDesktop")
        {
        }

        // The names of the parameters of a jump:// link, as Jump Desktop reads them.
        public const string DefaultIdentifier = "";
        public const string IpAddressIdentifier = "host";
        public const string PortIdentifier = "port";
        public const string PasswordIdentifier = "password";
        public const string ModeIdentifier = "mode";
        public const string ProtocolIdentifier = "protocol";
        public const string UserNameIdentifier = "username";
        public const string DomainNameIdentifier = "domain";
        public const string WidthIdentifier = "width";
        public const string HeightIdentifier = "height";
        public const string ConsoleIdentifier = "console";
    }

    public class ScreenConnectConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public ScreenConnectConnectionTypeDescriptor()
            : base(ConnectionType.ScreenConnect, "ScreenConnect", "SessionScreenConnect")
        {
        }
    }

    public class TeamViewerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public TeamViewerConnectionTypeDescriptor()
            : base(ConnectionType.TeamViewer, "TeamViewer", "SessionTeamViewer")
        {
        }
    }

    public class VMwareConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public VMwareConsoleConnectionTypeDescriptor()
            : base(ConnectionType.VMWare, "VMware Dashboard", "SessionVMWareConsole")
        {
        }

        public override int DefaultPort
        {
            get { return 443; }
        }
    }

    public class WaykConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public WaykConnectionTypeDescriptor()
            : base(ConnectionType.Wayk, "Wayk Now", "SessionWayk")
        {
        }
    }
}
