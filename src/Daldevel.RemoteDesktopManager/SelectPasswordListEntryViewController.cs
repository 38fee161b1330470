/*
 * Shows an array of password list entries in a two-column table inside a dialog and exposes the
 * selected entry through CurrentItem. The nested data source reads the controller's items array by
 * row and paints expired entries in red. The OK button is enabled only while a row is selected,
 * and the check is repeated on every selection change. The view class is an empty registered
 * container.
 */
using System;
using AppKit;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectPasswordListEntryView")]
    public class SelectPasswordListEntryView : Client.BaseView
    {
        #region Constructors
        public SelectPasswordListEntryView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SelectPasswordListEntryView(NSCoder coder) : base(coder)
        {
        }
        #endregion

        void ReleaseDesignerOutlets()
        {
        }
    }

    [Register("SelectPasswordListEntryViewController")]
    public class SelectPasswordListEntryViewController : Client.BaseViewController
    {
	    /// <summary>
	    /// Set only by the array constructor; the other constructors leave it null.
	    /// </summary>
	    readonly PasswordListItem[] _items;

	    #region Constructors
	    public SelectPasswordListEntryViewController(IntPtr handle) : base(handle)
	    {
        }

        [Export("initWithCoder:")]
	    public SelectPasswordListEntryViewController(NSCoder coder) : base(coder)
	    {
        }
	    
	    public SelectPasswordListEntryViewController() : base(AppkitConstants.SelectPasswordListEntryViewControllerId, NSBundle.MainBundle)
	    {
        }

	    public SelectPasswordListEntryViewController(PasswordListItem[] items) : this()
	    {
		    _items = items;
	    }
        #endregion

        #region Outlets
        [Outlet]
        NSTableView tvPasswordList { get; set; }

        void ReleaseDesignerOutlets()
        {
	        if (tvPasswordList != null)
	        {
		        tvPasswordList.Dispose();
		        tvPasswordList = null;
	        }
        }
        #endregion

        #region Actions
        #endregion

        #region Properties
        public PasswordListItem CurrentItem
	    {
		    get
		    {
			    // With no selected row there is no current item, which keeps the OK button
			    // disabled.
			    if (tvPasswordList.SelectedRowCount == 0) return null;

			    // The selected row number indexes _items directly, so table rows must stay in the
			    // same order as the array.
			    return _items[(long) tvPasswordList.SelectedRow];
		    }
	    }

        new public SelectPasswordListEntryView View => (SelectPasswordListEntryView)base.View;
        #endregion

        public override void ViewDidLoad ()
		{
			tvPasswordList.DataSource = new DataSource(this);
			tvPasswordList.SelectionDidChange += TvPasswordList_SelectionDidChange;
			tvPasswordList.ReloadData();

			UpdateOKButton();
		}

        private void UpdateOKButton()
        {
            // CurrentItem depends on the table's selection, so this is called after the data
            // source is attached in ViewDidLoad and again on each selection change.
            DialogHost.OKButton.Enabled = CurrentItem != null;
        }

        private void TvPasswordList_SelectionDidChange(object sender, EventArgs e)
        {
	        UpdateOKButton();
        }

		#region CustomConnectionDataSouce
		class DataSource : NSTableViewDataSource
		{
			readonly SelectPasswordListEntryViewController _owner;

			public DataSource(SelectPasswordListEntryViewController owner)
			{
				_owner = owner;
			}

			public override NSObject GetObjectValue (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var node = _owner._items[(long)row];

				// An entry counts as expired only when Expire is set, a date is present and that
				// date is already past; for example, an entry that expired yesterday with Expire
				// on turns red.
				if (node.Expire && node.ExpirationDateTime != null && node.ExpirationDateTime < DateTime.Now)
				{
					((NSTextFieldCell)tableColumn.DataCell).TextColor = NSColor.Red;
				}
				else
				{
					((NSTextFieldCell)tableColumn.DataCell).TextColor = NSColor.ControlText;
				}

				// Only the table's first column shows the user name; every other column shows the
				// description.
				if (tableColumn == tableView.TableColumns()[0])
				{
					var value = node.User;

					// A null or empty value is shown as an empty cell, since an NSString is always
					// returned.
					if (string.IsNullOrEmpty(value))
					{
						return new NSString(string.Empty);
					}

					return new NSString(value);
				}
				else
				{
					var value = node.Description;

					if (string.IsNullOrEmpty(value))
					{
						return new NSString(string.Empty);
					}

					return new NSString(value);
				}
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return _owner._items.Length;
			}
		}
        #endregion
    }
}
