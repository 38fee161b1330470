/*
 * Dialog controller that lists a given array of safes in a table and records the name of the row
 * the user selects. The array is passed to the constructor. After the nib loads, the controller
 * attaches a nested data source that reports one row per safe. It also attaches a nested delegate
 * that builds each cell and stores the chosen name in the controller's private field, readable
 * through SafeName.
 */
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using AppKit;
using System;
using Core.Graphics;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectCyberArkSafeViewController")]
	public class SelectCyberArkSafeViewController : BaseViewController
	{
		/// <summary>
		/// Only set by the array constructor; instances created from a handle or coder leave it
		/// null.
		/// </summary>
		private readonly CyberArkSafe[] _safes;
		private String _safeName;
		public string SafeName
		{
			get { return this._safeName; }
		}

		[Outlet]
		private HeaderView hvHeaderView { get; set; }

		[Outlet]
		private NSTableView tvSafeView { get; set; }

		public SelectCyberArkSafeViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public SelectCyberArkSafeViewController (NSCoder coder) : base (coder)
		{
		}

		public SelectCyberArkSafeViewController (CyberArkSafe[] safes) : base ("SelectCyberArkSafeView", NSBundle.MainBundle)
		{
			this._safes = safes;
		}

		public new SelectCyberArkSafeView View
		{
			get
			{
				return (SelectCyberArkSafeView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			this.hvHeaderView.Title = BusinessResources.CredentialResolverConnectionType_CyberArk;
			this.hvHeaderView.Image = ImageResources.CredentialCyberArkLarge;

			foreach (var safe in this._safes)
			{
				this.tvSafeView.Delegate = new _LocalTableViewDelegate(this);
				this.tvSafeView.DataSource = new _LocalTableViewDataSource(this);
			}
		}

		void ReleaseDesignerOutlets()
		{
			if (this.hvHeaderView != null)
			{
				this.hvHeaderView.Dispose();
				this.hvHeaderView = null;
			}

			if (this.tvSafeView != null)
			{
				this.tvSafeView.Dispose();
				this.tvSafeView = null;
			}
		}

		private class _LocalTableViewDataSource : NSTableViewDataSource
		{
			private readonly SelectCyberArkSafeViewController parent;

			public _LocalTableViewDataSource(SelectCyberArkSafeViewController parent)
			{
				this.parent = parent;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return this.parent._safes.Count();
			}
		}

		private class _LocalTableViewDelegate : NSTableViewDelegate
		{
			private readonly SelectCyberArkSafeViewController parent;

			public _LocalTableViewDelegate(SelectCyberArkSafeViewController parent)
			{
				this.parent = parent;
			}

			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				NSTextField view = null;

				if (this.parent._safes.Count() > 0)
				{
					// Reuses a cell registered under the "MyView" identifier when the table has
					// one. Otherwise it builds a borderless, non-editable, non-selectable text
					// field tagged with that identifier so later calls can reuse it.
					view = (NSTextField)tableView.MakeView("MyView", this);

					if (view == null)
					{
						view = new NSTextField();
						view.Identifier = "MyView";
						view.BackgroundColor = NSColor.Clear;
						view.Bordered = false;
						view.Selectable = false;
						view.Editable = false;
					}

					// Columns are chosen by title: the "Description" column shows the safe's
					// description, and every other column shows its name.
					if (tableColumn.Title == "Description")
					{
						view.StringValue = this.parent._safes[(int)row].Description;
					}
					else
					{
						view.StringValue = this.parent._safes[(int)row].SafeName;
					}
				}

				return view;
			}

			public override bool ShouldSelectRow(NSTableView tableView, nint row)
			{
				// Approving the selection records that row's safe name, so SafeName holds the last
				// row the table asked to select. Returning true lets every row be selected.
				var safeName = this.parent._safes[(int)row].SafeName;
				this.parent._safeName = safeName;

				return true;
			}
		}
	}
}
