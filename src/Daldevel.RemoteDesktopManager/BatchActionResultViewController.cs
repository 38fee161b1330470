using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchActionResultViewController")]
	public class BatchActionResultViewController : BaseViewController
	{
		#region Constructors

		public BatchActionResultViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchActionResultViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchActionResultViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public BatchActionResultViewController(BatchActionResults results) : base(nameof(BatchActionResultViewController), NSBundle.MainBundle)
		{
			Results = results;
		}

		#endregion

		public BatchActionResults Results { get; set; }
	}
}
