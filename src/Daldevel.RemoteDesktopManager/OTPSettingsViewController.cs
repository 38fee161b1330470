using System;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("OTPSettingsViewController")]
	public class OTPSettingsViewController : BaseViewController
	{
		private string _otpKey = string.Empty;
		private string _otpTimeStep = string.Empty;
		private string _otpCodeSize = string.Empty;
		private string _otpHashAlgorithm = string.Empty;
		private bool _allowSelectCredential = true;

		public OTPSettingsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public OTPSettingsViewController(NSCoder coder) : base(coder)
		{
		}

		public OTPSettingsViewController() : base("OTPSettingsView", NSBundle.MainBundle)
		{
		}

		[Export("OTPKey")]
		public string OTPKey
		{
			get { return _otpKey; }
			set { SetProperty(ref _otpKey, value, "OTPKey"); }
		}

		[Export("OTPTimeStep")]
		public string OTPTimeStep
		{
			get { return _otpTimeStep; }
			set { SetProperty(ref _otpTimeStep, value, "OTPTimeStep"); }
		}

		[Export("OTPCodeSize")]
		public string OTPCodeSize
		{
			get { return _otpCodeSize; }
			set { SetProperty(ref _otpCodeSize, value, "OTPCodeSize"); }
		}

		[Export("OTPHashAlgorithm")]
		public string OTPHashAlgorithm
		{
			get { return _otpHashAlgorithm; }
			set { SetProperty(ref _otpHashAlgorithm, value, "OTPHashAlgorithm"); }
		}

		/// <summary>The key may be read from a credential entry instead of typed.</summary>
		[Export("AllowSelectCredential")]
		public bool AllowSelectCredential
		{
			get { return _allowSelectCredential; }
			set
			{
				WillChangeValue("AllowSelectCredential");
				_allowSelectCredential = value;
				DidChangeValue("AllowSelectCredential");
			}
		}

		private void SetProperty(ref string field, string value, string key)
		{
			WillChangeValue(key);
			field = value ?? string.Empty;
			DidChangeValue(key);
		}
	}
}
