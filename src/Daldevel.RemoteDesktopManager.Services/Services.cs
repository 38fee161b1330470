/*
 * Groups small service classes that implement the application's service interfaces. Apart from
 * WebBrowserService, their methods pass each call straight to a static manager such as
 * ReportManager, ManifestManager, PlayListManager, VPNManager or OpenedConnectionManager, and
 * return its result unchanged. None of the classes declares instance fields, so any shared state
 * lives in those managers and every instance of a service behaves the same. WebBrowserService has
 * its own logic: it builds URLs that carry user info, and it launches browsers through cmd's start
 * command. ServiceInitializer.Initialize creates one instance of each service, including many
 * defined elsewhere, registers it in ServiceContainer under its interface type, and then registers
 * a ThreadTool with ThreadManager.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    #region ReportService

    /// <summary>
    /// Gives report lookups keyed by report ID; both methods hand the Guid unchanged to
    /// ReportManager, so whatever comes back for an unknown ID, whether null, an empty string or an
    /// exception, is decided there.
    /// </summary>
    public class ReportService : Daldevel.RemoteDesktopManager.IReportService
    {
        public ReportService()
        { }

        #region Properties

        public string ServiceName
        {
            get { return @"Report Service"; }
        }

        #endregion

        #region Methods

        public string GetOptionReportCSS(System.Guid reportID)
        {
            return Daldevel.RemoteDesktopManager.Managers.ReportManager.GetOptionReportCSS(reportID);
        }

        public Daldevel.RemoteDesktopManager.Business.ReportDescriptor GetReportDescriptor(System.Guid reportID)
        {
            return Daldevel.RemoteDesktopManager.Managers.ReportManager.GetReportDescriptor(reportID);
        }

        #endregion
    }

    #endregion

    #region ManifestService

    /// <summary>
    /// Pairs a set of fixed text names with two GetText overloads that forward a name, and
    /// optionally an encoding, to ManifestManager; the name properties only return strings and load
    /// nothing themselves.
    /// </summary>
    public class ManifestService : Daldevel.RemoteDesktopManager.IManifestService
    {
        public ManifestService()
        { }

        #region Properties

        /// <summary>
        /// Each of these name properties returns a constant dotted name; reading the content behind
        /// a name is left to GetText or to other callers.
        /// </summary>
        public string DiffPlexHtml
        {
            get { return @"Misc.DiffPlexHtmlTemplate.htm"; }
        }

        public string EntryInformationReportHtmlStyle
        {
            get { return @"Misc.EntryInformationReport.css"; }
        }

        public string ExportHtmlStyle
        {
            get { return @"Misc.ExportHtml.css"; }
        }

        public string MyDataSourceInformationHtmlStyle
        {
            get { return @"Misc.MyDataSourceInformationReport.css"; }
        }

        public string ServiceName
        {
            get { return @"Manifest Service"; }
        }

        #endregion

        #region Methods

        public string GetText(string manifestName)
        {
            return Daldevel.RemoteDesktopManager.Managers.ManifestManager.GetText(manifestName);
        }

        /// <summary>
        /// Lets the caller choose the System.Text.Encoding used to decode the text; the
        /// one-argument overload leaves that choice to ManifestManager.
        /// </summary>
        public string GetText(string manifestName, System.Text.Encoding encoding)
        {
            return Daldevel.RemoteDesktopManager.Managers.ManifestManager.GetText(manifestName, encoding);
        }

        #endregion
    }

    #endregion

    #region ContactTypeService

    /// <summary>
    /// Exposes contact type descriptors and lookups from ContactTypeManager; the same descriptor
    /// array is offered under three property signatures so that each interface view gets the
    /// element type it declares.
    /// </summary>
    public class ContactTypeService
            : Daldevel.RemoteDesktopManager.IContactTypeService
    {
        public ContactTypeService()
        { }

        #region Properties

        #region IContactTypeService

        /// <summary>
        /// Returns the manager's array typed as the general descriptor interface; the two explicit
        /// implementations below reuse this getter and narrow its result.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor[] Descriptors
        {
            get { return Daldevel.RemoteDesktopManager.Managers.ContactTypeManager.Descriptors; }
        }

        #endregion

        #region IBaseConnectionTypeService

        /// <summary>
        /// This array cast succeeds only when the manager created its array as
        /// ContactTypeDescriptor[] or as an array of a subclass; an array created as
        /// IConnectionTypeDescriptor[] throws InvalidCastException here even if every element is a
        /// contact descriptor, while a null array passes through as null.
        /// </summary>
        Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor[] Daldevel.RemoteDesktopManager.IBaseConnectionTypeService<Daldevel.RemoteDesktopManager.Business.ContactConnectionType, Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor>.Descriptors
        {
            get { return (Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor[])Descriptors; }
        }

        #endregion

        #region IContactTypeService

        /// <summary>
        /// Same narrowing as the getter above, reached by callers holding the object through
        /// IContactTypeService; the element-type rule for the cast applies in the same way.
        /// </summary>
        Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor[] Daldevel.RemoteDesktopManager.IContactTypeService.Descriptors
        {
            get { return (Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor[])Descriptors; }
        }

        #endregion

        public string ServiceName
        {
            get { return @"Contact Type Service"; }
        }

        #endregion

        #region Methods

        #region IContactTypeService

        /// <summary>
        /// Looks up a descriptor by main type plus subtype string; the pair goes unchanged to
        /// ContactTypeManager, which decides how they match and what is returned when nothing does.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor Find(Daldevel.RemoteDesktopManager.Business.ContactConnectionType connectionType, string connectionSubType)
        {
            return Daldevel.RemoteDesktopManager.Managers.ContactTypeManager.Find(connectionType, connectionSubType);
        }

        #endregion

        #region IContactTypeService

        /// <summary>
        /// Returns the textual type ID that the manager derives from the same type and subtype pair
        /// that Find takes.
        /// </summary>
        public string GetTypeID(Daldevel.RemoteDesktopManager.Business.ContactConnectionType connectionType, string connectionSubType)
        {
            return Daldevel.RemoteDesktopManager.Managers.ContactTypeManager.GetTypeID(connectionType, connectionSubType);
        }

        #endregion

        #endregion
    }

    #endregion

    #region PlayListService

    /// <summary>
    /// Lists, edits, saves and deletes play lists through PlayListManager; deletion identifies a
    /// play list by name, and the other operations take the play list object itself.
    /// </summary>
    public class PlayListService : Daldevel.RemoteDesktopManager.IPlayListService
    {
        public PlayListService()
        { }

        #region Properties

        public string ServiceName
        {
            get { return @"Play List Service"; }
        }

        #endregion

        #region Methods

        public void DeletePlayList(string name)
        {
            Daldevel.RemoteDesktopManager.Managers.PlayListManager.DeletePlayList(name);
        }

        /// <summary>
        /// Returns the manager's result instead of the argument, so callers should continue with
        /// the returned play list, which need not be the instance passed in.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.ConnectionPlayList EditPlayList(Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playList)
        {
            return Daldevel.RemoteDesktopManager.Managers.PlayListManager.EditPlayList(playList);
        }

        public Daldevel.RemoteDesktopManager.Business.ConnectionPlayList[] GetPlayLists()
        {
            return Daldevel.RemoteDesktopManager.Managers.PlayListManager.GetPlayLists();
        }

        /// <summary>
        /// In C# the default for an optional parameter comes from the type the call is made
        /// through, so overwrite defaults to true only for calls made through a
        /// PlayListService-typed reference; calls through the interface use whatever default the
        /// interface declares.
        /// </summary>
        public bool SavePlayList(Daldevel.RemoteDesktopManager.Business.ConnectionPlayList playList, bool overwrite = true)
        {
            return Daldevel.RemoteDesktopManager.Managers.PlayListManager.SavePlayList(playList, overwrite);
        }

        #endregion
    }

    #endregion

    #region WebBrowserService

    /// <summary>
    /// Opens URLs in a chosen browser and adds user info to URLs; unlike the other services here,
    /// it does its own parsing, command building and process launch instead of only forwarding.
    /// </summary>
    public class WebBrowserService : Daldevel.RemoteDesktopManager.IWebBrowserService
    {
        #region Constants

        private const string FirefoxExecutable = @"Firefox";

        private const string GoogleChromeExecutable = @"Google Chrome";

        private const string OperaExecutable = @"Opera";

        private const string SafariExecutable = @"Safari";

        #endregion

        public WebBrowserService()
        { }

        #region Properties

        #region IService

        public string ServiceName
        {
            get { return @"Web Browser Service"; }
        }

        #endregion

        #endregion

        #region Methods

        #region IWebBrowserService

        /// <summary>
        /// The only member of this class that forwards, here to WebBrowserManager in the Business
        /// namespace.
        /// </summary>
        public string ExtractUrl(string url)
        {
            return Daldevel.RemoteDesktopManager.Business.WebBrowserManager.ExtractUrl(url);
        }

        public string InsertBasicAuthentication(string url, string userName, string domain, string password, bool urlEncode)
        {
            // Without both a user name and a password nothing is added, so a domain alone, or a
            // user with no password, leaves the URL as given.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                return url;
            }

            System.Uri uri;
            // Parsing first means a relative or malformed URL is logged and returned as it was,
            // instead of producing a broken user-info URL.
            try
            {
                uri = new System.Uri(url);
            }
            catch (System.UriFormatException ex)
            {
                var isUserErrorRequired = Daldevel.RemoteDesktopManager.Kernel.LogService.LogError(ex);
                return url;
            }
            // Domain and user become one user-info name joined by a backslash; for example, domain
            // CORP and user bob give CORP\bob, and an empty domain gives just bob.
            var user = string.IsNullOrEmpty(domain) ? userName : domain + @"\" + userName;
            // With urlEncode, EscapeDataString turns reserved characters into percent escapes,
            // e.g. CORP\bob becomes CORP%5Cbob and p@ss becomes p%40ss, so an @ or : inside a
            // value cannot end the user-info part early; without it the values are inserted raw.
            if (urlEncode)
            {
                user = System.Uri.EscapeDataString(user);
                password = System.Uri.EscapeDataString(password);
            }
            return string.Format(@"{0}://{1}:{2}@{3}", uri.Scheme, user, password, uri.GetComponents(System.UriComponents.Host | System.UriComponents.Port | System.UriComponents.PathAndQuery | System.UriComponents.Fragment, System.UriFormat.UriEscaped));
        }

        /// <summary>
        /// Uses the browser configured in the application options; because no connection is passed,
        /// the full overload returns null here whether the launch succeeds or fails.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenBrowser(string url)
        {
            return OpenBrowser(null, null, url, Daldevel.RemoteDesktopManager.Managers.OptionManager.Options.DefaultWebBrowserApplication, Daldevel.RemoteDesktopManager.OpenConnectionMode.Normal);
        }

        /// <summary>
        /// Like the overload above but with an explicit browser; the result is again null on
        /// success as well as on failure, since no connection is supplied.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenBrowser(string url, Daldevel.RemoteDesktopManager.WebBrowserApplication application)
        {
            return OpenBrowser(null, null, url, application, Daldevel.RemoteDesktopManager.OpenConnectionMode.Normal);
        }

        /// <summary>
        /// Builds a cmd start command for the chosen browser, launches it with the normalised and
        /// escaped URL, and wraps the started process in a ConnectionResult when a connection is
        /// given.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenBrowser(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.Business.WebConnection webConnection, string url, Daldevel.RemoteDesktopManager.WebBrowserApplication webBrowserApplication, Daldevel.RemoteDesktopManager.OpenConnectionMode openConnectionMode)
        {
            // A null or empty URL launches nothing and yields null, the same value returned on
            // failure.
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            try
            {
                // Every browser is started through cmd /C start; the empty quoted argument fills
                // start's window-title slot, which keeps a quoted executable path from being taken
                // as the title.
                string path = @"cmd";
                // Holds the raw URL, which UriBuilder normalises just before launch.
                string exe = url;
                // Fallback command in which start hands the URL to whatever the system associates
                // with it; Default and any value not matched by the cases below use it.
                string command = @"/C start """" {0}";

                switch (webBrowserApplication)
                {
                    case Daldevel.RemoteDesktopManager.WebBrowserApplication.Firefox:
                        // Firefox is named without a path, leaving start to resolve the name.
                        command = @"/C start """" firefox {0}";
                        break;
                    case Daldevel.RemoteDesktopManager.WebBrowserApplication.GoogleChrome:
                        {
                            // Chrome, Opera and Safari need a resolved installation path; a null
                            // or blank result, or one containing the text Recent (the enum name
                            // that SpecialFolder.Recent.ToString() yields), counts as not found,
                            // shows an error and returns null without launching anything.
                            var fullPath = Daldevel.RemoteDesktopManager.Kernel.InstallationPathService.GetFullPathForApplication(@"chrome.exe");
                            if (string.IsNullOrEmpty(fullPath) || fullPath.Trim().Length == 0 || fullPath.Contains(System.Environment.SpecialFolder.Recent.ToString()))
                            {
                                var isUserErrorRequired = Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, @"chrome.exe"), false);
                                return null;
                            }
                            // The path is quoted so spaces in it survive cmd parsing, and {0}
                            // stays in place for the URL.
                            command = @"/C start """" """ + fullPath + @""" {0}";
                        }
                        break;
                    case Daldevel.RemoteDesktopManager.WebBrowserApplication.Opera:
                        {
                            var fullPath = Daldevel.RemoteDesktopManager.Kernel.InstallationPathService.GetFullPathForApplication(@"opera.exe");
                            if (string.IsNullOrEmpty(fullPath) || fullPath.Trim().Length == 0 || fullPath.Contains(System.Environment.SpecialFolder.Recent.ToString()))
                            {
                                var isUserErrorRequired = Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, @"opera.exe"), false);
                                return null;
                            }
                            // Private mode applies only when a web connection is passed and it
                            // asks for a private session; in that case the command becomes start
                            // "" "path" -newprivatetab URL -private, and otherwise start "" "path"
                            // URL followed by a trailing space.
                            var privateSession = webConnection != null && webConnection.PrivateSession;
                            command = @"/C start """" """ + fullPath + @""" ";
                            if (privateSession)
                            {
                                command += @"-newprivatetab ";
                            }
                            command += @"{0} ";
                            if (privateSession)
                            {
                                command += @"-private";
                            }
                        }
                        break;
                    case Daldevel.RemoteDesktopManager.WebBrowserApplication.Safari:
                        {
                            var fullPath = Daldevel.RemoteDesktopManager.Kernel.InstallationPathService.GetFullPathForApplication(@"safari.exe");
                            if (string.IsNullOrEmpty(fullPath) || fullPath.Trim().Length == 0 || fullPath.Contains(System.Environment.SpecialFolder.Recent.ToString()))
                            {
                                var isUserErrorRequired = Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, @"safari.exe"), false);
                                return null;
                            }
                            // Safari follows the same path-check-and-quote pattern as Chrome, with
                            // no extra switches.
                            command = @"/C start """" """ + fullPath + @""" {0}";
                        }
                        break;
                }

                var urlUri = new System.UriBuilder(exe);
                // Replace puts the escaped URL in place of each {0} without format parsing, so
                // braces in an installation path cannot throw; the caret escaping keeps characters
                // such as & in a query string from being read by cmd as command separators.
                var process = System.Diagnostics.Process.Start(path, command.Replace(@"{0}", EscapeCommandLineMetacharacters(urlUri.Uri.AbsoluteUri)));

                // A result is built only when a connection was given, and it holds the started cmd
                // process rather than the browser process that start spawns.
                return null == connection
                            ? null
                            : new Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult(Daldevel.RemoteDesktopManager.Business.ConnectionType.Web, connection, openConnectionMode, process);
            }
            catch (System.Exception ex)
            {
                // Any failure, from URL parsing or from process start, is logged with the full
                // exception text and reported to the user with the original URL, and then the
                // method falls through to return null.
                Daldevel.RemoteDesktopManager.Kernel.LogService.LogInfo(ex.ToString());
                Daldevel.RemoteDesktopManager.Kernel.UIService.ShowErrorMessage(string.Format(Daldevel.RemoteDesktopManager.Properties.MsgResources.UnableToExecuteTheWebBrowserX, url), false);
            }

            return null;
        }

        /// <summary>
        /// Forces WebBrowserApplication.Default, which matches no case in the switch, so the plain
        /// start command is used whatever browser the options name.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionResult OpenBrowserDefault(string url)
        {
            return OpenBrowser(null, null, url, Daldevel.RemoteDesktopManager.WebBrowserApplication.Default, Daldevel.RemoteDesktopManager.OpenConnectionMode.Normal);
        }

        #endregion

        /// <summary>
        /// Prefixes cmd metacharacters with a caret so that cmd passes them on literally; value
        /// must not be null, and here it is always an AbsoluteUri.
        /// </summary>
        private static string EscapeCommandLineMetacharacters(string value)
        {
            // A capacity of twice the input length covers the worst case, in which every character
            // gets a caret.
            var builder = new System.Text.StringBuilder(value.Length * 2);
            foreach (var c in value)
            {
                // The characters ^ & | < > ( ) % ! and the double quote get a caret prefix, e.g.
                // a&b%c becomes a^&b^%c; all other characters are copied unchanged.
                if ("^&|<>()%!\"".IndexOf(c) >= 0)
                {
                    builder.Append('^');
                }
                builder.Append(c);
            }
            return builder.ToString();
        }

        #endregion
    }

    #endregion

    #region VPNService

    /// <summary>
    /// Represent a service manipulating VPNSettings.
    /// </summary>
    public class VPNService : Daldevel.RemoteDesktopManager.IVPNService
    {
        public VPNService()
        { }

        #region Properties

        #region IVPNService

        /// <summary>
        /// Comes straight from VPNManager; the explicit base-interface getter below returns this
        /// same array, which C# array covariance lets it view as IConnectionTypeDescriptor[]
        /// without a copy or cast.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor[] Descriptors
        {
            get { return Daldevel.RemoteDesktopManager.Managers.VPNManager.Descriptors; }
        }

        #endregion

        public string ServiceName
        {
            get { return @"VPN Service"; }
        }

        #endregion

        #region Methods

        #region IVPNService

        /// <summary>
        /// Serves callers that hold the service as IBaseConnectionTypeService and need the general
        /// descriptor type.
        /// </summary>
        Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor[] Daldevel.RemoteDesktopManager.IBaseConnectionTypeService.Descriptors
        {
            get { return Descriptors; }
        }

        #endregion

        #region IVPNService

        /// <summary>
        /// forceClose goes to the manager unchanged; as with any optional parameter, the default of
        /// false applies only to calls made through a VPNService-typed reference.
        /// </summary>
        public bool CloseVPN(Daldevel.RemoteDesktopManager.Business.Connection connection, bool forceClose = false)
        {
            return Daldevel.RemoteDesktopManager.Managers.VPNManager.CloseVPN(connection, forceClose);
        }

        #endregion

        #region IVPNService

        /// <summary>
        /// Matches a VPN descriptor by application and subtype string; the matching rules and the
        /// result when nothing matches belong to VPNManager.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor Find(Daldevel.RemoteDesktopManager.Business.VPNApplication connectionType, string connectionSubType)
        {
            return Daldevel.RemoteDesktopManager.Managers.VPNManager.Find(connectionType, connectionSubType);
        }

        #endregion

        #region IVPNService

        /// <summary>
        /// Hands the whole connection array to the manager in one call, rather than resolving names
        /// connection by connection.
        /// </summary>
        public string[] GetAllVPNGroupName(Daldevel.RemoteDesktopManager.Business.Connection[] connections)
        {
            return Daldevel.RemoteDesktopManager.Managers.VPNManager.GetAllVPNGroupName(connections);
        }

        /// <summary>
        /// Reports the opened connections as VPNManager tracks them; OpenedConnectionService reads
        /// its list from OpenedConnectionManager instead.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.OpenedConnection[] GetOpenedConnections()
        {
            return Daldevel.RemoteDesktopManager.Managers.VPNManager.GetOpenedConnections();
        }

        #endregion

        #region IVPNService

        /// <summary>
        /// Asks the manager whether the given descriptor's type is excluded; the exclusion list
        /// itself is not kept here.
        /// </summary>
        public bool IsExcludedType(Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor vpnTypeDescriptor)
        {
            return Daldevel.RemoteDesktopManager.Managers.VPNManager.IsExcludedType(vpnTypeDescriptor);
        }
        #endregion

        #region IVPNService

        /// <summary>
        /// Lets callers check whether a connection can be linked to a VPN before calling OpenVPN.
        /// </summary>
        public bool IsLinkableVPN(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            return Daldevel.RemoteDesktopManager.Managers.VPNManager.IsLinkableVPN(connection);
        }

        /// <summary>
        /// Returns the manager's VpnResult unchanged; CloseVPN is the counterpart that takes the
        /// same connection.
        /// </summary>
        public Daldevel.RemoteDesktopManager.Business.VpnResult OpenVPN(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            return Daldevel.RemoteDesktopManager.Managers.VPNManager.OpenVPN(connection);
        }

        #endregion

        #region IVPNService

        /// <summary>
        /// The wait time goes through unchanged; its units and how the wait is shown are decided by
        /// VPNManager.
        /// </summary>
        public void ShowWaitVPN(int waitTime)
        {
            Daldevel.RemoteDesktopManager.Managers.VPNManager.ShowWaitVPN(waitTime);
        }

        #endregion

        #endregion
    }

    #endregion

    #region OpenedConnectionService

    /// <summary>
    /// Reads and changes the set of opened connections held by OpenedConnectionManager; the service
    /// itself keeps no copy of that set.
    /// </summary>
    public class OpenedConnectionService : Daldevel.RemoteDesktopManager.IOpenedConnectionService
    {
        public OpenedConnectionService()
        { }

        #region Properties

        /// <summary>
        /// Each property reads the manager on every access with nothing cached, so two reads can
        /// differ if the manager's state changes between them.
        /// </summary>
        public bool IsCurrent
        {
            get { return Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.IsCurrent; }
        }

        public Daldevel.RemoteDesktopManager.Business.Connection LastOpenConnection
        {
            get { return Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.LastOpenConnection; }
        }

        public Daldevel.RemoteDesktopManager.Business.OpenedConnection[] OpenedConnections
        {
            get { return Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.OpenedConnections; }
        }

        public string ServiceName
        {
            get { return @"Opened Connection Service"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears only the manager's last-open record; LastOpenConnection reflects the change on
        /// its next read.
        /// </summary>
        public void ClearLastOpenConnection()
        {
            Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.ClearLastOpenConnection();
        }

        /// <summary>
        /// Closes by connection ID, while IsOpened takes a Connection object and Find returns a
        /// ConnectionWatcher for an ID.
        /// </summary>
        public void Close(System.Guid connectionId)
        {
            Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.Close(connectionId);
        }

        public Daldevel.RemoteDesktopManager.Business.Connectors.Results.ConnectionWatcher Find(System.Guid id)
        {
            return Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.Find(id);
        }

        public bool IsOpened(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            return Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.IsOpened(connection);
        }

        /// <summary>
        /// Passes the refresh of the tracked list to the manager, the same store that
        /// OpenedConnections and IsOpened read.
        /// </summary>
        public void UpdateOpenedConnections()
        {
            Daldevel.RemoteDesktopManager.Managers.OpenedConnectionManager.UpdateOpenedConnections();
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Wires the service layer at startup by pairing each service interface with a newly created
    /// implementation and handing a thread tool to ThreadManager.
    /// </summary>
    public static class ServiceInitializer
    {
        /// <summary>
        /// Creates a new instance for every registration; a second call creates new instances
        /// again, and what happens to an already registered type is up to
        /// ServiceContainer.Register.
        /// </summary>
        public static void Initialize()
        {
            // Registrations run in this fixed order; the constructors of the services defined in
            // this file are empty, so creating them does not depend on earlier entries.
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IApplicationService), new ApplicationService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IWebBrowserService), new WebBrowserService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IClipboardService), new ClipboardService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IConnectionOverrideService), new ConnectionOverrideService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IConnectionService), new ConnectionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IConnectionStringService), new ConnectionStringService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IConnectionTypeService), new ConnectionTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IContactTypeService), new ContactTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ICountryService), new CountryService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ICredentialTypeService), new CredentialTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDataEntryConnectionTypeService), new DataEntryConnectionTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDataSourceTypeService), new DataSourceTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDaldevelHubService), new DaldevelHubService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDocumentTypeService), new DocumentTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDomainService), new DomainService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDropBoxService), new DropBoxService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IFileService), new FileService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IGroupConnectionTypeService), new GroupConnectionTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IHtmlExportService), new HtmlExportService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IImageService), new ImageService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IImportExportService), new ImportExportService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IInstallationPathService), new InstallationPathService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ILastPassService), new LastPassService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ILocalizationService), new LocalizationService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ILockService), new LockService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ILogService), new LogService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IManifestService), new ManifestService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IOfflineService), new OfflineService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IOnePasswordService), new OnePasswordService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IOptionService), new OptionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IPlayListService), new PlayListService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IPrivateKeyService), new PrivateKeyService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRDPService), new RDPService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRegistrationService), new RegistrationService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IReportService), new ReportService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRtfHelperService), new RtfHelperService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISecurityService), new SecurityService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISessionToolService), new SessionToolService());
            // Here the interface and class names differ in pattern: ISessionToolTypeService is
            // served by SessionToolConnectionTypeService.
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISessionToolTypeService), new SessionToolConnectionTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISupportService), new SupportService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISystemService), new SystemService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ITemplateService), new TemplateService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ITrackingService), new TrackingService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IUpdateService), new UpdateService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IUserNotificationService), new UserNotificationService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IVariableService), new VariableService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IVPNService), new VPNService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IOpenedConnectionService), new OpenedConnectionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDataSourceService), new DataSourceService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IProtocolHandlerService), new ProtocolHandlerService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IPrivateConnectionService), new PrivateConnectionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IQuickConnectService), new QuickConnectService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IAddOnService), new AddOnService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IPasswordBoxService), new PasswordBoxService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IAdvancedSearchService), new AdvancedSearchService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IPMProService), new PMProService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ITwoFactorService), new TwoFactorService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISendKeyService), new SendKeyService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRDMOService), new RDMOService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.INetworkService), new NetworkService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRDMSService), new RDMSService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IPingService), new PingService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRemoteCommandService), new RemoteCommandService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IDataSourceAuthenticationService), new DataSourceAuthenticationService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISecurityProviderService), new SecurityProviderService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISecurityRoleService), new SecurityRoleService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IBackupService), new BackupService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ITrayNotifierService), new TrayNotifierService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISecurityGroupService), new SecurityGroupService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRootConnectionService), new RootConnectionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IZohoVaultService), new ZohoVaultService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IConnectionDefinitionService), new ConnectionDefinitionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.INameIDService), new NameIDService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IConsoleService), new ConsoleService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IAutoOpenService), new AutoOpenService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ITeamPassService), new TeamPassService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IErrorService), new ErrorService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IKeywordsService), new KeywordsService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ISyncTypeService), new SyncTypeService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IGroupConnectionService), new GroupConnectionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRepositoryService), new RepositoryService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ILocalLogService), new LocalLogService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IEncryptionService), new EncryptionService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IGroupInfoService), new GroupInfoService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IUserService), new UserService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IRoleService), new RoleService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ICertificateService), new CertificateService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.IKeychainService), new KeychainService());
            Daldevel.RemoteDesktopManager.ServiceContainer.Register(typeof(Daldevel.RemoteDesktopManager.ITunnelblickService), new TunnelblickService());
            // After all services are registered, a ThreadTool goes to ThreadManager.RegisterTool
            // rather than to ServiceContainer.
            Daldevel.RemoteDesktopManager.Managers.ThreadManager.RegisterTool(new ThreadTool());
        }
    }
}
