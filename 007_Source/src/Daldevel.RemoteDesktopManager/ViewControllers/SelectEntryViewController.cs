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
	}
}
