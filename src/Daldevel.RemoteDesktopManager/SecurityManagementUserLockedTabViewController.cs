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
	[Register("SecurityManagementUserLockedTabViewController")]
	public class SecurityManagementUserLockedTabViewController : BaseSecurityManagementViewController
	{
		[Outlet]
		private ActionBar abActions { get; set; }

		[Outlet]
		private NSArrayController acList { get; set; }

		[Outlet]
		private NSTableView tvList { get; set; }

		public SecurityManagementUserLockedTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SecurityManagementUserLockedTabViewController(NSCoder coder) : base(coder)
		{
		}

		public SecurityManagementUserLockedTabViewController(SecurityManagementViewController parent) : base(nameof(SecurityManagementUserLockedTabViewController), NSBundle.MainBundle, parent)
		{
		}

		protected override NSArrayController arrayList => acList;

		protected override NSTableView tableViewList => tvList;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			abActions.AddActionButton((sender, e) => UnlockSelectedUsers(), NSImage.ImageNamed(NSImageName.LockUnlockedTemplate), UIResources.butUnlock);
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
			ListModel = model;

			ColumnBindings = new[]
			{
				new ColumnBinding { Name = "Name", HeaderText = UIResources.gbName, DataPropertyName = nameof(UserItem.Name), Width = 250 },
			};
		}

		private void UnlockSelectedUsers()
		{
			var security = Managers.SecurityManager.SecurityDataSource;
			var names = (arrayList?.SelectedObjects ?? new NSObject[0]).OfType<UserItem>().Select(u => u.Name).Where(n => !string.IsNullOrEmpty(n)).ToArray();
			if (security == null || names.Length == 0)
			{
				return;
			}

			var result = security.UnlockUsers(names);
			if (result == SaveDataRowResult.Error || result == SaveDataRowResult.Fail || result == SaveDataRowResult.GeneralFailure)
			{
				MessageHelper.ShowError(MsgResources.UnableToSaveUser);
			}

			RefreshDataList(true);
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
		}
	}
}
