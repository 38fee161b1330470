/*
 * Inventory snapshots for a connection are kept as private attachments of the inventory subtype in
 * the data source's attachment store, with save and delete writing to it and two read paths. Both
 * reads return an empty result instead of null when offline, when attachments are unsupported, or
 * when the connection can't be viewed.
 */
using Daldevel.RemoteDesktopManager.Business;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class InventoryHistoryManager
    {
        public static SortableBindingList<AttachmentItem> GetHistory(Connection connection)
        {
            // If any check fails, an empty list comes back, so callers can bind it without a null
            // test.
            if (!OfflineManager.IsOffline && ConnectionManager.DataSource.Attachment.IsSupported && AttachmentManager.CanView(connection))
            {
                return ConnectionManager.DataSource.Attachment.GetPrivateAttachments(connection, PrivateAttachmentType.RdmInventory);
            }
            return new SortableBindingList<AttachmentItem>();
        }

        public static AttachmentItem GetLastInventory(Connection connection)
        {
            if (!OfflineManager.IsOffline && ConnectionManager.DataSource.Attachment.IsSupported && AttachmentManager.CanView(connection))
            {
                // Sorting by creation time in ascending order and taking the last item picks the
                // newest, so with items created Monday and Friday, Friday's comes back.
                var lastInventory = ConnectionManager.DataSource.Attachment.GetPrivateAttachments(connection, PrivateAttachmentType.RdmInventory).OrderBy(item => item.CreationDateTime).LastOrDefault();
                // When the connection has no inventory attachments, a new empty item is returned
                // instead of null.
                return lastInventory ?? new AttachmentItem();
            }
            return new AttachmentItem();
        }

        public static void SaveHistory(Connection connection, InventorySystemInformation systemInformation)
        {
            var attachmentItem = new AttachmentItem();
            attachmentItem.ConnectionID = connection.ID;
            attachmentItem.IsPrivate = true;
            attachmentItem.PrivateSubType = PrivateAttachmentType.RdmInventory.ToString();
            // The system information is serialized to bytes and passed as the attachment content.
            ConnectionManager.DataSource.Attachment.SaveAttachment(attachmentItem, null, SerializationManager.SaveObjectToBytes(systemInformation));
        }

        public static void DeleteHistory(AttachmentItem attachmentItem)
        {
            ConnectionManager.DataSource.Attachment.DeleteAttachment(attachmentItem);
        }
    }
}
