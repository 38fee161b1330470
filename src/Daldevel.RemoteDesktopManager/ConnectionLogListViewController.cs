using System;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionLogListViewController")]
	public class ConnectionLogListViewController : BaseViewController
	{
		private NSArray _logs = new NSArray();

		#region Constructors

		public ConnectionLogListViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionLogListViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionLogListViewController(Connection connection) : base(nameof(ConnectionLogListViewController), NSBundle.MainBundle)
		{
			Connection = connection;
		}

		#endregion

		public Connection Connection { get; private set; }

		/// <summary>The log lines (ConnectionLogEntityModel), for the table's array controller.</summary>
		[Export("logs")]
		public NSArray Logs
		{
			get { return _logs; }
			private set
			{
				WillChangeValue("logs");
				_logs = value ?? new NSArray();
				DidChangeValue("logs");
			}
		}

		/// <summary>Reads the opened sessions of the entry from the current data source's log.</summary>
		public void LoadData()
		{
			var dataSource = ConnectionManager.DataSource;
			if (Connection == null || dataSource == null)
			{
				Logs = new NSArray();
				return;
			}

			var entities = dataSource.Log.GetOpenedConnectionInfo(Connection.ID) ?? new ConnectionLogEntity[0];
			Logs = NSArray.FromNSObjects(entities
				.OrderByDescending(e => e.StartDateTime ?? DateTime.MinValue)
				.Select(e => (NSObject)new ConnectionLogEntityModel(e))
				.ToArray());
		}
	}
}
