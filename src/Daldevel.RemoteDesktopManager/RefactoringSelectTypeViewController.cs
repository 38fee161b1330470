using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RefactoringSelectTypeViewController")]
	public class RefactoringSelectTypeViewController : BaseViewController
	{
		private string _selectedDetailID;

		#region Constructors

		public RefactoringSelectTypeViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RefactoringSelectTypeViewController(NSCoder coder) : base(coder)
		{
		}

		public RefactoringSelectTypeViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public RefactoringSelectTypeViewController() : base(nameof(RefactoringSelectTypeViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		public ConnectionTypeDescriptor SelectedConnectionTypeDescriptor { get; set; }

		[Export("selectedDetailID")]
		public string SelectedDetailID
		{
			get { return _selectedDetailID; }
			set
			{
				WillChangeValue("selectedDetailID");
				_selectedDetailID = value;
				DidChangeValue("selectedDetailID");
			}
		}

		public override bool OnBeforeOKClick()
		{
			return SelectedConnectionTypeDescriptor != null;
		}
	}
}
