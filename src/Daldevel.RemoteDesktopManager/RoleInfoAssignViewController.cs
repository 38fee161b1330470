/*
 * Lets the user choose which users belong to a role. AwakeFromNib sets the header and puts the
 * upper-cased UserSecurity ID of the role entity into a read-only, selectable text field, which
 * the dialog receives through AdditionalDialogControls. It loads the role's assignments from the
 * manager given to the constructor, wraps each one as a RoleAssignmentModel row in the array
 * controller, and sorts the rows by UserSecurity.Name. The select-all and unselect-all buttons set
 * IsMember on every arranged row that is not an administrator. On OK, the assignment array loaded
 * earlier is sent back through UpdateRoleUsers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("RoleInfoAssignViewController")]
    public partial class RoleInfoAssignViewController : BaseViewController
    {
        private NSArrayController acValues;
        private HeaderView hvHeaderView;

        /// <summary>
        /// Set only by the constructor that takes a model. AwakeFromNib and OnBeforeOKClick both
        /// call through it.
        /// </summary>
        private readonly ISecurityManager m_securityManager;
        /// <summary>
        /// Filled once in AwakeFromNib. This same array is what OnBeforeOKClick passes to
        /// UpdateRoleUsers.
        /// </summary>
        private RoleAssignment[] m_roleAssignments;
		/// <summary>
		/// Created along with the controller, configured in AwakeFromNib, and handed to the dialog
		/// through AdditionalDialogControls.
		/// </summary>
		private readonly NSTextField m_nsContainerID = new NSTextField();

        [Outlet("acValues")]
        private NSArrayController ArrayController
        {
            get { return this.acValues; }
            set { this.acValues = value; }
        }

        [Outlet("hvHeaderView")]
        private HeaderView HeaderView
        {
            get { return this.hvHeaderView; }
            set { this.hvHeaderView = value; }
        }

        /// <summary>
        /// Both buttons share SelectMembers and differ only in the flag they pass.
        /// </summary>
        [Action("butSelectAll_Click:")]
        private void SelectAll_Click(NSObject sender)
        {
            this.SelectMembers(true);
        }

        [Action("butUnselectAll_Click:")]
        private void UnselectAll_Click(NSObject sender)
        {
            this.SelectMembers(false);	
        }

        void ReleaseDesignerOutlets()
        {
            if (this.hvHeaderView != null)
            {
                this.hvHeaderView.Dispose();
                this.hvHeaderView = null;
            }

            if (this.acValues != null)
            {
                this.acValues.Dispose();
                this.acValues = null;
            }
        }

        /// <summary>
        /// Builds a new one-element array on each call, but that array always holds the same
        /// text-field instance.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new[] { m_nsContainerID };

        [Export("model")]
        public RoleEntityModel Model { get; set; }

        public new RoleInfoAssignView View => (RoleInfoAssignView) base.View;

        public RoleInfoAssignViewController(IntPtr handle) : base(handle)
        {
        }

        [Export ("initWithCoder:")]
        public RoleInfoAssignViewController(NSCoder coder) : base(coder)
        {
        }

        public RoleInfoAssignViewController(RoleEntityModel roleEntityModel, ISecurityManager manager) : base("RoleInfoAssignView", NSBundle.MainBundle)
        {
            this.Model = roleEntityModel;
            this.m_securityManager = manager;
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib();

            this.HeaderView.Image = ImageResources.DashboardRolesLarge;
            this.HeaderView.Title = UIResources.FrmRoleInfoAssign_WizardTitle;

            m_nsContainerID.Editable = false;
            m_nsContainerID.Selectable = true;
            m_nsContainerID.Bordered = false;
            m_nsContainerID.DrawsBackground = false;
            // For example, an ID whose ToString gives "ab12" is shown as "AB12". SizeToFit runs
            // after the text is set so the frame matches the string.
            m_nsContainerID.StringValue = Model.RoleEntity.UserSecurity.ID.ToString().ToUpper();
            m_nsContainerID.SizeToFit();

            // ToArray evaluates the query once, so later uses of m_roleAssignments do not go back
            // to the manager.
            this.m_roleAssignments = m_securityManager.GetRoleAssignments(this.Model.RoleEntity.Key).ToArray();

            this.m_roleAssignments.ForEach(ra => ArrayController.AddObject(new RoleAssignmentModel(ra)));

            // Sorts ascending by the key path UserSecurity.Name. SelectMembers reads the arranged
            // rows, so it works in this sorted order.
            ArrayController.SortDescriptors = new NSSortDescriptor[] { new NSSortDescriptor("UserSecurity.Name", true) };
        }

        public override bool OnBeforeOKClick()
        {
            // The update is sent before the base check, so it runs whatever result the base check
            // returns.
            this.m_securityManager.UpdateRoleUsers(this.Model.RoleEntity.Key, this.m_roleAssignments);
            return base.OnBeforeOKClick();
        }

        private void SelectMembers(bool set)
        {
            // ArrangedObjects returns the rows after any sorting and filtering, so rows hidden by
            // a controller filter are left unchanged.
            var nsObjects = this.acValues.ArrangedObjects();

            if (nsObjects == null || nsObjects.Length == 0)
            {
                return;
            }

            // OfType drops any object that is not a RoleAssignmentModel. Administrator rows are
            // skipped, so their IsMember keeps its current value.
            nsObjects.OfType<RoleAssignmentModel>().Where (ra => !ra.IsAdministrator).ForEach(ra => ra.IsMember = set);
        }
    }
}
