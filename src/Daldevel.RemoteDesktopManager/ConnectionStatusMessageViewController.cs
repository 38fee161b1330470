using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionStatusMessageViewController")]
	public class ConnectionStatusMessageViewController : BaseViewController
	{
		private string _message;

		#region Constructors

		public ConnectionStatusMessageViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionStatusMessageViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionStatusMessageViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ConnectionStatusMessageViewController() : base(nameof(ConnectionStatusMessageViewController), NSBundle.MainBundle)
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

		public NSImage HeaderImage { get; set; }
	}
}
