using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectScreenConnectSessionViewController")]
	public class SelectScreenConnectSessionViewController : BaseViewController
	{
		#region Constructors

		public SelectScreenConnectSessionViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectScreenConnectSessionViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectScreenConnectSessionViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectScreenConnectSessionViewController(ScreenConnectServer server, IEnumerable<ScreenConnectSession> sessions) : base(nameof(SelectScreenConnectSessionViewController), NSBundle.MainBundle)
		{
			Server = server;
			Sessions = sessions;
		}

		#endregion

		public ScreenConnectServer Server { get; set; }

		public IEnumerable<ScreenConnectSession> Sessions { get; set; }

		public ScreenConnectSession SelectedSession { get; set; }

		public ScreenConnectConnection CurrentConnection { get; set; }

		public override bool OnBeforeOKClick()
		{
			if (SelectedSession == null)
			{
				return false;
			}

			CurrentConnection = new ScreenConnectConnection { Host = Server?.Host, SessionMachineName = SelectedSession.GuestMachineName ?? SelectedSession.Name };
			return true;
		}
	}
}
