using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PlayListOrderEditorViewController")]
	public class PlayListOrderEditorViewController : BaseViewController
	{
		#region Fields

		private int _selectedIndex = -1;

		#endregion

		#region Constructors

		public PlayListOrderEditorViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PlayListOrderEditorViewController(NSCoder coder) : base(coder)
		{
		}

		public PlayListOrderEditorViewController(List<Connection> connections) : base("PlayListOrderEditorView", NSBundle.MainBundle)
		{
			Connections = connections ?? new List<Connection>();
		}

		#endregion

		#region Properties

		/// <summary>The entries in their play order.</summary>
		public List<Connection> Connections { get; private set; } = new List<Connection>();

		/// <summary>The row of the selected entry; -1 when none is selected.</summary>
		[Export("selectedIndex")]
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				WillChangeValue("selectedIndex");
				WillChangeValue("selectionIndexes");
				_selectedIndex = value;
				DidChangeValue("selectionIndexes");
				DidChangeValue("selectedIndex");
			}
		}

		/// <summary>The names of the entries, in their play order, that the list shows.</summary>
		[Export("names")]
		private NSArray Names => NSArray.FromStrings(Connections.Select(c => c.Name).ToArray());

		/// <summary>The list's selected row: the selected entry's.</summary>
		[Export("selectionIndexes")]
		private NSIndexSet SelectionIndexes
		{
			get { return SelectedIndex < 0 ? new NSIndexSet() : new NSIndexSet(SelectedIndex); }
			set { SelectedIndex = value == null || value.Count == 0 ? -1 : (int)value.FirstIndex; }
		}

		#endregion

		#region Actions

		/// <summary>The nib's list of the entries and its Up and Down buttons.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var table = new NSTableView();
			var name = new NSTableColumn("Name");
			table.AddColumn(name);
			name.Bind("value", this, "names", ObjectHelper.NSDictionaryEmpty);
			table.Bind("selectionIndexes", this, "selectionIndexes", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(table);
			View.AddSubview(new NSButton { Title = UIResources.butUp, Action = new Selector("butUp_Click:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butDown, Action = new Selector("butDown_Click:"), Target = this });
		}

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

		#endregion

		#region Methods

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
