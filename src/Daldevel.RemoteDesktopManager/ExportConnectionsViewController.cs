using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using CoreGraphics;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ExportConnectionsViewController")]
	public class ExportConnectionsViewController : BaseViewController
	{
		private readonly List<Connection> connections = new List<Connection>();
		private readonly HashSet<Connection> excluded = new HashSet<Connection>();

		#region Constructors

		public ExportConnectionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ExportConnectionsViewController(NSCoder coder) : base(coder)
		{
		}

		public ExportConnectionsViewController(ConnectionExportType exportType) : base(nameof(ExportConnectionsViewController), NSBundle.MainBundle)
		{
			ExportType = exportType;
		}

		#endregion

		public ConnectionExportType ExportType { get; private set; }

		/// <summary>The entries kept for the export (all those loaded, unless unchecked); null before any is loaded.</summary>
		public Connection[] MainConnections
		{
			get
			{
				if (connections.Count == 0)
				{
					return null;
				}

				return connections.Where(c => !excluded.Contains(c)).ToArray();
			}
		}

		/// <summary>The entries offered, all checked.</summary>
		public void LoadConnections(Connection[] connections)
		{
			this.connections.Clear();
			excluded.Clear();

			if (connections != null)
			{
				this.connections.AddRange(connections.Where(c => c != null));
			}
		}

		/// <summary>A box for each entry offered, checked; unchecked, the entry is left out.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var top = View.Bounds.Height;
			foreach (var connection in connections)
			{
				var check = new NSButton { Title = connection.Name, State = NSCellStateValue.On };
				check.SetButtonType(NSButtonType.Switch);
				check.SizeToFit();
				top -= check.Frame.Height;
				check.SetFrameOrigin(new CGPoint(0, top));
				check.Activated += (sender, e) =>
				{
					if (check.State == NSCellStateValue.On)
					{
						excluded.Remove(connection);
					}
					else
					{
						excluded.Add(connection);
					}
				};
				View.AddSubview(check);
			}
		}

		/// <summary>OK needs an entry kept.</summary>
		public override bool OnBeforeOKClick()
		{
			var kept = MainConnections;
			if (kept == null || kept.Length == 0)
			{
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
