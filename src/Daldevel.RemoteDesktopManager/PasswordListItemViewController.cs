/*
 * Edits one password list entry in a dialog. Each field sits behind a key-value-observable
 * property, so the bindings made in ViewDidLoad keep the password field in step with the
 * controller. A change to User or Password rechecks whether the dialog's OK button is enabled, and
 * ViewDidLoad runs the same check once at start. Roles come from the controller's Roles array
 * through a nested table data source and are replaced through a role browser sheet. The Roles tab
 * is removed when the current data source does not support roles.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PasswordListItemViewController")]
	public class PasswordListItemViewController : Client.BaseViewController
	{
		/// <summary>
		/// Set only by the connection-based constructor and handed to the view in ViewDidLoad; it
		/// stays null when the controller is created from a handle or a coder.
		/// </summary>
		readonly Connection _connection;
		string _description = String.Empty;
		string _domain = String.Empty;
		string _host;
		bool _expire;
		string _password = String.Empty;
		/// <summary>
		/// Kept as a DateTime and converted to and from NSDate in the PasswordExpiration accessors.
		/// </summary>
		DateTime _passwordExpiration = DateTime.Now;
		bool _readOnly;
		/// <summary>
		/// Starts as an empty array, so the roles table reports zero rows before any roles are
		/// assigned.
		/// </summary>
		string[] _roles = new string[0];
		int _sortPriority;
		string _user = String.Empty;

		#region Constructors
		public PasswordListItemViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public PasswordListItemViewController (NSCoder coder) : base (coder)
		{
		}

		public PasswordListItemViewController (Connection connection) : base(AppkitConstants.PasswordListItemViewControllerId, NSBundle.MainBundle)
		{
			_connection = connection;
		}
		#endregion

		#region Outlets
		[Outlet]
		Client.Controls.RDMPasswordView passwordView { get; set; }

		[Outlet]
		NSTabView tabView { get; set; }

		[Outlet]
		NSTabViewItem tpRoles { get; set; }

		[Outlet]
		NSTableView tvRoles { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tabView != null) {
				tabView.Dispose ();
				tabView = null;
			}

			if (passwordView != null) {
				passwordView.Dispose ();
				passwordView = null;
			}

			if (tpRoles != null) {
				tpRoles.Dispose ();
				tpRoles = null;
			}

			if (tvRoles != null) {
				tvRoles.Dispose ();
				tvRoles = null;
			}
		}
		#endregion

		public new PasswordListItemView View => (PasswordListItemView)base.View;

		[Export("description")]
		public string Description {
            get { return _description; }
            set
			{
				WillChangeValue(nameof(Description));
				_description = value;
				DidChangeValue(nameof(Description));
			}
		}

		[Export("domain")]
		public string Domain
		{
			get { return _domain; }
			set
			{
				WillChangeValue(nameof(Domain));
				_domain = value;
				DidChangeValue(nameof(Domain));
			}
		}

		[Export("host")]
		public string Host
		{
			get { return _host; }
			set
			{
				WillChangeValue(nameof(Host));
				_host = value;
				DidChangeValue(nameof(Host));
			}
		}

		[Export("expire")]
		public bool Expire
		{
			get { return _expire; }
			set
			{
				WillChangeValue(nameof(Expire));
				_expire = value;
				DidChangeValue(nameof(Expire));
			}
		}

		[Export("password")]
		public string Password
		{
            get { return _password; }
            set
            {
                WillChangeValue(nameof(Password));
                _password = value;
                DidChangeValue(nameof(Password));

                // Runs after DidChangeValue, so the OK button is rechecked against the value just
                // stored; the password field's binding updates continuously, so this happens on
                // each keystroke.
                UpdateOKButton();
            }
		}

		[Export("passwordExpiration")]
		public NSDate PasswordExpiration
		{
			get { return _passwordExpiration.ToNSDate(); }
			set
			{
				WillChangeValue(nameof(PasswordExpiration));
                _passwordExpiration = value.ToDateTime();
				DidChangeValue(nameof(PasswordExpiration));
			}
		}

		[Export("readOnly")]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				WillChangeValue(nameof(ReadOnly));
				_readOnly = value;
				DidChangeValue(nameof(ReadOnly));
			}
		}

		/// <summary>
		/// Not exported, so it cannot be a binding target; the roles table reads it directly
		/// through the data source instead.
		/// </summary>
		public string[] Roles {
			get { return _roles; }
			set
			{
				WillChangeValue(nameof(Roles));
				_roles = value;
				DidChangeValue(nameof(Roles));
			}
		}

		[Export("sortPriority")]
		public int SortPriority
		{
			get { return _sortPriority; }
			set
			{
				WillChangeValue(nameof(SortPriority));
				_sortPriority = value;
				DidChangeValue(nameof(SortPriority));
			}			
		}

		[Export("user")]
		public string User
		{
			get { return _user; }
			set
			{
				WillChangeValue(nameof(User));
				_user = value;
				DidChangeValue(nameof(User));

				UpdateOKButton();
			}
		}

		public override void ViewDidLoad()
		{
			View.TouchConnection = _connection;
			
			// The data source holds this controller and reads Roles on each request, so a reload
			// shows whatever array Roles currently holds.
			tvRoles.DataSource = new RoleDataSouce(this);
			passwordView.ShowToggleButton = true;
			passwordView.ShowOptionButton = true;
			// The continuous-update option pushes every edit into Password as it is typed, not
			// only when editing ends.
			passwordView.TextField.Bind("value", this, nameof(Password), NSDictionary.FromObjectAndKey(NSNumber.FromInt32(1), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));
			// The negate transformer inverts ReadOnly, so the field is enabled only while ReadOnly
			// is false.
			passwordView.TextField.Bind("enabled", this, nameof(ReadOnly), NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));

            // Role support is checked once, when the view loads; the tab is removed rather than
            // hidden, so it cannot return later in the controller's life.
            if (!ConnectionManager.DataSource.Security.IsRoleSupported)
            {
	            tabView.Remove(tpRoles);
            }

            UpdateOKButton();
		}

		private void UpdateOKButton()
        {
            // DialogHost can be null while the controller is not hosted in a dialog, and then the
            // check is skipped.
            if (DialogHost != null)
            {
	            // OK is enabled when at least one of User or Password has non-whitespace text,
	            // e.g. User "  " with Password "" disables it, and User "admin" enables it.
	            DialogHost.OKButton.Enabled = (!string.IsNullOrWhiteSpace(User) || !string.IsNullOrWhiteSpace(Password));
            }
        }

		#region Actions
		[Action("butRolesClick:")]
		void BrowseRoles(NSObject sender)
		{
			SecurityRoleBrowserViewController vc = new SecurityRoleBrowserViewController(Roles);

			// The browser sheet starts from the current Roles and returns its own list only when
			// the user confirms with OK.
			if (DialogHelper.RunSheetForController(vc) == DialogResult.OK)
			{
				// This assigns the backing field, so no change notification is raised for Roles;
				// the ReloadData below refreshes the table instead.
				_roles = vc.Roles;
			}
			this.tvRoles.ReloadData();
		}
		#endregion

		#region DataSource / Delegate

		class RoleDataSouce : NSTableViewDataSource
		{
			readonly PasswordListItemViewController _owner;

			public RoleDataSouce(PasswordListItemViewController owner)
			{
				_owner = owner;
			}

			public override NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// Each role is shown with every occurrence of TeamPassCore.RoleFlag removed, while
				// Roles itself keeps the flag.
				return new NSString(_owner.Roles[(long)row].Replace(TeamPassCore.RoleFlag, ""));
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return _owner.Roles.Length;
			}
		}
		#endregion

	}
}
