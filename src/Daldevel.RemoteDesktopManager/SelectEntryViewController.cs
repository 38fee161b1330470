using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectEntryViewController")]
	public class SelectEntryViewController : BaseViewController
	{
		#region Constructors

		public SelectEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectEntryViewController() : base(nameof(SelectEntryViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		public Connection[] Connections { get; set; } = new Connection[0];

		public ITreeListNode[] SelectedNodes { get; set; } = new ITreeListNode[0];

		/// <summary>The entry the user picked; null when none.</summary>
		public Connection SelectedConnection
		{
			get { return SelectedNodes != null && SelectedNodes.Length > 0 ? SelectedNodes[0].Tag as Connection : null; }
		}

		public void LoadConnectionList(Connection[] connections)
		{
			Connections = connections ?? new Connection[0];
		}

		public override bool OnBeforeOKClick()
		{
			return SelectedConnection != null;
		}

		/// <summary>The table of the entries' names; the rows the user selects are the selected nodes.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var table = new NSTableView { DataSource = new NamesDataSource(this) };
			table.AddColumn(new NSTableColumn("name") { Title = Properties.UIResources.lblName });
			table.SelectionDidChange += (sender, e) =>
				SelectedNodes = table.SelectedRows.Select(row => (ITreeListNode)new TreeListNode { Tag = Connections[(int)row] }).ToArray();
			View.AddSubview(table);
		}

		private sealed class NamesDataSource : NSTableViewDataSource
		{
			private readonly SelectEntryViewController owner;

			public NamesDataSource(SelectEntryViewController owner)
			{
				this.owner = owner;
			}

			public override nint GetRowCount(NSTableView tableView) => owner.Connections.Length;

			public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => new NSString(owner.Connections[(int)row].Name);
		}
	}
}
