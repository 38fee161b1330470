/*
 * MySQL attachment sub data source that overrides only two flags of its base, reporting
 * attachments and private attachments as supported.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class MySQLAttachmentSubDataSource : DatabaseAttachmentSubDataSource
    {
        public MySQLAttachmentSubDataSource()
        {
        }
        public override bool IsPrivateAttachmentSupported
        {
            get
            {
                return true;                
            }
        }    
        public override bool IsSupported
        {
            get { return true; }
        }
    }
}
