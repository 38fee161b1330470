using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("WebCustomAutoFillPromptViewController")]
	public class WebCustomAutoFillPromptViewController : BaseViewController
	{
		#region Constructors

		public WebCustomAutoFillPromptViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public WebCustomAutoFillPromptViewController(NSCoder coder) : base(coder)
		{
		}

		public WebCustomAutoFillPromptViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public WebCustomAutoFillPromptViewController(WebCustomAutoFillHtmlItem[] items) : base(nameof(WebCustomAutoFillPromptViewController), NSBundle.MainBundle)
		{
			Items = items;
		}

		#endregion

		public WebCustomAutoFillHtmlItem[] Items { get; set; }
	}
}
