/*
 * Edits an iTerm connection's port forwardings by hosting an SSH port-forwarding editor. LoadView
 * builds the editor, wraps its view in a BaseView sized to it, then fills the editor's list by
 * parsing each stored string. On OK, the list is turned back into strings and written to the
 * connection, and OnBeforeOKClick returns false if that fails.
 */
using System;
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    public class ITermConnectionPortForwardingSettingsViewController : BaseSettingsViewController
    {
        /// <summary>
        /// Created in LoadView, so LoadData and SaveData work only after LoadView has run.
        /// </summary>
        SSHPortForwardingConfigurationViewController _currentView;
        
        public ITermConnectionPortForwardingSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, null, null)
        {

        }

        public override void LoadView()
        {
            _currentView = new SSHPortForwardingConfigurationViewController();

            var scrollView = new BaseView(_currentView.View.Bounds);
            // The editor's initial bounds become the container's preferred size.
            scrollView.PreferredSize = scrollView.Frame.Size;
            scrollView.AddSubview(_currentView.View);
            View = scrollView;

            // Loading comes last because it inserts into the editor's model, which must already
            // exist.
            LoadData();
        }
        
        public override bool OnBeforeOKClick()
        {
            if (SaveData())
            {
                return base.OnBeforeOKClick();
            }
            return false;
        }

        void LoadData()
        {
            // A null list leaves the editor empty.
            if (ConnectionModel.ITerm.PortForwardings != null)
            {
                ConnectionModel.ITerm.PortForwardings.ForEach(s =>
               {
                   var index = _currentView.PortForwardingsModel.InsertObject(SSHPortForwardingConfigurationModel.FromString(s));
               });
            }
        }

        bool SaveData()
        {
            try
            {
               
                // The whole stored list is replaced; any exception during conversion is logged and
                // makes SaveData return false.
                ConnectionModel.ITerm.PortForwardings = _currentView.PortForwardingsModel.ContentArray.ToManagedArray<SSHPortForwardingConfigurationModel>().Select(SSHPortForwardingConfigurationModel.AsString)
                    .ToArray();
                return true;
            }
            catch (Exception ex)
            {
                var logged = Kernel.LogService.LogError(ex);
            }

            return false;
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
