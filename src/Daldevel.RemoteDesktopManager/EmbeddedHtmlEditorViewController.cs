/*
 * Displays a document's text without editing it in place. When the view loads, the string passed
 * in at construction is converted from Markdown to HTML and shown in a WebView. The edit button
 * opens the connection's regular editor, but only when a connection is attached and editing is
 * allowed.
 */
using System;

using AppKit;
using Foundation;
using WebKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Client;

using Core.Graphics;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("EmbeddedHtmlEditorViewController")]
	public partial class EmbeddedHtmlEditorViewController : BaseEmbeddedViewController
	{
        /// <summary>
        /// Markdown source supplied by the creator; null or empty leaves the preview blank.
        /// </summary>
        private readonly string data;

        public EmbeddedHtmlEditorViewController(IntPtr handle) : base (handle)
		{
		}

        public EmbeddedHtmlEditorViewController(EmbeddedConnectionResult embeddedConnectionResult, string data) : base(embeddedConnectionResult, "EmbeddedHtmlEditorViewController")
        {
            this.data = data;
        
		}

        [Outlet]
        WebView wbPreview { get; set; }

        [Action("butEditClick:")]
        private void butEditClick(Foundation.NSObject sender)
        {
            if (this.Connection == null)
            {
                return;
            }

            // Stop here when the security service refuses editing for this connection, so no
            // editor opens.
            if (!Kernel.SecurityService.EnableEdit(this.Connection))
            {
                return;
            }

            System.Windows.Forms.DialogResult r = ActionManager.EditConnection(this.Connection, false);
        }

        public new EmbeddedHtmlEditorView View => (EmbeddedHtmlEditorView) base.View;

        public override void ViewDidLoad()
        {
            if (string.IsNullOrEmpty(this.data))
            {
                return;
            }

            MarkdownSharp.Markdown md = new MarkdownSharp.Markdown();
            
            this.RenderMarkdown(md.Transform(this.data));
        }

        private void RenderMarkdown(string text)
        {
            if (text == null)
            {
                return;
            }

            // No base URL is passed, so relative references in the generated HTML have nothing to
            // resolve against.
            this.wbPreview.MainFrame.LoadHtmlString(new NSString(text), null);
        }
    }
}
