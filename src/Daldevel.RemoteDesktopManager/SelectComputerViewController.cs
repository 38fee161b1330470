using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectComputerViewController")]
	public class SelectComputerViewController : BaseViewController
	{
		private string _computer;

		#region Constructors

		public SelectComputerViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectComputerViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectComputerViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectComputerViewController() : base(nameof(SelectComputerViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("computer")]
		public string Computer
		{
			get { return _computer; }
			set
			{
				WillChangeValue("computer");
				_computer = value;
				DidChangeValue("computer");
			}
		}

		/// <summary>The field of the computer's name.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var computer = new NSTextField { PlaceholderString = UIResources.lblMachineName };
			computer.Bind("value", this, "computer", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(computer);
		}

		public override bool OnBeforeOKClick()
		{
			return !string.IsNullOrWhiteSpace(Computer);
		}
	}
}
