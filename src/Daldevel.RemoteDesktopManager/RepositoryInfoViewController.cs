/*
 * Controller for a repository dialog. It holds a RepositoryEntityModel and exposes it to bindings
 * under the key "model". Once the nib loads, it sets the header image and title. It blocks the OK
 * click until the name is non-empty and RepositoryNameExists does not report it as taken.
 */
using System;
using AppKit;
using Client.Scaffolds;
using Core;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("RepositoryInfoViewController")]
    public partial class RepositoryInfoViewController : Client.BaseViewController
    {
        /// <summary>
        /// Set only by the model constructor; the handle and coder constructors leave it null.
        /// </summary>
        private readonly RepositoryEntityModel _model;

        public RepositoryInfoViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public RepositoryInfoViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named RepositoryInfoViewController from the main bundle and keeps the
        /// model that bindings and validation read.
        /// </summary>
        public RepositoryInfoViewController(RepositoryEntityModel model) : base("RepositoryInfoViewController", NSBundle.MainBundle)
        {
            _model = model;
        }

        [Outlet]
        private Client.HeaderView hvHeaderView { get; set; }

        public new RepositoryInfoView View
        {
            get { return (RepositoryInfoView) base.View; }
        }

        /// <summary>
        /// Exported under the Objective-C key "model" so nib bindings can reach the entity even
        /// though the property is private.
        /// </summary>
        [Export("model")]
        private RepositoryEntityModel model
        {
            get { return _model; }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            hvHeaderView.Image = ImageResources.DashboardSecurityGroupLarge;
            hvHeaderView.Title = UIResources.FrmRepository_WizardTitle;
        }

        public override bool OnBeforeOKClick()
        {
            // The base check runs first; if it refuses, this validation is skipped and no message
            // is shown.
            if (!base.OnBeforeOKClick()) return false;

            return ValidateData();
        }

        private bool ValidateData()
        {
            if (string.IsNullOrEmpty(model.Name))
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.TheNameIsRequired);
                return false;
            }

            // Reached only with a non-empty name; the model's ID and the default manager are
            // passed along with it.
            if (Kernel.RepositoryService.RepositoryNameExists(model.Name, model.ID, Kernel.SecurityService.DefaultManager))
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.TheRepositoryAlreadyExists);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes the header outlet and clears the reference, so a second call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (hvHeaderView != null)
            {
                hvHeaderView.Dispose();
                hvHeaderView = null;
            }
        }
    }
}
