using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public class BaseSecurityManagementViewController : BaseViewController
	{
		private SimpleArrayModel _listModel;
		private ColumnBinding[] _columnBindings = new ColumnBinding[0];

		public BaseSecurityManagementViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BaseSecurityManagementViewController(NSCoder coder)
			: base(coder)
		{
		}

		public BaseSecurityManagementViewController(string nibName, NSBundle bundle, SecurityManagementViewController parent)
			: base(nibName, bundle)
		{
			Parent = parent;
		}

		/// <summary>
		/// The security management window that shows this tab.
		/// </summary>
		public SecurityManagementViewController Parent { get; private set; }

		private Managers.ISecurityManager _securityManager;

		/// <summary>
		/// The security of the current data source, as the tab reads and changes it.
		/// </summary>
		protected Managers.ISecurityManager SecurityManager
		{
			get { return _securityManager ?? (_securityManager = Managers.SecurityManager.DefaultManager); }
			set { _securityManager = value; }
		}

		/// <summary>
		/// The tab's array controller (its outlet in the subclass).
		/// </summary>
		protected virtual NSArrayController arrayList
		{
			get { return null; }
		}

		/// <summary>
		/// The tab's table (its outlet in the subclass).
		/// </summary>
		protected virtual NSTableView tableViewList
		{
			get { return null; }
		}

		/// <summary>
		/// The rows shown; the array controller's content follows it.
		/// </summary>
		[Export("ListModel")]
		public SimpleArrayModel ListModel
		{
			get { return _listModel; }
			set
			{
				WillChangeValue("ListModel");
				_listModel = value;
				DidChangeValue("ListModel");

				if (arrayList != null && value != null)
				{
					arrayList.Content = value.ContentArray;
				}
			}
		}

		/// <summary>
		/// The columns of the table, each bound to a property of the rows.
		/// </summary>
		public ColumnBinding[] ColumnBindings
		{
			get { return _columnBindings; }
			set
			{
				_columnBindings = value ?? new ColumnBinding[0];

				var table = tableViewList;
				if (table == null)
				{
					return;
				}

				foreach (var column in table.TableColumns())
				{
					table.RemoveColumn(column);
				}

				foreach (var binding in _columnBindings)
				{
					var column = new NSTableColumn(binding.Name) { Title = binding.HeaderText ?? string.Empty, Width = binding.Width };
					if (arrayList != null && !string.IsNullOrEmpty(binding.DataPropertyName))
					{
						column.Bind((NSString)"value", arrayList, "arrangedObjects." + binding.DataPropertyName, null);
					}

					table.AddColumn(column);
				}
			}
		}

		/// <summary>
		/// Reloads the rows from the data source (its cache first when <paramref name="forceRefresh"/>).
		/// </summary>
		public virtual void RefreshDataList(bool forceRefresh = false)
		{
		}
	}
}
