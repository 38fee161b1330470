using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedProxyTunnelViewController
	{
		/// <summary>The nib's connection status in its color, and the tunnel's source and destination.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var status = NSTextField.CreateLabel(string.Empty);
			status.Bind("value", this, "connectionStatus", ObjectHelper.NSDictionaryEmpty);
			status.Bind("textColor", this, "connectionStatusColor", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(status);

			foreach (var field in new[] { (UIResources.lblSource, "source"), (UIResources.lblSourcePort, "sourcePort"), (UIResources.lblDestination, "destination"), (UIResources.lblDestinationPort, "destinationPort") })
			{
				var label = NSTextField.CreateLabel(string.Empty);
				label.PlaceholderString = field.Item1;
				label.Bind("value", this, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(label);
			}
		}
	}
}
