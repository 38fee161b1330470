using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionOverrideViewController")]
	public class ConnectionOverrideViewController : BaseViewController
	{
		#region Constructors

		public ConnectionOverrideViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionOverrideViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionOverrideViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ConnectionOverrideViewController(BaseConnectionOverride connectionOverride, Connection connection, ConnectionOverrideMode connectionOverrideMode) : base(nameof(ConnectionOverrideViewController), NSBundle.MainBundle)
		{
			ConnectionOverride = connectionOverride;
			Connection = connection;
			ConnectionOverrideMode = connectionOverrideMode;
			if (connectionOverride != null)
			{
				_host = connectionOverride.Host ?? string.Empty;
				_userName = connectionOverride.UserName ?? string.Empty;
				_domain = connectionOverride.Domain ?? string.Empty;
				_password = connection == null ? string.Empty : EncryptionManager.DecryptBasic(connectionOverride.SafePassword, connection.ID.ToString()) ?? string.Empty;
			}
		}

		#endregion

		private string _host = string.Empty;
		private string _userName = string.Empty;
		private string _domain = string.Empty;
		private string _password = string.Empty;

		public BaseConnectionOverride ConnectionOverride { get; set; }

		public Connection Connection { get; set; }

		public ConnectionOverrideMode ConnectionOverrideMode { get; set; }

		/// <summary>The page of the overridable settings of the entry's type; null when the type has none.</summary>
		public BaseOverrideController OverrideSettingsController { get; private set; }

		[Export("host")]
		public string Host
		{
			get { return _host; }
			set
			{
				WillChangeValue("host");
				_host = value ?? string.Empty;
				DidChangeValue("host");
			}
		}

		[Export("userName")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				WillChangeValue("userName");
				_userName = value ?? string.Empty;
				DidChangeValue("userName");
			}
		}

		[Export("domain")]
		public string Domain
		{
			get { return _domain; }
			set
			{
				WillChangeValue("domain");
				_domain = value ?? string.Empty;
				DidChangeValue("domain");
			}
		}

		[Export("password")]
		public string Password
		{
			get { return _password; }
			set
			{
				WillChangeValue("password");
				_password = value ?? string.Empty;
				DidChangeValue("password");
			}
		}

		/// <summary>The fields of the host, user name, domain and password, and the page of the entry's type.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			foreach (var field in new[] { ("host", UIResources.lblHost), ("userName", UIResources.lblUserName), ("domain", UIResources.lblDomainName), ("password", UIResources.lblPassword) })
			{
				var textField = field.Item1 == "password" ? new NSSecureTextField() : new NSTextField();
				textField.PlaceholderString = field.Item2;
				textField.Bind("value", this, field.Item1, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(textField);
			}

			OverrideSettingsController = CreateOverrideSettingsController();
			if (OverrideSettingsController != null)
			{
				AddChildViewController(OverrideSettingsController);
				View.AddSubview(OverrideSettingsController.View);
			}
		}

		/// <summary>The page of the entry's type checks its values; the override is then made of the values typed.</summary>
		public override bool OnBeforeOKClick()
		{
			if (OverrideSettingsController != null && !OverrideSettingsController.OnBeforeOKClick())
			{
				return false;
			}

			var edited = ConnectionOverride != null ? ConnectionOverride.Clone() : new BaseConnectionOverride();
			edited.Host = Host;
			edited.UserName = UserName;
			edited.Domain = Domain;
			edited.SafePassword = string.IsNullOrEmpty(Password) || Connection == null ? string.Empty : EncryptionManager.EncryptBasic(Password, Connection.ID.ToString());
			ConnectionOverride = edited;
			return true;
		}

		/// <summary>The page marked [OverrideSettingsViewForTypeDescriptor] for the descriptor of the entry's type.</summary>
		private BaseOverrideController CreateOverrideSettingsController()
		{
			var descriptor = Connection == null ? null : ConnectionTypeManager.Find(Connection);
			if (descriptor == null)
			{
				return null;
			}

			var pageType = typeof(ConnectionOverrideViewController).Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract
				&& typeof(BaseOverrideController).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
				&& t.GetCustomAttributes(typeof(OverrideSettingsViewForTypeDescriptorAttribute), false).Cast<OverrideSettingsViewForTypeDescriptorAttribute>().Any(a => a.DescriptorType == descriptor.GetType()));
			return pageType == null ? null : (BaseOverrideController)Activator.CreateInstance(pageType);
		}
	}
}
