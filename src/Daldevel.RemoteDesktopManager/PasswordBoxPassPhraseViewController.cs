using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PasswordBoxPassPhraseViewController")]
	public class PasswordBoxPassPhraseViewController : BaseAccountPassphraseViewController
	{
		#region Constructors

		public PasswordBoxPassPhraseViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PasswordBoxPassPhraseViewController(NSCoder coder) : base(coder)
		{
		}

		public PasswordBoxPassPhraseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public PasswordBoxPassPhraseViewController() : base(nameof(PasswordBoxPassPhraseViewController), NSBundle.MainBundle)
		{
		}

		#endregion
	}
}
