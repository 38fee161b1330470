/*
 * Shows a plain-text document connection in an embedded text view after exporting the stored
 * document to a string. If the export or the view creation throws, an error message is shown and
 * no view is returned.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;
using Client;

namespace Daldevel.RemoteDesktopManager.Business.Connectors

{ [ConnectorForConnectionTypeDescriptor(typeof(TextPlainDocumentTypeDescriptor), false)]
    public class EmbeddedTextDocumentConnector : EmbeddedConnector
    {
        public EmbeddedTextDocumentConnector()
            : base()
        {
        }

        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            try
            {
                return new EmbeddedTextViewController(result,
                 DocumentTypeService.ExportDocumentToString(result.Connection));
            }
            catch
            {
                // The bare catch turns every failure, not only bad content, into the same
                // invalid-document message.
                UIService.ShowErrorMessage(MsgResources.InvalidTextRtfDocument, false);
            }
            return null;
        }
    }
}
