using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("BatchActionCustomAppleScriptViewController")]
	public class BatchActionCustomAppleScriptViewController : BaseViewController
	{
		private string _script;

		#region Constructors

		public BatchActionCustomAppleScriptViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public BatchActionCustomAppleScriptViewController(NSCoder coder) : base(coder)
		{
		}

		public BatchActionCustomAppleScriptViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public BatchActionCustomAppleScriptViewController() : base(nameof(BatchActionCustomAppleScriptViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("script")]
		public string Script
		{
			get { return _script; }
			set
			{
				WillChangeValue("script");
				_script = value;
				DidChangeValue("script");
			}
		}

		public override bool OnBeforeOKClick()
		{
			return !string.IsNullOrWhiteSpace(Script);
		}
	}
}
