using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PrivateKeyPassphraseViewController")]
	public class PrivateKeyPassphraseViewController : BasePasswordViewController
	{
		private NSSecureTextField txtPassphrase;

		public PrivateKeyPassphraseViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PrivateKeyPassphraseViewController(NSCoder coder)
			: base(coder)
		{
		}

		public PrivateKeyPassphraseViewController()
			: base((string)null)
		{
		}

		/// <summary>
		/// The passphrase typed; empty when the dialog was cancelled.
		/// </summary>
		public string Passphrase { get; private set; } = string.Empty;

		public override void LoadView()
		{
			var view = new Client.BaseView(new CGRect(0, 0, 320, 60));

			var label = new NSTextField(new CGRect(0, 34, 320, 20))
			{
				StringValue = "Passphrase:",
				Editable = false,
				Bordered = false,
				DrawsBackground = false
			};
			txtPassphrase = new NSSecureTextField(new CGRect(0, 4, 320, 24));

			view.AddSubview(label);
			view.AddSubview(txtPassphrase);
			View = view;
		}

		public override bool OnBeforeOKClick()
		{
			Passphrase = txtPassphrase == null ? string.Empty : txtPassphrase.StringValue ?? string.Empty;
			return true;
		}
	}
}
