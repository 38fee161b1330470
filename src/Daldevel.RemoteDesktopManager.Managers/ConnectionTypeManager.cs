using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ConnectionTypeManager
    {
        /// <summary>
        /// One connector class registered for one descriptor by one attribute.
        /// </summary>
        public sealed class ConnectorRegistration
        {
            public ConnectorRegistration(Type connectorType, ConnectorForConnectionTypeDescriptorAttribute attribute)
            {
                ConnectorType = connectorType;
                Attribute = attribute;
            }

            public Type ConnectorType { get; private set; }

            public ConnectorForConnectionTypeDescriptorAttribute Attribute { get; private set; }
        }

        private static readonly object Lock_ = new object();
        private static readonly List<ConnectionTypeDescriptor> Descriptors_ = new List<ConnectionTypeDescriptor>();
        private static readonly List<DocumentTypeDescriptor> DocumentDescriptors_ = new List<DocumentTypeDescriptor>();
        private static readonly Dictionary<Type, List<ConnectorRegistration>> Connectors_ = new Dictionary<Type, List<ConnectorRegistration>>();
        private static bool _initialized;

        #region Properties

        public static ConnectionTypeDescriptor[] Descriptors
        {
            get
            {
                Initialize();
                lock (Lock_)
                {
                    return Descriptors_.ToArray();
                }
            }
        }

        internal static DocumentTypeDescriptor[] DocumentDescriptors
        {
            get
            {
                Initialize();
                lock (Lock_)
                {
                    return DocumentDescriptors_.ToArray();
                }
            }
        }

        #endregion

        #region Registration

        /// <summary>
        /// Reads the program's assembly once: every concrete type descriptor with a parameterless constructor becomes
        /// a descriptor, and every [ConnectorForConnectionTypeDescriptor] a connector registration.
        /// </summary>
        public static void Initialize()
        {
            lock (Lock_)
            {
                if (_initialized)
                {
                    return;
                }

                _initialized = true;

                foreach (var type in GetProgramTypes())
                {
                    foreach (ConnectorForConnectionTypeDescriptorAttribute attribute in type.GetCustomAttributes(typeof(ConnectorForConnectionTypeDescriptorAttribute), false))
                    {
                        if (attribute.DescriptorType == null || !typeof(BaseConnector).IsAssignableFrom(type) || type.IsAbstract)
                        {
                            continue;
                        }

                        List<ConnectorRegistration> list;
                        if (!Connectors_.TryGetValue(attribute.DescriptorType, out list))
                        {
                            list = new List<ConnectorRegistration>();
                            Connectors_.Add(attribute.DescriptorType, list);
                        }

                        list.Add(new ConnectorRegistration(type, attribute));
                    }

                    if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                    {
                        continue;
                    }

                    if (typeof(ConnectionTypeDescriptor).IsAssignableFrom(type))
                    {
                        Descriptors_.Add((ConnectionTypeDescriptor)Activator.CreateInstance(type));
                    }
                    else if (typeof(DocumentTypeDescriptor).IsAssignableFrom(type))
                    {
                        DocumentDescriptors_.Add((DocumentTypeDescriptor)Activator.CreateInstance(type));
                    }
                }

                Descriptors_.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase));
                DocumentDescriptors_.Sort((x, y) => string.Compare(x.Name, y.Name, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        private static IEnumerable<Type> GetProgramTypes()
        {
            try
            {
                return typeof(ConnectionTypeManager).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Adds the session type of a loaded add-on (replacing one with the same add-on ID).
        /// </summary>
        public static void RegisterAddOn(ISessionAddOn sessionAddOn, bool isAddOn)
        {
            if (sessionAddOn == null)
            {
                return;
            }

            Initialize();

            var descriptor = new AddOnConnectionTypeDescriptor(sessionAddOn, isAddOn);

            lock (Lock_)
            {
                Descriptors_.RemoveAll(d => d.ConnectionType == ConnectionType.AddOn && string.Equals(d.SubType, descriptor.SubType, StringComparison.OrdinalIgnoreCase));
                Descriptors_.Add(descriptor);
            }
        }

        /// <summary>
        /// The connector classes registered for a descriptor class.
        /// </summary>
        public static ConnectorRegistration[] GetConnectors(Type descriptorType)
        {
            Initialize();

            lock (Lock_)
            {
                List<ConnectorRegistration> list;
                return descriptorType != null && Connectors_.TryGetValue(descriptorType, out list) ? list.ToArray() : new ConnectorRegistration[0];
            }
        }

        /// <summary>
        /// The connector class registered for a descriptor class, embedded or external. With exact, a registration
        /// for another sub-mode does not count, and one for the given sub-mode comes before one for any sub-mode.
        /// </summary>
        public static Type FindConnectorType(Type descriptorType, bool embedded, int subMode, bool exact)
        {
            var any = ConnectorForConnectionTypeDescriptorAttribute.AnySubMode;
            var registrations = GetConnectors(descriptorType).Where(r => r.Attribute.Serves(embedded)).ToList();

            if (!exact)
            {
                return registrations.Select(r => r.ConnectorType).FirstOrDefault();
            }

            var found = registrations.FirstOrDefault(r => subMode != any && r.Attribute.SubMode == subMode)
                ?? registrations.FirstOrDefault(r => r.Attribute.SubMode == any);

            return found != null ? found.ConnectorType : null;
        }

        #endregion

        #region Find

        /// <summary>
        /// The descriptor of a session type and sub-type; a type without sub-types matches any sub-type, except
        /// add-ons, whose sub-type is the add-on ID.
        /// </summary>
        public static ConnectionTypeDescriptor Find(ConnectionType connectionType, string connectionSubType)
        {
            var subType = connectionSubType.NullToEmpty().ToUpper();
            var candidates = Descriptors.Where(d => d.ConnectionType == connectionType).ToList();

            var descriptor = candidates.FirstOrDefault(d => d.SubType.NullToEmpty().ToUpper() == subType);

            if (descriptor == null && connectionType != ConnectionType.AddOn)
            {
                descriptor = candidates.FirstOrDefault(d => string.IsNullOrEmpty(d.SubType));
            }

            return descriptor;
        }

        public static ConnectionTypeDescriptor Find(Connection connection)
        {
            return connection == null ? null : Find(connection.ConnectionType, connection.ConnectionSubType);
        }

        public static string GetTypeName(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            var descriptor = Find(connection);
            return descriptor != null ? descriptor.Name : connection.ConnectionType.ToString();
        }

        #endregion

        #region Capabilities

        public static bool SupportOpen(ConnectionType connectionType, string connectionSubType)
        {
            var descriptor = Find(connectionType, connectionSubType);
            return descriptor != null && descriptor.SupportOpen;
        }

        public static global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode SupportLogCloseEmbedded(ConnectionType connectionType, string connectionSubType)
        {
            var descriptor = Find(connectionType, connectionSubType);
            return descriptor != null && descriptor.SupportLogCloseEmbedded ? global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode.Automatic : global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode.None;
        }

        public static global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode SupportLogCloseExternal(ConnectionType connectionType, string connectionSubType)
        {
            var descriptor = Find(connectionType, connectionSubType);
            return descriptor != null && descriptor.SupportLogCloseExternal ? global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode.Automatic : global::RemoteDesktopManager.AddOn.ConnectionLogCloseMode.None;
        }

        /// <summary>
        /// An entry merged from another source is shown only when its type can be opened here.
        /// </summary>
        public static bool IsMerged(Connection connection)
        {
            var descriptor = Find(connection);
            return descriptor != null && descriptor.SupportOpen;
        }

        /// <summary>
        /// Readies an entry opened with the Custom mode; false when its type cannot be opened.
        /// </summary>
        public static bool PrepareCustomOpen(Connection connection)
        {
            var descriptor = Find(connection);
            return descriptor != null && descriptor.SupportOpen;
        }

        #endregion

        #region Entry values

        public static int GetDefaultPort(Connection connection)
        {
            var descriptor = Find(connection);
            return descriptor != null ? descriptor.DefaultPort : 0;
        }

        public static string GetHost(Connection connection)
        {
            return connection == null ? null : connection.Host;
        }

        public static int GetHostPort(Connection connection)
        {
            if (connection == null)
            {
                return 0;
            }

            return connection.HostPort > 0 ? connection.HostPort : GetDefaultPort(connection);
        }

        /// <summary>The user name the entry logs in with: the one of its type's settings, else the entry's.</summary>
        public static string GetHostUserName(Connection connection, bool applyCredentials)
        {
            if (connection == null)
            {
                return null;
            }

            string userName;
            switch (connection.ConnectionType)
            {
                case ConnectionType.RDPConfigured:
                case ConnectionType.RDPConfigured2012:
                    userName = connection.RDP.UserName;
                    break;
                case ConnectionType.SSHShell:
                case ConnectionType.SSHTunnel:
                case ConnectionType.SSHPortForward:
                case ConnectionType.Telnet:
                case ConnectionType.TelnetConfigured:
                case ConnectionType.Terminal:
                    userName = connection.Terminal.Username;
                    break;
                case ConnectionType.FTP:
                    userName = connection.Ftp.UserName;
                    break;
                case ConnectionType.Credential:
                    userName = connection.Credentials.UserName;
                    break;
                case ConnectionType.DataEntry:
                    userName = connection.DataEntry.UserName;
                    break;
                default:
                    userName = null;
                    break;
            }

            return string.IsNullOrEmpty(userName) ? connection.HostUserName : userName;
        }

        /// <summary>The password the entry logs in with: the one of its type's settings, else the entry's.</summary>
        public static string GetHostPassword(Connection connection, bool applyCredentials)
        {
            if (connection == null)
            {
                return null;
            }

            string password;
            switch (connection.ConnectionType)
            {
                case ConnectionType.RDPConfigured:
                case ConnectionType.RDPConfigured2012:
                    password = connection.RDP.Password;
                    break;
                case ConnectionType.SSHShell:
                case ConnectionType.SSHTunnel:
                case ConnectionType.SSHPortForward:
                case ConnectionType.Telnet:
                case ConnectionType.TelnetConfigured:
                case ConnectionType.Terminal:
                    password = connection.Terminal.Password;
                    break;
                case ConnectionType.VNC:
                    password = connection.VNC.Password;
                    break;
                case ConnectionType.FTP:
                    password = connection.Ftp.Password;
                    break;
                case ConnectionType.Credential:
                    password = connection.Credentials.Password;
                    break;
                case ConnectionType.DataEntry:
                    password = connection.DataEntry.Password;
                    break;
                default:
                    password = null;
                    break;
            }

            return string.IsNullOrEmpty(password) ? connection.HostPassword : password;
        }

        public static string GetHostDomain(Connection connection, bool applyCredentials)
        {
            return connection == null ? null : connection.HostDomain;
        }

        public static string GetUrl(Connection connection)
        {
            return connection == null ? null : connection.Url;
        }

        public static CredentialInfo GetHostCredentialInfo(Connection connection, bool resolve)
        {
            var info = new CredentialInfo();

            if (connection != null)
            {
                info.UserName = GetHostUserName(connection, resolve);
                info.Password = GetHostPassword(connection, resolve);
                info.Domain = GetHostDomain(connection, resolve);
            }

            return info;
        }

        public static DataPrivateKey GetPrivateKey(Connection connection, bool applyCredentials)
        {
            return connection == null ? null : PrivateKeyManager.ResolvePrivateKey(connection);
        }

        #endregion
    }
}
