using AppKit;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	public partial class HyperVConnectionSettingsViewController
	{
		/// <summary>The nib's host field with Browse, the choice of the machine (console, by name, by ID) with its name and ID fields, and Create an RDP Hyper-V session.</summary>
		public override void LoadView()
		{
			base.LoadView();

			foreach (var field in new[] { (UIResources.lblHost, "Host", HyperVMode.Console), (UIResources.lblMachineName, "MachineName", HyperVMode.ByName), (UIResources.lblMachineId, "MachineID", HyperVMode.ByID) })
			{
				var textField = new NSTextField { PlaceholderString = field.Item1 };
				textField.Bind("value", ConnectionModel.HyperV, field.Item2, ObjectHelper.NSDictionaryEmpty);
				if (field.Item3 != HyperVMode.Console)
				{
					// the name and the ID are typed for the choice of the machine that reads them
					textField.Bind("enabled", this, "mode", NSDictionary.FromObjectAndKey(new Client.IsEqualToTransformer((int)field.Item3), Client.AppkitConstants.NSValueTransformerBindingOption));
				}

				View.AddSubview(textField);
			}

			var mode = new NSPopUpButton();
			mode.AddItems(new[] { UIResources.lblConsole, UIResources.lblByName, UIResources.lblById });
			mode.Bind("selectedIndex", this, "mode", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(mode);
			View.AddSubview(new NSButton { Title = UIResources.butBrowse, Action = new Selector("butBrowseClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butCreateHyperVSession, Action = new Selector("butCreateNewRDPHyperVSesssionClick:"), Target = this });
		}
	}
}
