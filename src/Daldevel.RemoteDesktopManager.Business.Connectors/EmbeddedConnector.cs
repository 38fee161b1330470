/*
 * Opens a connection inside an embedded view: a result object is built, a subclass supplies the
 * view through CreateFrame, and EmbeddedViewManager hosts it. Null is returned whenever any stage
 * cancels or fails.
 */
using AppKit;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    public abstract class EmbeddedConnector : BaseConnector
    {
        protected EmbeddedConnector()
            : base()
        {
        }

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode, IForm undockedWindow)
        {
            // Null when no window is given or it is another IForm type, so Open then receives no
            // controller.
            UndockedContainerWindowController wc = undockedWindow as UndockedContainerWindowController;


            EmbeddedConnectionResult result = new EmbeddedConnectionResult(connection.ConnectionType, connection, openConnectionMode);
            if (result.CancelOpenConnection)
            {
                return null;
            }

            IEmbeddedView frame = CreateFrame(result);
            // A null view from a subclass aborts the open, which the caller sees as null, like
            // cancellation.
            if (frame == null)
            {
                return null;
            }

            // Only a missing or empty title is replaced, so a title the subclass set is kept.
            if (frame.Text == null || frame.Text == "")
            {
                frame.Text = EmbeddedViewManager.GetConnectionTabTitle(connection);
            }

            result.EmbeddedContainer = EmbeddedViewManager.Open(connection, frame, true, openConnectionMode, connection.Undocked, null, true, wc);

            if (result.EmbeddedContainer == null)
            {
                return null;
            }

            return result;
        }

        public override ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            return Connect(connection, openConnectionMode, null);
        }

        protected abstract IEmbeddedView CreateFrame(EmbeddedConnectionResult result);
    }
}
