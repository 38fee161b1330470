using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("LastPassPassphraseViewController")]
	public class LastPassPassphraseViewController : BaseAccountPassphraseViewController
	{
		#region Constructors

		public LastPassPassphraseViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LastPassPassphraseViewController(NSCoder coder) : base(coder)
		{
		}

		public LastPassPassphraseViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public LastPassPassphraseViewController() : base(nameof(LastPassPassphraseViewController), NSBundle.MainBundle)
		{
		}

		#endregion
	}
}
