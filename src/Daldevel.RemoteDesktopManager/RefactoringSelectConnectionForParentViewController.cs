using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RefactoringSelectConnectionForParentViewController")]
	public class RefactoringSelectConnectionForParentViewController : BaseViewController
	{
		private bool _useInheritedVPN;
		private bool _useParentCredentials;

		#region Constructors

		public RefactoringSelectConnectionForParentViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RefactoringSelectConnectionForParentViewController(NSCoder coder) : base(coder)
		{
		}

		public RefactoringSelectConnectionForParentViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RefactoringSelectConnectionForParentViewController(Connection[] availableParents) : base(nameof(RefactoringSelectConnectionForParentViewController), NSBundle.MainBundle)
		{
			AvailableParents = availableParents;
		}

		#endregion

		public Connection[] AvailableParents { get; set; }

		public Connection CurrentConnection { get; set; }

		[Export("useInheritedVPN")]
		public bool UseInheritedVPN
		{
			get { return _useInheritedVPN; }
			set
			{
				WillChangeValue("useInheritedVPN");
				_useInheritedVPN = value;
				DidChangeValue("useInheritedVPN");
			}
		}

		[Export("useParentCredentials")]
		public bool UseParentCredentials
		{
			get { return _useParentCredentials; }
			set
			{
				WillChangeValue("useParentCredentials");
				_useParentCredentials = value;
				DidChangeValue("useParentCredentials");
			}
		}

		public override bool OnBeforeOKClick()
		{
			return CurrentConnection != null;
		}
	}
}
