using System;
using System.Linq;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityManagementRolesTabViewController")]
	public class SecurityManagementRolesTabViewController : BaseSecurityManagementViewController
	{
		[Outlet]
		private ActionBar abActions { get; set; }

		[Outlet]
		private NSArrayController acList { get; set; }

		[Outlet]
		private NSTableView tvList { get; set; }

		public SecurityManagementRolesTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecurityManagementRolesTabViewController(NSCoder coder) : base(coder)
		{
		}

		public SecurityManagementRolesTabViewController(SecurityManagementViewController parent) : base(nameof(SecurityManagementRolesTabViewController), NSBundle.MainBundle, parent)
		{
		}

		public new SecurityManagementRolesTabView View => (SecurityManagementRolesTabView)base.View;

		protected override NSArrayController arrayList => acList;

		protected override NSTableView tableViewList => tvList;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			abActions.AddActionButton((sender, e) => RefreshDataList(true), NSImage.ImageNamed(NSImageName.RefreshTemplate), UIResources.butRefresh);

			RefreshDataList(false);
		}

		public override void RefreshDataList(bool forceRefresh = false)
		{
			if (forceRefresh)
			{
				ConnectionManager.ResetCache();
			}

			var model = new SimpleArrayModel();
			model.ContentArray = (SecurityManager.GetAllRoles() ?? new RoleEntity[0]).Select(r => new RoleItem(r)).ToNSMutableArray();

			var selection = arrayList != null ? arrayList.SelectionIndexes : null;
			ListModel = model;
			if (selection != null)
			{
				arrayList.SelectionIndexes = selection;
			}

			ColumnBindings = new[]
			{
				new ColumnBinding { Name = "Name", HeaderText = UIResources.gbName, DataPropertyName = nameof(RoleItem.Name), Width = 250 },
				new ColumnBinding { Name = "Description", HeaderText = UIResources.gbDescription, DataPropertyName = nameof(RoleItem.Description), Width = 250 },
			};
		}

		private class RoleItem : NSObject
		{
			public RoleItem(RoleEntity role)
			{
				Role = role;
			}

			public RoleEntity Role { get; private set; }

			[Export("Name")]
			public string Name => Role.UserSecurity?.Name ?? string.Empty;

			[Export("Description")]
			public string Description => Role.UserAccount?.FullName ?? string.Empty;
		}
	}
}
