/*
 * Runs the group-info dialog. The constructor that takes a model loads the GroupInfoView layout
 * from the main bundle and keeps the model. AwakeFromNib then sets the header's image and title.
 * When OK is pressed, the base check runs first and local validation second. Validation rejects an
 * empty name, or a name the group service reports as a duplicate for the default security manager,
 * and shows a message in either case.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Exceptions;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    [Register("GroupInfoViewController")]
    public partial class GroupInfoViewController : BaseViewController
    {
        private HeaderView hvHeaderView;

        [Outlet("hvHeaderView")]
        private HeaderView HeaderView
        {
            get { return this.hvHeaderView; }
            set { this.hvHeaderView = value; }
        }

        /// <summary>
        /// Disposes the header outlet and clears the field, so calling this a second time does
        /// nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (this.hvHeaderView != null)
            {
                this.hvHeaderView.Dispose();
                this.hvHeaderView = null;
            }
        }

        [Export("model")]
        public GroupInfoEntityModel Model { get; set; }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the loaded root view is some other
        /// type.
        /// </summary>
        public new GroupInfoView View => (GroupInfoView) base.View;

        public GroupInfoViewController(IntPtr handle) : base(handle)
        {
        }

        [Export ("initWithCoder:")]
        public GroupInfoViewController(NSCoder coder) : base(coder)
        {
        }

        public GroupInfoViewController(GroupInfoEntityModel groupInfoModel) : base("GroupInfoView", NSBundle.MainBundle)
        {
            this.Model = groupInfoModel;
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib();

            this.HeaderView.Image = ImageResources.DashboardSecurityGroupLarge;
            this.HeaderView.Title = UIResources.FrmGroupInfo_WizardTitle;
        }

        public override bool OnBeforeOKClick()
        {
            // Because && short-circuits, Validate runs and may show a message only when the base
            // check has already passed.
            return base.OnBeforeOKClick() && this.Validate ();
        }

        private bool Validate()
        {
			// Both null and "" fail this check, but a name made only of spaces passes it.
			if (String.IsNullOrEmpty(this.Model.Name))
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.TheGroupNameIsRequired);
                return false;
            }

            // The current entity's ID is passed along with the name. A true result blocks OK and
            // shows the duplicate message.
            if (Kernel.GroupInfoService.DuplicateExists(this.Model.Name, this.Model.GroupInfoEntity.ID, Kernel.SecurityService.DefaultManager))
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.TheGroupAlreadyExists);
                return false;
            }

            return true;
        }
    }
}
