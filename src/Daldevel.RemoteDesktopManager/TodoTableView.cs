namespace Daldevel.RemoteDesktopManager
{
    using System;
    using Client;
    using Foundation;

    /// <summary>
    /// The nib refers to this Register name, so keep it in sync when renaming.
    /// </summary>
    [Register("TodoTableView")]
    public class TodoTableView : BaseView
    {
        public TodoTableView(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public TodoTableView(NSCoder coder) : base(coder)
        {
        }

        private void ReleaseDesignerOutlets()
        {
        }
    }
}
