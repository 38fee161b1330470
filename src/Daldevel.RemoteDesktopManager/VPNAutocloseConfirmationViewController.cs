/*
 * Runs a macOS confirmation dialog for closing a VPN connection that closes it automatically
 * unless the user postpones. The count, its bounds and the VPN name are exported with key-value
 * notifications so the dialog's view can bind to them. AwakeFromNib adds a postpone button,
 * relabels the host's OK button and starts a one-second timer. Each tick raises the count until it
 * reaches the maximum; the timer then stops and OK is clicked in code. Postponing stops and
 * disposes the timer and closes the dialog instead.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using AppKit;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("VPNAutocloseConfirmationViewController")]
	public class VPNAutocloseConfirmationViewController : Client.BaseViewController
	{
		private const int _maxTime = 60;
		private const int _minTime = 0;

		// Called when created from unmanaged code
		public VPNAutocloseConfirmationViewController (IntPtr handle) : base (handle)
		{
		}
		
		[Export ("initWithCoder:")]
		public VPNAutocloseConfirmationViewController (NSCoder coder) : base (coder)
		{
		}
		
		/// <summary>
		/// A null connection leaves VPNName null.
		/// </summary>
		public VPNAutocloseConfirmationViewController (Connection connection = null) : base (Constants.VPNAutocloseConfirmationView, NSBundle.MainBundle)
		{
			if (connection == null)
				return;

			VPNName = connection.Name;
		}

		#region Properties
		[Export("currentValue")]
		public int CurrentValue { get => _currentValue; set { WillChangeValue(Constants.currentValue); _currentValue = value; DidChangeValue(Constants.currentValue); } }

		[Export("maximum")]
		public int Maximum => _maxTime;

		[Export("minimum")]
		public int Minimum => _minTime;

		[Export("vpnName")]
		public string VPNName { get => _vpnName; set { WillChangeValue(Constants.vpnName); _vpnName = value; DidChangeValue(Constants.vpnName); } }

		private int _currentValue;
		private string _vpnName;

		public VPNAutocloseConfirmationView View => (VPNAutocloseConfirmationView)base.View;
		#endregion

		#region Members
		private readonly System.Timers.Timer _timer = new System.Timers.Timer(1000);
		#endregion

		#region Methods
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			_btnPostpone = new NSButton
			{
				Title = Properties.UIResources.butPostpone,
				BezelStyle = NSBezelStyle.Rounded,
				Bordered = true,
				Font = NSFont.SystemFontOfSize(13)
			};

			_btnPostpone.SetButtonType(NSButtonType.MomentaryPushIn);
			_btnPostpone.Activated += _btnPostpone_Activated;

			DialogHost.OKButton.Title = Properties.UIResources.butCloseVPN;

			_timer.Elapsed += _timer_Elapsed;
			_timer.Enabled = true;
		}

		/// <summary>
		/// Timer ticks are raised off the UI thread, so UI updates go through ThreadManager.Invoke.
		/// Starting at 0, sixty ticks raise the count to 60, and the next tick triggers the
		/// automatic close.
		/// </summary>
		private void _timer_Elapsed(object sender, EventArgs e)
		{
			if (CurrentValue < Maximum)
			{
				ThreadManager.Invoke(() => CurrentValue++, false);
			}
			else
			{
				_timer.Enabled = false;
				ThreadManager.Invoke(() => 
					DialogHost.OKButton.PerformClick(DialogHost.OKButton), false);
			}
		}

		private void _btnPostpone_Activated(object sender, EventArgs e)
		{
			_timer.Enabled = false;
			_timer.Dispose();
			DialogHost.Close();
		}

		/// <summary>
		/// The postpone button only exists once AwakeFromNib has run.
		/// </summary>
		public override IEnumerable<NSControl> AdditionalDialogControls
		{
			get
			{
				return new[]{ _btnPostpone };
			}
		}

		private NSButton _btnPostpone;

		void ReleaseDesignerOutlets()
		{
		}

		#endregion
	}
}
