using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class EmbeddedSshTerminalTunnelViewController
	{
		/// <summary>The nib's connection status in its color, and the port forward's mode, source and destination.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var status = NSTextField.CreateLabel(string.Empty);
			status.Bind("value", this, "connectionStatusMessage", ObjectHelper.NSDictionaryEmpty);
			status.Bind("textColor", this, "connectionStatusColor", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(status);

			var mode = new NSPopUpButton();
			mode.AddItems(new[] { UIResources.lblLocal, UIResources.lblRemote, UIResources.lblDynamic });
			mode.Bind("selectedIndex", this, "portForward.Mode", ObjectHelper.NSDictionaryEmpty);
			gbPortForward.ContentView.AddSubview(mode);
			foreach (var field in new[] { (UIResources.lblSource, "Source"), (UIResources.lblSourcePort, "SourcePort"), (UIResources.lblDestination, "Destination"), (UIResources.lblDestinationPort, "DestinationPort") })
			{
				var label = NSTextField.CreateLabel(string.Empty);
				label.PlaceholderString = field.Item1;
				label.Bind("value", this, "portForward." + field.Item2, ObjectHelper.NSDictionaryEmpty);
				gbPortForward.ContentView.AddSubview(label);
			}
		}
	}
}
