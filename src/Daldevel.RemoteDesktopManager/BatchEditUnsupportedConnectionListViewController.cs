using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchEditUnsupportedConnectionListViewController")]
	public class BatchEditUnsupportedConnectionListViewController : BaseViewController
	{
		private readonly NSTextField messageLabel = new NSTextField();
		private readonly NSTextField entriesLabel = new NSTextField();

		public BatchEditUnsupportedConnectionListViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchEditUnsupportedConnectionListViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchEditUnsupportedConnectionListViewController(Connection[] connections) : base("BatchEditUnsupportedConnectionListViewController", NSBundle.MainBundle)
		{
			Connections = connections ?? new Connection[0];
		}

		/// <summary>The entries that will be skipped.</summary>
		public Connection[] Connections { get; private set; } = new Connection[0];

		/// <summary>One line per entry: its folder and name.</summary>
		public string EntriesText
		{
			get
			{
				return string.Join(Environment.NewLine, Connections.Where(c => c != null)
					.Select(c => string.IsNullOrEmpty(c.Group) ? c.Name : c.Group + "\\" + c.Name));
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			Title = UIResources.BatchEditUnsupportedConnectionList_Title;
			messageLabel.Editable = false;
			messageLabel.StringValue = UIResources.lblBatchEditUnsupportedEntries;
			entriesLabel.Editable = false;
			entriesLabel.StringValue = EntriesText;
			View.AddSubview(messageLabel);
			View.AddSubview(entriesLabel);
		}
	}
}
