using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("GroupInfoAssignViewController")]
	public class GroupInfoAssignViewController : BaseViewController
	{
		private readonly ISecurityManager _securityManager;
		private RoleAssignment[] _assignments = new RoleAssignment[0];

		[Outlet]
		private NSArrayController acValues { get; set; }

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		public GroupInfoAssignViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GroupInfoAssignViewController(NSCoder coder) : base(coder)
		{
		}

		public GroupInfoAssignViewController(GroupInfoEntityModel model, ISecurityManager securityManager) : base(nameof(GroupInfoAssignViewController), NSBundle.MainBundle)
		{
			Model = model;
			_securityManager = securityManager;
		}

		[Export("model")]
		public GroupInfoEntityModel Model { get; private set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (hvHeaderView != null)
			{
				hvHeaderView.Image = ImageResources.DashboardSecurityGroupLarge;
				hvHeaderView.Title = UIResources.butAssignRights_ToolTip + " - " + Model.Name;
			}

			_assignments = _securityManager.GetGroupAssignments(Model.GroupInfoEntity.ID) ?? new RoleAssignment[0];
			foreach (var assignment in _assignments)
			{
				acValues.AddObject(new RoleAssignmentModel(assignment));
			}
		}

		public override bool OnBeforeOKClick()
		{
			_securityManager.UpdateGroupUsers(Model.GroupInfoEntity.ID, _assignments);
			return base.OnBeforeOKClick();
		}

		[Action("butSelectAll_Click:")]
		private void SelectAll_Click(NSObject sender)
		{
			SelectMembers(true);
		}

		[Action("butUnselectAll_Click:")]
		private void UnselectAll_Click(NSObject sender)
		{
			SelectMembers(false);
		}

		private void SelectMembers(bool set)
		{
			foreach (var model in acValues.ArrangedObjects().OfType<RoleAssignmentModel>().Where(m => !m.IsAdministrator))
			{
				model.IsMember = set;
			}
		}
	}
}
