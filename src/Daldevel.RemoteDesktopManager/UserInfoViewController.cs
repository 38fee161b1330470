/*
 * Backs the AppKit dialog that creates or edits a user account, its authentication type,
 * permissions, group rights, custom roles and allowed repositories. AwakeFromNib hides tabs the
 * current security manager cannot support, loads repositories, then calls UpdateGroupInfoGrid,
 * UpdateCommonStates and RefreshUI, which read Model and CustomSecurityModel, so both must be
 * assigned before the nib awakes. Checkbox and popup actions only re-run RefreshUI, which
 * recomputes enabled and hidden states from the Administrator box, the chosen server user type and
 * IsNew. Nothing is written back until OnBeforeOKClick: UpdateDataModel copies the controls into
 * Model and CustomSecurityModel, then ValidateUserInfo accepts or rejects the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Register exposes the class to Objective-C under this name so the nib can create it and
	/// connect its outlets and actions.
	/// </summary>
	[Register("UserInfoViewController")]
	public class UserInfoViewController : BaseViewController
	{
		/// <summary>
		/// Backing field of Model; writing it directly skips the WillChangeValue and DidChangeValue
		/// calls in the Model setter, so bindings on "model" would not see the change.
		/// </summary>
		public UserEntityModel model;
		/// <summary>
		/// Taken from SecurityService.DefaultManager in both constructors; its capability flags
		/// decide which tabs, boxes and checkboxes appear, and it supplies roles, repositories,
		/// group infos and user-name validation.
		/// </summary>
		private readonly ISecurityManager selectedDataSource;
		/// <summary>
		/// Handed to SecurityGroupService.FillGroupInfoAttributes; nothing in this class adds to
		/// it.
		/// </summary>
		private readonly List<Guid> selectedGroupInfos;
		private bool _authenticationTypeEnabled;
		/// <summary>
		/// Custom role IDs as strings, copied from CustomSecurityModel in UpdateCommonStates and
		/// compared case-insensitively by HasCustomRole.
		/// </summary>
		private string[] customRoles;
		/// <summary>
		/// True only when the data source supports exactly one server user type and that type is
		/// SQLAuthenticationTwoFactors; UpdateCommonStates then forces that type whatever the
		/// stored one is.
		/// </summary>
		private bool is2FA;
		/// <summary>
		/// Starts true and is set false in UpdateCommonStates when Windows authentication is
		/// unsupported, which keeps the integrated-security checkbox disabled in RefreshUI.
		/// </summary>
		private bool _isAddingRootAllowed;
		private RepositoryEntity[] allRepositories;
		private RoleEntity[] allRoles;
		/// <summary>
		/// Current authentication type; change it only through ChangeServerUserType so observers of
		/// "serverUserType" are notified and RefreshUI runs.
		/// </summary>
		private ServerUserType _serverUserType;
		private EnumValueModel[] _serverUserTypes;
		/// <summary>
		/// Stays Unknown unless an existing user's stored type is not among the supported ones;
		/// RefreshUI then lets the authentication type of an existing, non-assumed user be edited
		/// only while the selection equals this value.
		/// </summary>
		private ServerUserType originalServerUserType;
		private bool _warningVisible;

		/// <summary>
		/// Both constructors build the same seven tab descriptors, each holding a localized Title
		/// and an Index from 0 to 6; acTabs lists them and AwakeFromNib may filter some out by
		/// Title.
		/// </summary>
		public UserInfoViewController(nint handle)
			: base(handle)
		{
			this.Tabs = new[]
			{
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbGeneral),
					new NSNumber(0)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbInformation),
					new NSNumber(1)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbRoles),
					new NSNumber(2)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbPrivileges),
					new NSNumber(3)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbPermissions),
					new NSNumber(4)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbRepositories),
					new NSNumber(5)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbSettings),
					new NSNumber(6)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				})
			};
			// Defaults shared with the coder constructor, which repeats these assignments, so a
			// change here has to be made there too.
			this.selectedDataSource = SecurityService.DefaultManager;
			this.selectedGroupInfos = new List<Guid>();
			this.customRoles = ArrayUtils.Empty;
			this._isAddingRootAllowed = true;
			this._serverUserType = ServerUserType.Unknown;
			this.originalServerUserType = ServerUserType.Unknown;
		}
		
		/// <summary>
		/// Entry point when the controller is unarchived from a nib or storyboard; it sets up the
		/// same tabs and defaults as the handle constructor.
		/// </summary>
		[Export("initWithCoder:")]
		public UserInfoViewController(NSCoder coder)
			: base(coder)
		{
			this.Tabs = new[]
			{
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbGeneral),
					new NSNumber(0)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbInformation),
					new NSNumber(1)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbRoles),
					new NSNumber(2)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbPrivileges),
					new NSNumber(3)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbPermissions),
					new NSNumber(4)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbRepositories),
					new NSNumber(5)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				}),
				NSDictionary.FromObjectsAndKeys(new NSObject[]
				{
					new NSString(UIResources.gbSettings),
					new NSNumber(6)
				}, new NSString[]
				{
					new NSString("Title"),
					new NSString("Index")
				})
			};
			this.selectedDataSource = SecurityService.DefaultManager;
			this.selectedGroupInfos = new List<Guid>();
			this.customRoles = ArrayUtils.Empty;
			this._isAddingRootAllowed = true;
			this._serverUserType = ServerUserType.Unknown;
			this.originalServerUserType = ServerUserType.Unknown;
		}

		[Outlet]
		private NSArrayController acGroups { get; set; }

		[Outlet]
		private NSArrayController acRepositories { get; set; }

		[Outlet]
		private NSArrayController acRoles { get; set; }

		[Outlet]
		private NSArrayController acTabs { get; set; }

		[Outlet]
		private NSButton chkAdministrator { get; set; }

		[Outlet]
		private NSButton chkAllowDragAndDrop { get; set; }

		[Outlet]
		private NSButton chkCanAdd { get; set; }

		[Outlet]
		private NSButton chkCanDelete { get; set; }

		[Outlet]
		private NSButton chkCanEdit { get; set; }

		[Outlet]
		private NSButton chkCanExport { get; set; }

		[Outlet]
		private NSButton chkCanImport { get; set; }

		[Outlet]
		private NSButton chkCanViewDetails { get; set; }

		[Outlet]
		private NSButton chkCanViewGlobalLogs { get; set; }

		[Outlet]
		private NSButton chkCanViewInformation { get; set; }

		[Outlet]
		private NSButton chkCreateSQLServerLogin { get; set; }

		[Outlet]
		private NSButton chkDenyAddInRoot { get; set; }

		[Outlet]
		private NSButton chkIntegratedSecurity { get; set; }

		[Outlet]
		private NSButton chkIsEnabled { get; set; }

		[Outlet]
		private NSBox gbInformation { get; set; }

		[Outlet]
		private NSBox gbTwoFactor { get; set; }

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		[Outlet]
		private NSTextField lblPassword { get; set; }

		[Outlet]
		private NSTableView tcGroups { get; set; }

		[Outlet]
		private TwoFactorUserInfoView twoFactorUserInfoView { get; set; }

		[Outlet]
		private NSSecureTextField txtPassword { get; set; }

		[Outlet]
		private NSTextField txtUserName { get; set; }

		[Action("butSelectAllRepositoriesClick:")]
		private void butSelectAllRepositoriesClick(NSObject sender)
		{
			// Sets IsAllowed on every arranged repository row; UpdateDataModel later saves only
			// the rows left allowed.
			this.UpdateRepositories(true);
		}

		[Action("butSelectAllRolesClick:")]
		private void butSelectAllRolesClick(NSObject sender)
		{
			// Sets IsMember on every arranged role row; UpdateDataModel later stores only the
			// member rows as custom roles.
			this.UpdateRoles(true);
		}

		[Action("butUnselectAllRepositoriesClick:")]
		private void butUnselectAllRepositoriesClick(NSObject sender)
		{
			this.UpdateRepositories(false);
		}

		[Action("butUnselectAllRolesClick:")]
		private void butUnselectAllRolesClick(NSObject sender)
		{
			this.UpdateRoles(false);
		}

		[Action("cbOfflineMode_selectedIndexChanged:")]
		private void cbOfflineMode_selectedIndexChanged(NSObject sender)
		{
			// Each checkbox and popup action only re-runs RefreshUI; the model is not touched
			// until UpdateDataModel runs on OK.
			this.RefreshUI();
		}

		[Action("chkAdministrator_CheckedChanged:")]
		private void chkAdministrator_CheckedChanged(NSObject sender)
		{
			this.RefreshUI();
		}

		[Action("chkCanAdd_CheckedChanged:")]
		private void chkCanAdd_CheckedChanged(NSObject sender)
		{
			this.RefreshUI();
		}

		[Action("chkCanDelete_CheckedChanged:")]
		private void chkCanDelete_CheckedChanged(NSObject sender)
		{
			this.RefreshUI();
		}

		[Action("chkCanEdit_CheckedChanged:")]
		private void chkCanEdit_CheckedChanged(NSObject sender)
		{
			this.RefreshUI();
		}

		[Action("chkCreateSQLServerLogin_CheckedChanged:")]
		private void chkCreateSQLServerLogin_CheckedChanged(NSObject sender)
		{
			this.RefreshUI();
		}

		[Action("chkIntegratedSecurity_CheckedChanged:")]
		private void chkIntegratedSecurity_CheckedChanged(NSObject sender)
		{
			this.RefreshUI();
		}

		/// <summary>
		/// Disposes and nulls every outlet; afterwards any getter that reads a checkbox, such as
		/// AdminChecked or cbCanAdd, would throw, so RefreshUI must not run after this.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (this.acGroups != null)
			{
				this.acGroups.Dispose();
				this.acGroups = null;
			}

			if (this.acRepositories != null)
			{
				this.acRepositories.Dispose();
				this.acRepositories = null;
			}

			if (this.acRoles != null)
			{
				this.acRoles.Dispose();
				this.acRoles = null;
			}

			if (this.acTabs != null)
			{
				this.acTabs.Dispose();
				this.acTabs = null;
			}

			if (this.chkAdministrator != null)
			{
				this.chkAdministrator.Dispose();
				this.chkAdministrator = null;
			}

			if (this.chkAllowDragAndDrop != null)
			{
				this.chkAllowDragAndDrop.Dispose();
				this.chkAllowDragAndDrop = null;
			}

			if (this.chkCanAdd != null)
			{
				this.chkCanAdd.Dispose();
				this.chkCanAdd = null;
			}

			if (this.chkCanDelete != null)
			{
				this.chkCanDelete.Dispose();
				this.chkCanDelete = null;
			}

			if (this.chkCanEdit != null)
			{
				this.chkCanEdit.Dispose();
				this.chkCanEdit = null;
			}

			if (this.chkCanExport != null)
			{
				this.chkCanExport.Dispose();
				this.chkCanExport = null;
			}

			if (this.chkCanImport != null)
			{
				this.chkCanImport.Dispose();
				this.chkCanImport = null;
			}

			if (this.chkCanViewDetails != null)
			{
				this.chkCanViewDetails.Dispose();
				this.chkCanViewDetails = null;
			}

			if (this.chkCanViewGlobalLogs != null)
			{
				this.chkCanViewGlobalLogs.Dispose();
				this.chkCanViewGlobalLogs = null;
			}

			if (this.chkCanViewInformation != null)
			{
				this.chkCanViewInformation.Dispose();
				this.chkCanViewInformation = null;
			}

			if (this.chkCreateSQLServerLogin != null)
			{
				this.chkCreateSQLServerLogin.Dispose();
				this.chkCreateSQLServerLogin = null;
			}

			if (this.chkDenyAddInRoot != null)
			{
				this.chkDenyAddInRoot.Dispose();
				this.chkDenyAddInRoot = null;
			}

			if (this.chkIntegratedSecurity != null)
			{
				this.chkIntegratedSecurity.Dispose();
				this.chkIntegratedSecurity = null;
			}

			if (this.chkIsEnabled != null)
			{
				this.chkIsEnabled.Dispose();
				this.chkIsEnabled = null;
			}

			if (this.gbInformation != null)
			{
				this.gbInformation.Dispose();
				this.gbInformation = null;
			}

			if (this.gbTwoFactor != null)
			{
				this.gbTwoFactor.Dispose();
				this.gbTwoFactor = null;
			}

			if (this.hvHeaderView != null)
			{
				this.hvHeaderView.Dispose();
				this.hvHeaderView = null;
			}

			if (this.lblPassword != null)
			{
				this.lblPassword.Dispose();
				this.lblPassword = null;
			}

			if (this.tcGroups != null)
			{
				this.tcGroups.Dispose();
				this.tcGroups = null;
			}

			if (this.twoFactorUserInfoView != null)
			{
				this.twoFactorUserInfoView.Dispose();
				this.twoFactorUserInfoView = null;
			}

			if (this.txtPassword != null)
			{
				this.txtPassword.Dispose();
				this.txtPassword = null;
			}

			if (this.txtUserName != null)
			{
				this.txtUserName.Dispose();
				this.txtUserName = null;
			}
		}

		#region Properties

		/// <summary>
		/// Non-false only for the two SQL authentication types, and then only if the checkbox is
		/// both on and enabled; because RefreshUI enables it only for new users on sources that
		/// support creating database logins, an existing user gets false once RefreshUI has run.
		/// </summary>
		public bool CreateSQLServerLogin
		{
			get
			{
				var serverUserType = this.ServerUserType;

				if ((serverUserType == ServerUserType.SQLAuthentication) ||
				    (serverUserType == ServerUserType.SQLAuthenticationTwoFactors))
				{
					return (this.chkCreateSQLServerLogin.State == NSCellStateValue.On && this.chkCreateSQLServerLogin.Enabled);
				}

				return false;
			}
			set
			{
				this.chkCreateSQLServerLogin.State = value ? NSCellStateValue.On : NSCellStateValue.Off;
			}
		}


		[Export("customSecurityModel")]
		public CustomSecurityModel CustomSecurityModel { get; set; }

		/// <summary>
		/// True in two cases: the checkbox is on and the type is a SQL type whose Windows variant
		/// the source supports (two-factor SQL needs IsWindowsAuthenticationSupported, plain SQL
		/// needs IsSQLWindowsAuthenticationSupported); or, ignoring the checkbox, the type is
		/// WindowsAuthentication or WindowsIntegrated and Windows authentication is supported.
		/// </summary>
		public bool IntegratedSecurity
		{
			get
			{
				var serverUserType = this.ServerUserType;

				return (((this.selectedDataSource.IsWindowsAuthenticationSupported && serverUserType == ServerUserType.SQLAuthenticationTwoFactors) ||
				         (this.selectedDataSource.IsSQLWindowsAuthenticationSupported && serverUserType == ServerUserType.SQLAuthentication)) && this.chkIntegratedSecurity.State == NSCellStateValue.On)
				       || (this.selectedDataSource.IsWindowsAuthenticationSupported && (serverUserType == ServerUserType.WindowsAuthentication || serverUserType == ServerUserType.WindowsIntegrated));
			}
		}

		/// <summary>
		/// Several enable rules in RefreshUI and the new-user checks in ValidateUserInfo depend on
		/// this flag.
		/// </summary>
		[Export("isNew")]
		public bool IsNew { get; private set; }

		[Export("isRDMO")]
		public bool IsRDMO
		{
			get
			{
				return ConnectionManager.DataSource.DataSourceType == DataSourceType.RDMO;
			}
		}

		[Export("isTwoFactorSupported")]
		public bool IsTwoFactorSupported
		{
			get
			{
				return this.selectedDataSource.IsTwoFactorSupported;
			}
		}

		[Export("isUserProfileSupported")]
		public bool IsUserProfileSupported
		{
			get
			{
				return this.selectedDataSource.IsUserProfileSupported;
			}
		}

		/// <summary>
		/// Raising KVO around the assignment lets the two-factor view, bound to "model" in
		/// UpdateCommonStates, pick up a newly assigned model.
		/// </summary>
		[Export("model")]
		public UserEntityModel Model
		{
			get
			{
				return this.model;
			}
			set
			{
				this.WillChangeValue("model");
				this.model = value;
				this.DidChangeValue("model");
			}
		}

		[Export("password")]
		public string Password { get; set; }

		/// <summary>
		/// Returns Unsupported, not Unknown, when ServerUserTypes is empty or holds no entry for
		/// the current value, since selectedServerUserType is then null.
		/// </summary>
		public ServerUserType ServerUserType
		{
			get
			{
				if (this.selectedServerUserType != null)
				{
					return (ServerUserType)this.selectedServerUserType.Value;
				}

				return ServerUserType.Unsupported;
			}
		}

		[Export("tabs")]
		public NSDictionary[] Tabs { get; private set; }

		/// <summary>
		/// Empty when Administrator is checked or when no group rows exist. Otherwise it returns
		/// the IDs of rows with at least one of View, Add, Edit or Delete set; for rows A (view
		/// only) and B (nothing), the result is [A].
		/// </summary>
		public Guid[] UserGroupInfos
		{
			get
			{
				if (this.AdminChecked)
				{
					return new Guid[0];
				}

				var list = this.acGroups.ArrangedObjects();

				if (list != null)
				{
					if (list.Length > 0)
					{
						return list.Select(r => r as GroupInfoGrid).Where(x => x != null).Where(x => x.CanView || x.CanAdd || x.CanEdit || x.CanDelete).Select(x => x.ID).ToArray();
					}
				}

				return new Guid[0];
			}
		}

		public UserInfoView View
		{
			get
			{
				return (UserInfoView)base.View;
			}
		}

		/// <summary>
		/// Bound from the nib and recomputed at the end of each RefreshUI; the notifications make
		/// the bound control follow.
		/// </summary>
		[Export("authenticationTypeEnabled")]
		private bool AuthenticationTypeEnabled
		{
			get
			{
				return this._authenticationTypeEnabled;
			}
			set
			{
				this.WillChangeValue("authenticationTypeEnabled");
				this._authenticationTypeEnabled = value;
				this.DidChangeValue("authenticationTypeEnabled");
			}
		}

		/// <summary>
		/// These cb properties read the live checkbox state each time, so they return whatever the
		/// user or UpdateCommonStates last set.
		/// </summary>
		private bool cbCanAdd
		{
			get
			{
				return this.chkCanAdd.State == NSCellStateValue.On;
			}
		}

		private bool cbCanDelete
		{
			get
			{
				return this.chkCanDelete.State == NSCellStateValue.On;
			}
		}

		private bool cbCanEdit
		{
			get
			{
				return this.chkCanEdit.State == NSCellStateValue.On;
			}
		}

		private bool cbCanExport
		{
			get
			{
				return this.chkCanExport.State == NSCellStateValue.On;
			}
		}

		private bool cbCanImport
		{
			get
			{
				return this.chkCanImport.State == NSCellStateValue.On;
			}
		}

		private bool cbCanViewDetails
		{
			get
			{
				return this.chkCanViewDetails.State == NSCellStateValue.On;
			}
		}

		private bool cbCanViewGlobalLogs
		{
			get
			{
				return this.chkCanViewGlobalLogs.State == NSCellStateValue.On;
			}
		}

		private bool cbCanViewInformation
		{
			get
			{
				return this.chkCanViewInformation.State == NSCellStateValue.On;
			}
		}

		/// <summary>
		/// When on, it overrides each single permission in UpdateDataModel, disables those
		/// checkboxes in RefreshUI and empties UserGroupInfos.
		/// </summary>
		private bool AdminChecked
		{
			get
			{
				return this.chkAdministrator.State == NSCellStateValue.On;
			}
		}

		private bool IsAddingRootAllowed
		{
			get
			{
				return this._isAddingRootAllowed;
			}
			// The setter calls RefreshUI so the integrated-security checkbox's enabled state
			// follows the new value at once.
			set
			{
				this._isAddingRootAllowed = value;
				this.RefreshUI();
			}
		}

		/// <summary>
		/// Binding target for the authentication popup: the getter finds the entry of
		/// ServerUserTypes matching _serverUserType, or null; the setter maps back, turning null or
		/// a value undefined in ServerUserType into Unknown.
		/// </summary>
		[Export("serverUserType")]
		private EnumValueModel selectedServerUserType
		{
			get
			{
				var values = this.ServerUserTypes;

				if (ArrayUtils.IsNullOrEmpty(values))
				{
					return null;
				}

				return values.FirstOrDefault(x => x.Value == (int)this._serverUserType);
			}
			set
			{
				if (value == null || !Enum.IsDefined(typeof(ServerUserType), value.Value))
				{
					this.ChangeServerUserType(ServerUserType.Unknown);
					return;
				}

				this.ChangeServerUserType((ServerUserType)value.Value);
			}
		}

		/// <summary>
		/// Options for the authentication popup, assigned once in UpdateCommonStates; the
		/// selectedServerUserType getter looks values up here.
		/// </summary>
		[Export("serverUserTypes")]
		private EnumValueModel[] ServerUserTypes
		{
			get
			{
				return this._serverUserTypes;
			}
			set
			{
				this.WillChangeValue("serverUserTypes");
				this._serverUserTypes = value;
				this.DidChangeValue("serverUserTypes");
			}
		}

		[Export("warningVisible")]
		private bool WarningVisible
		{
			get
			{
				return this._warningVisible;
			}
			set
			{
				this.WillChangeValue("warningVisible");
				this._warningVisible = value;
				this.DidChangeValue("warningVisible");
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Order matters: the tab filter and allRepositories are set first, the group grid is
		/// filled from the checkbox states as they stand, and UpdateCommonStates, which fills roles
		/// and repositories and may force checkboxes on for administrators, runs before the final
		/// RefreshUI.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Image = ImageResources.RibbonUsersLarge;
			this.hvHeaderView.Title = UIResources.FrmUserInfo_WizardTitle;

			// With neither profile nor two-factor support, the information box moves to the
			// two-factor box's origin and keeps its own size.
			if (!this.IsUserProfileSupported && !this.IsTwoFactorSupported)
			{
				this.gbInformation.Frame = new CGRect(this.gbTwoFactor.Frame.X, this.gbTwoFactor.Frame.Y,
					this.gbInformation.Frame.Width, this.gbInformation.Frame.Height);
			}

			// Clauses are joined with AND and match each tab's Title case- and
			// diacritic-insensitively; with no profile support and no repositories the result is
			// "(NOT ANY Title CONTAINS[cd] 'GBINFORMATION') AND (NOT ANY Title CONTAINS[cd]
			// 'GBREPOSITORIES')".
			var filter = string.Empty;

			if (!this.IsUserProfileSupported)
			{
				filter += @"(NOT ANY Title CONTAINS[cd] 'GBINFORMATION')";
			}

			// The roles tab is hidden only when both standard and custom roles are unsupported.
			if (!this.selectedDataSource.IsRoleSupported)
			{
				if (!this.selectedDataSource.IsCustomRoleSupported)
				{
					filter += string.Format(string.IsNullOrEmpty(filter) ? "{0}" : " AND {0}", "(NOT ANY Title CONTAINS[cd] 'GBROLES')");
				}
			}

			// Loaded here because UpdateCommonStates builds the repository rows from this array,
			// and an empty array also hides the repositories tab below.
			this.allRepositories = this.selectedDataSource.IsRepositorySupported ? this.selectedDataSource.GetAllRepositories().ToArray() : new RepositoryEntity[0];

			if (!this.selectedDataSource.IsRepositorySupported || this.allRepositories == null || this.allRepositories.Length < 1)
			{
				filter += string.Format(string.IsNullOrEmpty(filter) ? "{0}" : " AND {0}", "(NOT ANY Title CONTAINS[cd] 'GBREPOSITORIES')");
			}

			// An empty filter leaves acTabs unfiltered, so every tab shows.
			if (!string.IsNullOrEmpty(filter))
			{
				this.acTabs.FilterPredicate = NSPredicate.FromFormat(filter);
			}

			this.UpdateGroupInfoGrid();
			this.UpdateCommonStates();
			this.RefreshUI();
		}

		public override bool OnBeforeOKClick()
		{
			// The model is updated before validation so the checks see the edited values; it stays
			// updated even when validation fails, and ValidateUserInfo runs only if the base check
			// passes.
			this.UpdateDataModel();

			return (base.OnBeforeOKClick() && this.ValidateUserInfo());
		}

		public bool SaveTwoFactor()
		{
			return this.twoFactorUserInfoView.Save();
		}

		/// <summary>
		/// Compares the role's GUID string with each stored string ignoring case, so an upper-case
		/// stored ID still matches; a null customRoles gives false.
		/// </summary>
		private bool HasCustomRole(Guid id)
		{
			return this.customRoles != null && this.customRoles.Any(item => String.Equals(item, id.ToString(), StringComparison.CurrentCultureIgnoreCase));
		}

		/// <summary>
		/// Chooses the initial authentication type: a new user with Unknown stored type and one
		/// supported type gets that type; an existing user's unsupported type is remembered in
		/// originalServerUserType and added to the list; with no stored AuthenticationType the
		/// first supported type is used, or SQLAuthenticationTwoFactors if none is listed.
		/// </summary>
		private void UpdateCommonStates()
		{
			var serverUserTypes = this.selectedDataSource.SupportedServerUserTypes();

			this.is2FA = !ArrayUtils.IsNullOrEmpty(serverUserTypes) && serverUserTypes.Length == 1 && serverUserTypes[0] == ServerUserType.SQLAuthenticationTwoFactors;

			ServerUserType serverUserType;
			var userType = this.Model.UserSecurity.UserSecurityEntity.AuthenticationType;

			if (userType.HasValue)
			{
				serverUserType = this.Model.UserSecurity.UserSecurityEntity.ServerUserType;

				if (this.IsNew && serverUserTypes.Length == 1 && serverUserType == ServerUserType.Unknown)
				{
					serverUserType = serverUserTypes.First();
				}

				if (!this.is2FA)
				{
					if (!serverUserTypes.Contains(serverUserType))
					{
						this.originalServerUserType = serverUserType;
						serverUserTypes = serverUserTypes.Union(new[] { serverUserType }).ToArray();
					}
				}
			}
			else
			{
				serverUserType = ArrayUtils.IsNullOrEmpty(serverUserTypes) ? ServerUserType.SQLAuthenticationTwoFactors : serverUserTypes.First();
			}

			// The single-type two-factor case overrides every choice made above.
			if (this.is2FA)
			{
				serverUserType = ServerUserType.SQLAuthenticationTwoFactors;
			}

			// The popup options come from UIHelper.GetEnumValues filtered by membership in
			// serverUserTypes, so a type added above for an existing user takes part in that
			// filter.
			this.ServerUserTypes = Extensions.ToManagedArray<EnumValueModel>(UIHelper.GetEnumValues<ServerUserType>(x => !serverUserTypes.Contains((ServerUserType)x.Value)));

			// Runs after ServerUserTypes is assigned because the selectedServerUserType getter
			// looks the value up in that list; earlier it would find nothing.
			this.ChangeServerUserType(serverUserType);

			// Defaults apply only when the user has no stored custom security: export and import
			// follow Add or Administrator, viewing and drag-and-drop are allowed, and offline mode
			// takes the entry whose Value is 3, or null if there is none.
			if (string.IsNullOrEmpty(this.Model.UserSecurity.CustomSecurity))
			{
				this.CustomSecurityModel.CanExport = this.cbCanAdd || this.AdminChecked;
				this.CustomSecurityModel.CanImport = this.cbCanAdd || this.AdminChecked;
				this.CustomSecurityModel.CanViewDetails = true;
				this.CustomSecurityModel.CanViewGlobalLogs = true;
				this.CustomSecurityModel.CanViewInformations = true;
				this.CustomSecurityModel.OfflineModeValue = Extensions.ToManagedArray<EnumValueModel>(this.CustomSecurityModel.AvailableOfflineModes).FirstOrDefault(x => x.Value == 3);
				this.CustomSecurityModel.AllowDragAndDrop = true;
			}

			// Turns every permission checkbox on for an administrator, so the screen matches what
			// UpdateDataModel saves, since it ORs AdminChecked into each flag.
			if (this.AdminChecked)
			{
				this.chkCanAdd.State = NSCellStateValue.On;
				this.chkCanDelete.State = NSCellStateValue.On;
				this.chkCanEdit.State = NSCellStateValue.On;
				this.chkCanImport.State = NSCellStateValue.On;
				this.chkCanViewGlobalLogs.State = NSCellStateValue.On;
				this.chkCanExport.State = NSCellStateValue.On;
				this.chkCanViewDetails.State = NSCellStateValue.On;
				this.chkCanViewInformation.State = NSCellStateValue.On;
				this.chkAllowDragAndDrop.State = NSCellStateValue.On;
			}

			if (!this.selectedDataSource.IsWindowsAuthenticationSupported)
			{
				this.chkIntegratedSecurity.State = NSCellStateValue.Off;
				this.IsAddingRootAllowed = false;
			}

			// Binding precedes Initialize so the two-factor view has the current model when it
			// initializes and follows later Model assignments.
			this.twoFactorUserInfoView.Bind("model", this, "model", ObjectHelper.NSDictionaryEmpty);
			this.twoFactorUserInfoView.Initialize(this.selectedDataSource);

			// Assigned before the role loop because HasCustomRole reads it.
			this.customRoles = this.CustomSecurityModel.CustomRoles;
			// Roles whose name contains the literal marker text are left out; IndexOf with
			// InvariantCulture is culture-invariant and case-sensitive.
			this.allRoles = this.selectedDataSource.GetAllRoles(false)
				.Where(r => r.UserSecurity.Name.IndexOf("ROLE_EXCLUSION_MARKER", StringComparison.InvariantCulture) == -1)
				.ToArray();

			if (this.allRoles != null)
			{
				foreach (var role in this.allRoles)
				{
					var roleRepository = new RoleEntityRepository(role);
					roleRepository.IsMember = this.HasCustomRole(role.UserSecurity.ID);
					this.acRoles.AddObject(roleRepository);
				}

				// The key path "role.Name" goes through the exported Role property of each row.
				this.acRoles.SortDescriptors = new NSSortDescriptor[] { new NSSortDescriptor("role.Name", true) };
			}

			if (this.allRepositories != null)
			{
				// A repository starts allowed when its ID appears among the user's saved
				// repositories.
				var userRepositories = this.Model.UserEntity.UserSecurity.GetRepositories();

				foreach (var repository in this.allRepositories)
				{
					var wrapper = new RepositoryWrapper(repository);
					wrapper.IsAllowed = userRepositories.Any(r => r.ID == repository.ID);
					this.acRepositories.AddObject(wrapper);
				}

				this.acRepositories.SortDescriptors = new NSSortDescriptor[] { new NSSortDescriptor("Name", true) };
			}

			this.RefreshUI();
		}

		/// <summary>
		/// Writes the controls back: each permission is ORed with Administrator, deny lists are
		/// built per group, member roles and allowed repositories are collected, and profile or
		/// account fields are cleared depending on profile support.
		/// </summary>
		private void UpdateDataModel()
		{
			this.Model.UserSecurity.CanAdd = this.cbCanAdd || this.AdminChecked;
			this.Model.UserSecurity.CanDelete = this.cbCanDelete || this.AdminChecked;
			this.Model.UserSecurity.CanEdit = this.cbCanEdit || this.AdminChecked;
			this.Model.UserSecurity.UserSecurityEntity.ServerUserType = this.ServerUserType;

			this.CustomSecurityModel.CanExport = this.cbCanExport || this.AdminChecked;
			this.CustomSecurityModel.CanImport = this.cbCanImport || this.AdminChecked;
			this.CustomSecurityModel.CanViewGlobalLogs = this.cbCanViewGlobalLogs || this.AdminChecked;
			this.CustomSecurityModel.CanViewDetails = this.cbCanViewDetails || this.AdminChecked;
			this.CustomSecurityModel.CanViewInformations = this.cbCanViewInformation || this.AdminChecked;
			// The plain checkbox value is passed, without Administrator, so with Add unchecked
			// every group is denied Add even for an administrator.
			this.CustomSecurityModel.DenyAdd = this.GetDeniedSecurityGroup("Add", this.cbCanAdd);
			this.CustomSecurityModel.DenyEdit = this.GetDeniedSecurityGroup("Edit", this.cbCanEdit);
			this.CustomSecurityModel.DenyDelete = this.GetDeniedSecurityGroup("Delete", this.cbCanDelete);

			var items = this.acRoles.ArrangedObjects();

			if (items != null)
			{
				this.CustomSecurityModel.CustomRoles = items.Select(r => r as RoleEntityRepository)
					.Where(r => r != null && r.IsMember)
					.Select(r => r.Role.UserSecurity.ID.ToString())
					.ToArray();
			}
			else
			{
				this.CustomSecurityModel.CustomRoles = new string[0];
			}

			// Must come after every CustomSecurityModel change above, since the XML is a snapshot
			// and later changes would not reach the user.
			this.Model.UserSecurity.CustomSecurity = this.CustomSecurityModel.ToXml();

			var repositories = this.acRepositories.ArrangedObjects();

			if (repositories != null)
			{
				this.Model.UserEntity.UserSecurity.SaveRepositories(repositories.Select(r => r as RepositoryWrapper)
					.Where(r => r != null && r.IsAllowed)
					.Select(r => r.Repository.Repository)
					.ToArray());
			}

			// Only one name source is kept: with profile support the account FullName is cleared,
			// otherwise each profile field is blanked.
			if (this.IsUserProfileSupported)
			{
				this.Model.UserAccount.FullName = string.Empty;
			}
			else
			{
				this.Model.UserProfile.FirstName = string.Empty;
				this.Model.UserProfile.LastName = string.Empty;
				this.Model.UserProfile.CompanyName = string.Empty;
				this.Model.UserProfile.GravatarEmail = string.Empty;
				this.Model.UserProfile.Address = string.Empty;
				this.Model.UserProfile.State = string.Empty;
				this.Model.UserProfile.CountryName = string.Empty;
				this.Model.UserProfile.Phone = string.Empty;
				this.Model.UserProfile.CellPhone = string.Empty;
				this.Model.UserProfile.Fax = string.Empty;
				this.Model.UserProfile.Workphone = string.Empty;
			}
		}

		/// <summary>
		/// Returns early when the manager gives no group infos, leaving acGroups empty so
		/// UserGroupInfos and every deny list are empty too.
		/// </summary>
		private void UpdateGroupInfoGrid()
		{
			var groupInfo = this.selectedDataSource.GetAllGroupInfos();

			if (groupInfo == null)
			{
				return;
			}

			// The attributes are computed from the stored administrator flag, the stored custom
			// security and the current Add, Edit and Delete checkboxes before the rows are built.
			SecurityGroupService.FillGroupInfoAttributes(groupInfo, this.Model.UserSecurity.IsAdministrator, this.CustomSecurityModel.CustomSecurity, this.selectedGroupInfos, this.cbCanAdd, this.cbCanEdit, this.cbCanDelete);

			foreach (var info in groupInfo)
			{
				var infoGrid = new GroupInfoGrid
				{
					ID = info.ID,
					Name = info.Name,
					CanView = info.View,
					CanAdd = info.Add
				};

				// Each row binds CanView to AdminChecked, CanAdd to cbCanAdd and CanEdit to
				// cbCanEdit on this controller; CanDelete keeps only its computed value.
				infoGrid.Bind(new NSString("CanView"), this, "AdminChecked", ObjectHelper.NSDictionaryEmpty);
				infoGrid.CanEdit = info.Edit;
				infoGrid.Bind(new NSString("CanAdd"), this, "cbCanAdd", ObjectHelper.NSDictionaryEmpty);
				infoGrid.CanDelete = info.Delete;
				infoGrid.Bind(new NSString("CanEdit"), this, "cbCanEdit", ObjectHelper.NSDictionaryEmpty);
				this.acGroups.AddObject(infoGrid);
				
			}

			this.acGroups.SortDescriptors = new NSSortDescriptor[] { new NSSortDescriptor("Name", true) };
		}

		/// <summary>
		/// Touches only wrappers currently arranged in acRepositories; an empty or null list
		/// changes nothing.
		/// </summary>
		private void UpdateRepositories(bool selectAll)
		{
			var items = this.acRepositories.ArrangedObjects();

			if (items != null)
			{
				if (items.Length > 0)
				{
					foreach (var item in items)
					{
						var wrapper = item as RepositoryWrapper;
						if (wrapper != null)
						{
							wrapper.IsAllowed = selectAll;
						}
					}
				}
			}
		}

		private void UpdateRoles(bool selectAll)
		{
			var items = this.acRoles.ArrangedObjects();

			if (items != null)
			{
				if (items.Length > 0)
				{
					foreach (var item in items)
					{
						var role = item as RoleEntityRepository;
						if (role != null)
						{
							role.IsMember = selectAll;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the IDs of groups denied the given operation: a group is listed when its own
		/// flag is off, or every group is listed when isAllowed is false. With Edit allowed and
		/// rows A (edit on) and B (edit off), the result is [B]. A type other than Add, Edit or
		/// Delete yields an empty array.
		/// </summary>
		private string[] GetDeniedSecurityGroup(string serurityType, bool isAllowed)
		{
			var securityDenied = new List<string>();
			var items = this.acGroups.ArrangedObjects();

			if (items != null)
			{
				if (items.Length > 0)
				{
					foreach (var item in items)
					{
						var securityInfo = item as GroupInfoGrid;
						if (securityInfo != null)
						{
							if (serurityType.Equals("Add"))
							{
								if (!securityInfo.CanAdd || !isAllowed)
								{
									securityDenied.Add(securityInfo.ID.ToString());
								}
							}
							if (serurityType.Equals("Edit"))
							{
								if (!securityInfo.CanEdit || !isAllowed)
								{
									securityDenied.Add(securityInfo.ID.ToString());
								}
							}
							if (serurityType.Equals("Delete"))
							{
								if (!securityInfo.CanDelete || !isAllowed)
								{
									securityDenied.Add(securityInfo.ID.ToString());
								}
							}
						}
					}
				}
			}

			return securityDenied.ToArray();
		}

		private void RefreshUI()
		{
			// Guards against running before the manager is set; every rule below reads it.
			if (this.selectedDataSource == null)
			{
				return;
			}

			var serverUserType = this.ServerUserType;

			this.chkCanDelete.Enabled = !this.AdminChecked;
			this.chkCanEdit.Enabled = !this.AdminChecked;
			this.chkCanAdd.Enabled = !this.AdminChecked;
			this.chkCanImport.Enabled = !this.AdminChecked;
			this.chkCanViewGlobalLogs.Enabled = !this.AdminChecked;
			this.chkCanExport.Enabled = !this.AdminChecked;
			this.chkCanViewDetails.Enabled = !this.AdminChecked;
			this.chkCanViewInformation.Enabled = !this.AdminChecked;
			// Enabled only for a new user, a SQL type whose Windows variant the source supports,
			// and IsAddingRootAllowed still true.
			this.chkIntegratedSecurity.Enabled = (this.IsNew) && (
			                                      (this.selectedDataSource.IsWindowsAuthenticationSupported && serverUserType == ServerUserType.SQLAuthenticationTwoFactors) ||
			                                      (this.selectedDataSource.IsSQLWindowsAuthenticationSupported && serverUserType == ServerUserType.SQLAuthentication)) && this.IsAddingRootAllowed;
			// The deny-add-in-root option is shown when Administrator, Add or Edit is checked.
			this.chkDenyAddInRoot.Hidden = !this.AdminChecked && !this.cbCanAdd && !this.cbCanEdit;
			this.chkIsEnabled.Hidden = this.IsNew || (!this.selectedDataSource.IsDisableUserSupported);
			this.chkAllowDragAndDrop.Enabled = !this.AdminChecked && this.cbCanEdit;
			// Typing a password makes sense only for a new, non-integrated user who is having a
			// SQL Server login created.
			this.txtPassword.Enabled = (this.IsNew && !this.IntegratedSecurity && this.chkCreateSQLServerLogin.State == NSCellStateValue.On);
			this.txtUserName.Enabled = this.IsNew;
			// Warns when a new SQL-type user could get a database login but the create-login box
			// is unchecked.
			this.WarningVisible = (this.IsNew && this.selectedDataSource.IsCreateDatabaseLoginSupported && (serverUserType == ServerUserType.SQLAuthenticationTwoFactors || serverUserType == ServerUserType.SQLAuthentication) && this.chkCreateSQLServerLogin.State == NSCellStateValue.Off);
			this.chkCreateSQLServerLogin.Enabled = (this.IsNew && this.selectedDataSource.IsCreateDatabaseLoginSupported && (serverUserType == ServerUserType.SQLAuthenticationTwoFactors || serverUserType == ServerUserType.SQLAuthentication));
			// New users, and existing users whose type was assumed, may always change
			// authentication type; other existing users may do so only while the selection equals
			// originalServerUserType.
			this.AuthenticationTypeEnabled = !this.IsNew && !this.Model.UserSecurity.IsServerUserTypeAssumed ? serverUserType == this.originalServerUserType : true;
		}

		/// <summary>
		/// KVO notification keeps the popup in step, and RefreshUI follows because most enable
		/// rules depend on the type.
		/// </summary>
		private void ChangeServerUserType(ServerUserType serverUserType)
		{
			this.WillChangeValue("serverUserType");
			this._serverUserType = serverUserType;
			this.DidChangeValue("serverUserType");

			this.RefreshUI();
		}

		/// <summary>
		/// Runs the checks in order and stops at the first failure, showing its message and
		/// returning false; the Unknown-type check applies only when profiles are supported.
		/// </summary>
		private bool ValidateUserInfo()
		{
			if (this.selectedDataSource.IsUserProfileSupported && this.ServerUserType == ServerUserType.Unknown)
			{
				UIService.ShowValidationMessage(MsgResources.TheAuthenticationTypeIsRequired);
				return false;
			}

			if (string.IsNullOrEmpty(this.Model.UserSecurity.Name))
			{
				UIService.ShowValidationMessage(MsgResources.TheUserNameIsRequired);
				return false;
			}

			if (PathUtils.InvalidPathChars.Any(c => this.Model.UserSecurity.Name.Contains(c)))
			{
				MessageBox.ShowWarning(string.Format(MsgResources.TheNameContainsTheFollowingInvalidCharacters, ArrayUtils.GetString(PathUtils.InvalidPathChars)));
				return false;
			}

			// A backslash is rejected only for new users on RDMOnline or SQLServer data sources.
			if (this.IsNew)
			{
				if (this.Model.UserSecurity.Name.Contains(@"\"))
				{
					if (DataSourceManager.DataSource.DataSourceType == DataSourceType.RDMOnline || DataSourceManager.DataSource.DataSourceType == DataSourceType.SQLServer)
					{
						MessageBox.ShowWarning(string.Format(MsgResources.TheNameContainsTheFollowingInvalidCharacters, "\\"));
						return false;
					}
				}
			}

			if (!this.selectedDataSource.ValidateUserName(this.Model.UserSecurity.Name, this.chkIntegratedSecurity.State == NSCellStateValue.On, this.IsNew))
			{
				return false;
			}

			// The user's own ID is passed along with the name when checking for a duplicate.
			if (UserService.UserInfoDuplicateExists(this.Model.UserSecurity.Name, this.Model.UserSecurity.ID, this.selectedDataSource))
			{
				UIService.ShowValidationMessage(MsgResources.TheUserAlreadyExists);
				return false;
			}

			// An empty e-mail is allowed; only a non-empty one must be well formed.
			if (!string.IsNullOrEmpty(this.Model.UserAccount.Email))
			{
				if (!ValidationUtils.IsValidEmailAddress(this.Model.UserAccount.Email))
				{
					MessageBox.ShowWarning(MsgResources.TheEmailHasInvalidFormat);
					return false;
				}
			}

			// Password rules apply only to new Builtin users, checked against the data source's
			// settings.
			if (this.IsNew)
			{
				if (this.ServerUserType == ServerUserType.Builtin)
				{
					var settings = DataSourceManager.DataSourceSettings;

					if (settings.CustomUserPasswordTemplateUsage != PasswordComplexityTemplateUsage.None)
					{
						var passwordConfiguration = new PasswordComplexity();
						var isPasswordComplexityValid = false;

						// Template usage: a missing template counts as valid, otherwise its rules
						// apply; Custom usage copies the five minimums from settings. Any other
						// non-None usage leaves isPasswordComplexityValid false, so validation
						// fails.
						switch (settings.CustomUserPasswordTemplateUsage)
						{
							case PasswordComplexityTemplateUsage.Template:

								var configurationTemplate = settings.PasswordConfigurationTemplates.FirstOrDefault(x => x.ID == settings.CustomUserPasswordTemplateID);

								if (configurationTemplate == null)
								{
									isPasswordComplexityValid = true;
								}
								else
								{
									passwordConfiguration = configurationTemplate.ToComplexity();
									isPasswordComplexityValid = PasswordComplexityManager.CheckPasswordComplexity(this.Password, passwordConfiguration);
								}

								break;
							case PasswordComplexityTemplateUsage.Custom:
								passwordConfiguration.MinimumLengthCount = settings.CustomUserPasswordMinimumLength;
								passwordConfiguration.MinimumLowerCaseCount = settings.CustomUserPasswordMinimumLowercase;
								passwordConfiguration.MinimumUpperCaseCount = settings.CustomUserPasswordMinimumUppercase;
								passwordConfiguration.MinimumNumericCount = settings.CustomUserPasswordMinimumNumeric;
								passwordConfiguration.MinimumSymbolCount = settings.CustomUserPasswordMinimumSymbols;
								isPasswordComplexityValid = PasswordComplexityManager.CheckPasswordComplexity(this.Password, passwordConfiguration);
								break;
						}

						if (!isPasswordComplexityValid)
						{
							MessageBox.ShowWarning(MsgResources.ThePasswordDoesNotMeetThePasswordTemplateRequirements, PasswordValidationManager.GetWarningDetails(this.Password, passwordConfiguration, false));

							return false;
						}
					}

					// Runs after the complexity check; a password found by PwnedManager is
					// rejected.
					if (settings.CustomUserPasswordPwnedUsage == PasswordPwnedUsage.Check)
					{
						if (PwnedManager.IsPasswordPwned(this.Password))
						{
							MessageBox.ShowQuestion(MsgResources.ThisPasswordHasBeenPwnedPleaseChooseADifferentPassword);
							return false;
						}

					}
				}
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Row object for acRoles: IsMember raises KVO so checkbox bindings and the select and
		/// unselect-all actions show at once, and Role wraps the entity in a RoleEntityModel
		/// created once in the constructor.
		/// </summary>
		private class RoleEntityRepository : NSObject
		{
			private readonly RoleEntityModel role;
			private bool isMember;

			public RoleEntityRepository(RoleEntity role)
			{
				this.role = new RoleEntityModel(role);
			}

			[Export("isMember")]
			public bool IsMember
			{
				get
				{
					return this.isMember;
				}
				set
				{
					this.WillChangeValue("isMember");
					this.isMember = value;
					this.DidChangeValue("isMember");
				}
			}

			[Export("role")]
			public RoleEntityModel Role
			{
				get
				{
					return this.role;
				}
			}
		}
	}
}
