using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectRepositoryViewController")]
	public class SelectRepositoryViewController : BaseViewController
	{
		#region Constructors

		public SelectRepositoryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectRepositoryViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectRepositoryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectRepositoryViewController(RepositoryEntity[] repositories, RepositoryEntity current) : base(nameof(SelectRepositoryViewController), NSBundle.MainBundle)
		{
			Repositories = repositories;
			Current = current;
		}

		#endregion

		public RepositoryEntity[] Repositories { get; set; }

		public RepositoryEntity Current { get; set; }

		public override bool OnBeforeOKClick()
		{
			return Current != null;
		}
	}
}
