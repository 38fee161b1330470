using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SortEntriesViewController")]
	public class SortEntriesViewController : BaseViewController
	{
		#region Fields

		/// <summary>The most entries the dialog sorts at once.</summary>
		public const int MaxConnections = 500;

		private int _selectedIndex = -1;

		#endregion

		#region Constructors

		public SortEntriesViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SortEntriesViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>Sorts the entries in the folder of the group entry; without a group entry, the given entries.</summary>
		public SortEntriesViewController(Connection[] connections, Connection groupConnection) : base("SortEntriesViewController", NSBundle.MainBundle)
		{
			IEnumerable<Connection> entries = connections ?? new Connection[0];

			if (groupConnection != null)
			{
				var folder = groupConnection.Group ?? string.Empty;
				var loaded = PrivateConnectionManager.IsCurrent ? PrivateConnectionManager.Connections : ConnectionManager.Connections;
				entries = (loaded ?? new Connection[0]).Where(c => c != null && c != groupConnection && c.ConnectionType != ConnectionType.Group
					&& string.Equals(c.Group ?? string.Empty, folder, StringComparison.OrdinalIgnoreCase));
			}

			Connections = entries.Where(c => c != null)
				.OrderBy(c => c.SortPriority)
				.ThenBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase)
				.ToList();
		}

		#endregion

		#region Properties

		/// <summary>The entries in the order they will show.</summary>
		public List<Connection> Connections { get; private set; } = new List<Connection>();

		/// <summary>The names of the entries in their order: the rows of the table.</summary>
		[Export("names")]
		public string[] Names
		{
			get { return Connections.Select(c => c.Name).ToArray(); }
		}

		/// <summary>True when there are too many entries to sort here.</summary>
		public bool ConnectionsOverflow
		{
			get { return Connections.Count > MaxConnections; }
		}

		/// <summary>The row of the selected entry; -1 when none is selected.</summary>
		[Export("selectedIndex")]
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				WillChangeValue("selectedIndex");
				_selectedIndex = value;
				DidChangeValue("selectedIndex");
			}
		}

		#endregion

		#region Actions

		[Action("butUp_Click:")]
		private void ButUp_Click(NSObject sender)
		{
			Move(-1);
		}

		[Action("butDown_Click:")]
		private void ButDown_Click(NSObject sender)
		{
			Move(1);
		}

		[Action("butSortByName_Click:")]
		private void ButSortByName_Click(NSObject sender)
		{
			WillChangeValue("names");
			Connections = Connections.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
			DidChangeValue("names");
			SelectedIndex = -1;
		}

		#endregion

		#region Methods

		/// <summary>The table of the entries, whose selected row is the selected index, and the Up, Down and Sort by name buttons.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var entries = new NSTableView();
			var names = new NSTableColumn("name");
			entries.AddColumn(names);
			names.Bind("value", this, "names", ObjectHelper.NSDictionaryEmpty);
			entries.SelectionDidChange += (sender, e) => SelectedIndex = (int)entries.SelectedRow;
			// the table fills the view above a row of the buttons
			const int buttonWidth = 120, buttonHeight = 32;
			var bounds = View.Bounds;
			View.AddSubview(new NSScrollView(new CGRect(0, buttonHeight, bounds.Width, Math.Max(0, (double)bounds.Height - buttonHeight)))
			{
				DocumentView = entries,
				HasVerticalScroller = true,
				AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable,
			});
			var x = 0;
			foreach (var button in new[] { (UIResources.butUp, "butUp_Click:"), (UIResources.butDown, "butDown_Click:"), (UIResources.butSortByName, "butSortByName_Click:") })
			{
				View.AddSubview(new NSButton { Title = button.Item1, Action = new ObjCRuntime.Selector(button.Item2), Target = this, Frame = new CGRect(x, 0, buttonWidth, buttonHeight), AutoresizingMask = NSViewResizingMask.MaxYMargin });
				x += buttonWidth;
			}
		}

		/// <summary>Saves the order: each entry whose place changed gets its new sort priority.</summary>
		public override bool OnBeforeOKClick()
		{
			var dataSource = PrivateConnectionManager.IsCurrent ? PrivateConnectionManager.PrivateDataSource : ConnectionManager.DataSource;
			if (dataSource == null)
			{
				return true;
			}

			dataSource.BeginBatch();
			try
			{
				for (var i = 0; i < Connections.Count; i++)
				{
					var connection = Connections[i];
					if (connection.SortPriority == i)
					{
						continue;
					}

					var original = connection.Clone(true, true);
					connection.SortPriority = i;
					ConnectionManager.SaveConnection(connection, original, dataSource);
				}
			}
			finally
			{
				dataSource.EndBatch();
			}

			return true;
		}

		private void Move(int offset)
		{
			var target = SelectedIndex + offset;
			if (SelectedIndex < 0 || SelectedIndex >= Connections.Count || target < 0 || target >= Connections.Count)
			{
				return;
			}

			var connection = Connections[SelectedIndex];
			WillChangeValue("names");
			Connections.RemoveAt(SelectedIndex);
			Connections.Insert(target, connection);
			DidChangeValue("names");
			SelectedIndex = target;
		}

		#endregion
	}
}
