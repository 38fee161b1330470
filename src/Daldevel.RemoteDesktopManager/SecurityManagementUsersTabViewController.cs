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
	[Register("SecurityManagementUsersTabViewController")]
	public class SecurityManagementUsersTabViewController : BaseSecurityManagementViewController
	{
		[Outlet]
		private ActionBar abActions { get; set; }

		[Outlet]
		private NSArrayController acList { get; set; }

		[Outlet]
		private NSTableView tvList { get; set; }

		public SecurityManagementUsersTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecurityManagementUsersTabViewController(NSCoder coder) : base(coder)
		{
		}

		public SecurityManagementUsersTabViewController(SecurityManagementViewController parent) : base(nameof(SecurityManagementUsersTabViewController), NSBundle.MainBundle, parent)
		{
		}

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
				UserManager.ResetCache();
			}

			var model = new SimpleArrayModel();
			model.ContentArray = UserManager.GetAllUsers(!forceRefresh).Select(u => new UserItem(u)).ToNSMutableArray();

			var selection = arrayList != null ? arrayList.SelectionIndexes : null;
			ListModel = model;
			if (selection != null)
			{
				arrayList.SelectionIndexes = selection;
			}

			ColumnBindings = new[]
			{
				new ColumnBinding { Name = "Name", HeaderText = UIResources.gbName, DataPropertyName = nameof(UserItem.Name), Width = 200 },
				new ColumnBinding { Name = "Email", HeaderText = UIResources.lblEmailAddress, DataPropertyName = nameof(UserItem.Email), Width = 200 },
				new ColumnBinding { Name = "IsAdministrator", HeaderText = UIResources.lblIsAdministrator, DataPropertyName = nameof(UserItem.IsAdministrator), Width = 100 },
			};
		}

		private class UserItem : NSObject
		{
			public UserItem(UserEntity user)
			{
				User = user;
			}

			public UserEntity User { get; private set; }

			[Export("Name")]
			public string Name => User.UserSecurity?.Name ?? string.Empty;

			[Export("Email")]
			public string Email => User.UserAccount?.Email ?? string.Empty;

			[Export("IsAdministrator")]
			public bool IsAdministrator => User.UserSecurity != null && User.UserSecurity.IsAdministrator;
		}
	}
}
