using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AddConnectionViewController")]
	public partial class AddConnectionViewController : BaseViewController
	{
		#region Constructors

		public AddConnectionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AddConnectionViewController(NSCoder coder) : base(coder)
		{
		}

		public AddConnectionViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public AddConnectionViewController(ConnectionItemListViewModel viewModel) : base(nameof(AddConnectionViewController), NSBundle.MainBundle)
		{
			ViewModel = viewModel;
		}

		#endregion

		public ConnectionItemListViewModel ViewModel { get; set; }

		public Connection[] CurrentConnections { get; set; } = new Connection[0];
	}
}
