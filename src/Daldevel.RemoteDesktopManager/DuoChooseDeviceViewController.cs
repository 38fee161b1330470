using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DuoChooseDeviceViewController")]
	public class DuoChooseDeviceViewController : BaseViewController
	{
		#region Constructors

		public DuoChooseDeviceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DuoChooseDeviceViewController(NSCoder coder) : base(coder)
		{
		}

		public DuoChooseDeviceViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public DuoChooseDeviceViewController(DuoDevice[] devices) : base(nameof(DuoChooseDeviceViewController), NSBundle.MainBundle)
		{
			Devices = devices;
		}

		#endregion

		public DuoDevice[] Devices { get; set; }

		public DuoDevice SelectedDevice { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (SelectedDevice == null && Devices != null)
			{
				SelectedDevice = Devices.FirstOrDefault();
			}
		}
	}
}
