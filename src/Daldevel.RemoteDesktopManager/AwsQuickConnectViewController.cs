/*
 * Builds a quick-connect dialog for an AWS instance and copies the user's login and private-key
 * choice into the given connection's Putty settings. The constructor fills the host name and sets
 * up two key-source labels, selecting the file option first. Changing the selected label toggles
 * EnablePrivateKeyData, which the view binds to. The file and paste buttons fill the key path or
 * key text. Nothing is written to the connection until OnBeforeOKClick.
 */
using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AwsQuickConnectViewController")]
	public class AwsQuickConnectViewController : BaseViewController
	{
		private readonly AwsInstance awsInstance;
		private readonly Connection connection;
		private bool enablePrivateKeyData;
		private string instanceName;
		private string privateKeyData;
		private string privateKeyFileName;
		private string[] privateKeyTypes;
		private string selectedPrivateKeyType;
		private string userName;

		public AwsQuickConnectViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AwsQuickConnectViewController(NSCoder coder) : base(coder)
		{
		}

		public AwsQuickConnectViewController(AwsInstance awsInstance, Connection connection) : base("AwsQuickConnectView", NSBundle.MainBundle)
		{
			this.awsInstance = awsInstance;
			this.connection = connection;


			// Uses the public DNS name when the instance has one, otherwise the private one.
			this.InstanceName = !string.IsNullOrEmpty(awsInstance.PublicDnsName)
				? awsInstance.PublicDnsName
				: awsInstance.PrivateDnsName;

			this.PrivateKeyTypes = new[] {UIResources.lblPrivateKeyFile, UIResources.lblPrivateKeyData};
			// Going through the property setter also runs SelectedPrivateKeyTypeChanged, so the
			// key-data controls start disabled.
			this.SelectedPrivateKeyType = this.PrivateKeyTypes[0];
		}


		[Export("instanceName")]
		public string InstanceName
		{
			get => this.instanceName;
			set
			{
				this.WillChangeValue("instanceName");
				this.instanceName = value;
				this.DidChangeValue("instanceName");
			}
		}


		[Export("privateKeyData")]
		public string PrivateKeyData
		{
			get => this.privateKeyData;
			set
			{
				this.WillChangeValue("privateKeyData");
				this.privateKeyData = value;
				this.DidChangeValue("privateKeyData");
			}
		}

		[Export("privateKeyFileName")]
		public string PrivateKeyFileName
		{
			get => this.privateKeyFileName;
			set
			{
				this.WillChangeValue("privateKeyFileName");
				this.privateKeyFileName = value;
				this.DidChangeValue("privateKeyFileName");
			}
		}

		[Export("userName")]
		public string UserName
		{
			get => this.userName;
			set
			{
				this.WillChangeValue("UserName");
				this.userName = value;
				this.DidChangeValue("UserName");
			}
		}

		public AwsQuickConnectView View => (AwsQuickConnectView) base.View;

		[Export("enablePrivateKeyData")]
		private bool EnablePrivateKeyData
		{
			get => this.enablePrivateKeyData;
			set
			{
				this.WillChangeValue("enablePrivateKeyData");
				this.enablePrivateKeyData = value;
				this.DidChangeValue("enablePrivateKeyData");
			}
		}

		[Export("privateKeyTypes")]
		private string[] PrivateKeyTypes
		{
			get => this.privateKeyTypes;
			set
			{
				this.WillChangeValue("privateKeyTypes");
				this.privateKeyTypes = value;
				this.DidChangeValue("privateKeyTypes");
			}
		}

		[Export("selectedPrivateKeyType")]
		private string SelectedPrivateKeyType
		{
			get => this.selectedPrivateKeyType;
			set
			{
				this.WillChangeValue("selectedPrivateKeyType");
				this.selectedPrivateKeyType = value;
				this.SelectedPrivateKeyTypeChanged();
				this.DidChangeValue("selectedPrivateKeyType");
			}
		}


		[Action("butClearClick:")]
		private void butClearClickAction(NSObject obj)
		{
			this.PrivateKeyData = string.Empty;
		}

		[Action("butPasteClick:")]
		private void butPasteClickAction(NSObject obj)
		{
			// Asks before replacing key text that is already there. Declining leaves the current
			// text in place.
			if (!string.IsNullOrEmpty(this.PrivateKeyData) && !MessageBox.Confirm(MsgResources.DoYouWantToOverridePrivateKeyInformations))
			{
				return;
			}

			this.PrivateKeyData = string.Empty;
			// Reads plain text from the general pasteboard and replaces whatever key text was
			// there.
			this.PrivateKeyData = NSPasteboard.GeneralPasteboard.GetStringForType(NSPasteboard.NSPasteboardTypeString);
		}

		[Action("butPrivateKey2Click:")]
		private void butPrivateKey2ClickAction(NSObject obj)
		{
			// Loads the chosen file's contents into PrivateKeyData, unlike
			// butPrivateKeyClickAction, which keeps only the path.
			DialogHelper.ShowOpenPanel(null, false, this.GetPrivateKey, true);
		}

		[Action("butPrivateKeyClick:")]
		private void butPrivateKeyClickAction(NSObject obj)
		{
			DialogHelper.ShowOpenPanel(null, false, this.GetPrivateKeyFilePath, true);
		}


		private void OnAllDispose()
		{
		}

		/// <summary>
		/// The two key sources are told apart by comparing the selected label with the localized
		/// file label. Any other selection counts as pasted key data. Only the fields for the
		/// chosen source are written; the other source's Putty fields are left as they were.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			this.connection.Putty.LoginName = this.UserName;

			if (this.SelectedPrivateKeyType == UIResources.lblPrivateKeyFile)
			{
				this.connection.Putty.PrivateKeyFileName = this.PrivateKeyFileName;
				this.connection.Putty.PrivateKeyType = PrivateKeyType.PrivateKeyFile;
			}
			else
			{
				this.connection.Putty.PrivateKeyData = this.PrivateKeyData;
				this.connection.Putty.PrivateKeyType = PrivateKeyType.PasteFromClipboard;
			}

			return base.OnBeforeOKClick();
		}

		public override void ViewDidLoad()
		{
			this.PrivateKeyTypes = new[] {UIResources.lblPrivateKeyFile, UIResources.lblPrivateKeyData};
		}

		private void SelectedPrivateKeyTypeChanged()
		{
			// Key data is editable only while the data label is selected.
			this.EnablePrivateKeyData = this.SelectedPrivateKeyType == UIResources.lblPrivateKeyData;
		}

		private void GetPrivateKey(string[] files)
		{
			// An empty or null selection, for example a cancelled panel, changes nothing.
			if (files.IsNullOrEmpty())
			{
				return;
			}

			try
			{
				// Only the first selected file is read. A read failure is caught, so the existing
				// key text stays unchanged.
				this.PrivateKeyData = System.IO.File.ReadAllText(files[0]);
			}
			catch (Exception)
			{
			}
		}

		private void GetPrivateKeyFilePath(string[] files)
		{
			if (files.IsNullOrEmpty())
			{
				return;
			}

			this.PrivateKeyFileName = files[0];
		}
	}
}
