namespace Daldevel.RemoteDesktopManager.Services
{
    using AppKit;
    using Daldevel.RemoteDesktopManager.Managers;

    public partial class UIService
    {
        public bool ShowOkCancelDialog(string message, string informativeText)
        {
            nint index = 1;
            ThreadManager.Invoke(() =>
            {
                index = DialogHelper.RunNSAlert(NSAlertStyle.Warning, message, informativeText, null, new[] { Properties.UIResources.butOk, Properties.UIResources.butCancel });
            }, false);

            return index == 0;
        }
    }
}
