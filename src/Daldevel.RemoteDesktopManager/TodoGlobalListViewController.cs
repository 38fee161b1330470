namespace Daldevel.RemoteDesktopManager
{
    using System;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Foundation;

    [Register("TodoGlobalListViewController")]
    public class TodoGlobalListViewController : TodoTableViewController
    {
        public TodoGlobalListViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TodoGlobalListViewController(NSCoder coder) : base(coder)
        {
        }

        public TodoGlobalListViewController()
        {
        }

        /// <summary>True while the data source keeps to-dos: the list can then be read.</summary>
        public bool IsEnabled { get; private set; }

        /// <summary>Loads again every to-do of the data source (keeping the filter of the last load).</summary>
        public void RefreshData()
        {
            RefreshData(this.Filter ?? new TodoFilter());
        }

        public void SetControlStates()
        {
            this.IsEnabled = TodoManager.IsSupported;
        }

        /// <summary>The list keeps no option of its own: its filter lives only as long as the tab.</summary>
        public void SaveOptions()
        {
        }
    }
}
