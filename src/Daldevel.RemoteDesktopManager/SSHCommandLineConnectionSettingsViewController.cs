/*
 * Settings editor registered for the SSH command-line session tool descriptor and loaded from its
 * own nib through the base settings controller; it adds one validation step before OK is accepted.
 */
using System;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SSHCommandLineConnectionSettingsViewController")]
    [EditorForTypeDescriptorAttribute(typeof(Daldevel.RemoteDesktopManager.Business.SSHCommandLineSessionToolConnectionTypeDescriptor))]
    public partial class SSHCommandLineConnectionSettingsViewController : BaseSettingsViewController
    {
        public SSHCommandLineConnectionSettingsViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SSHCommandLineConnectionSettingsViewController(NSCoder coder) : base(coder)
        {
        }

        public SSHCommandLineConnectionSettingsViewController(Business.IConnectionTypeDescriptor descriptor) : base(descriptor, "SSHCommandLineConnectionSettingsView", NSBundle.MainBundle)
        {
        }

        public new SSHCommandLineConnectionSettingsView View => (SSHCommandLineConnectionSettingsView)base.View;

        /// <summary>
        /// Runs base validation first and stops if it fails. Then, only when adding a new
        /// connection, it rejects a null or empty command line by showing an error and returning
        /// false so the OK click does not go through. Edited connections skip this check.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
                return false;

            if (ConnectionEditMode == ConnectionEditMode.Add)
            {
                if (string.IsNullOrEmpty(ConnectionModel.CommandLine))
                {
                    // show error
                    bool commandLine = Kernel.UIService.ShowErrorMessage(MsgResources.TheCommandLineValueIsEmpty, false);
                    return false;
                }
            }

            return true;
        }

        
    }
}
