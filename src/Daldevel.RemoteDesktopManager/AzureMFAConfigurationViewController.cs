using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AzureMFAConfigurationViewController")]
	public class AzureMFAConfigurationViewController : BaseViewController
	{
		private bool _canConfigureLater;
		private string _phone;
		private string _extension;
		private string _countryCode;
		private string _azureMFAMode;

		#region Constructors

		public AzureMFAConfigurationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AzureMFAConfigurationViewController(NSCoder coder) : base(coder)
		{
		}

		public AzureMFAConfigurationViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public AzureMFAConfigurationViewController(bool canConfigureLater) : base(nameof(AzureMFAConfigurationViewController), NSBundle.MainBundle)
		{
			CanConfigureLater = canConfigureLater;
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

		[Export("phone")]
		public string Phone
		{
			get { return _phone; }
			set
			{
				WillChangeValue("phone");
				_phone = value;
				DidChangeValue("phone");
			}
		}

		[Export("extension")]
		public string Extension
		{
			get { return _extension; }
			set
			{
				WillChangeValue("extension");
				_extension = value;
				DidChangeValue("extension");
			}
		}

		[Export("countryCode")]
		public string CountryCode
		{
			get { return _countryCode; }
			set
			{
				WillChangeValue("countryCode");
				_countryCode = value;
				DidChangeValue("countryCode");
			}
		}

		[Export("azureMFAMode")]
		public string AzureMFAMode
		{
			get { return _azureMFAMode; }
			set
			{
				WillChangeValue("azureMFAMode");
				_azureMFAMode = value;
				DidChangeValue("azureMFAMode");
			}
		}

		public override bool OnBeforeOKClick()
		{
			return CanConfigureLater || !string.IsNullOrWhiteSpace(Phone);
		}
	}
}
