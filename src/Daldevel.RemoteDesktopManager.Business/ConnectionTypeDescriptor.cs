using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public abstract partial class ConnectionTypeDescriptor : IConnectionTypeDescriptor
    {
        private readonly string _imageName;

        protected ConnectionTypeDescriptor(ConnectionType connectionType, string name, string imageName)
        {
            ConnectionType = connectionType;
            _name = name;
            _imageName = imageName;
        }

        #region Properties

        public ConnectionType ConnectionType { get; private set; }

        public object TypeValue
        {
            get { return ConnectionType; }
        }

        private readonly string _name;

        public virtual string Name
        {
            get { return _name; }
        }

        public virtual string SubType
        {
            get { return string.Empty; }
        }

        public string TypeID
        {
            get { return string.IsNullOrEmpty(SubType) ? ConnectionType.ToString() : ConnectionType + SubType; }
        }

        public virtual int SortPriority
        {
            get { return 0; }
        }

        /// <summary>
        /// The extra "copy to clipboard" commands this type offers (the entry menu shows up to three); none by default.
        /// </summary>
        public virtual string[] CustomClipboardNames
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// Copies what the custom clipboard command at the given index (1 to 3) names.
        /// </summary>
        public virtual void ExecuteCustomClipboard(Connection connection, int index)
        {
        }

        /// <summary>
        /// The sub-types that have their own image (add-ons...).
        /// </summary>
        public virtual IEnumerable<string> ConnectionSubTypeValues
        {
            get { return Enumerable.Empty<string>(); }
        }

        public virtual int DefaultPort
        {
            get { return 0; }
        }

        public virtual bool SupportEmbedded
        {
            get { return FindConnectorType(true, ConnectorForConnectionTypeDescriptorAttribute.AnySubMode, false) != null; }
        }

        public virtual bool SupportExternal
        {
            get { return FindConnectorType(false, ConnectorForConnectionTypeDescriptorAttribute.AnySubMode, false) != null; }
        }

        public bool SupportOpen
        {
            get { return SupportEmbedded || SupportExternal; }
        }

        /// <summary>
        /// A session of this type reconnects in its own tab (the tab's view reconnects) rather than being closed and opened again.
        /// </summary>
        public virtual bool SupportReconnectEmbedded
        {
            get { return SupportEmbedded; }
        }

        /// <summary>
        /// The type is offered to the user (in the type lists and the default settings): a session type that can be opened.
        /// </summary>
        public virtual bool IsUserVisible
        {
            get { return SupportOpen; }
        }

        /// <summary>
        /// Closing a tab is a real end of session that the log records.
        /// </summary>
        public virtual bool SupportLogCloseEmbedded
        {
            get { return SupportEmbedded; }
        }

        /// <summary>
        /// The end of an outside session is seen when its process ends.
        /// </summary>
        public virtual bool SupportLogCloseExternal
        {
            get { return SupportExternal; }
        }

        /// <summary>
        /// The session can log off the user of the remote computer (Remote Desktop).
        /// </summary>
        public virtual bool SupportLogoff
        {
            get { return false; }
        }

        public IImage DefaultSmallImage
        {
            get { return GetSmallImage(); }
        }

        public IImage DefaultLargeImage
        {
            get { return GetLargeImage(); }
        }

        #endregion

        #region Images

        public IImage GetSmallImage()
        {
            return GetSmallImage(SubType);
        }

        public virtual IImage GetSmallImage(string connectionSubType)
        {
            return TypeDescriptorImages.Small(_imageName);
        }

        public IImage GetLargeImage()
        {
            return GetLargeImage(SubType);
        }

        public virtual IImage GetLargeImage(string connectionSubType)
        {
            return TypeDescriptorImages.Large(_imageName);
        }

        #endregion

        #region Connectors

        /// <summary>
        /// Creates the connector that opens this entry: the class marked [ConnectorForConnectionTypeDescriptor] for this
        /// descriptor, embedded or external as the entry and the mode ask, falling back on the other kind.
        /// </summary>
        public virtual BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            if (connection == null)
            {
                return null;
            }

            var embedded = IsEmbedded(connection, openConnectionMode);

            var connectorType = FindConnectorType(embedded, connection.SubMode, true)
                ?? FindConnectorType(!embedded, connection.SubMode, true);

            return connectorType == null ? null : CreateConnectorInstance(connectorType);
        }

        public static bool IsEmbedded(Connection connection, OpenConnectionMode openConnectionMode)
        {
            switch (openConnectionMode)
            {
                case OpenConnectionMode.ForceDocking:
                case OpenConnectionMode.Embedded:
                case OpenConnectionMode.EmbeddedIntoMain:
                case OpenConnectionMode.Tab:
                case OpenConnectionMode.Hosted:
                    return true;
                case OpenConnectionMode.ForceFullScreen:
                case OpenConnectionMode.FullScreen:
                case OpenConnectionMode.NewWindow:
                case OpenConnectionMode.InNewWindow:
                case OpenConnectionMode.MultiExternalWindow:
                    return false;
                default:
                    return connection != null && connection.OpenEmbedded;
            }
        }

        protected virtual BaseConnector CreateConnectorInstance(Type connectorType)
        {
            return (BaseConnector)Activator.CreateInstance(connectorType, true);
        }

        protected Type FindConnectorType(bool embedded, int subMode, bool exact)
        {
            return ConnectionTypeManager.FindConnectorType(GetType(), embedded, subMode, exact);
        }

        #endregion

        #region Entry values

        /// <summary>
        /// Changes the entry just before it is opened; most types keep it as it is.
        /// </summary>
        public virtual Connection TransformBeforeConnect(Connection connection)
        {
            return connection;
        }

        /// <summary>
        /// Add-ons the entry needs that are not loaded.
        /// </summary>
        public virtual string[] GetMissingAddOnID(Connection connection)
        {
            return new string[0];
        }

        /// <summary>
        /// The style of the HTML export for the entries of this type: the type's image, under the class name those entries take.
        /// </summary>
        public virtual string GetHtmlStyle(HtmlExportMode mode, HtmlExportAppearance appearance)
        {
            return HtmlExportManager.GetDefaultHtmlStyle(DefaultLargeImage, ConnectionType.ToString() + SubType, mode, appearance);
        }

        public virtual string ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            var body = new StringBuilder();

            HtmlExportManager.WriteLabelRow("divReportRowData", "Type", Name, body);
            HtmlExportManager.WriteLabelRow("divReportRowData", "Host", ConnectionTypeManager.GetHost(connection), body);

            var port = ConnectionTypeManager.GetHostPort(connection);
            if (port > 0)
            {
                HtmlExportManager.WriteLabelRow("divReportRowData", "Port", port.ToString(), body);
            }

            HtmlExportManager.WriteLabelRow("divReportRowData", "Username", ConnectionTypeManager.GetHostUserName(connection, false), body);
            HtmlExportManager.WriteLabelRow("divReportRowData", "URL", connection.WebBrowserUrl, body);

            return body.ToString();
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
