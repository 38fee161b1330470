using System;
using AppKit;
using Client;
using Client.Controls;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The general tab of a session editor: the host, port, user name and password fields, bound to the keys of the
	/// settings (of the entry's model) that the type's connector reads.
	/// </summary>
	public class HostCredentialsTabViewController : BaseSettingsViewController
	{
		private readonly Func<ConnectionModel, NSObject> _settings;
		private readonly string[] _keys;

		public HostCredentialsTabViewController(IConnectionTypeDescriptor descriptor, Func<ConnectionModel, NSObject> settings, string host, string port, string userName, string password)
			: base(descriptor, null, null)
		{
			_settings = settings;
			_keys = new[] { host, port, userName, password };
		}

		public override void LoadView()
		{
			var view = new BaseView();
			var settings = _settings(ConnectionModel);

			var host = new NSTextField { PlaceholderString = UIResources.lblHost };
			host.Bind("value", settings, _keys[0], ObjectHelper.NSDictionaryEmpty);

			var port = new PortSelectorView { DefaultPortLabel = (ConnectionTypeDescriptor as ConnectionTypeDescriptor)?.DefaultPort ?? 0 };
			port.Bind("value", settings, _keys[1], ObjectHelper.NSDictionaryEmpty);

			var userName = new NSTextField { PlaceholderString = UIResources.lblUserName };
			userName.Bind("value", settings, _keys[2], ObjectHelper.NSDictionaryEmpty);

			var password = new RDMPasswordView();
			password.TextField.Bind("value", settings, _keys[3], NSDictionary.FromObjectAndKey(NSNumber.FromBoolean(true), AppkitConstants.NSContinuouslyUpdatesValueBindingOption));

			view.AddSubview(host);
			view.AddSubview(port);
			view.AddSubview(userName);
			view.AddSubview(password);
			View = view;
		}
	}
}
