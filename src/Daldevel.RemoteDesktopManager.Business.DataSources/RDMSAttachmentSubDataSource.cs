/*
 * Maps attachment operations for connections onto calls to the Client of the parent
 * RDMSConnectionDataSource, and every method reaches that client through the DataSource property.
 * List queries copy the client's results into a new SortableBindingList. They return null for a
 * null connection and an empty list when the client returns nothing. Downloads and metadata-only
 * saves wrap the client call in a wait indicator, which a finally block hides. Saving with file
 * data takes two steps: the item's metadata is saved first, and the bytes are uploaded only when
 * that save reports OK.
 */
using System;
using System.IO;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMSAttachmentSubDataSource : AttachmentSubDataSource
    {
        public RDMSAttachmentSubDataSource()
        {
        }

        #region Overrides

        /// <summary>
        /// Both flags report true, so callers may use private attachments and the attachment
        /// feature as a whole with this source.
        /// </summary>
        public override bool IsPrivateAttachmentSupported { get { return true; } }
        public override bool IsSupported { get { return true; } }

        /// <summary>
        /// This is null when Parent is not an RDMSConnectionDataSource, so each Client call below
        /// relies on the parent being of that type.
        /// </summary>
        protected RDMSConnectionDataSource DataSource { get { return Parent as RDMSConnectionDataSource; } }

        public override void DeleteAttachment(AttachmentItem attachmentItem)
        {
            // A null item is ignored and never reaches the client.
            if (attachmentItem == null)
                return;

            var result = DataSource.Client.DeleteAttachment(attachmentItem);
        }

        public override void DeleteAttachments(Connection connection, object transaction)
        {

        }

        public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            if (connection == null)
                return null;
             
            // The connection ID is sent to the client in its string form.
            var attachments = DataSource.Client.GetAttachments(connection.ID.ToString());
            SortableBindingList<AttachmentItem> items = new SortableBindingList<AttachmentItem>();

            // The client may return null, and the caller then gets an empty list rather than null.
            if (attachments != null)
            {
                foreach (var attachment in attachments)
                {
                    items.Add(attachment);
                }
            }
            
            return items;
        }

        public override byte[] GetDocument(AttachmentItem attachmentItem)
        {
            if(attachmentItem == null)
                return null;

            // The indicator appears before the download, and the finally block hides it even if
            // the download throws.
            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, 2000);

            try
            {
                return DataSource.Client.DownloadAttachmentDocument(attachmentItem.ID);
            }
            finally
            {
                UIService.HideWaitProgress();
                
            }
        }

        public override AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            if (string.IsNullOrEmpty(connectionID))
                return null;

            UIService.ShowWaitProgress(MsgResources.DownloadingDocument, 2000);

            try
            {
                var result = DataSource.Client.GetEmbeddedAttachment(connectionID, privateSubType);
                // The client returns the embedded attachment as a serialized string, which is
                // turned back into an AttachmentItem here.
                return SerializationManager.LoadObjectFromString<AttachmentItem>(result);
            }
            finally
            {
                UIService.HideWaitProgress();

            }
        }

        public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
        {
            if (connection == null)
                return null;

            var attachments = DataSource.Client.GetPrivateAttachments(connection.ID.ToString(), privateSubType);
            SortableBindingList<AttachmentItem> items = new SortableBindingList<AttachmentItem>();

            // The null handling is the same as in GetAttachments, written here as an early return.
            if (attachments == null)
                return items;

            foreach (var attachment in attachments)
            {
                items.Add(attachment);
            }

            return items;
        }

        public override void SaveAttachment(AttachmentItem attachmentItem)
        {
            if (attachmentItem == null)
                return;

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
            if (attachmentItem == null)
                return;

            // Metadata is filled in before saving. For example, the path C:\docs\report.pdf with
            // 2048 bytes of data gives Filename "report.pdf" and Size 2048, with the current
            // Windows user as creator and the time in UTC.
            attachmentItem.CreatedBy = SecurityManager.CurrentWindowsUserName;
            attachmentItem.CreationDateTime = DateTime.UtcNow;
            attachmentItem.Filename = Path.GetFileName(attachmentPath);
            attachmentItem.Size = data.Length;

            var result = DataSource.Client.SaveAttachment(attachmentItem);

            // Bytes are uploaded under the item's ID only after the metadata save succeeds. A
            // size-limit result shows a warning, any other result shows an error, and neither case
            // uploads anything.
            if (result.Result == SaveResult.OK)
            {
                DataSource.Client.UploadAttachmentDocument(attachmentItem.ID, data);
            }
            else if (result.Result == SaveResult.MaximumAttachmentSizeReached)
            {
                UIService.ShowWarningMessage(MsgResources.UnableToSaveTheDocumentMaximumAttachmentSizeReached);
            }
            else
            {
                UIService.ShowErrorMessage(MsgResources.UnableToSaveTheDocumentErrorCode + result);
            }
        }

        public override void UpdateAttachment(AttachmentItem attachmentItem, string attachmentPath)
        {
            // A null or empty path, or a path naming no existing file, leads to saving the
            // metadata alone.
            if (string.IsNullOrEmpty(attachmentPath) || !File.Exists(attachmentPath))
            {
                SaveAttachment(attachmentItem); // no new file: the item only, its document stays
                return;
            }

            // This goes to the base class's two-argument overload, not to this class's
            // three-argument one.
            base.SaveAttachment(attachmentItem, attachmentPath);
        }
        #endregion


    }
}
