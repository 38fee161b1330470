namespace Daldevel.RemoteDesktopManager
{
    using System;
    using Daldevel.RemoteDesktopManager.Business;
    using Foundation;

    /// <summary>
    /// Batch edit of the settings of the selected entries: the general batch edit dialog (its sections edit the
    /// entries in place; the caller saves them on OK).
    /// </summary>
    [Register("BatchEditViewController")]
    public class BatchEditViewController : BatchEditGeneralViewController
    {
        public BatchEditViewController(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public BatchEditViewController(NSCoder coder)
            : base(coder)
        {
        }

        public BatchEditViewController(Connection[] connections)
            : base(connections)
        {
        }
    }
}
