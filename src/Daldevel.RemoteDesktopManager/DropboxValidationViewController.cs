using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DropboxValidationViewController")]
	public class DropboxValidationViewController : BaseViewController
	{
		private string _appKey;
		private string _token;

		#region Constructors

		public DropboxValidationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DropboxValidationViewController(NSCoder coder) : base(coder)
		{
		}

		public DropboxValidationViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public DropboxValidationViewController(string appKey) : base(nameof(DropboxValidationViewController), NSBundle.MainBundle)
		{
			AppKey = appKey;
		}

		#endregion

		[Export("appKey")]
		public string AppKey
		{
			get { return _appKey; }
			set
			{
				WillChangeValue("appKey");
				_appKey = value;
				DidChangeValue("appKey");
			}
		}

		[Export("token")]
		public string Token
		{
			get { return _token; }
			set
			{
				WillChangeValue("token");
				_token = value;
				DidChangeValue("token");
			}
		}
	}
}
