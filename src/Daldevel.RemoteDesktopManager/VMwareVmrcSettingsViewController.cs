/*
 * Settings editor for the VMRC add-on that loads a VmrcConfiguration from the connection's add-on
 * XML properties, wraps it in a cached VmrcConfigurationModel and edits it through Cocoa bindings.
 * Once the nib loads, the password field is bound to the model, and changes to the console type or
 * the IsMKS flag pick which tab of the console settings tab view is shown and whether the
 * drop-down is visible. On OK, input is validated, the identifier the chosen console type does not
 * use is cleared, and the model is written back as XML. Disposal stops the key-value observation.
 */
using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The controller's descriptor constructor loads a nib by this registered name, and the
    /// constructors here only forward to the base class.
    /// </summary>
    [Register("VMwareVmrcSettingsView")]
    public class VMwareVmrcSettingsView : Client.BaseView
    {
        public VMwareVmrcSettingsView(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public VMwareVmrcSettingsView(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("VMwareVmrcSettingsViewController")]
    [EditorForAddOn(typeof(global::RemoteDesktopManager.AddOn.VMwareVmrcAddOn))]
    public partial class VMwareVmrcSettingsViewController : BaseSettingsViewController
    {
		private readonly ObservingHandler _ObservingHandler = new ObservingHandler();
		private RDMPasswordView _pvPassword;
		private NSTabView _tvConsoleSettings;

		public VMwareVmrcSettingsViewController(nint handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public VMwareVmrcSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public VMwareVmrcSettingsViewController(AddOnConnectionTypeDescriptor descriptor) : base(descriptor, "VMwareVmrcSettingsView", NSBundle.MainBundle)
        {
        }

		#region Properties

		private VmrcConfigurationModel _configuration;
		[Export("configurationModel")]
		public VmrcConfigurationModel ConfigurationModel
		{
			get
			{
				// The model is built once and cached, so the bindings, the observers and
				// OnBeforeOKClick all work on the same instance.
				if (_configuration == null)
				{
					VmrcConfiguration conf = null;
					if (!string.IsNullOrEmpty(ConnectionModel.Connection.AddOn.Properties))
					{
						conf = VmrcConfiguration.FromXml(ConnectionModel.Connection.AddOn.Properties);
					}

					// Falls back to a default configuration when the properties are empty or
					// FromXml yields null.
					if (conf == null)
					{
						conf = new VmrcConfiguration();
					}

					_configuration = new VmrcConfigurationModel(conf);
				}
				return _configuration;
			}
		}

		private bool _displayDropDown;
		[Export("displayDropDown")]
		private bool _DisplayDropDown
		{
			get
			{
				return _displayDropDown;
			}
			set
			{
				// The WillChangeValue and DidChangeValue calls around the store let anything bound
				// to "displayDropDown" see the new value.
				WillChangeValue("displayDropDown");
				_displayDropDown = value;
				DidChangeValue("displayDropDown");
			}
		}

		public new VMwareVmrcSettingsView View
		{
			get
			{
				// The cast throws if the loaded nib's root view is not a VMwareVmrcSettingsView.
				return (VMwareVmrcSettingsView)base.View;
			}
		}

		#endregion

		#region Overrides

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
            pvPassword.ShowOptionButton = true;
            pvPassword.ShowToggleButton = true;
            // The binding's key path goes through configurationModel, so it creates the cached
            // model on first access.
            pvPassword.TextField.Bind(new NSString("value"), this, "configurationModel.Configuration.VMware.Password", ObjectHelper.NSDictionaryEmpty);

			_ObservingHandler.StartObserving(this, "configurationModel.Configuration.VMware.IsMKS", NSKeyValueObservingOptions.New, _DisplayDropDown_ObserveValue);
			_ObservingHandler.StartObserving(this, "configurationModel.Configuration.VMware.VMWareConsole", NSKeyValueObservingOptions.New, _DisplayDropDown_ObserveValue);

			// The handler ignores its arguments, so calling it with nulls sets the initial tab and
			// drop-down state before any change arrives.
			_DisplayDropDown_ObserveValue(null, null, null);
		}

		public override bool OnBeforeOKClick()
		{
			// For example, a hostname "h" with an empty VMid, an empty VMName and PromptForVMName
			// true passes, but the same values with PromptForVMName false fail.
			if (string.IsNullOrEmpty(ConfigurationModel.Hostname) ||
				(string.IsNullOrEmpty(ConfigurationModel.VMid) && string.IsNullOrEmpty(ConfigurationModel.VMName) && ConfigurationModel.PromptForVMName == false)
			   )
			{
				LogManager.LogSilentError(Daldevel.RemoteDesktopManager.Properties.MsgResources.ServerNameAndVMNameVMIdIsRequired);

				return false;
			}

            // When the connection is not embedded, VMRC keeps only the name and
            // VirtualYouWorkstation keeps only the id. Embedded connections and other console
            // types keep both.
            if (ConfigurationModel.Configuration.VMWareConsole == VMWareConsoleType.VMRC)
            {
                if (!ConnectionModel.OpenEmbedded)
                {
                    ConfigurationModel.VMid = string.Empty;
                }
            }
            else if (ConfigurationModel.Configuration.VMWareConsole == VMWareConsoleType.VirtualYouWorkstation)
            {
                if (!ConnectionModel.OpenEmbedded)
                {
                    ConfigurationModel.VMName = string.Empty;
                }
            }

            // This runs after the clearing so that the stored XML leaves out the cleared
            // identifier.
            ConnectionModel.Connection.AddOn.Properties = ConfigurationModel.ToXml();

			return base.OnBeforeOKClick();
		}

		protected override void Dispose(bool disposing)
		{
			_ObservingHandler.Dispose();

			base.Dispose(disposing);
		}

		#endregion
		private void _DisplayDropDown_ObserveValue(string keyPath, NSObject ofObject, NSDictionary change)
		{
			// Tab and Independent display modes show the VMId tab and hide the drop-down, whatever
			// the console type is.
			if (ConnectionModel.Connection.DisplayMode == ConnectionDisplayMode.Tab ||
				ConnectionModel.Connection.DisplayMode == ConnectionDisplayMode.Independent)
			{
				_SwitchToTab(ConsoleTab.VMId);
				_DisplayDropDown = false;
			}
			else
            {
                _DisplayDropDown = true;
                switch(ConfigurationModel.Configuration.VMWareConsole)
                {
                    case VMWareConsoleType.VMRC:
			            _SwitchToTab(ConsoleTab.VMName);
                        break;
                    case VMWareConsoleType.VirtualYouWorkstation:
                        _SwitchToTab(ConsoleTab.VMId);
                        break;
                    default:
			            _SwitchToTab(ConsoleTab.Unsupported);
                        break;
                }
			}
		}

		private void _SwitchToTab(ConsoleTab consoleTab)
		{
			// The enum value is used directly as the tab index, so the tab order in the nib must
			// match ConsoleTab.
			tvConsoleSettings.SelectAt((int)consoleTab);
		}

		[Outlet]
		private RDMPasswordView pvPassword
		{
			get
			{
				return _pvPassword;
			}
			set
			{
				_pvPassword = value;
			}
		}

		[Outlet]
		private NSTabView tvConsoleSettings
		{
			get
			{
				return _tvConsoleSettings;
			}
			set
			{
				_tvConsoleSettings = value;
			}
		}

		private void ReleaseDesignerOutlets()
		{
			// Each outlet is disposed and then set to null, and the null checks make a repeated
			// call do nothing.
			if (pvPassword != null)
			{
				pvPassword.Dispose();
				pvPassword = null;
			}

			if (tvConsoleSettings != null)
			{
				tvConsoleSettings.Dispose();
				tvConsoleSettings = null;
			}
		}

		public enum ConsoleTab
		{
            /// <summary>
            /// These values are tab indices from 0 to 2 that _SwitchToTab passes to the tab view.
            /// </summary>
            Unsupported = 0,
            VMName = 1,
			VMId = 2
		}
    }
}
