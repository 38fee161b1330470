/*
 * Settings editors for document and group entries, each controller tied through
 * EditorForTypeDescriptorAttribute to the descriptor types it edits. The general document
 * controller offers three places for a document's data: a local shortcut, storage in the data
 * source, or a URL. Each choice sets three observable flags, binds one of three text fields to
 * ConnectionModel.Document.Filename, detaches and empties the other two, and writes
 * DocumentDataMode. The PDF controller places a general document controller in its first tab. The
 * RTF controller gives the document a new EmbeddedDataID when its text changed, and the computer
 * group controller binds a password field and its quality view.
 */
using System.Linq;
using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager {
    
    
    /// <summary>
    /// Class GeneralDocumentSettingsViewController.
    /// </summary>
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.RDDDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.PowerPointDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.TextPlainDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.WordDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.VisioDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.DefaultDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.CertificateDocumentTypeDescriptor))]
    [global::Foundation.RegisterAttribute("GeneralDocumentSettingsViewController")]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.ExcelDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.PhonebookDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.OneNoteDocumentTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.ImageDocumentTypeDescriptor))]
    public partial class GeneralDocumentSettingsViewController : Daldevel.RemoteDesktopManager.BaseSettingsViewController {
        // Constructor used when the runtime wraps an existing native object through its handle.
        public GeneralDocumentSettingsViewController(System.IntPtr handle) : 
                base(handle) {
        }
        // Called when the controller is unarchived from a nib or storyboard.
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public GeneralDocumentSettingsViewController(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        // Loads the nib named GeneralDocumentSettingsViewController from the main bundle and keeps
        // the descriptor, which butBrowseClick later casts to DocumentTypeDescriptor to read its
        // file filter.
        public GeneralDocumentSettingsViewController(Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor) : 
                base(descriptor, "GeneralDocumentSettingsViewController", global::Foundation.NSBundle.MainBundle) {
        }
        // Bound to Filename only while the data is stored in the database; otherwise detached and
        // empty.
        [global::Foundation.OutletAttribute]
        private global::AppKit.NSTextField txtFileNameEmbedded { get; set; }
        // Bound to Filename only in local-shortcut mode.
        [global::Foundation.OutletAttribute]
        private global::AppKit.NSTextField txtFileNameLocalShortcut { get; set; }
        // Bound to Filename only in URL mode.
        [global::Foundation.OutletAttribute]
        private global::AppKit.NSTextField txtUrl { get; set; }
        // The descriptor must be a DocumentTypeDescriptor, because the explicit cast below throws
        // an InvalidCastException for any other type.
        [global::Foundation.ActionAttribute("butBrowseClick:")]
        private void butBrowseClick(global::Foundation.NSObject p0) {
            var openDialog = new global::AppKit.NSOpenPanel() { CanChooseFiles = true, ReleasedWhenClosed = true };
            var filter = ((Daldevel.RemoteDesktopManager.Business.DocumentTypeDescriptor)(this.ConnectionTypeDescriptor)).Filter;
            // With a null or empty filter, AllowedFileTypes is left unset, so the panel accepts
            // files of any type.
            if (filter != null && filter.Length != 0)
            {
                openDialog.AllowedFileTypes = filter;
            }
            // BeginSheet returns at once; the callback runs only after the user closes the sheet.
            openDialog.BeginSheet(View.Window, (val) =>
            {
                // Any result other than OK, such as Cancel, leaves Filename unchanged. On OK, the
                // path reaches the screen through the field currently bound to Filename.
                if ((int)val == (int)NSModalResponse.OK)
                {
                    this.ConnectionModel.Document.Filename = openDialog.Url.Path;
                }
            });
        }
        
        // Mode switch first, so the field for the new mode is bound. Clearing Filename afterwards
        // keeps the previous mode's path from carrying over as a shortcut path, URL or database
        // name.
        [global::Foundation.ActionAttribute("rbLocalShortcutClick:")]
        private void rbLocalShortcutClick(global::Foundation.NSObject p0) {
            SetAsLocalShortcut();
            this.ConnectionModel.Document.Filename = string.Empty;
        }
        
        // Same order as the other radio handlers: bind the database field, then clear Filename
        // through it.
        [global::Foundation.ActionAttribute("rbStoreInDatabaseClick:")]
        private void rbStoreInDatabaseClick(global::Foundation.NSObject p0) {
            SetAsStoredInDatabase();
            this.ConnectionModel.Document.Filename = string.Empty;
        }
        
        // Same order as the other radio handlers: bind the URL field, then clear Filename through
        // it.
        [global::Foundation.ActionAttribute("rbUrlClick:")]
        private void rbUrlClick(global::Foundation.NSObject p0) {
            SetAsUrl();
            this.ConnectionModel.Document.Filename = string.Empty;
        }
        
        // Disposes each outlet that is still set and nulls it, so a second call does nothing.
        void ReleaseDesignerOutlets() {
            if (this.txtFileNameEmbedded != null) {
                this.txtFileNameEmbedded.Dispose();
                this.txtFileNameEmbedded = null;
            }
            if (this.txtFileNameLocalShortcut != null) {
                this.txtFileNameLocalShortcut.Dispose();
                this.txtFileNameLocalShortcut = null;
            }
            if (this.txtUrl != null) {
                this.txtUrl.Dispose();
                this.txtUrl = null;
            }
        }

        // Backing field for CanStoreInDatabase, which InitializeData computes once.
        bool canStoreInDatabase;

        // Calling WillChangeValue and DidChangeValue around the assignment makes the key
        // observable, so Cocoa bindings on canStoreInDatabase see each change.
        [global::Foundation.ExportAttribute("canStoreInDatabase")]
                public bool CanStoreInDatabase {
                    get {return canStoreInDatabase;}
                    set {
                        this.WillChangeValue("canStoreInDatabase");
                        this.canStoreInDatabase = value;
                        this.DidChangeValue("canStoreInDatabase");
                    }
        }
            

        // After any of the three Set methods, exactly one of isLocalShortcut, isStoredInDatabase
        // and isUrl is true.
        bool isLocalShortcut;

        // Observable in the same way as canStoreInDatabase; set only by the three Set methods.
        [global::Foundation.ExportAttribute("isLocalShortcut")]
                public bool IsLocalShortcut {
                    get {return isLocalShortcut;}
                    set {
                        this.WillChangeValue("isLocalShortcut");
                        this.isLocalShortcut = value;
                        this.DidChangeValue("isLocalShortcut");
                    }
        }
            

        bool isStoredInDatabase;

        // Observable flag for the database option, set true only by SetAsStoredInDatabase.
        [global::Foundation.ExportAttribute("isStoredInDatabase")]
                public bool IsStoredInDatabase {
                    get {return isStoredInDatabase;}
                    set {
                        this.WillChangeValue("isStoredInDatabase");
                        this.isStoredInDatabase = value;
                        this.DidChangeValue("isStoredInDatabase");
                    }
        }
            

        bool isUrl;

        // Observable flag for the URL option, set true only by SetAsUrl.
        [global::Foundation.ExportAttribute("isUrl")]
                public bool IsUrl {
                    get {return isUrl;}
                    set {
                        this.WillChangeValue("isUrl");
                        this.isUrl = value;
                        this.DidChangeValue("isUrl");
                    }
        }
            
        
        // Hides the base View so callers get the nib's typed view. The cast throws if the nib's
        // view is of a different class.
        public new Daldevel.RemoteDesktopManager.GeneralDocumentSettingsView View {
            get {
                return (Daldevel.RemoteDesktopManager.GeneralDocumentSettingsView)base.View;
            }
        }

        // True only for Phonebook documents. InitializeData uses it to keep the database option
        // disabled.
        bool embedDataInXml;

        private bool EmbedDataInXml
        {
            get { return embedDataInXml;}
            set { embedDataInXml = value;}
        }

        /// <summary>
        /// Awakes from nib.
        /// </summary>
        public override void AwakeFromNib()
        {
            // InitializeData runs before SetControlStates and both read ConnectionModel, so the
            // model must be available once base.AwakeFromNib returns.
            base.AwakeFromNib();
            InitializeData();
            SetControlStates();
        }

        /// <summary>
        /// Sets the control states.
        /// </summary>
        public void SetControlStates()
        {
            // Maps the stored mode to the screen. Embedded and StoredInDataSource both show the
            // database option, LocalFileWithDocumentBrowser shows the URL option, and every other
            // mode shows the local shortcut.
            switch (ConnectionModel.Document.DocumentDataMode)
            {
                case DocumentDataMode.Embedded:
                    SetAsStoredInDatabase();
                    // SetAsStoredInDatabase writes StoredInDataSource, so this line restores
                    // Embedded. Opening the editor therefore leaves an embedded document's mode
                    // unchanged.
                    ConnectionModel.Document.DocumentDataMode = DocumentDataMode.Embedded;
                    break;
                case DocumentDataMode.StoredInDataSource:
                    SetAsStoredInDatabase();
                    break;
                case DocumentDataMode.LocalFileWithDocumentBrowser:
                    SetAsUrl();
                    break;
                default:
                    // SetAsLocalShortcut writes LocalFileBigIcon, so any mode not listed above is
                    // rewritten to LocalFileBigIcon as soon as the editor opens.
                    SetAsLocalShortcut();
                    break;
            }
        }

        /// <summary>
        /// Sets as local shortcut.
        /// </summary>
        void SetAsLocalShortcut()
        {
            // Flags are set before the bindings change, so observers of the three keys update
            // first. The shortcut field is bound with continuous updates, so each keystroke writes
            // Filename.
            IsLocalShortcut = true;
            IsUrl = false;
            IsStoredInDatabase = false;
            txtFileNameLocalShortcut.Bind("value".ToNSString(), this, "ConnectionModel.Document.Filename", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            // Each other field is unbound before it is emptied, so clearing its text happens on a
            // field already detached from Filename.
            txtUrl.Unbind("value".ToNSString());
            txtUrl.StringValue = string.Empty;
            txtFileNameEmbedded.Unbind("value".ToNSString());
            txtFileNameEmbedded.StringValue = string.Empty;
            // Mode for the local-shortcut option. SetControlStates maps it back to this option
            // through its default branch.
            ConnectionModel.Document.DocumentDataMode = DocumentDataMode.LocalFileBigIcon;
        }

        void SetAsStoredInDatabase()
        {
            // Mirrors SetAsLocalShortcut, but binds the embedded-file field and records
            // StoredInDataSource.
            IsLocalShortcut = false;
            IsUrl = false;
            IsStoredInDatabase = true;
            txtFileNameLocalShortcut.Unbind("value".ToNSString());
            txtFileNameLocalShortcut.StringValue = string.Empty;
            txtUrl.Unbind("value".ToNSString());
            txtUrl.StringValue = string.Empty;
            txtFileNameEmbedded.Bind("value".ToNSString(), this, "ConnectionModel.Document.Filename", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            ConnectionModel.Document.DocumentDataMode = DocumentDataMode.StoredInDataSource;
        }

        void SetAsUrl()
        {
            // Mirrors SetAsLocalShortcut, but binds the URL field and records
            // LocalFileWithDocumentBrowser, which SetControlStates maps back to this option.
            IsLocalShortcut = false;
            IsUrl = true;
            IsStoredInDatabase = false;
            txtFileNameLocalShortcut.Unbind("value".ToNSString());
            txtFileNameLocalShortcut.StringValue = string.Empty;
            txtUrl.Bind("value".ToNSString(), this, "ConnectionModel.Document.Filename", NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            txtFileNameEmbedded.Unbind("value".ToNSString());
            txtFileNameEmbedded.StringValue = string.Empty;
            ConnectionModel.Document.DocumentDataMode = DocumentDataMode.LocalFileWithDocumentBrowser;
        }

        // An empty or null Filename is taken to mean a new document. For example, a Word entry
        // with Filename "report.docx" gives IsNew false.
        private void InitializeData()
        {
            IsNew = string.IsNullOrEmpty(ConnectionModel.Document.Filename); // Workaround to determine if we are creating or editing a document

            EmbedDataInXml = ConnectionModel.Document.DocumentType == DocumentConnectionType.Phonebook;

            // Database storage is allowed only when the data source supports private attachments,
            // the document is not a Phonebook, and the document is new. In the "report.docx"
            // example, CanStoreInDatabase is false even when attachments are supported.
            if (!Daldevel.RemoteDesktopManager.Managers.ConnectionManager.DataSource.Attachment.IsPrivateAttachmentSupported
                || EmbedDataInXml)
            {
                CanStoreInDatabase = false;
            }
            else
            {
                CanStoreInDatabase = IsNew;
            }
        }
    }
    
    /// <summary>
    /// Class PDFDocumentSettingsView.
    /// </summary>
    [global::Foundation.RegisterAttribute("PDFDocumentSettingsView")]
    public class PDFDocumentSettingsView : global::Client.BaseView {
        /// <summary>
        /// Constructor used when the runtime wraps an existing native view through its handle.
        /// </summary>
        public PDFDocumentSettingsView(System.IntPtr handle) : 
                base(handle) {
        }
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public PDFDocumentSettingsView(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        
        /// <summary>
        /// The view has no outlets, so there is nothing to release.
        /// </summary>
        void ReleaseDesignerOutlets() {
        }
    }
    
    /// <summary>
    /// Class PDFDocumentSettingsViewController.
    /// </summary>
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.PDFDocumentTypeDescriptor))]
    [global::Foundation.RegisterAttribute("PDFDocumentSettingsViewController")]
    public partial class PDFDocumentSettingsViewController : Daldevel.RemoteDesktopManager.BaseSettingsViewController {
        public PDFDocumentSettingsViewController(System.IntPtr handle) : 
                base(handle) {
        }
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public PDFDocumentSettingsViewController(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        /// <summary>
        /// Loads the nib named PDFDocumentSettingsViewController from the main bundle with this
        /// descriptor.
        /// </summary>
        public PDFDocumentSettingsViewController(Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor) : 
                base(descriptor, "PDFDocumentSettingsViewController", global::Foundation.NSBundle.MainBundle) {
        }
        /// <summary>
        /// Tab view whose first tab receives the nested general document editor.
        /// </summary>
        [global::Foundation.OutletAttribute]
        private global::AppKit.NSTabView tvTabs { get; set; }
        
        void ReleaseDesignerOutlets() {
            if (this.tvTabs != null) {
                this.tvTabs.Dispose();
                this.tvTabs = null;
            }
        }
        
        public new Daldevel.RemoteDesktopManager.PDFDocumentSettingsView View {
            get {
                return (Daldevel.RemoteDesktopManager.PDFDocumentSettingsView)base.View;
            }
        }
        
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
            // The nested controller gets the same descriptor, so it registers the same file filter
            // for its browse button.
            var vc = new GeneralDocumentSettingsViewController(this.ConnectionTypeDescriptor);
            // Binding the nested controller's model to this controller's model means both edit the
            // same ConnectionModel. This is set up before View is read below, and reading View
            // loads the nested nib.
            vc.Bind("model".ToNSString(), this, "model", Daldevel.RemoteDesktopManager.ObjectHelper.NSDictionaryEmpty);
            vc.IsNew = this.IsNew;

            // Assumes the tab view has at least one tab. The nested controller's view replaces the
            // content of the first tab.
            this.tvTabs.Items[0].View = vc.View;
        }
    }
    
    /// <summary>
    /// Class TextRtfDocumentSettingsView.
    /// </summary>
    [global::Foundation.RegisterAttribute("TextRtfDocumentSettingsView")]
    public class TextRtfDocumentSettingsView : global::Client.BaseView {
        public TextRtfDocumentSettingsView(System.IntPtr handle) : 
                base(handle) {
        }
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public TextRtfDocumentSettingsView(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        
        /// <summary>
        /// The view has no outlets, so there is nothing to release.
        /// </summary>
        void ReleaseDesignerOutlets() {
        }
    }
    
    /// <summary>
    /// Class TextRtfDocumentSettingsViewController.
    /// </summary>
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.TextRtfDocumentTypeDescriptor))]
    [global::Foundation.RegisterAttribute("TextRtfDocumentSettingsViewController")]
    public class TextRtfDocumentSettingsViewController : Daldevel.RemoteDesktopManager.BaseSettingsViewController {
        public TextRtfDocumentSettingsViewController(System.IntPtr handle) : 
                base(handle) {
        }
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public TextRtfDocumentSettingsViewController(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        public TextRtfDocumentSettingsViewController(Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor) : 
                base(descriptor, "TextRtfDocumentSettingsViewController", global::Foundation.NSBundle.MainBundle) {
        }
        
        void ReleaseDesignerOutlets() {
        }
        
        /// <summary>
        /// Observable text that the editor changes. initialText keeps the model's text as it was
        /// when the editor opened, for comparison on OK.
        /// </summary>
        Foundation.NSAttributedString editedText;
        private Foundation.NSAttributedString initialText;

        /// <summary>
        /// Gets or sets the edited text.
        /// </summary>
        [global::Foundation.ExportAttribute("editedText")]
                public Foundation.NSAttributedString EditedText
        {
            get {return editedText;}
            set {
                // Change notifications let bindings on editedText see new values set from code,
                // such as the first value assigned in AwakeFromNib.
                this.WillChangeValue("editedText");
                this.editedText = value;
                this.DidChangeValue("editedText");
            }
        }
            
        
        public new Daldevel.RemoteDesktopManager.TextRtfDocumentSettingsView View {
            get {
                return (Daldevel.RemoteDesktopManager.TextRtfDocumentSettingsView)base.View;
            }
        }
        
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // Takes the snapshot after base.AwakeFromNib, then shows the same text as the starting
            // edit.
            this.initialText = this.ConnectionModel.TextAttributedString;
            this.EditedText = this.initialText;
        }

        /// <summary>
        /// The texts are compared as exported strings. A new GUID is made when EmbeddedDataID is
        /// empty or the text changed; otherwise the ID is kept. For example, ID "abc" with the text
        /// unchanged stays "abc", while a single edited character gives a new GUID. The edited text
        /// is written to the model before the base result is returned.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            var hasChangedText = this.EditedText.ExportToString() != this.initialText.ExportToString();

            this.ConnectionModel.Document.EmbeddedDataID = string.IsNullOrEmpty(this.ConnectionModel.Document.EmbeddedDataID) || hasChangedText ? System.Guid.NewGuid().ToString() : this.ConnectionModel.Document.EmbeddedDataID;

            this.ConnectionModel.TextAttributedString = this.EditedText;

            return base.OnBeforeOKClick();
        }
    }
    
    /// <summary>
    /// Class ComputerGroupSettingsView.
    /// </summary>
    [global::Foundation.RegisterAttribute("ComputerGroupSettingsView")]
    public class ComputerGroupSettingsView : global::Client.BaseView {
        public ComputerGroupSettingsView(System.IntPtr handle) : 
                base(handle) {
        }
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public ComputerGroupSettingsView(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        
        void ReleaseDesignerOutlets() {
        }
    }
    
    /// <summary>
    /// Class ComputerGroupSettingsViewController.
    /// </summary>
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.GroupServerConnectionTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.GroupPrinterConnectionTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.GroupDeviceConnectionTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.GroupWorkstationConnectionTypeDescriptor))]
    [global::Client.EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.GroupComputerConnectionTypeDescriptor))]
    [global::Foundation.RegisterAttribute("ComputerGroupSettingsViewController")]
    public partial class ComputerGroupSettingsViewController : Daldevel.RemoteDesktopManager.BaseGroupSettingsViewController {
        
        /// <summary>
        /// Group types whose OK goes through the base validation. Any other type is accepted
        /// without it.
        /// </summary>
        private static readonly GroupConnectionType[] _checkPasswordTypes = new GroupConnectionType[] {
                    GroupConnectionType.Computer,
                    GroupConnectionType.Device,
                    GroupConnectionType.Server,
                    GroupConnectionType.Printer,
                    GroupConnectionType.Workstation,
                    };
        
        public ComputerGroupSettingsViewController(System.IntPtr handle) : 
                base(handle) {
        }
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public ComputerGroupSettingsViewController(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        public ComputerGroupSettingsViewController(Daldevel.RemoteDesktopManager.Business.IConnectionTypeDescriptor descriptor) : 
                base(descriptor, "ComputerGroupSettingsViewController", global::Foundation.NSBundle.MainBundle) {
        }
        [global::Foundation.OutletAttribute]
        private global::Client.Controls.PasswordQualityView pqvPasswordQuality { get; set; }
        [global::Foundation.OutletAttribute]
        private global::Client.Controls.RDMPasswordView pvPassword { get; set; }
        /// <summary>
        /// Asks the host picker for a host. A null result, such as a cancelled picker, leaves
        /// GroupDetails.Host unchanged.
        /// </summary>
        [global::Foundation.ActionAttribute("butSelectComputerClick:")]
        private void butSelectComputerClick(global::Foundation.NSObject p0) {
            var host = Kernel.UIService.SelectHost();

            if (host != null)
            {
                this.ConnectionModel.GroupDetails.Host = host;
            }
        }
        
        void ReleaseDesignerOutlets() {
            if (this.pqvPasswordQuality != null) {
                this.pqvPasswordQuality.Dispose();
                this.pqvPasswordQuality = null;
            }
            if (this.pvPassword != null) {
                this.pvPassword.Dispose();
                this.pvPassword = null;
            }
        }
        
        public new Daldevel.RemoteDesktopManager.ComputerGroupSettingsView View {
            get {
                return (Daldevel.RemoteDesktopManager.ComputerGroupSettingsView)base.View;
            }
        }
        
        /// <summary>
        /// Unlike the other controllers, bindings are made before base.AwakeFromNib. The password
        /// field writes GroupDetails.Password on each keystroke (the NSNumber 1 enables continuous
        /// updates) and follows isEditable for editability. The quality view observes the same
        /// Password, and the password view observes the model's passwordQuality.
        /// </summary>
        public override void AwakeFromNib()
        {
            this.pvPassword.ShowOptionButton = true;
            this.pvPassword.ShowToggleButton = true;
            this.pvPassword.TextField.Bind("value".ToNSString(), this.ConnectionModel.GroupDetails, "Password", NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
            this.pvPassword.TextField.Bind("editable".ToNSString(), this, "isEditable", Daldevel.RemoteDesktopManager.ObjectHelper.NSDictionaryEmpty);
            this.pqvPasswordQuality.Bind("Password".ToNSString(), this.ConnectionModel.GroupDetails, "Password", Daldevel.RemoteDesktopManager.ObjectHelper.NSDictionaryEmpty);
            this.pvPassword.Bind("passwordQuality".ToNSString(), this.ConnectionModel, "passwordQuality", Daldevel.RemoteDesktopManager.ObjectHelper.NSDictionaryEmpty);
            
            base.AwakeFromNib();
        }

        /// <summary>
        /// Returns true at once for group types outside _checkPasswordTypes; the listed types get
        /// the base class's result.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!_checkPasswordTypes.Contains(this.ConnectionModel.GroupDetails.GroupType))
            {
                return true;
            }
            else
            {
                return base.OnBeforeOKClick();
            }
        }
    }
    
    /// <summary>
    /// Class ContactGroupSettingsView.
    /// </summary>
    [global::Foundation.RegisterAttribute("ContactGroupSettingsView")]
    public class ContactGroupSettingsView : global::Client.BaseView {
        /// <summary>
        /// Constructor used when the runtime wraps an existing native view through its handle.
        /// </summary>
        public ContactGroupSettingsView(System.IntPtr handle) : 
                base(handle) {
        }
        [global::Foundation.ExportAttribute("initWithCoder:")]
        public ContactGroupSettingsView(global::Foundation.NSCoder coder) : 
                base(coder) {
        }
        
        /// <summary>
        /// The view has no outlets, so there is nothing to release.
        /// </summary>
        void ReleaseDesignerOutlets() {
        }
    }
}
