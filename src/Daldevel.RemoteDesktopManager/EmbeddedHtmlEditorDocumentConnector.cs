/*
 * Opens an HTML editor document as an embedded view by exporting the connection's document to a
 * string and passing it to a new EmbeddedHtmlEditorViewController.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Daldevel.RemoteDesktopManager.Properties;

using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
    [ConnectorForConnectionTypeDescriptor(typeof(HtmlEditorDocumentTypeDescriptor), false)]
    public class EmbeddedHtmlEditorDocumentConnector : EmbeddedConnector
    {
        public EmbeddedHtmlEditorDocumentConnector()
        {

        }

        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult result)
        {
            // Any failure while exporting or building the controller shows an error message and
            // returns null instead of a view.
            try
            {
                return new EmbeddedHtmlEditorViewController(result, Kernel.DocumentTypeService.ExportDocumentToString(result.Connection));
            }
            catch
            {
                Kernel.UIService.ShowErrorMessage(MsgResources.InvalidTextRtfDocument);
            }

            return null;
        }
    }
}
