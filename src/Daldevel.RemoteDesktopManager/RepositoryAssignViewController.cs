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
	[Register("RepositoryAssignViewController")]
	public class RepositoryAssignViewController : BaseViewController
	{
		private readonly ISecurityManager _securityManager;
		private readonly bool _isRoleMode;
		private RoleAssignment[] _assignments = new RoleAssignment[0];

		[Outlet]
		private NSArrayController acValues { get; set; }

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		public RepositoryAssignViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RepositoryAssignViewController(NSCoder coder) : base(coder)
		{
		}

		public RepositoryAssignViewController(RepositoryEntityModel model, bool isRoleMode, ISecurityManager securityManager) : base(nameof(RepositoryAssignViewController), NSBundle.MainBundle)
		{
			Model = model;
			_isRoleMode = isRoleMode;
			_securityManager = securityManager;
		}

		[Export("model")]
		public RepositoryEntityModel Model { get; private set; }

		[Export("isRoleMode")]
		public bool IsRoleMode => _isRoleMode;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (hvHeaderView != null)
			{
				hvHeaderView.Image = ImageResources.DashboardSecurityGroupLarge;
				hvHeaderView.Title = UIResources.butAssignRights_ToolTip + " - " + Model.Repository.Name;
			}

			_assignments = _securityManager.GetRepositoryAssignments(Model.Repository.ID, _isRoleMode) ?? new RoleAssignment[0];
			foreach (var assignment in _assignments)
			{
				acValues.AddObject(new RoleAssignmentModel(assignment));
			}
		}

		public override bool OnBeforeOKClick()
		{
			_securityManager.UpdateRepositoryAssignments(Model.Repository.ID, _isRoleMode, _assignments);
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
