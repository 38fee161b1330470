/*
 * Controller for the Groups tab of security management. AwakeFromNib builds the action bar: add,
 * remove, edit, assign rights and refresh. RefreshDataList reads every group from SecurityManager
 * and wraps each in a ContentObject inside a fresh SimpleArrayModel, which the base class presents
 * through arrayList and tableViewList. Each action reads the current group through SelectedGroup
 * and opens a modal sheet or alert. After a successful change it logs through SecurityManager,
 * then reloads with a forced cache reset.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SecurityManagementGroupsTabViewController")]
	public class SecurityManagementGroupsTabViewController : BaseSecurityManagementViewController
	{
		ActionBar actionBar;
		NSArrayController arrayController;
		NSTableView tableView;

		[Outlet]
		ActionBar abActions { get { return this.actionBar; } set { this.actionBar = value; } }

		[Outlet]
		NSArrayController acList { get { return this.arrayController; } set { this.arrayController = value; } }

		[Outlet]
		NSTableView tvList { get { return this.tableView; } set { this.tableView = value; } }

		void ReleaseDesignerOutlets()
		{
			if (acList != null)
			{
				acList.Dispose();
				acList = null;
			}

			if (tvList != null)
			{
				tvList.Dispose();
				tvList = null;
			}

			if (abActions != null)
			{
				abActions.Dispose();
				abActions = null;
			}
		}

		#region Constructors

		// Called when created from unmanaged code
		public SecurityManagementGroupsTabViewController(IntPtr handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SecurityManagementGroupsTabViewController(NSCoder coder) : base(coder)
		{
		}
		// Call to load from the XIB/NIB file
		public SecurityManagementGroupsTabViewController(SecurityManagementViewController parent) : base("SecurityManagementGroupsTabViewController", NSBundle.MainBundle, parent)
		{
		}

		#endregion
		#region BaseViewController override

		public new SecurityManagementGroupsTabView View { get { return (SecurityManagementGroupsTabView)base.View; } }
		#endregion

		/// <summary>
		/// Hands the base class the nib outlets it uses as the list's array controller and table.
		/// </summary>
		protected override NSArrayController arrayList { get { return this.acList; } }
		protected override NSTableView tableViewList { get { return this.tvList; } }
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			abActions.AddActionButton((sender, e) =>
			{
				// The entity is created before the expiry check, and the dialog edits it in place,
				// so after OK it holds the user's input and its ID.
				GroupInfoEntity groupInfo = new GroupInfoEntity();
				//Validate if the license expired before adding groups to the database
				if (SecurityManager.IsDataSourceExpired)
				{
					Kernel.UIService.ShowExpiredSubscriptionMessage();
					return;
				}

				// Any result other than OK abandons the add without saving.
				if (DialogHelper.RunSheetForController(new GroupInfoViewController(new GroupInfoEntityModel(groupInfo)), View.Window) != DialogResult.OK) return;

				SaveDataRowResult result = SecurityManager.SaveGroupInfo(groupInfo);
				bool success = DisplaySaveResult(groupInfo, result);

				// The list is reloaded with a cache reset, and the new row is then found by
				// matching the saved entity's ID.
				RefreshDataList(true);
				SecurityManagementGroupsTabViewController.ContentObject item = ListModel.ContentArray.ToManagedArray<SecurityManagementGroupsTabViewController.ContentObject>().FirstOrDefault(i => i.Group.GroupInfoEntity.ID == groupInfo.ID);
				// No match leaves the selection alone and skips the rights sheet, so a new group
				// goes straight to assigning rights only when its row is found.
				if (item != null)
				{
					this.arrayList.SelectedObjects = new SecurityManagementGroupsTabViewController.ContentObject[] { item };
					AssignSelectedGroupRights();
				}
			}, NSImage.ImageNamed(NSImageName.AddTemplate), UIResources.butAddSecurityGroup);

			// Remove, edit and assign-rights each bind their enabled state to acList's selection
			// count through HasSelectionTransformer, so availability follows the current
			// selection.
			abActions.AddActionButton((sender, e) =>
			{
				GroupInfoEntity groupInfo = SelectedGroup;
				if (groupInfo == null) return;

				// Only the OK result (Yes) goes on to delete.
				if (DialogHelper.RunAlertForWindow(View.Window, NSAlertStyle.Warning, string.Format(MsgResources.DoYouReallyWantToDeleteTheGroupX, groupInfo.Name), MsgResources.Yes, MsgResources.No) != DialogResult.OK) return;

				// Logging and reloading happen only when the delete reports success; on failure
				// the list stays as it is.
				if (SecurityManager.DeleteGroupInfo(groupInfo.ID))
				{
					SecurityManager.LogGroupDeleted(groupInfo);
					RefreshDataList(true);
				}
			}, NSImage.ImageNamed(NSImageName.RemoveTemplate), UIResources.butRemove).Bind(new NSString("enabled"), this.acList, "selectionIndexes.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));
			
			abActions.AddActionButton((sender, e) => EditSelectedGroupInfo(), NSImage.ImageNamed(NSImageName.ActionTemplate), UIResources.butEdit).Bind(new NSString("enabled"), this.acList, "selectionIndexes.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

			abActions.AddActionButton((sender, e) =>
			{
				AssignSelectedGroupRights();
			}, NSImage.ImageNamed("AssignRights"), UIResources.butAssignRights_ToolTip).Bind(new NSString("enabled"), this.acList, "selectionIndexes.@count", NSDictionary.FromObjectAndKey(new HasSelectionTransformer(), AppkitConstants.NSValueTransformerBindingOption));

			NSButton btned = abActions.AddActionButton((sender, e) =>
			{
				RefreshDataList(true);
			}, NSImage.ImageNamed(NSImageName.RefreshTemplate), UIResources.butRefresh);

			// Sorts ascending on the key path "ContentArray.Name".
			this.arrayList.SortDescriptors = new NSObject[] { new NSSortDescriptor("ContentArray." + nameof(GroupInfoEntityModel.Name), true) };
			// Starts with the first row selected.
			this.arrayList.SelectionIndex = 0;
		}

		/// <summary>
		/// A forceRefresh reset of the connection cache makes the read below fetch current data.
		/// Selection is kept by copying indexes from the old model and by reapplying the
		/// controller's indexes after the model swap. The indexes are positional: if index 2 was
		/// selected and the group at index 0 was deleted, index 2 now selects the group that was at
		/// index 3.
		/// </summary>
		public override void RefreshDataList(bool forceRefresh)
		{
			if (forceRefresh)
			{
				ConnectionManager.ResetCache();
			}

			GroupInfoEntity[] groups = SecurityManager.GetAllGroupInfos();

			SimpleArrayModel model = new SimpleArrayModel();

			model.ContentArray = groups.Select(g => new SecurityManagementGroupsTabViewController.ContentObject(g)).ToNSMutableArray();

			if (this.ListModel != null) model.SelectionIndexes = ListModel.SelectionIndexes; ;

			NSIndexSet iset = null;
			if (this.arrayList != null) iset = this.arrayList.SelectionIndexes;

			this.ListModel = model;

			if (iset != null) { this.arrayList.SelectionIndexes = iset; }

			// The two columns, Name and Description at 250 each, are reassigned on every refresh
			// and bound by entity property name.
			this.ColumnBindings = new ColumnBinding[] {
				new ColumnBinding() { Name="Name", HeaderText= UIResources.gbName, DataPropertyName = nameof(GroupInfoEntity.Name), Width = 250 },
				new ColumnBinding() { Name="Description", HeaderText= UIResources.gbDescription, DataPropertyName = nameof(GroupInfoEntity.Description), Width = 250 },
			};
		}

		#region KVO

		GroupInfoEntity SelectedGroup
		{
			get
			{
				// Only the first selected object counts, and only if it is a ContentObject; null
				// covers a missing controller or an empty selection.
				if (arrayList?.SelectedObjects?.Length > 0 && (arrayList.SelectedObjects[0] is ContentObject contentObject)) { return contentObject.Group.GroupInfoEntity; }
				return null;
			}
		}

		#endregion KVO

		void AssignSelectedGroupRights()
		{
			GroupInfoEntity groupInfo = SelectedGroup;
			if (groupInfo == null) return;

			// The sheet gets the shared SecurityManager. The parent view refreshes only when the
			// sheet returns OK.
			if (DialogHelper.RunSheetForController(new GroupInfoAssignViewController(new GroupInfoEntityModel(groupInfo), SecurityManager), View.Window) == DialogResult.OK)
			{
				Parent.RefreshData();
			}
		}

		//Show Group popup to edit it
		void EditSelectedGroupInfo()
		{
			GroupInfoEntity groupInfo = SelectedGroup;
			if (groupInfo == null) return;

			GroupInfoViewController ctrl = new GroupInfoViewController(new GroupInfoEntityModel(groupInfo));
			// Only Cancel aborts, so any other dialog result goes on to save; the add path, by
			// contrast, requires OK.
			if (DialogHelper.RunSheetForController(ctrl, View.Window) == DialogResult.Cancel) return;

			// Only Updated counts as success here; Inserted, Error or any other result shows the
			// error message instead.
			if (SecurityManager.SaveGroupInfo(ctrl.Model.GroupInfoEntity) == SaveDataRowResult.Updated)
			{
				SecurityManager.LogGroupEdited(ctrl.Model.GroupInfoEntity);
				RefreshDataList(true);
			}
			else
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.UnableToSaveUser, false);
			}
		}

		/// <summary>
		/// Maps a save result: Error shows a message and returns false, Inserted and Updated log
		/// the add or edit, and any other value returns true without logging.
		/// </summary>
		bool DisplaySaveResult(GroupInfoEntity groupInfo, SaveDataRowResult saveDataresult)
		{
			switch (saveDataresult)
			{
				case SaveDataRowResult.Error:
					Kernel.UIService.ShowErrorMessage(MsgResources.UnableToSaveGroup, false);
					return false;

				case SaveDataRowResult.Inserted:
					SecurityManager.LogGroupAdded(groupInfo);
					break;

				case SaveDataRowResult.Updated:
					SecurityManager.LogGroupEdited(groupInfo);
					break;
			}
			return true;
		}

		/// <summary>
		/// Wraps each entity in its own GroupInfoEntityModel. The exported "contentObject" key and
		/// Group return that same model, for bindings and managed code respectively.
		/// </summary>
		class ContentObject : NSObject
		{
			public ContentObject(GroupInfoEntity groupInfo)
			{
				Group = new GroupInfoEntityModel(groupInfo);
			}

			[Export("contentObject")]
			public GroupInfoEntityModel Content { get { return this.Group; } }
			public GroupInfoEntityModel Group { get; private set; }
		}
	}
}
