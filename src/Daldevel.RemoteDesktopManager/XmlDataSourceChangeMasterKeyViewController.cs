using System;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("XmlDataSourceChangeMasterKeyViewController")]
	public class XmlDataSourceChangeMasterKeyViewController : BaseViewController
	{
		private string _masterKey;
		private string _confirmMasterKey;

		#region Constructors

		public XmlDataSourceChangeMasterKeyViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public XmlDataSourceChangeMasterKeyViewController(NSCoder coder) : base(coder)
		{
		}

		public XmlDataSourceChangeMasterKeyViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public XmlDataSourceChangeMasterKeyViewController() : base(nameof(XmlDataSourceChangeMasterKeyViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("masterKey")]
		public string MasterKey
		{
			get { return _masterKey; }
			set
			{
				WillChangeValue("masterKey");
				_masterKey = value;
				DidChangeValue("masterKey");
			}
		}

		[Export("confirmMasterKey")]
		public string ConfirmMasterKey
		{
			get { return _confirmMasterKey; }
			set
			{
				WillChangeValue("confirmMasterKey");
				_confirmMasterKey = value;
				DidChangeValue("confirmMasterKey");
			}
		}

		/// <summary>The secure fields of the key and of its confirmation.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			foreach (var field in new[] { (UIResources.lblMasterKey, "masterKey"), (UIResources.lblConfirmMasterKey, "confirmMasterKey") })
			{
				var secureField = new NSSecureTextField { PlaceholderString = field.Item1 };
				secureField.Bind("value", this, field.Item2, ObjectHelper.NSDictionaryEmpty);
				View.AddSubview(secureField);
			}
		}

		/// <summary>
		/// The key must be typed the same twice.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (!string.Equals(MasterKey ?? string.Empty, ConfirmMasterKey ?? string.Empty, StringComparison.Ordinal))
			{
				Kernel.UIService.ShowValidationMessage(MsgResources.TheConfirmedPasswordDoesNotMatch);
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
