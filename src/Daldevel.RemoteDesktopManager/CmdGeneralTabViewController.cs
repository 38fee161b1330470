using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("CmdGeneralTabViewController")]
	public class CmdGeneralTabViewController : BaseSettingsViewController
	{
		public CmdGeneralTabViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public CmdGeneralTabViewController(NSCoder coder) : base(coder)
		{
		}

		public CmdGeneralTabViewController(IConnectionTypeDescriptor descriptor)
			: base(descriptor, "CmdGeneralTabView", NSBundle.MainBundle)
		{
		}

		/// <summary>The nib's command line and working directory fields (the directory unless the default one is used), and the boxes of how the command runs.</summary>
		public override void LoadView()
		{
			base.LoadView();

			var commandLine = new NSTextField { PlaceholderString = UIResources.lblCommandLine };
			commandLine.Bind("value", ConnectionModel, "CommandLine", ObjectHelper.NSDictionaryEmpty);
			var directory = new NSTextField { PlaceholderString = UIResources.lblWorkingDirectory };
			directory.Bind("value", ConnectionModel, "CommandLineWorkingDirectory", ObjectHelper.NSDictionaryEmpty);
			directory.Bind("enabled", ConnectionModel, "Cmd.UseDefaultWorkingDirectory", NSDictionary.FromObjectAndKey(AppkitConstants.NSNegateBooleanTransformerName, AppkitConstants.NSValueTransformerNameBindingOption));
			View.AddSubview(commandLine);
			View.AddSubview(directory);
			foreach (var (title, key) in new[] { (UIResources.lblUseDefaultWorkingDirectory, "Cmd.UseDefaultWorkingDirectory"), (UIResources.lblWaitForApplicationToExit, "CommandLineWaitForApplicationToExit"), (UIResources.lblUseShellExecute, "Cmd.UseShellExecute") })
			{
				var box = new NSButton { Title = title };
				box.SetButtonType(NSButtonType.Switch);
				box.Bind("value", ConnectionModel, key, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(box);
			}
		}
	}
}
