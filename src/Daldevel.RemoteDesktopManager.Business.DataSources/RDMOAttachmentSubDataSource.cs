/*
 * Keeps attachments for a connection on a remote service reached through the parent data source,
 * and forwards every operation to that parent's Client. Both support flags mirror
 * DataSourceAllowAttachments, which is set from outside and is not serialized. Downloads and
 * metadata uploads show a wait display, and a finally block hides it again even when the client
 * throws. Saving with file data is a two-step exchange: the item's metadata is saved first, and
 * the bytes are uploaded only if that save reports success. UpdateAttachment picks a metadata-only
 * save or the base class's path-based save, depending on whether the given file exists.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;

// ReSharper disable once CheckNamespace
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMOAttachmentSubDataSource : AttachmentSubDataSource
    {
        /// <summary>
        /// Backing field, false by default, so both IsSupported and IsPrivateAttachmentSupported
        /// report false until the flag is set.
        /// </summary>
        private bool dataSourceAllowAttachments;

        public RDMOAttachmentSubDataSource()
        {
        }

        /// <summary>
        /// XmlIgnore keeps the flag out of XML serialization, so it must be set again after the
        /// settings are loaded.
        /// </summary>
        [XmlIgnore]
        public bool DataSourceAllowAttachments
        {
            get
            {
                return dataSourceAllowAttachments;
            }
            set
            {
                dataSourceAllowAttachments = value;
            }
        }
        
        public override bool IsPrivateAttachmentSupported => DataSourceAllowAttachments;
        
        public override bool IsSupported => DataSourceAllowAttachments;
        
        /// <summary>
        /// Null when Parent is not an RDMOConnectionDataSource; every Client call below
        /// dereferences it, so this sub data source must hang under such a parent first.
        /// </summary>
        protected RDMOConnectionDataSource DataSource => Parent as RDMOConnectionDataSource;

        public override void DeleteAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null) return;

            var result = DataSource.Client.DeleteAttachment(attachmentItem);
        }

        public override void DeleteAttachments(Connection connection, object transaction = null)
        {
           
        }

        public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
			// A null connection yields null rather than an empty list, so callers have to handle
			// both null and empty.
			if (connection == null) return null;

			// The server is queried by the connection's ID in string form.
			var items = DataSource.Client.GetAttachments(connection.ID.ToString());

            if (items == null)
            {
                LogManager.LogDebug("Available attachment is null");
                // A null answer from the client is logged and passed on as null.
                return null;
            }

            // Items are copied into a SortableBindingList, the list type the override must return.
            var collection = new SortableBindingList<AttachmentItem>();
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
        
        public override byte[] GetDocument(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null) return null;
            
            // The wait display goes up before the download; the finally block takes it down on
            // success and on exceptions alike.
            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, 2000);

            try
            {
                // A document is addressed by its connection ID and its own ID, both sent as
                // strings.
                return DataSource.Client.GetAttachmentDocument(attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString());
            }
            finally
            {
                UIService.HideWaitProgress();
            }
        }

        public override AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            if (string.IsNullOrEmpty(connectionID)) return null;

            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, 2000);

            try
            {
                // The private subtype is turned into its string form by AttachmentManager before
                // being sent; GetPrivateAttachments passes the enum directly.
                var xml = DataSource.Client.GetEmbeddedAttachment(connectionID,
                    AttachmentManager.ToPrivateAttachmentTypeString(privateSubType));

                // No XML means no embedded attachment of that subtype, so null is returned.
                if (string.IsNullOrEmpty(xml)) return null;

                // remove the namespace/type information returned by RDMO hoping to be aboe to deserialize
                // as a AttachmentItem via RDM
                xml = xml.Replace("<AttachmentItem xmlns=\"http://schemas.datacontract.org/2004/07/Daldevel.RemoteDesktopManager.Business\">",
                    "<AttachmentItem xmlns=\"http://schemas.datacontract.org/2004/07/Daldevel.RemoteDesktopManager.Business2\">");
                // Each Replace rewrites only an AttachmentItem root tag in exactly that namespace
                // form, giving it the namespace with a trailing 2; any other form of the root tag
                // passes through unchanged.
                xml = xml.Replace("<AttachmentItem xmlns=\"http://schemas.datacontract.org/2004/07/Daldevel.RemoteDesktopManager.Business.Options\">",
                    "<AttachmentItem xmlns=\"http://schemas.datacontract.org/2004/07/Daldevel.RemoteDesktopManager.Business.Options2\">");

                // The rewritten XML is deserialized into an AttachmentItem with throwOnError set
                // to false.
                return SerializationManager.LoadObjectFromString<AttachmentItem>(xml, throwOnError: false);
            }
            finally
            {
                UIService.HideWaitProgress();
            }
        }
       
        public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
        {
            if (connection == null) return null;

            var items = DataSource.Client.GetPrivateAttachments(connection.ID.ToString(), privateSubType);

            var collection = new SortableBindingList<AttachmentItem>();
            foreach (var item in items)
            {
                collection.Add(item);
            }

            return collection;
        }
       
        public override void SaveAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null) return;
            
            // Unlike the downloads, the upload wait display is shown without a duration argument.
            UIService.ShowWaitProgress(MsgResources.UploadingDocument);
            
            try
            {
                var result = DataSource.Client.SaveAttachment(attachmentItem);
            }
            finally
            {
                UIService.HideWaitProgress();
            }
        }

        public override void SaveAttachment(AttachmentItem attachmentItem, string attachmentPath, byte[] data)
        {
            if (attachmentItem == null) return;

            // Metadata is stamped before the save: the current Windows user, a UTC timestamp, the
            // bare file name and the byte count. data must therefore be non-null.
            attachmentItem.CreatedBy = SecurityManager.CurrentWindowsUserName;
            attachmentItem.CreationDateTime = DateTime.UtcNow;
            attachmentItem.Filename = Path.GetFileName(attachmentPath);
            // For example, a path ending in \docs\report.pdf and 2048 bytes give Filename
            // "report.pdf" and Size 2048.
            attachmentItem.Size = data.Length;

            var result = DataSource.Client.SaveAttachment(attachmentItem);
            // The bytes are uploaded only after the metadata save succeeds. A size error shows a
            // warning, and any other result is shown as an error using the result's string
            // conversion.
            if (result.Result == SaveResult.Success)
            {
                DataSource.Client.SaveAttachmentDocument(attachmentItem.ConnectionID.ToString(), attachmentItem.ID.ToString(), data);
            }
            else if (result.Result == SaveResult.AttachmentSizeError)
            {
                UIService.ShowWarningMessage(MsgResources.UnableToSaveTheDocumentMaximumAttachmentSizeReached, false);
            }
            else
            {
                UIService.ShowErrorMessage(MsgResources.UnableToSaveTheDocumentErrorCode, (string)result, false);
            }
        }

        public override void UpdateAttachment(AttachmentItem attachmentItem, string attachmentPath)
        {
            // A missing, empty or nonexistent path counts as "no new file".
            if (string.IsNullOrEmpty(attachmentPath) || !File.Exists(attachmentPath))
            {
                SaveAttachment(attachmentItem); // no new file: the item only, its document stays
                return;
            }

            // An existing file goes to the base class's two-argument overload, which takes the
            // path but no data.
            base.SaveAttachment(attachmentItem, attachmentPath);
        }
    }
}
