/*
 * Edits an HTML editor document's Markdown text in a child MarkdownEditorViewController that fills
 * the whole view. ViewDidLoad reads the stored bytes from either the connection document or a
 * private embedded attachment, decodes them as UTF-8 and normalizes line endings. OnBeforeOKClick
 * encodes Text back to UTF-8 and stores it in one of those two places. Text forwards straight to
 * the child editor and holds no state of its own.
 */
using System;

using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Client;

namespace Daldevel.RemoteDesktopManager
{
    [EditorForTypeDescriptor(typeof(HtmlEditorDocumentTypeDescriptor))]
    [Register ("HtmlEditorDocumentSettingsViewController")]
	public class HtmlEditorDocumentSettingsViewController : BaseSettingsViewController
	{
        private readonly MarkdownEditorViewController markdownEditorViewController = new MarkdownEditorViewController();
      
        public HtmlEditorDocumentSettingsViewController(IntPtr handle) : base(handle)
		{
		}
        
        [Export("initWithCoder:")]
        public HtmlEditorDocumentSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        public HtmlEditorDocumentSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, "HtmlEditorDocumentSettingsViewController", NSBundle.MainBundle)
        {
        }

        public String Text
        {
            get => this.markdownEditorViewController.Text;
            set => this.markdownEditorViewController.Text = value;
        }

        public new HtmlEditorDocumentSettingsView View => (HtmlEditorDocumentSettingsView) base.View;

        public override bool OnBeforeOKClick()
        {
            // Each save assigns a fresh identifier and replaces any earlier one.
            this.ConnectionModel.Document.EmbeddedDataID = Guid.NewGuid().ToString();

            // Encoding.GetBytes throws on a null string, so an unset editor is saved as empty
            // bytes.
            if (this.Text == null)
            {
                this.Text = string.Empty;
            }

            // The text goes into a database attachment only when the data source supports private
            // attachments and the editor is neither exporting nor editing a template; those modes
            // keep the bytes inside the connection.
            if (ConnectionManager.DataSource.Attachment.IsPrivateAttachmentSupported &&
                this.ConnectionEditMode != ConnectionEditMode.Export &&
                this.ConnectionEditMode != ConnectionEditMode.Template)
            {
                this.ConnectionModel.EmbeddedDataInfo = new global::RemoteDesktopManager.AddOn.EmbeddedDataInfo
                    {Data = System.Text.Encoding.UTF8.GetBytes(this.Text)};

                // Clearing the inline copy leaves the attachment as the only stored copy.
                this.ConnectionModel.Document.Data = null;
                this.ConnectionModel.Document.DocumentDataMode = DocumentDataMode.EmbeddedInDatabase;
            }
            else
            {
                this.ConnectionModel.Document.Data = System.Text.Encoding.UTF8.GetBytes(this.Text);
                this.ConnectionModel.Document.DocumentDataMode = DocumentDataMode.EmbeddedInConnection;
            }

            return base.OnBeforeOKClick();
        }

        public override void ViewDidLoad()
        {
            // Turned off so the autoresizing mask adds no constraints that clash with the four
            // edge constraints below.
            this.markdownEditorViewController.View.TranslatesAutoresizingMaskIntoConstraints = false;
            this.AddChildViewController(this.markdownEditorViewController);
            this.View.AddSubview(this.markdownEditorViewController.View);

           
            // Pins all four edges with multiplier 1 and offset 0, so the editor fills the settings
            // view exactly.
            this.View.AddConstraint(NSLayoutConstraint.Create(this.markdownEditorViewController.View, NSLayoutAttribute.Left, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Left, 1, 0));
            this.View.AddConstraint(NSLayoutConstraint.Create(this.markdownEditorViewController.View, NSLayoutAttribute.Right, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Right, 1, 0));
            this.View.AddConstraint(NSLayoutConstraint.Create(this.markdownEditorViewController.View, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Top, 1, 0));
            this.View.AddConstraint(NSLayoutConstraint.Create(this.markdownEditorViewController.View, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this.View, NSLayoutAttribute.Bottom, 1, 0));


            byte[] data;

            // An empty inline copy together with attachment support means the text was saved to
            // the database, so it is fetched by the connection's ID.
            if (ConnectionManager.DataSource.Attachment.IsPrivateAttachmentSupported &&
                ArrayUtils.IsNullOrEmpty(this.ConnectionModel.Document.Data))
            {
                data = AttachmentManager.ExportToBytesEmbeddedAttachment(this.ConnectionModel.ID.ToString(), PrivateAttachmentType.Embedded);
            }
            else
            {
                data = this.ConnectionModel.Document.Data;
            }

            if (data != null)
            {
               this.SetText(System.Text.Encoding.UTF8.GetString(data));
            }
        }

        private void SetText(string text)
        {
            // Normalizes line endings to the platform newline: each Environment.NewLine first
            // collapses to \n, and each \n then expands back. On macOS, where NewLine is \n, both
            // steps leave the text unchanged, so a \r\n pair stays as it is.
            text = text.Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine);

            this.Text = text;
        }
    }
}
