using System;
using System.Collections.Generic;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionDetailViewController")]
	public class ConnectionDetailViewController : ConnectionModelViewController
	{
		#region Constructors

		public ConnectionDetailViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionDetailViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionDetailViewController() : base("ConnectionDetailView")
		{
		}

		#endregion

		#region Outlets

		[Outlet]
		NSTextView tvDetails { get; set; }

		#endregion

		/// <summary>
		/// The lines shown for the current entry.
		/// </summary>
		public string DetailText { get; private set; } = string.Empty;

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (tvDetails != null)
			{
				tvDetails.Editable = false;
			}

			ShowDetails();
		}

		protected override void ConnectionDidChange()
		{
			base.ConnectionDidChange();
			ShowDetails();
		}

		private void ShowDetails()
		{
			var connection = ConnectionModel != null ? ConnectionModel.Connection : null;
			DetailText = connection != null ? BuildDetails(connection) : string.Empty;

			if (tvDetails != null)
			{
				tvDetails.Value = DetailText;
			}
		}

		/// <summary>
		/// One "label: value" line for each detail the entry has.
		/// </summary>
		public static string BuildDetails(Connection connection)
		{
			var lines = new List<string>();
			Action<string, string> add = (label, value) =>
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					lines.Add(string.Format("{0}: {1}", label, value.Trim()));
				}
			};

			add(UIResources.lblName, connection.Name);
			add(UIResources.lblType, connection.ConnectionType.ToString());
			add(UIResources.lblHost, connection.Host);

			return string.Join(Environment.NewLine, lines);
		}
	}
}
