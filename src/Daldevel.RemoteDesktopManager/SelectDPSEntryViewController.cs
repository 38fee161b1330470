using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectDPSEntryViewController")]
	public class SelectDPSEntryViewController : BaseViewController
	{
		#region Constructors

		public SelectDPSEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectDPSEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectDPSEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectDPSEntryViewController(IRDMSConnectionDataSource dataSource, Guid repositoryId) : base(nameof(SelectDPSEntryViewController), NSBundle.MainBundle)
		{
			DataSource = dataSource;
			RepositoryId = repositoryId;
		}

		#endregion

		public IRDMSConnectionDataSource DataSource { get; set; }

		public Guid RepositoryId { get; set; }

		public EntrySummary SelectedEntry { get; set; }
	}
}
