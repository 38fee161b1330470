using System;
using System.Linq;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("EmbeddedGlobalLogListView")]
	public class EmbeddedGlobalLogListView : BaseEmbeddedViewController
	{
		private NSArray logs = new NSArray();

		public EmbeddedGlobalLogListView(IntPtr handle)
			: base(handle)
		{
		}

		public EmbeddedGlobalLogListView()
			: base((EmbeddedConnectionResult)null, (string)null)
		{
		}

		/// <summary>The log lines (ConnectionLogEntityModel), for the table's array controller.</summary>
		[Export("logs")]
		public NSArray Logs
		{
			get { return logs; }
			private set
			{
				WillChangeValue("logs");
				logs = value ?? new NSArray();
				DidChangeValue("logs");
			}
		}

		public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
		{
			var result = base.Setup(connection, openConnectionMode);
			Text = "Global log";
			LoadData();
			return result;
		}

		/// <summary>Reads the log of the current data source.</summary>
		public void LoadData()
		{
			var dataSource = ConnectionManager.DataSource;
			if (dataSource == null)
			{
				Logs = new NSArray();
				return;
			}

			var entities = dataSource.Log.GetOpenedConnections() ?? new ConnectionLogEntity[0];
			Logs = NSArray.FromNSObjects(entities
				.OrderByDescending(e => e.StartDateTime ?? DateTime.MinValue)
				.Select(e => (NSObject)new ConnectionLogEntityModel(e))
				.ToArray());
		}
	}
}
