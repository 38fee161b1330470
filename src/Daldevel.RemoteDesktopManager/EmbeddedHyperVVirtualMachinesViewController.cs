using System.Text;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	public class EmbeddedHyperVVirtualMachinesViewController : BaseEmbeddedViewController
	{
		private readonly Connection _hyperVConnection;

		public EmbeddedHyperVVirtualMachinesViewController(Connection connection)
			: base((Business.Connectors.Results.EmbeddedConnectionResult)null)
		{
			_hyperVConnection = connection;
			Connection = connection;
			if (connection != null)
			{
				Text = connection.Name;
			}
		}

		public override void LoadView()
		{
			View = new BaseView();

			var scrollView = new NSScrollView
			{
				Frame = View.Frame,
				AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable,
				HasVerticalScroller = true
			};

			var textView = new NSTextView
			{
				Frame = View.Frame,
				AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable,
				Editable = false,
				RichText = false,
				Value = Describe(_hyperVConnection)
			};

			scrollView.DocumentView = textView;
			View.AddSubview(scrollView);
		}

		private static string Describe(Connection connection)
		{
			var text = new StringBuilder();
			if (connection == null || connection.HyperV == null)
			{
				return string.Empty;
			}

			var hyperV = connection.HyperV;
			text.AppendLine("Host: " + (string.IsNullOrEmpty(hyperV.Host) ? connection.Url : hyperV.Host));
			if (!string.IsNullOrEmpty(hyperV.UserName))
			{
				text.AppendLine("User: " + hyperV.UserName);
			}
			if (!string.IsNullOrEmpty(hyperV.MachineName))
			{
				text.AppendLine("Virtual machine: " + hyperV.MachineName);
			}
			else if (!string.IsNullOrEmpty(hyperV.MachineID))
			{
				text.AppendLine("Virtual machine ID: " + hyperV.MachineID);
			}
			else
			{
				text.AppendLine("Virtual machines: host console");
			}
			return text.ToString();
		}
	}
}
