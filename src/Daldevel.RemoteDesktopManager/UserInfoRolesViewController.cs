/*
 * Lets a user choose which roles a user entity belongs to. LoadRoles asks the security manager for
 * every role and fills ListRoleModel with one UserInfoRoleGrid row per role, ticking rows whose ID
 * appears in CustomRoles. When OK is clicked, OnBeforeOKClick turns the ticked rows back into
 * CustomRoles. LoadRoles must run before OK, or there are no rows and the saved list comes out
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;
using Foundation;
using DaldevelSecurityManager = Daldevel.RemoteDesktopManager.Managers.SecurityManager;

namespace Daldevel.RemoteDesktopManager
{
    [Register("UserInfoRolesView")]
    public class UserInfoRolesView : BaseView
    {
        public UserInfoRolesView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public UserInfoRolesView(NSCoder coder) : base(coder)
        {
        }
    }

    /// <summary>
    /// One role row. The exported keys "name", "description" and "isMember" let Cocoa bindings
    /// reach it by key, but ID has no export, so only managed code can read it.
    /// </summary>
    public class UserInfoRoleGrid : NSObject, ICloneable
    {
        private Guid _id;

        [Export("description")]
        public string Description { get; set; }

        public Guid ID
        {
            get => _id;
            set => _id = value;
        }

        [Export("isMember")]
        public bool IsMember { get; set; }

        [Export("name")]
        public string Name { get; set; }

        public UserInfoRoleGrid(IntPtr handle) : base(handle) { }

        /// <summary>
        /// Copies all four values, so Clone and CopyWithZone give an independent row with the same
        /// state.
        /// </summary>
        public UserInfoRoleGrid(UserInfoRoleGrid userInfoRoleGrid)
        {
            ID = userInfoRoleGrid.ID;
            Name = userInfoRoleGrid.Name;
            Description = userInfoRoleGrid.Description;
            IsMember = userInfoRoleGrid.IsMember;
        }

        public UserInfoRoleGrid()
        {
            IsMember = false;
        }

        public virtual object Clone()
        {
            return new UserInfoRoleGrid(this);
        }
        
        /// <summary>
        /// Cocoa calls this when it copies a row, for example while binding or editing.
        /// </summary>
        [Export("copyWithZone:")]
        public virtual NSObject CopyWithZone(IntPtr zone)
        {
            var copy = (UserInfoRoleGrid) this.Clone();
            // Adds a retain and a matching autorelease, so the native copy outlives this call and
            // its extra reference goes away when the pool drains.
            copy.DangerousRetain().DangerousAutorelease();
            return copy;
        }
    }

    [Register("UserInfoRolesViewController")]
    public class UserInfoRolesViewController : BaseViewController
    {
        #region Properties

        private readonly Managers.ISecurityManager _securityManager;
        
        private string[] _customRoles;
        private NSMutableArray _listRoleModel = new NSMutableArray();
        private UserEntityModel _model;

        [Export("model")]
        public UserEntityModel Model
        {
            get => _model;
            set => _model = value;
        }

        [Export("listRoleModel")]
        public NSMutableArray ListRoleModel
        {
            get => _listRoleModel;
            set => _listRoleModel = value;
        }

        public new UserInfoRolesView View => (UserInfoRolesView)base.View;

        public string[] CustomRoles
        {
            get => _customRoles;
            set => _customRoles = value;
        }

        #endregion Properties

        #region Constructors

        public UserInfoRolesViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public UserInfoRolesViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named "UserInfoRolesViewController" from the main bundle. CustomRoles
        /// holds role IDs as strings and starts the ticked set.
        /// </summary>
        public UserInfoRolesViewController(UserEntityModel userEntityModel, string[] customRoles, Managers.ISecurityManager manager)
            : base("UserInfoRolesViewController", NSBundle.MainBundle)
        {
            Model = userEntityModel;
            CustomRoles = customRoles;
            _securityManager = manager;
        }

        #endregion Constructors

        public void LoadRoles()
        {
            RoleEntity[] roleEntities = _securityManager.GetAllRoles();

            // With no roles, it returns before anything changes, so ListRoleModel keeps its
            // earlier contents.
            if (roleEntities.IsNullOrEmpty())
            {
                return;
            }

            // Builds a new array instead of adding to the old one, so calling this again never
            // duplicates rows.
            ListRoleModel = new NSMutableArray();

            foreach (RoleEntity roleEntity in roleEntities)
            {
                UserInfoRoleGrid grid = new UserInfoRoleGrid();

                grid.ID = roleEntity.UserSecurity.ID;
                grid.Name = roleEntity.UserSecurity.Name;
                // The row's description comes from the role's account full name.
                grid.Description = roleEntity.UserAccount.FullName;
                grid.IsMember = HasRole(roleEntity.UserSecurity.ID.ToString());

                ListRoleModel.Add(grid);
            }
        }

        /// <summary>
        /// Compares without regard to case. A stored "0A1B…" still matches the lowercase text that
        /// Guid.ToString gives, "0a1b…". A null CustomRoles means no memberships.
        /// </summary>
        private bool HasRole(string id)
        {
            if (CustomRoles == null)
            {
                return false;
            }

            foreach (string s in CustomRoles)
            {
                if (s.ToUpper() == id.ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        #region General Method

        public override bool OnBeforeOKClick()
        {
            List<string> roles = new List<string>();

            for (nuint i = 0; i < ListRoleModel.Count; i++)
            {
                UserInfoRoleGrid grid = ListRoleModel.GetItem<UserInfoRoleGrid>(i);

                if (grid.IsMember)
                {
                    roles.Add(grid.ID.ToString());
                }
            }

            // Always replaces CustomRoles. If nothing is ticked it becomes an empty array, not
            // null, and every ID is rewritten in lowercase Guid form.
            CustomRoles = roles.ToArray();

            // Runs only after CustomRoles is updated, so whatever acts on the base result sees the
            // new selection.
            return base.OnBeforeOKClick();
        }

        #endregion General Method
    }
}
