using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("FreeUpgradePeriodOverMessageViewController")]
	public class FreeUpgradePeriodOverMessageViewController : BaseViewController
	{
		private string _message;

		#region Constructors

		public FreeUpgradePeriodOverMessageViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FreeUpgradePeriodOverMessageViewController(NSCoder coder) : base(coder)
		{
		}

		public FreeUpgradePeriodOverMessageViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public FreeUpgradePeriodOverMessageViewController() : base(nameof(FreeUpgradePeriodOverMessageViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("message")]
		public string Message
		{
			get { return _message; }
			set
			{
				WillChangeValue("message");
				_message = value;
				DidChangeValue("message");
			}
		}
	}
}
