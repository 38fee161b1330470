using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RefactoringExtractCredentialEntryViewController")]
	public class RefactoringExtractCredentialEntryViewController : BaseViewController
	{
		private string _newCedentialEntryName;
		private bool _createCredentialInSameGroup;
		private bool _applyToAllMatchingSession;

		#region Constructors

		public RefactoringExtractCredentialEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RefactoringExtractCredentialEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public RefactoringExtractCredentialEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RefactoringExtractCredentialEntryViewController() : base(nameof(RefactoringExtractCredentialEntryViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("newCedentialEntryName")]
		public string NewCedentialEntryName
		{
			get { return _newCedentialEntryName; }
			set
			{
				WillChangeValue("newCedentialEntryName");
				_newCedentialEntryName = value;
				DidChangeValue("newCedentialEntryName");
			}
		}

		[Export("createCredentialInSameGroup")]
		public bool CreateCredentialInSameGroup
		{
			get { return _createCredentialInSameGroup; }
			set
			{
				WillChangeValue("createCredentialInSameGroup");
				_createCredentialInSameGroup = value;
				DidChangeValue("createCredentialInSameGroup");
			}
		}

		[Export("applyToAllMatchingSession")]
		public bool ApplyToAllMatchingSession
		{
			get { return _applyToAllMatchingSession; }
			set
			{
				WillChangeValue("applyToAllMatchingSession");
				_applyToAllMatchingSession = value;
				DidChangeValue("applyToAllMatchingSession");
			}
		}
	}
}
