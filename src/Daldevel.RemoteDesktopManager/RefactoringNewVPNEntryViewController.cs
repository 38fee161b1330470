using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RefactoringNewVPNEntryViewController")]
	public class RefactoringNewVPNEntryViewController : BaseViewController
	{
		private string _newVPNEntryName;

		#region Constructors

		public RefactoringNewVPNEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RefactoringNewVPNEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public RefactoringNewVPNEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RefactoringNewVPNEntryViewController() : base(nameof(RefactoringNewVPNEntryViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("newVPNEntryName")]
		public string NewVPNEntryName
		{
			get { return _newVPNEntryName; }
			set
			{
				WillChangeValue("newVPNEntryName");
				_newVPNEntryName = value;
				DidChangeValue("newVPNEntryName");
			}
		}
	}
}
