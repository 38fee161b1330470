/*
 * Edits the NoMachine add-on settings of a connection. The configuration is parsed lazily from the
 * add-on's XML Properties, and the dialog's OK button is enabled through a binding on its isValid
 * key. The XML is written back only when OK is accepted. Browsing for an .nxs file fills in the
 * profile according to the starting method.
 */
using System;
using System.IO;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager
{
	[Register("NoMachineSettingsViewController")]
	[EditorForAddOn(typeof(NoMachineAddOn))]
	public partial class NoMachineSettingsViewController : BaseSettingsViewController
	{
		#region Fields

		private NoMachineConfigurationModel _configurationModel;

		private readonly ObservingHandler _kvo = new ObservingHandler();

		#endregion

		#region Constructors

		public NoMachineSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public NoMachineSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public NoMachineSettingsViewController(AddOnConnectionTypeDescriptor descriptor) : base(descriptor, nameof(NoMachineSettingsViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		#region Properties

		[Export("configurationModel")]
		public NoMachineConfigurationModel ConfigurationModel
		{
			// When Properties is empty a default configuration is kept; otherwise the stored XML
			// is parsed, replacing the default built just before.
			get
			{
				if (_configurationModel == null)
				{
					_configurationModel = new NoMachineConfigurationModel(new NoMachineConfiguration());

					if (!string.IsNullOrEmpty(ConnectionModel.Connection.AddOn.Properties))
					{
						_configurationModel = new NoMachineConfigurationModel(NoMachineConfiguration.FromXml(ConnectionModel.Connection.AddOn.Properties));
					}
				}
				return _configurationModel;
			}
		}

		public new NoMachineSettingsView View => (NoMachineSettingsView)base.View;

		#endregion

		#region Methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (DialogHost != null)
			{
				// The OK button's enabled state follows ConfigurationModel.isValid, passed through
				// IsNotNullNorEmptyTransformer on the binding.
				DialogHost.OKButton.Bind(new NSString(AppkitConstants.NSEnabledBinding), this, "ConfigurationModel.isValid", NSDictionary.FromObjectAndKey(new IsNotNullNorEmptyTransformer(), AppkitConstants.NSValueTransformerBindingOption));
			}

			// Whenever the observed key reports a new value, the chosen profile and any embedded
			// profile bytes are cleared.
			_kvo.StartObserving(this, Constants.ConfigurationModel, NSKeyValueObservingOptions.New, (keyPath, ofObject, change) =>
			{
				ConfigurationModel.Profile = string.Empty;
				ConfigurationModel.Configuration.ProfileData = null;
			});

		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			ConnectionModel.Connection.AddOn.Properties = ConfigurationModel.ToXml();

			return true;
		}

		[Action("butBrowseClick:")]
		private void ButBrowseClick(NSObject sender)
		{
			NSError error;
			// Looks up the user's documents directory with the given relative URL. On success the
			// picker starts in its Config subfolder; on error the initial directory stays an empty
			// string.
			var url = NSFileManager.DefaultManager.GetUrl(NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User, new NSUrl("HKLM/Software/NoMachine/Workspace"), false, out error);

			var initialDirectory = string.Empty;
			if (error == null)
			{
				initialDirectory = Path.Combine(url.Path, "Config");
			}

			DialogHelper.ShowOpenPanel(new [] {"*.nxs"}, false, false, false, true, initialDirectory, (filenames) =>
			{
				// A cancelled panel, an empty name or a file that no longer exists changes
				// nothing; only the first selected name is used.
				if (filenames == null || filenames.Length < 1)
					return;

				var fileName = filenames[0];
				if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
					return;

				// LocalProfile keeps the full path to the file on disk. EmbeddedProfile stores the
				// bare name (/tmp/work.nxs gives work) and copies the file's bytes into the
				// configuration. Other starting methods ignore the selection.
				switch (ConfigurationModel.Configuration.StartingMethod)
				{
					case NoMachineConfiguration.StartingMethodType.LocalProfile:
					{
						ConfigurationModel.Profile = fileName;
					}
					break;
					case NoMachineConfiguration.StartingMethodType.EmbeddedProfile:
					{
						ConfigurationModel.Profile = Path.GetFileNameWithoutExtension(fileName);
						ConfigurationModel.Configuration.ProfileData = File.ReadAllBytes(fileName);
					}
					break;
				}
			}, false);

		}

		#endregion
	}
}
