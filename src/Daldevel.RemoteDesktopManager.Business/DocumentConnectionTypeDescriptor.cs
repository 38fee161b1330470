using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class DocumentConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public DocumentConnectionTypeDescriptor()
            : base(ConnectionType.Document, "Document", "DocumentDefault")
        {
        }

        public override bool SupportEmbedded
        {
            get { return true; }
        }

        public override bool SupportExternal
        {
            get { return true; }
        }

        public override BaseConnector CreateConnector(Connection connection, OpenConnectionMode openConnectionMode)
        {
            if (connection == null)
            {
                return null;
            }

            var documentType = DocumentTypeManager.Find(connection.Document.DocumentType, connection.ConnectionSubType)
                ?? DocumentTypeManager.Find(DocumentConnectionType.Default, string.Empty);

            return documentType == null ? null : documentType.CreateConnector(connection, openConnectionMode);
        }
    }
}
