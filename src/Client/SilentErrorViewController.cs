using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Client
{
	[Register("SilentErrorViewController")]
	public class SilentErrorViewController : BaseViewController
	{
		private string _message;

		#region Constructors

		public SilentErrorViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SilentErrorViewController(NSCoder coder) : base(coder)
		{
		}

		public SilentErrorViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SilentErrorViewController(string message) : base(nameof(SilentErrorViewController), NSBundle.MainBundle)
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
