using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectGoToAssistComputerViewController")]
	public class SelectGoToAssistComputerViewController : BaseViewController
	{
		private string _companyId;
		private string _accessToken;

		#region Constructors

		public SelectGoToAssistComputerViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectGoToAssistComputerViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectGoToAssistComputerViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectGoToAssistComputerViewController(string companyId, string accessToken) : base(nameof(SelectGoToAssistComputerViewController), NSBundle.MainBundle)
		{
			CompanyId = companyId;
			AccessToken = accessToken;
		}

		#endregion

		[Export("companyId")]
		public string CompanyId
		{
			get { return _companyId; }
			set
			{
				WillChangeValue("companyId");
				_companyId = value;
				DidChangeValue("companyId");
			}
		}

		[Export("accessToken")]
		public string AccessToken
		{
			get { return _accessToken; }
			set
			{
				WillChangeValue("accessToken");
				_accessToken = value;
				DidChangeValue("accessToken");
			}
		}

		public GoToAssistMachine[] Machines { get; set; } = new GoToAssistMachine[0];

		public GoToAssistMachine SelectedMachine { get; set; } = new GoToAssistMachine();
	}
}
