/*
 * Shows a message sheet that closes itself after a set number of seconds while a bound progress
 * value counts up. The constructor clamps the duration, sets maximum to that duration in
 * milliseconds and starts a 50 ms timer at once, so the countdown begins at construction rather
 * than when the sheet appears. Each tick runs on a timer thread and adds the interval to a private
 * counter, then posts the new value to current on the main thread. Once the counter reaches the
 * duration, the timer stops and the dialog closes with Cancel.
 */
using System;
using System.Timers;
using AppKit;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using ObjCRuntime;
using Exception = System.Exception;

namespace Daldevel.RemoteDesktopManager
{
    [Register("TimedMessageViewController")]
    public class TimedMessageViewController : BaseViewController
    {
        private readonly bool _hideCancelButton;
        private readonly int _seconds;

        private int _current;
        private NSImage _icon;
        private int _milliseconds;
        private readonly int _maximum = 1;
        private readonly Timer _timer = new Timer();
        private string _message = string.Empty;
        public TimedMessageViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TimedMessageViewController(NSCoder coder) : base(coder)
        {
        }

        public TimedMessageViewController(string text, int seconds, NSImage icon, bool hideCancelButton = false): base(CommonStrings.nibFileTimedMessage, NSBundle.MainBundle)
        {
            message = text;
            this.icon = icon;
            _hideCancelButton = hideCancelButton;

            // Durations under one second become one, so zero or negative input still yields a 1000
            // ms maximum.
            if (seconds < 1)
                seconds = 1;

            _seconds = seconds;

            _timer.Interval = 50;
            _timer.Elapsed += _timer_Elapsed;

            _maximum = seconds * 1000;
            
            _timer.Start();
        }

        private void dispose()
        {
            
        }

        public new TimedMessageView View => (TimedMessageView)base.View;

        [Export("current")]
        private int current
        {
            get => _current;
            set
            {
                WillChangeValue("current");
                _current = value;
                DidChangeValue("current");
            }
        }

        [Export("icon")]
        private NSImage icon
        {
            get => _icon;
            set
            {
                WillChangeValue("icon");
                _icon = value;
                DidChangeValue("icon");
            }
        }

        [Export("maximum")]
        private int maximum => _maximum;

        [Export("message")]
        private string message
        {
            get => _message;
            set
            {
                WillChangeValue("message");
                _message = value;
                DidChangeValue("message");
            }
        }

        public static System.Windows.Forms.DialogResult Show(string text, int seconds, NSImage icon = null, bool hideCancelButton = false)
        {
            return DialogHelper.RunSheetForController(new TimedMessageViewController(text, seconds, icon, hideCancelButton));
        }


        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            DialogHost.CancelButton.Hidden = _hideCancelButton;
        }

        private void _timer_Elapsed(object sender, EventArgs e)
        {
            // With 3 seconds the counter steps 50, 100, ... 3000 over 60 ticks, and the 61st tick
            // finds 3000 not below 3000, fills the bar and closes. Each value is copied to a local
            // so the posted update cannot change before the main thread runs it.
            if (_milliseconds < _seconds * 1000)
            {
                _milliseconds += (int) _timer.Interval;
                var elapsed = _milliseconds;
                BeginInvokeOnMainThread(() => current = elapsed);
            }
            else
            {
                BeginInvokeOnMainThread(() => current = maximum);
                _timer.Stop();

                ThreadManager.Invoke(() => { DialogHost.Close(System.Windows.Forms.DialogResult.Cancel); },false);
            }

        }

    }
}
