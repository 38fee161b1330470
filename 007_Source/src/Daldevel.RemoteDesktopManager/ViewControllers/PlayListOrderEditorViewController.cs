using System;
using System.Collections.Generic;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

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
			Connections = new List<Connection>(connections ?? new List<Connection>());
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
			Connections.RemoveAt(SelectedIndex);
			Connections.Insert(target, connection);
			SelectedIndex = target;
		}

		#endregion
	}
}
