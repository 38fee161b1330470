using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectExportModeViewController")]
	public class SelectExportModeViewController : BaseViewController
	{
		private bool _includeCredentials;
		private string _masterKey;

		#region Constructors

		public SelectExportModeViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectExportModeViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectExportModeViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectExportModeViewController() : base(nameof(SelectExportModeViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("includeCredentials")]
		public bool IncludeCredentials
		{
			get { return _includeCredentials; }
			set
			{
				WillChangeValue("includeCredentials");
				_includeCredentials = value;
				DidChangeValue("includeCredentials");
			}
		}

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

		public Action<string> Done { get; set; }

		/// <summary>The Include credentials box and the secure field of the master key.</summary>
		public override void LoadView()
		{
			base.LoadView();
			var includeCredentials = new NSButton { Title = UIResources.lblIncludeCredentials };
			includeCredentials.SetButtonType(NSButtonType.Switch);
			includeCredentials.Bind("value", this, "includeCredentials", ObjectHelper.NSDictionaryEmpty);

			var masterKey = new NSSecureTextField { PlaceholderString = UIResources.lblPassword };
			masterKey.Bind("value", this, "masterKey", ObjectHelper.NSDictionaryEmpty);

			View.AddSubview(includeCredentials);
			View.AddSubview(masterKey);
		}

		/// <summary>Shows the dialog, then asks where to save; Done gets the file chosen.</summary>
		public void Show()
		{
			if (DialogHelper.RunSheetForController(this) != System.Windows.Forms.DialogResult.OK)
			{
				return;
			}

			DialogHelper.ShowSavePanel(null, null, true, true, fileName => Done?.Invoke(fileName), null, false);
		}
	}
}
