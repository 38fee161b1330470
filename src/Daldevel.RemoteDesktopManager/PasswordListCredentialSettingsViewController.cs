/*
 * Lets the user view, add, edit and remove the password-list entries of a connection's
 * credentials. All entries live in _itemCache, while _filteredList holds the subset shown in the
 * table, built by a text filter and, for non-administrators, a role check. The nested data source
 * reads rows from _filteredList by index. Typing in the filter restarts a 250 ms timer whose
 * callback rebuilds the rows on the UI thread. Add, edit, remove and changes to the sort priority
 * re-sort through SortItems, and on OK the cache is written back to the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using AppKit;
using Client;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Daldevel.Utils;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PasswordListCredentialSettingsViewController")]
	[EditorForTypeDescriptor(typeof(PasswordListResolverConnectionTypeDescriptor))]
	public class PasswordListCredentialSettingsViewController : BaseSettingsViewController
	{
		#region Fields
		/// <summary>
		/// Key names shared by the Export attributes and the button bindings, so both sides must
		/// stay in step.
		/// </summary>
		private const string EnableAddKey = "enableAdd";
		private const string EnableEditKey = "enableEdit";
		private const string EnableDeleteKey = "enableDelete";
		private const string FilterKey = "filter";

		private ActionBar _abActions;
		private NSTableView _tvPasswordList;
		private Connection _connection;
		private bool _isDeleteEnabled;
		private bool _isEditEnabled;
        /// <summary>
        /// Rows of the table in display order; every row index coming from the table, for selection
        /// or the data source, indexes this list, not _itemCache.
        /// </summary>
        private readonly List<PasswordListItem> _filteredList = new List<PasswordListItem>();
        private readonly Timer _timer = new Timer(250); // 250 milliseconds / a quarter of a second

        private string _filter;
		private IDisposable _observing;

		/// <summary>
		/// Full set of entries being edited, including ones hidden by the filter or by roles; this
		/// is what OnBeforeOKClick saves.
		/// </summary>
		private readonly List<PasswordListItem> _itemCache = new List<PasswordListItem>();

		#endregion

		#region Constructors

		public PasswordListCredentialSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PasswordListCredentialSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public PasswordListCredentialSettingsViewController(IConnectionTypeDescriptor descriptor) : base(descriptor, nameof(PasswordListCredentialSettingsViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		#region Properties

		[Outlet]
		ActionBar abActions
		{
			get => _abActions;
			set => _abActions = value;
		}

		[Outlet]
		NSTableView tvPasswordList
		{
			get => _tvPasswordList;
			set => _tvPasswordList = value;
		}

		#endregion

		#region Properties

		[Export(EnableAddKey)]
		public bool EnableAdd => IsEditable;

		[Export(EnableEditKey)]
		public bool EnableEdit
		{
            get => _isEditEnabled;
		    set
		    {
		        // Will/DidChangeValue around the assignment let the button bound to this key pick
		        // up the new enabled state.
		        WillChangeValue(EnableEditKey);
                _isEditEnabled = value;
                DidChangeValue(EnableEditKey);
            }
		}

		[Export(EnableDeleteKey)]
		private bool EnableDelete
		{
		    get => _isDeleteEnabled;
		    set
		    {
		        WillChangeValue(EnableDeleteKey);
                _isDeleteEnabled = value;
                DidChangeValue(EnableDeleteKey);
            }
		}

		[Export(FilterKey)]
		string Filter
		{
		    get => _filter;
		    set
		    {
		        WillChangeValue(FilterKey);
                _filter = value;
                // Stop then Start restarts the countdown, so typing several characters quickly
                // causes a single refresh 250 ms after the last change.
                _timer.Stop();
                _timer.Start();
		        DidChangeValue(FilterKey);
            }
		}

		public new PasswordListCredentialSettingsView View => (PasswordListCredentialSettingsView)base.View;

		#endregion

		#region Methods

		void ReleaseDesignerOutlets()
		{
			if (tvPasswordList != null)
			{
				tvPasswordList.Dispose();
				tvPasswordList = null;
			}

			if (abActions != null)
			{
				abActions.Dispose();
				abActions = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				// _observing is assigned in ViewDidLoad; disposing it ends the sort-priority
				// observation.
				_observing.Dispose();
			}
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// A change of the credentials' sort priority re-sorts and re-filters the visible rows.
			_observing = AddObserver("ConnectionModel.Credentials.PasswordListSortPriority", NSKeyValueObservingOptions.New, _ => SortItems());

			LoadConnectionInControls(ConnectionModel.Connection);
		}

		public override void LoadConnectionInControls(Connection connection)
		{
			_connection = connection;

			if (connection.Credentials.PasswordList != null)
			{
				// Appends the connection's entries to the cache; a null list leaves the cache as
				// it is.
				_itemCache.AddRange(connection.Credentials.PasswordList);
			}

			RefreshPasswordList();

			var btAddItem = abActions.AddActionButton((sender, e) =>
			{
				using (var itemView = new PasswordListItemViewController(_connection))
				{
					if (DialogHelper.RunSheetForController(itemView) == System.Windows.Forms.DialogResult.OK)
					{
						// When Expire is off, the expiration date is still filled in, with the
						// current time.
						var newPasswordListItem = new PasswordListItem
						{
							Host = itemView.Host,
							User = itemView.User,
							Domain = itemView.Domain,
							Password = itemView.Password,
							Expire = itemView.Expire,
							ExpirationDateTime = itemView.Expire ? itemView.PasswordExpiration.ToDateTime() : DateTime.Now,
							Description = itemView.Description,
							Roles = itemView.Roles,
                            SortPriority = itemView.SortPriority,
						};

						// New entries go into the cache; SortItems then decides whether they
						// appear under the current filter and roles.
						_itemCache.Add(newPasswordListItem);

						SortItems();
						_tvPasswordList.ReloadData();
					}
				}
			}, NSImage.ImageNamed(AppkitConstants.NSImageNameAddTemplate), UIResources.butAdd);

			var btRemoveItem = abActions.AddActionButton((sender, e) =>
			{
				// SelectedRow indexes the filtered rows, so the entry removed is the one the user
				// sees; the remove button is enabled only with a selection and IsEditable.
				var selectedItem = _filteredList[(int)_tvPasswordList.SelectedRow];

				_itemCache.Remove(selectedItem);

				SortItems();
				_tvPasswordList.ReloadData();
			}, NSImage.ImageNamed(AppkitConstants.NSImageNameRemoveTemplate), UIResources.butRemove);

			var btEditItem = abActions.AddActionButton(ButEditItemTouchUpInside, NSImage.ImageNamed("NSActionTemplate"), UIResources.butEdit);

			// Each button's enabled state is bound to the matching exported property.
			btAddItem.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, EnableAddKey, ObjectHelper.NSDictionaryEmpty);
			btRemoveItem.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, EnableDeleteKey, ObjectHelper.NSDictionaryEmpty);
			btEditItem.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, EnableEditKey, ObjectHelper.NSDictionaryEmpty);

			_tvPasswordList.DataSource = new TabelViewDataSource(this);
			_tvPasswordList.DoubleClick += ButEditItemTouchUpInside;

			_timer.Elapsed += _timer_Elapsed;

			_tvPasswordList.SelectionDidChange += OnSelectionDidChange;

			// Called once with no sender to set the initial edit and delete state before any
			// selection happens.
			OnSelectionDidChange(null, null);
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			// An empty cache is saved as null rather than as an empty array.
			ConnectionModel.Connection.Credentials.PasswordList = _itemCache.Count < 1 ? null : _itemCache.ToArray();

			return true;
		}

		public void RefreshPasswordList()
		{
			_filteredList.Clear();

			if (_itemCache != null)
			{
				// Keeps the cache's order; administrators see every entry that passes the text
				// filter, while others also need CheckUserRoles.
				var filtered = _itemCache.Where(ApplyFilter);
				var enumerable = filtered as PasswordListItem[] ?? filtered.ToArray();
				if (enumerable.Any())
				{
					if (SecurityService.IsAdministrator)
					{
						_filteredList.AddRange(enumerable);
					}
					else
					{
						_filteredList.AddRange(enumerable.Where(CheckUserRoles));
					}
				}
			}

			_tvPasswordList.ReloadData();
		}

	    void ButEditItemTouchUpInside(object sender, EventArgs e)
	    {
	        if (_tvPasswordList.SelectedRows.Count == 0)
	            return;

	        using (var itemView = new PasswordListItemViewController(_connection))
	        {
	            // Non-editable settings still open the sheet, read-only, which is why edit stays
	            // enabled while delete does not.
	            itemView.ReadOnly = !IsEditable;

	            var passwordListItem = _filteredList[(int)_tvPasswordList.SelectedRow];

	            itemView.Host = passwordListItem.Host;
	            itemView.User = passwordListItem.User;
	            itemView.Domain = passwordListItem.Domain;
	            itemView.Password = passwordListItem.Password;
	            itemView.Expire = passwordListItem.Expire;
	            // An entry without an expiration date shows the current time in the picker.
	            itemView.PasswordExpiration = !passwordListItem.ExpirationDateTime.HasValue ? DateTime.Now.ToNSDate() : passwordListItem.ExpirationDateTime.Value.ToNSDate();
	            itemView.Description = passwordListItem.Description;
                itemView.Roles = _filteredList[(int)_tvPasswordList.SelectedRow].Roles;
				itemView.SortPriority = passwordListItem.SortPriority;

				if (DialogHelper.RunSheetForController(itemView) == System.Windows.Forms.DialogResult.OK)
	            {
	                // The changes are written onto the selected entry, then SortItems rebuilds the
	                // visible rows from the cache.
	                passwordListItem.Host = itemView.Host;
	                passwordListItem.User = itemView.User;
	                passwordListItem.Domain = itemView.Domain;
	                passwordListItem.Password = itemView.Password;
	                passwordListItem.Expire = itemView.Expire;
	                passwordListItem.ExpirationDateTime = itemView.Expire ? itemView.PasswordExpiration.ToDateTime() : DateTime.Now;
	                passwordListItem.Description = itemView.Description;

                    passwordListItem.Roles = itemView.Roles;
                    passwordListItem.SortPriority = itemView.SortPriority;

                    SortItems();

	                _tvPasswordList.ReloadData();
	            }
	        }
	    }

		void SortItems()
		{
			// Sorts a copy of the whole cache by the credentials' sort priority, then applies the
			// same filter and role rules as RefreshPasswordList.
			var sorted = PasswordListHelper.SortPasswordListItems(_itemCache.ToArray(), (PasswordListSortPriority)ConnectionModel.Credentials.PasswordListSortPriority.Value);

			_filteredList.Clear();
			_filteredList.AddRange(SecurityService.IsAdministrator ? sorted.Where(ApplyFilter) : sorted.Where(ApplyFilter).Where(CheckUserRoles));

			_tvPasswordList.ReloadData();
		}

		private void OnSelectionDidChange(object sender, EventArgs e)
		{
			EnableEdit = _tvPasswordList.SelectedRowCount > 0;
			EnableDelete = _tvPasswordList.SelectedRowCount > 0 && IsEditable;
		}

		void _timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopped first because the timer repeats by default; Elapsed is raised on a
			// thread-pool thread, so the refresh goes through UIService.Invoke.
			_timer.Stop();
			UIService.Invoke(() => RefreshPasswordList());
		}


		bool ApplyFilter(PasswordListItem item)
		{
			// Case-insensitive substring match on User or Description only. For example, filter
			// "adm" keeps user "Admin", but not an entry whose only match is in Host. A null or
			// empty filter keeps everything.
			if (!string.IsNullOrEmpty(_filter))
			{
				return item.User.NullToEmpty().ToLower().Contains(_filter.ToLower()) ||
				       item.Description.NullToEmpty().ToLower().Contains(_filter.ToLower());
			}

			return true;
		}

		bool CheckUserRoles(PasswordListItem item)
		{
			// Entries without roles are visible to everyone; otherwise SecurityRoleService decides
			// from the current user's id and name.
			if (item.Roles != null && item.Roles.Length != 0)
			{
				return SecurityRoleService.UserHasRole(item.Roles, SecurityService.UserInfoIDValue, SecurityService.CurrentLoggedUserName);
			}

			return true;
		}

		#endregion

		#region TableView Data Source

		/// <summary>
		/// Serves the table from the controller's _filteredList, so row numbers match the list used
		/// for selection.
		/// </summary>
		class TabelViewDataSource : NSTableViewDataSource
		{
			readonly PasswordListCredentialSettingsViewController _ctx;

			public TabelViewDataSource(PasswordListCredentialSettingsViewController ctx)
			{
				_ctx = ctx;
			}

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var item = _ctx._filteredList[(int)row];

				// The column's shared data cell is recoloured before each value is returned: red
				// for an expiring entry whose date has passed, normal control text otherwise.
				if (item.Expire && item.ExpirationDateTime.HasValue && item.ExpirationDateTime < DateTime.Now)
				{
					((NSTextFieldCell)tableColumn.DataCell).TextColor = NSColor.Red;
				}
				else
				{
					((NSTextFieldCell)tableColumn.DataCell).TextColor = NSColor.ControlText;
				}

				var value = string.Empty;

				// Columns are matched by identifier; any other identifier shows an empty string,
				// and null values also become empty.
				switch (tableColumn.Identifier)
				{
					case "Host":
					{
						value = item.Host;
					}
					break;
					case "User":
					{
						value = item.User;
					}
					break;
					case "Description":
					{
						value = item.Description;
					}
					break;
				}

				return new NSString(value.NullToEmpty());
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return _ctx._filteredList.Count;
			}
		}

		#endregion
	}
}
