using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Client.Scaffolds
{
	public class ConnectionListViewModel
	{
		public const string NameColumn = "NameTextColumn";
		public const string HostColumn = "HostTextColumn";
		public const string GroupColumn = "GroupTextColumn";
		public const string ImageColumn = "ImageColumn";

		private static readonly ColumnBinding[] Columns_ =
		{
			new ColumnBinding { Name = "Image", HeaderText = string.Empty, DataPropertyName = ImageColumn, Width = 20 },
			new ColumnBinding { Name = "Name", HeaderText = "Name", DataPropertyName = NameColumn, Width = 200 },
			new ColumnBinding { Name = "Host", HeaderText = "Host", DataPropertyName = HostColumn, Width = 150 },
			new ColumnBinding { Name = "Group", HeaderText = "Folder", DataPropertyName = GroupColumn, Width = 150 },
		};

		private readonly List list = new List();

		public ConnectionListViewModel()
		{
			AllowCredentials = true;
			AllowGroups = false;
			Group = true;
			UseOptionFilter = true;
			AllowOpenConnectionInReadOnly = true;
			ConnectionColumns = new List<string> { "Image", "Name", "Host" };
		}

		public event EventHandler<RenameListItemEventArgs> ListItemRenamed;

		#region Options

		/// <summary>
		/// Credential entries are listed.
		/// </summary>
		public bool AllowCredentials { get; set; }

		/// <summary>
		/// Folder entries are listed as rows.
		/// </summary>
		public bool AllowGroups { get; set; }

		/// <summary>
		/// Rows are put in their folder.
		/// </summary>
		public bool Group { get; set; }

		/// <summary>
		/// Sub-entries (entries held by another one) are left out.
		/// </summary>
		public bool IgnoreSubConnection { get; set; }

		/// <summary>
		/// A sub-entry's text names its parent first.
		/// </summary>
		public bool ShowSubConnectionParentName { get; set; }

		/// <summary>
		/// The user's option of listing credential entries in the navigation applies.
		/// </summary>
		public bool UseOptionFilter { get; set; }

		public bool ReadOnly { get; set; }

		public bool AllowOpenConnectionInReadOnly { get; set; }

		/// <summary>
		/// The folder the list was loaded for (empty: all).
		/// </summary>
		public string LoadedGroup { get; set; }

		#endregion

		#region Columns

		public IEnumerable<ColumnBinding> AvailableColumns
		{
			get { return Columns_; }
		}

		/// <summary>
		/// The names of the columns shown, in order.
		/// </summary>
		public List<string> ConnectionColumns { get; private set; }

		#endregion

		public List List
		{
			get { return list; }
		}

		/// <summary>
		/// Makes the rows of the entries that pass the options (in their folder when grouped), sorted by folder and name;
		/// a folder entry gives its folder, empty or not; the list stays the same object, which the navigation's tree
		/// controller is bound to.
		/// </summary>
		public void LoadConnectionList(Connection[] connections)
		{
			var newList = new List();
			var groups = new Dictionary<string, ListGroup>(StringComparer.OrdinalIgnoreCase);

			var shown = (connections ?? new Connection[0])
				.Where(c => c != null && Accepts(c))
				.OrderBy(c => c.GroupMain ?? string.Empty, StringComparer.OrdinalIgnoreCase)
				.ThenBy(c => c.Name ?? string.Empty, StringComparer.OrdinalIgnoreCase);

			foreach (var connection in shown)
			{
				var item = CreateItem(connection);

				if (!Group)
				{
					newList.Nodes.Add(item);
					continue;
				}

				var groupName = connection.GroupMain ?? string.Empty;
				ListGroup group;
				if (!groups.TryGetValue(groupName, out group))
				{
					group = new ListGroup(groupName);
					groups.Add(groupName, group);
					newList.Nodes.Add(group);
				}

				if (connection.ConnectionType != ConnectionType.Group || AllowGroups)
				{
					group.Items.Add(item);
				}
			}

			list.Load(newList.Nodes);
		}

		private bool Accepts(Connection connection)
		{
			if (connection.ConnectionType == ConnectionType.Group && !AllowGroups && !Group)
			{
				return false;
			}

			if (connection.ConnectionType == ConnectionType.Credential && !AllowCredentials)
			{
				return false;
			}

			if (connection.IsChild && IgnoreSubConnection)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(LoadedGroup)
				&& !string.Equals(connection.GroupMain, LoadedGroup, StringComparison.OrdinalIgnoreCase)
				&& (connection.GroupMain == null || !connection.GroupMain.StartsWith(LoadedGroup + "\\", StringComparison.OrdinalIgnoreCase)))
			{
				return false;
			}

			return true;
		}

		private ListItem CreateItem(Connection connection)
		{
			var text = connection.Name ?? string.Empty;
			if (ShowSubConnectionParentName && connection.IsChild && connection.Parent != null)
			{
				text = string.Format("{0} - {1}", connection.Parent.Name, text);
			}

			var item = new ListItem(text, connection, ImageManager.GetImageIndex(connection));
			item.SetSubItem(NameColumn, text);
			item.SetSubItem(HostColumn, connection.Host);
			item.SetSubItem(GroupColumn, connection.GroupMain);
			item.SetSubItem(ImageColumn, string.Empty);

			var oldText = text;
			item.TextChanged += (sender, e) =>
			{
				var args = new RenameListItemEventArgs(item, oldText);
				args.Cancel = string.IsNullOrWhiteSpace(item.Text);
				ListItemRenamed?.Invoke(this, args);

				if (!args.Cancel)
				{
					oldText = item.Text;
				}
			};

			return item;
		}
	}
}
