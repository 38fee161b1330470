using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RdpResetViewController")]
	public class RdpResetViewController : BaseViewController
	{
		private string _connectionName;

		#region Constructors

		public RdpResetViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RdpResetViewController(NSCoder coder) : base(coder)
		{
		}

		public RdpResetViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RdpResetViewController(string connectionName) : base(nameof(RdpResetViewController), NSBundle.MainBundle)
		{
			ConnectionName = connectionName;
		}

		#endregion

		[Export("connectionName")]
		public string ConnectionName
		{
			get { return _connectionName; }
			set
			{
				WillChangeValue("connectionName");
				_connectionName = value;
				DidChangeValue("connectionName");
			}
		}
	}
}
