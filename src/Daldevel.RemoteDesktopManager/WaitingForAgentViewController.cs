/*
 * Runs a countdown dialog that closes itself when time is up. A one-second timer that does not
 * repeat on its own is restarted after each tick, and each tick runs UpdateProgress through
 * ThreadManager. UpdateProgress raises Progress until it reaches Delay, then sets Canceled and
 * closes the dialog. Changes to Progress or Delay recompute RemainingTime and raise key-value
 * change notifications. The OK button is retitled as cancel; clicking it stops the timer and sets
 * Canceled. ShowDialogWithDelay shows the dialog later only if it is neither canceled nor disposed
 * by then.
 */
using System;
using System.Timers;
using Foundation;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Timer = System.Timers.Timer;

namespace Daldevel.RemoteDesktopManager
{
    [Register(nameof(WaitingForAgentViewController))]
    public class WaitingForAgentViewController : BaseViewController, IWaitingForAgent
    {
        private const int minTime = 0;
        private bool disposed;
        private int privateProgress;
        private string privateRemainingTime;
        private bool privateCanceled;
        /// <summary>
        /// AwakeFromNib turns AutoReset off, so TimerOnElapsed restarts this timer by hand after
        /// each one-second tick.
        /// </summary>
        private readonly Timer timer = new Timer(1000);
        /// <summary>
        /// Countdown length in ticks, one tick per second.
        /// </summary>
        int privateDelay = 30;

        public WaitingForAgentViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WaitingForAgentViewController(NSCoder coder) : base(coder)
        {
        }

        public WaitingForAgentViewController() : base(nameof(WaitingForAgentViewController), NSBundle.MainBundle)
        {
        }
        
        public bool Canceled
        {
            get => privateCanceled;
            private set => privateCanceled = value;
        }

        [Export("delay")]
        public int Delay
        {
            get => privateDelay; 
            // The change is announced before and after the store, and RemainingTime is then
            // recomputed from the new value.
            set => ThreadManager.Invoke(()=>
                {
                    WillChangeValue(nameof(Delay));
                    privateDelay = value;
                    DidChangeValue(nameof(Delay));

                    UpdateRemainingTime();
                }, false
            );
        }
   
        [Export("minTime")]
        public int MinTime => minTime;

        [Export("remainingTime")]
        public string RemainingTime
        {
            get => privateRemainingTime;
            set
            {
                WillChangeValue(nameof(RemainingTime));
                privateRemainingTime = value;
                DidChangeValue(nameof(RemainingTime));
            }
        }

        /// <summary>
        /// Private in C#, but exported under the key "progress"; every set recomputes
        /// RemainingTime.
        /// </summary>
        [Export("progress")]
        private int Progress
        {
            get => privateProgress;
            set
            {
                WillChangeValue(nameof(Progress));
                privateProgress = value;
                DidChangeValue(nameof(Progress));
                UpdateRemainingTime();
            }
        }

        public WaitingForAgentView View => (WaitingForAgentView) base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            
            if (DialogHost != null)
            {
                DialogHost.CancelButton.Hidden = true;

                // OK becomes the only visible button and acts as cancel; OnBeforeOKClick stops the
                // countdown.
                DialogHost.OKButton.Title = UIResources.butCancel;
            }

            timer.Elapsed += TimerOnElapsed;
            timer.AutoReset = false;
            timer.Start();
        }

        public void Hide()
        {
            timer.Stop();
            DialogHost?.Close();
        }

        public void ShowDialogWithDelay(int delayMilliseconds)
        {
            // Separate timer that stops and disposes itself inside its own Elapsed handler.
            var show = new Timer();
            show.Interval = delayMilliseconds;

            show.Elapsed += (sender, args) =>
            {
                show.Stop();
                
                ThreadManager.Invoke(() =>
                {
                    // Skips showing if the countdown has ended, OK was clicked, or the controller
                    // was disposed before the delay passed; ShowDialog exceptions are swallowed.
                    if (!this.Canceled && !disposed)
                    {
                        try
                        {
                            this.ShowDialog();
                        }
                        catch
                        {
                            // ignore
                        }
                    }
                }, false);

                show.Dispose();
            };

            show.Start();
        }

        public override bool OnBeforeOKClick()
        {
            bool result = base.OnBeforeOKClick();
            if (!result)
            {
                return false;
            }

            // The timer is stopped before Canceled is set; TimerOnElapsed checks Canceled and does
            // not restart it.
            timer.Stop();
            Canceled = true;

            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // Set first so that a pending ShowDialogWithDelay callback sees it and skips showing
            // the dialog.
            disposed = true;
            timer.Stop();
            timer.Elapsed -= TimerOnElapsed;
            timer.Dispose();
            base.Dispose(disposing);
        }

        void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping and then restarting only when not canceled means each tick is a one-shot,
            // and the restart decision uses Canceled as read at this point.
            timer.Stop();
            
            ThreadManager.Invoke(this.UpdateProgress, false);

            if (!Canceled)
            {
                timer.Start();
            }
        }

        void UpdateRemainingTime()
        {
            // Example: Delay 30 and Progress 12 give "18s".
            RemainingTime = $"{Delay - this.Progress}s";
        }

        void UpdateProgress()
        {
            // With Delay 30, ticks one to thirty raise Progress from 0 to 30; the next tick sees
            // 30 >= 30, sets Canceled and closes the dialog.
            if (this.Progress >= Delay)
            {
                Canceled = true;
                DialogHost?.Close();
                return;
            }

            this.Progress++;
        }
    }
}
