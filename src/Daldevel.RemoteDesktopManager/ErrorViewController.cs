using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ErrorViewController")]
	public class ErrorViewController : BaseViewController
	{
		private string _message;

		#region Constructors

		public ErrorViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ErrorViewController(NSCoder coder) : base(coder)
		{
		}

		public ErrorViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ErrorViewController(string message) : base(nameof(ErrorViewController), NSBundle.MainBundle)
		{
			Message = message;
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
