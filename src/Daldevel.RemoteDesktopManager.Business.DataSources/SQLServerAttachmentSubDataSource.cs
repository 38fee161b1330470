/*
 * SQL Server variant of the database attachment source; it only reports that attachments and
 * private attachments are both supported.
 */
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLServerAttachmentSubDataSource : DatabaseAttachmentSubDataSource
    {
        public SQLServerAttachmentSubDataSource()
        {

        }

        public override bool IsPrivateAttachmentSupported => true;

        public override bool IsSupported => true;
        
    }
}
