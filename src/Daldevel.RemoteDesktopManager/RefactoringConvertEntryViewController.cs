using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RefactoringConvertEntryViewController")]
	public class RefactoringConvertEntryViewController : BaseViewController
	{
		private string _entryName;
		private bool _keepInTheSameGroup;

		#region Constructors

		public RefactoringConvertEntryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RefactoringConvertEntryViewController(NSCoder coder) : base(coder)
		{
		}

		public RefactoringConvertEntryViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RefactoringConvertEntryViewController() : base(nameof(RefactoringConvertEntryViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("entryName")]
		public string EntryName
		{
			get { return _entryName; }
			set
			{
				WillChangeValue("entryName");
				_entryName = value;
				DidChangeValue("entryName");
			}
		}

		[Export("keepInTheSameGroup")]
		public bool KeepInTheSameGroup
		{
			get { return _keepInTheSameGroup; }
			set
			{
				WillChangeValue("keepInTheSameGroup");
				_keepInTheSameGroup = value;
				DidChangeValue("keepInTheSameGroup");
			}
		}

		public override bool OnBeforeOKClick()
		{
			return !string.IsNullOrWhiteSpace(EntryName);
		}
	}
}
