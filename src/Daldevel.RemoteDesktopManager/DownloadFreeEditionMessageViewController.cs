using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DownloadFreeEditionMessageViewController")]
	public class DownloadFreeEditionMessageViewController : BaseViewController
	{
		private bool _isEnterprise;

		#region Constructors

		public DownloadFreeEditionMessageViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DownloadFreeEditionMessageViewController(NSCoder coder) : base(coder)
		{
		}

		public DownloadFreeEditionMessageViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public DownloadFreeEditionMessageViewController() : base(nameof(DownloadFreeEditionMessageViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("isEnterprise")]
		public bool IsEnterprise
		{
			get { return _isEnterprise; }
			set
			{
				WillChangeValue("isEnterprise");
				_isEnterprise = value;
				DidChangeValue("isEnterprise");
			}
		}
	}
}
