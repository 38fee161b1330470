using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("VPNSettingsViewController")]
	public class VPNSettingsViewController : BaseSettingsViewController
	{
		#region Fields

		private NSObject _interfaceModel;

		#endregion

		#region Constructors

		public VPNSettingsViewController(IntPtr handle)
			: base(handle)
		{
		}

		[Export("initWithCoder:")]
		public VPNSettingsViewController(NSCoder coder)
			: base(coder)
		{
		}

		public VPNSettingsViewController(IConnectionTypeDescriptor descriptor, string nibName, NSBundle bundle)
			: base(descriptor, nibName, bundle)
		{
			VpnEnabled = true;
		}

		#endregion

		#region Properties

		/// <summary>The view of the VPN's own settings.</summary>
		public virtual NSView SettingsView
		{
			get
			{
				return View;
			}
		}

		/// <summary>The view of the advanced settings (when to connect, what to close).</summary>
		public virtual NSView AdvancedView
		{
			get
			{
				return null;
			}
		}

		/// <summary>The network interface choice shared with the advanced page.</summary>
		[Export("interfaceModel")]
		public NSObject InterfaceModel
		{
			get
			{
				return _interfaceModel;
			}
			set
			{
				WillChangeValue("interfaceModel");
				_interfaceModel = value;
				DidChangeValue("interfaceModel");
			}
		}

		#endregion
	}
}
