using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DuoConfigurationViewController")]
	public class DuoConfigurationViewController : BaseViewController
	{
		private bool _canConfigureLater;
		private string _accountName;
		private string _key;

		#region Constructors

		public DuoConfigurationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DuoConfigurationViewController(NSCoder coder) : base(coder)
		{
		}

		public DuoConfigurationViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public DuoConfigurationViewController(bool canConfigureLater, BaseConnectionDataSource dataSource, TwoFactorUsageMode usageMode, ISecurityManager manager) : base(nameof(DuoConfigurationViewController), NSBundle.MainBundle)
		{
			CanConfigureLater = canConfigureLater;
			DataSource = dataSource;
			UsageMode = usageMode;
			Manager = manager;
		}

		#endregion

		[Export("canConfigureLater")]
		public bool CanConfigureLater
		{
			get { return _canConfigureLater; }
			set
			{
				WillChangeValue("canConfigureLater");
				_canConfigureLater = value;
				DidChangeValue("canConfigureLater");
			}
		}

		public BaseConnectionDataSource DataSource { get; set; }

		public TwoFactorUsageMode UsageMode { get; set; }

		public ISecurityManager Manager { get; set; }

		[Export("accountName")]
		public string AccountName
		{
			get { return _accountName; }
			set
			{
				WillChangeValue("accountName");
				_accountName = value;
				DidChangeValue("accountName");
			}
		}

		[Export("key")]
		public string Key
		{
			get { return _key; }
			set
			{
				WillChangeValue("key");
				_key = value;
				DidChangeValue("key");
			}
		}

		public override bool OnBeforeOKClick()
		{
			return CanConfigureLater || !string.IsNullOrWhiteSpace(AccountName);
		}
	}
}
