/*
 * Native view registered with the Objective-C runtime as DaldevelHubCredentialSettingView; it only
 * supplies the constructors used to wrap an existing handle or load it from a nib.
 */
namespace Daldevel.RemoteDesktopManager
{
    [Foundation.RegisterAttribute("DaldevelHubCredentialSettingView")]
    public class DaldevelHubCredentialSettingView : Client.BaseView
    {
        #region Constructors

        /// <summary>
        /// Called by the runtime when it wraps a native object that already exists at this handle.
        /// </summary>
        public DaldevelHubCredentialSettingView(System.IntPtr handle)
            : base(handle)
        {
        }

        /// <summary>
        /// Used when the view is unarchived from a nib or storyboard.
        /// </summary>
        [Foundation.ExportAttribute("initWithCoder:")]
        public DaldevelHubCredentialSettingView(Foundation.NSCoder coder)
            : base(coder)
        {
        }

        #endregion
    }
}
