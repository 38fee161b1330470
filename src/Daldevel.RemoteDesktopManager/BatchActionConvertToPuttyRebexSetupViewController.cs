using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchActionConvertToPuttyRebexSetupViewController")]
	public class BatchActionConvertToPuttyRebexSetupViewController : BaseViewController
	{
		#region Constructors

		public BatchActionConvertToPuttyRebexSetupViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchActionConvertToPuttyRebexSetupViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchActionConvertToPuttyRebexSetupViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public BatchActionConvertToPuttyRebexSetupViewController() : base(nameof(BatchActionConvertToPuttyRebexSetupViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		public BatchActionPuttyRebexConnectionType ConnectionType { get; set; }
	}
}
