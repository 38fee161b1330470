/*
 * Native view registered as SelectDaldevelHubEntryView, providing only the handle-wrapping and
 * nib-loading constructors the runtime needs.
 */
namespace Daldevel.RemoteDesktopManager
{
    [Foundation.RegisterAttribute("SelectDaldevelHubEntryView")]
    public class SelectDaldevelHubEntryView : Client.BaseView
    {
        #region Constructors

        /// <summary>
        /// Runtime entry point used when wrapping an existing native object.
        /// </summary>
        public SelectDaldevelHubEntryView(System.IntPtr handle)
            : base(handle)
        {
        }

        /// <summary>
        /// Used when the view is loaded from an archived nib.
        /// </summary>
        [Foundation.ExportAttribute("initWithCoder:")]
        public SelectDaldevelHubEntryView(Foundation.NSCoder coder)
            : base(coder)
        {
        }

        #endregion
    }
}
