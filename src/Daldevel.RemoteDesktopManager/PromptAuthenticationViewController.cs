using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PromptAuthenticationViewController")]
	public class PromptAuthenticationViewController : BaseViewController
	{
		#region Constructors

		public PromptAuthenticationViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PromptAuthenticationViewController(NSCoder coder) : base(coder)
		{
		}

		public PromptAuthenticationViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public PromptAuthenticationViewController(DynamicQuestion[] questions) : base(nameof(PromptAuthenticationViewController), NSBundle.MainBundle)
		{
			Questions = NSArray<DynamicQuestion>.FromNSObjects(questions);
		}

		#endregion

		public NSArray<DynamicQuestion> Questions { get; set; }

		public override bool OnBeforeOKClick()
		{
			return Questions.ToManagedArray().All(q => q.Answer != null);
		}
	}
}
