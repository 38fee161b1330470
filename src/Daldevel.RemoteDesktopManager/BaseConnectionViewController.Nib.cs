using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	public partial class BaseConnectionViewController
	{
		/// <summary>Binding option that shows a control while the key is true.</summary>
		protected static readonly NSDictionary ShownWhen = new NSDictionary(AppkitConstants.NSValueTransformerNameBindingOption, AppkitConstants.NSNegateBooleanTransformerName);

		/// <summary>The general page nib's popup of the display modes, the monitor field (enabled as the mode allows) and the unsupported mode's note, following the keys the page exports.</summary>
		protected NSView[] DisplayModeControls()
		{
			var displayModes = NibPopups.Popup(this, "availableDisplayModes", ConnectionModel, "DisplayModeValue");
			var monitor = new NSTextField { PlaceholderString = UIResources.gbMonitors };
			monitor.Bind("value", ConnectionModel, "DisplayMonitor", ObjectHelper.NSDictionaryEmpty);
			monitor.Bind("enabled", this, "displayMonitorEnabled", ObjectHelper.NSDictionaryEmpty);
			var unsupported = new NSTextField { StringValue = UIResources.lblUnsupportedDisplayMode, Editable = false };
			unsupported.Bind("hidden", this, "unsupportedDisplayMode", ShownWhen);
			return new NSView[] { displayModes, monitor, unsupported };
		}

		/// <summary>The general page nib's private vault search field, shown for the private vault source.</summary>
		protected NSTextField PrivateVaultSearchField()
		{
			var search = new NSTextField { PlaceholderString = UIResources.lblPrivateVaultSearchString };
			search.Bind("value", ConnectionModel, "CredentialPrivateVaultSearchString", ObjectHelper.NSDictionaryEmpty);
			search.Bind("hidden", this, "privateVaultSearch", ShownWhen);
			return search;
		}
	}
}
