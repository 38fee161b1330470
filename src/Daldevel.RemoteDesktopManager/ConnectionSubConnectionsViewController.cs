using System;
using System.Linq;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionSubConnectionsViewController")]
	public class ConnectionSubConnectionsViewController : ConnectionModelViewController
	{
		/// <summary>How the pane shows the sub-entries.</summary>
		public enum SubConnectionView
		{
			/// <summary>The list of the sub-entries, read only.</summary>
			Default,
		}

		#region Constructors

		public ConnectionSubConnectionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionSubConnectionsViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionSubConnectionsViewController(SubConnectionView view) : base("ConnectionSubConnectionsView")
		{
			Mode = view;
		}

		#endregion

		#region Outlets

		[Outlet]
		NSTextView tvSubConnections { get; set; }

		#endregion

		public SubConnectionView Mode { get; private set; }

		/// <summary>
		/// The sub-entries of the current entry; none when no entry is shown.
		/// </summary>
		public Connection[] SubConnections { get; private set; } = new Connection[0];

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (tvSubConnections != null)
			{
				tvSubConnections.Editable = false;
			}

			ShowSubConnections();
		}

		protected override void ConnectionDidChange()
		{
			base.ConnectionDidChange();
			ShowSubConnections();
		}

		private void ShowSubConnections()
		{
			var connection = ConnectionModel != null ? ConnectionModel.Connection : null;
			SubConnections = connection != null && connection.Children != null ? connection.Children.Where(c => c != null).ToArray() : new Connection[0];

			if (tvSubConnections != null)
			{
				tvSubConnections.Value = string.Join(Environment.NewLine, SubConnections.Select(c => c.Name));
			}
		}
	}
}
