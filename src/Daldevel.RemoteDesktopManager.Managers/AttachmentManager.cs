/*
 * Wraps the current data source's attachment store with permission checks, file export and
 * viewing. Callers add an attachment through a file picker and dialog, list attachments filtered
 * by role rights and secure groups, and export embedded attachments as bytes or as a file in a
 * save or temp directory. Embedded attachments are found by connection ID and a private subtype,
 * given either as the enum or as its string name; the ToPrivateAttachmentType helpers map an empty
 * string and None to each other. View saves an item to disk through SaveToFile and then opens it
 * as a new document connection through ConnectionManager.
 */
using Daldevel.RemoteDesktopManager.Business;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using Core;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Core.Graphics;
using Daldevel.Utils;
using System.IO;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AttachmentManager
    {
        public static bool IsSupported
        {
            get
            {
                // Returns false while no data source is loaded, so support can be queried before
                // one exists; otherwise the attachment store decides.
                if (DataSourceManager.DataSource == null)
                {
                    return false;
                }

                return DataSourceManager.DataSource.Attachment.IsSupported;
            }
        }

        // This method open an open panel and add the selected file to the database
        public static Guid? AddAttachment(Connection currentConnection, string attachmentFileName = null)
        {
            if (currentConnection == null) { return null; }

            // On an expired subscription the user is shown the message and nothing is added; the
            // message's result is not used.
            if (ConnectionManager.DataSource.IsExpired)
            {
                var expired = UIService.ShowExpiredSubscriptionMessage();
                return null;
            }

            // With no file name passed, the open panel's callback takes the first selected file;
            // cancelling or selecting nothing leaves the name empty, and the next check returns
            // null.
            if (string.IsNullOrEmpty(attachmentFileName))
            {
                UIService.ShowOpenPanel(FilterConsts.ALL_FILES_FILTER, false, s =>
                {
                    if (s != null && s.Length > 0) attachmentFileName = s[0];
                }, false);
            }

            if (string.IsNullOrEmpty(attachmentFileName)) { return null; }

            // The owner ID is set before the dialog; the save then reads item.Filename, not
            // attachmentFileName.
            var item = new AttachmentItem { ConnectionID = currentConnection.ID };
            if (UIService.ShowAttachment(item, true, attachmentFileName) == DialogResult.OK)
            {
                UIService.ShowWaitProgress(MsgResources.SavingAttachment, () =>
                {
                    //We need this for if connection is an attachment, so we always save the document (to update the last write time in db)
                    GroupConnectionTypeManager.EnsureNonVirtualGroup(currentConnection);

                    ConnectionManager.DataSource.Attachment.SaveAttachment(item, item.Filename);
                });

                // A non-null ID means the item was saved under the wait progress; any other dialog
                // result adds nothing and gives null.
                return item.ID;
            }

            return null;
        }

        public static bool CanAddEditDelete(Connection connection)
        {
            // With role security unsupported every check passes; otherwise modify access also
            // requires view access, so modify rights alone are refused.
            if (!SecurityRoleManager.IsSupported) { return true; }
            if (!CanView(connection)) { return false; }
            return SecurityRoleManager.HasAccess(connection, SecurityRoleRight.UseModifyAttachment);
        }

        public static bool CanView(Connection connection)
        {
            if (!SecurityRoleManager.IsSupported) { return true; }
            return SecurityRoleManager.HasAccess(connection, SecurityRoleRight.UseViewAttachment);
        }

        public static byte[] ExportToBytesEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            var attachment = GetEmbeddedAttachment(connectionID, privateSubType);
            if (attachment == null) { return null; }
            return ConnectionManager.DataSource.Attachment.GetDocument(attachment);
        }

        public static byte[] ExportToBytesEmbeddedAttachment(string connectionID, string privateSubType)
        {
            // A null subtype becomes empty, which ToPrivateAttachmentTypeEnum maps to
            // PrivateAttachmentType.None.
            privateSubType = StringUtils.NullToEmpty(privateSubType);

            var attachment = GetEmbeddedAttachment(connectionID, privateSubType);
            if (attachment == null) { return null; }
            return ConnectionManager.DataSource.Attachment.GetDocument(attachment);
        }

        public static string ExportToFileEmbeddedAttachment(string connectionID, string privateSubType, bool readOnly, string fileName)
        {
            privateSubType = StringUtils.NullToEmpty(privateSubType);

            // Only the name part of fileName is kept; the directory is the configured save-as
            // path, or the temp directory when that option is empty or the folder is missing.
            var filePathname = Path.GetFileName(fileName);
            var tempPath = OptionManager.Options.DefaultSaveAsDocumentPath;
            if (string.IsNullOrEmpty(tempPath) || !Directory.Exists(tempPath))
            {
                tempPath = FileManager.TempDirectory;
            }
            filePathname = FileUtils.Combine(tempPath, filePathname);

            var attachment = GetEmbeddedAttachment(connectionID, privateSubType);
            if (attachment == null) { return null; }
            var buffer = ConnectionManager.DataSource.Attachment.GetDocument(attachment);

            var dir = Path.GetDirectoryName(filePathname);
            var fn = Path.GetFileNameWithoutExtension(filePathname);
            var ext = Path.GetExtension(filePathname);

            // An existing file at the target is made writable and deleted; if that throws
            // IOException, a numbered name is tried instead, e.g. report.pdf, then report (1).pdf
            // up to report (99).pdf, and on the 100th failure a GUID name with the same extension.
            // The loop ends at the first name that is free or was deleted.
            var i = 0;
            while (File.Exists(filePathname))
            {
                try
                {
                    FileUtils.SetFileReadOnly(filePathname, false);
                    File.Delete(filePathname);
                }
                catch (IOException)
                {
                    i++;
                    if (i > 99)
                    {
                        filePathname = FileUtils.Combine(dir, string.Format("{0}{1}", Guid.NewGuid(), ext));
                    }
                    else
                    {
                        filePathname = FileUtils.Combine(dir, string.Format("{0} ({1}){2}", fn, i, ext));
                    }
                    continue;
                }

                break;
            }

            File.WriteAllBytes(filePathname, buffer);

            // Read-only is set only after the bytes are written.
            if (readOnly)
            {
                FileUtils.SetFileReadOnly(filePathname, true);
            }

            return filePathname;
        }

        public static SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            // Offline, unsupported or unviewable cases all give an empty list, never null.
            if (OfflineManager.IsOffline)
            {
                return new SortableBindingList<AttachmentItem>();
            }

            if (!ConnectionManager.DataSource.Attachment.IsSupported || !CanView(connection))
            {
                return new SortableBindingList<AttachmentItem>();
            }

            var result = ConnectionManager.DataSource.Attachment.GetAttachments(connection);

            // Administrators, and data sources with no secure connection groups, see the full list
            // unfiltered.
            if (SecurityManager.IsAdministrator) { return result; }

            // check secure tag security
            if (ArrayUtils.IsNullOrEmpty(ConnectionManager.DataSource.GetSecureConnectionGroups()))  { return result; }

            // Without a user info ID the group list stays empty, so each attachment's access is
            // checked against no groups.
            var groupIDs = new Guid[0];
            if (SecurityManager.UserInfoID.HasValue)
            {
                groupIDs = SecurityManager.GetUserGroupInfos(SecurityManager.UserInfoID.Value, true);
            }

            // Walks backwards so removing an item does not shift the indexes still to be visited.
            for (int i = result.Count - 1; i > -1; i--)
            {
                var att = result[i];
                if (!SecurityManager.HasAccess(att.SecurityGroup, groupIDs))
                {
                    result.Remove(att);
                }
            }

            return result;
        }

        public static AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            return ConnectionManager.DataSource.Attachment.GetEmbeddedAttachment(connectionID, privateSubType);
        }
        public static AttachmentItem GetEmbeddedAttachment(string connectionID, string privateSubType)
        {
            // The string is parsed through ToPrivateAttachmentTypeEnum, so a name that is not an
            // enum member makes Enum.Parse throw.
            return ConnectionManager.DataSource.Attachment.GetEmbeddedAttachment(connectionID, ToPrivateAttachmentTypeEnum(privateSubType));
        }

        public static bool IsAttachmentFile(string file)
        {
            if (string.IsNullOrEmpty(file)) { return false; }

            foreach (var att in DocumentTypeDescriptor.Descriptors)
            {
                if (att.IsDocumentFile(file)) { return true; }
            }

            return false;
        }

        public static bool IsAttachmentFiles(string[] files)
        {
            // True only for a non-empty array in which every entry is a recognised document file;
            // a single unknown file makes the result false.
            if (ArrayUtils.IsNullOrEmpty(files)) { return false; }

            foreach (var att in files)
            {
                if (!IsAttachmentFile(att)) { return false; }
            }

            return true;
        }

        public static void SaveToFile(AttachmentItem item, string fileName, bool open)
        {
            if (item == null) { return; }
            if (string.IsNullOrEmpty(fileName)) { return; }

            // The buffer is filled inside the wait-progress callback; a null or empty result
            // returns before anything is written or opened.
            var buffer = new byte[0];
            UIService.ShowWaitProgress(MsgResources.DownloadingAttachment, () =>
            {
                buffer = ConnectionManager.DataSource.Attachment.GetDocument(item);
            });

            if (ArrayUtils.IsNullOrEmpty(buffer)) { return; }

            File.WriteAllBytes(fileName, buffer);
            // Only launching the file with its associated program is guarded; that failure is
            // logged silently, while errors from the write above propagate.
            try
            {
                if (open)
                {
                    Process.Start(StringUtils.QuoteString(fileName));
                }
            }
            catch (Exception e)
            {
                e.LogSilentError();
            }
        }

        public static PrivateAttachmentType ToPrivateAttachmentTypeEnum(string privateAttachmentType)
        {
            if (string.IsNullOrEmpty(privateAttachmentType))
            {
                return PrivateAttachmentType.None;
            }

            // Enum.Parse here is case-sensitive and also accepts numeric strings.
            return (PrivateAttachmentType)Enum.Parse(typeof(PrivateAttachmentType), privateAttachmentType);
        }

        public static string ToPrivateAttachmentTypeString(PrivateAttachmentType privateAttachmentType)
        {
            // Inverse of ToPrivateAttachmentTypeEnum: None becomes an empty string, so None
            // survives a round trip through the string form.
            if (privateAttachmentType == PrivateAttachmentType.None)
            {
                return string.Empty;
            }

            return privateAttachmentType.ToString();
        }

        public static void View(AttachmentItem item)
        {
            if (item == null) { return; }

            var tempPath = OptionManager.Options.DefaultSaveAsDocumentPath;
            if (string.IsNullOrEmpty(tempPath) || !Directory.Exists(tempPath))
            {
                tempPath = FileManager.TempDirectory;
            }
            // Uses the same directory choice as ExportToFileEmbeddedAttachment, but keeps the
            // item's own file name, so File.WriteAllBytes replaces a file already there.
            var fileName = Path.Combine(tempPath, Path.GetFileName(item.Filename));

            SaveToFile(item, fileName, false);

            var connection = new Connection
            {
                Name = item.Title,
                ConnectionType = ConnectionType.Document,
            };
            // Filename and data mode are set on the object returned by Clone, so the new
            // connection opens the local copy from disk.
            connection.Document = item.Document.Clone();
            connection.Document.Filename = fileName;
            connection.Document.DocumentDataMode = DocumentDataMode.FileName;

            // Embedded and EmbeddedPositionOnly both open embedded; only EmbeddedPositionOnly also
            // marks the connection undocked.
            connection.OpenEmbedded = (item.DisplayMode == ConnectionDisplayMode.Embedded || item.DisplayMode == ConnectionDisplayMode.EmbeddedPositionOnly);
            connection.Undocked = (item.DisplayMode == ConnectionDisplayMode.EmbeddedPositionOnly);
            ConnectionManager.OpenConnection(connection,
                OpenConnectionMode.FromViewer);
        }
    }
}
