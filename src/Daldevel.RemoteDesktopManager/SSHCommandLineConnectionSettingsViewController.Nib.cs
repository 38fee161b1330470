using AppKit;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SSHCommandLineConnectionSettingsViewController
	{
		/// <summary>The nib's command line field.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var commandLine = new NSTextField { PlaceholderString = UIResources.lblCommandLine };
			commandLine.Bind("value", ConnectionModel, "CommandLine", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(commandLine);
		}
	}
}
