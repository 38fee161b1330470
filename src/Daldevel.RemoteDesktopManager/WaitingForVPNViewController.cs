/*
 * Countdown dialog that waits up to a given number of seconds, ticking once a second on a timer
 * and closing itself with OK when the time runs out. Each tick hands its PassedTime increment to
 * ThreadManager.Invoke rather than changing it on the timer's thread pool thread. Changes to
 * PassedTime also notify remainingTime, so a bound progress bar and label update together. An
 * accepted OK click stops the timer.
 */
using System;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    [Register("WaitingForVPNViewController")]
    public class WaitingForVPNViewController : BaseViewController
	{
		/// <summary>
		/// Fixed zero lower bound, exposed as minTime for binding.
		/// </summary>
		private const int _minTime = 0;

		#region Constructors
		public WaitingForVPNViewController(IntPtr handle) : base(handle)
		{	
		}
		
		[Export("initWithCoder:")]
		public WaitingForVPNViewController (NSCoder coder) : base (coder)
        {
		}
		
		public WaitingForVPNViewController (int waitTime) : base (Constants.WaitingForVPNView, NSBundle.MainBundle)
        {
			_maxTimer = waitTime;
		}
		#endregion

		#region Properties
		[Export("maxTime")]
		public int MaxTime { get => _maxTimer; set { WillChangeValue(Constants.maxTime); _maxTimer = value; DidChangeValue(Constants.maxTime); } }

		[Export("minTime")]
		public int MinTime => _minTime;

		[Export("passedTime")]
		public int PassedTime { get => _passedTime; set { WillChangeValue(Constants.passedTime); WillChangeValue(Constants.remainingTime); _passedTime = value; DidChangeValue(Constants.passedTime); DidChangeValue(Constants.remainingTime); } }

		[Export("remainingTime")]
		public string RemainingTime => $"{MaxTime - _passedTime} {MsgResources.Seconds}";

		private int _maxTimer;
		private int _passedTime;

		public WaitingForVPNView View => (WaitingForVPNView)base.View;
		#endregion

		#region Members
		/// <summary>
		/// Fires every 1000 ms once AwakeFromNib enables it.
		/// </summary>
		private readonly System.Timers.Timer _timer = new System.Timers.Timer(1000);
		#endregion

		#region Methods
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Cancel is made transparent and disabled, so only the "close now" OK button can end
			// the wait early.
			DialogHost.CancelButton.Transparent = true;
			DialogHost.CancelButton.Enabled = false;
			DialogHost.OKButton.Title = UIResources.butCloseNow;

			_timer.Elapsed += _timer_Elapsed;
			_timer.Enabled = true;
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
				return false;

			// The timer stops only when the base accepts the click, so a refused OK keeps the
			// countdown running.
			_timer.Stop();
			
			return true;
		}

		private void _timer_Elapsed(object sender, EventArgs e)
		{
			// Example: with MaxTime 3, ticks one to three raise PassedTime to 3. The fourth tick
			// disables the timer and closes the dialog with OK.
			if (PassedTime < MaxTime)
			{
				ThreadManager.Invoke(() => PassedTime++, false);
			}
			else
			{
				_timer.Enabled = false;
				ThreadManager.Invoke(() =>
				{
					if (DialogHost != null)
						DialogHost.Close(System.Windows.Forms.DialogResult.OK);
				}, false);
			}
		}
		#endregion
	}
}
