using System;
using System.Collections.Generic;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AddOnConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public AddOnConnectionTypeDescriptor(ISessionAddOn sessionAddOn, bool isAddOn)
            : base(ConnectionType.AddOn, sessionAddOn.Name, "SessionAddOn")
        {
            SessionAddOn = sessionAddOn;
            IsAddOn = isAddOn;
        }

        public ISessionAddOn SessionAddOn { get; private set; }

        /// <summary>
        /// Loaded from an add-on file, not built into the program.
        /// </summary>
        public bool IsAddOn { get; private set; }

        public override string SubType
        {
            get { return SessionAddOn.AddOnID.ToString(); }
        }

        public override IEnumerable<string> ConnectionSubTypeValues
        {
            get { return new[] { SubType }; }
        }

        public override bool SupportEmbedded
        {
            get { return SessionAddOn.SupportEmbedded; }
        }

        public override bool SupportExternal
        {
            get { return SessionAddOn.SupportExternal; }
        }

        public override BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            if (connection == null)
            {
                return null;
            }

            var embedded = IsEmbedded(connection, openConnectionMode);

            if (embedded && !SupportEmbedded)
            {
                embedded = false;
            }
            else if (!embedded && !SupportExternal)
            {
                embedded = true;
            }

            var connectorType = FindConnectorType(embedded, ConnectorForConnectionTypeDescriptorAttribute.AnySubMode, true);
            return connectorType == null ? null : CreateConnectorInstance(connectorType);
        }

        protected override BaseConnector CreateConnectorInstance(Type connectorType)
        {
            return (BaseConnector)Activator.CreateInstance(connectorType, SessionAddOn);
        }

        public override string[] GetMissingAddOnID(Connection connection)
        {
            return new string[0];
        }
    }
}
