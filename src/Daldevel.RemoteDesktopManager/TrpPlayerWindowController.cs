/*
 * Plays back a recorded .trp session in an embedded PlayerTerminal view, with a play/pause button,
 * a position slider and elapsed and total time labels that Cocoa bindings read through the
 * exported key-value properties. AwakeFromNib builds the terminal, subscribes to its events,
 * starts observing sliderValue and then calls _load, which connects to the file and sizes the
 * window. Terminal playback ticks move the slider and elapsed text on the thread that
 * ThreadManager.Invoke targets. Moving the slider while paused seeks. Picking another file stops,
 * rewinds and disconnects, and the Disconnected handler then reloads the newly chosen file.
 */
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Foundation;
using System;
using AppKit;
using CoreGraphics;

namespace Daldevel.RemoteDesktopManager
{
    [Register("TrpPlayerWindowController")]
    public class TrpPlayerWindowController : BaseWindowController, ITRPPlayerWindow
    {
        long _lastTime = 0;
        private string _currentFile;

        private string _currentTime;
        /// <summary>
        /// Exported under the key currentTime; the setter wraps the assignment in
        /// WillChangeValue/DidChangeValue so bound labels refresh, which writing _currentTime
        /// directly would not do.
        /// </summary>
        [Export("currentTime")]
        string _currentTimeString
        {
            get
            {
                return _currentTime;
            }
            set
            {
                WillChangeValue("currentTime");
                _currentTime = value;
                DidChangeValue("currentTime");
            }
        }

        private string _totalTime;
        /// <summary>
        /// Same notifying pattern as currentTime, for the total length label.
        /// </summary>
        [Export("totalTime")]
        string _totalTimeString
        {
            get
            {
                return _totalTime;
            }
            set
            {
                WillChangeValue("totalTime");
                _totalTime = value;
                DidChangeValue("totalTime");
            }
        }

        private bool _isPlaying = false;
        /// <summary>
        /// Besides notifying observers, the setter swaps the button image before DidChangeValue, so
        /// the button always matches the new state.
        /// </summary>
        [Export("isPlaying")]
        bool isPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                WillChangeValue("isPlaying");
                this._isPlaying = value;
                _setButtonState();
                DidChangeValue("isPlaying");
            }
        }

        private int _sliderValue = 0;
        /// <summary>
        /// Slider position from 0 to the slider's MaxValue; every set notifies the observer
        /// registered in AwakeFromNib, which seeks when paused.
        /// </summary>
        [Export("sliderValue")]
        int sliderValue
        {
            get
            {
                return _sliderValue;
            }
            set
            {
                WillChangeValue("sliderValue");
                _sliderValue = value;
                DidChangeValue("sliderValue");
            }
        }

        /// <summary>
        /// Holds the sliderValue observation; disposed in Dispose.
        /// </summary>
        private readonly ObservingHandler _observerHandler = new ObservingHandler();
        private PlayerTerminal _playerTerminal;

        /// true if the user disconnected while the playback was in progress
        private bool _isDisconnectOnUserRequest = false;

        public TrpPlayerWindowController(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public TrpPlayerWindowController(NSCoder coder) : base(coder) { }

        /// <summary>
        /// Only this constructor sets _currentFile, so only windows made through it get a terminal
        /// in AwakeFromNib.
        /// </summary>
        public TrpPlayerWindowController(string file) : base("TrpPlayerWindow")
        {
            this._currentFile = file;
        }

        #region new methods

        public new TrpPlayerWindow Window
        {
            get
            {
                return (TrpPlayerWindow)base.Window;
            }
        }

        #endregion

        #region outlets

        [Outlet]
        private NSBox boxTerminalContainer { get; set; }

        [Outlet]
        private NSButton butStopPlay { get; set; }

        [Outlet]
        private NSView cvContent { get; set; }

        [Outlet]
        private NSSlider sliderVideoLength { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears it, so a repeated call does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (cvContent != null)
            {
                cvContent.Dispose();
                cvContent = null;
            }

            if (boxTerminalContainer != null)
            {
                boxTerminalContainer.Dispose();
                boxTerminalContainer = null;
            }

            if (butStopPlay != null)
            {
                butStopPlay.Dispose();
                butStopPlay = null;
            }

            if (sliderVideoLength != null)
            {
                sliderVideoLength.Dispose();
                sliderVideoLength = null;
            }
        }

        #endregion

        public override void AwakeFromNib()
        {
            // Without a file nothing is created and _playerTerminal stays null, which Dispose
            // checks for.
            if (string.IsNullOrEmpty(_currentFile))
            {
                return;
            }

            this.isPlaying = false;
            this._playerTerminal = new PlayerTerminal();

            this.boxTerminalContainer.AddSubview(this._playerTerminal);
            // The terminal fills the container from its origin and resizes with it.
            this._playerTerminal.Frame = new CGRect(new CGPoint(0f, 0f), this.boxTerminalContainer.Frame.Size);
            this._playerTerminal.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            this._playerTerminal.CurrentPlayTime += _playerTerminal_CurrentPlayTime;
            this._playerTerminal.Disconnected += _playerTerminal_Disconnected;
            this._playerTerminal.PlayStopped += _playerTerminal_PlayStopped;

            // Registered before _load so that slider changes made after loading trigger seeking.
            this._observerHandler.StartObserving(this, "sliderValue", NSKeyValueObservingOptions.New, this._observeValue_newSession);

            _load();
        }

        protected override void Dispose(bool disposing)
        {
            // Detaching the handlers stops the terminal from calling back into a disposed
            // controller.
            if (this._playerTerminal != null)
            {
                this._playerTerminal.CurrentPlayTime -= _playerTerminal_CurrentPlayTime;
                this._playerTerminal.Disconnected -= _playerTerminal_Disconnected;
                this._playerTerminal.PlayStopped -= _playerTerminal_PlayStopped;
            }
            this._observerHandler.Dispose();

            base.Dispose(disposing);
        }

        #region events

        [Action("butSearchFile_Click:")]
        void _handleButtonSearch(NSObject sender)
        {
            var result = string.Empty;
            // Only .trp files, one selection; the callback keeps the first path, and if result is
            // still empty afterwards nothing changes.
            DialogHelper.ShowOpenPanel(new string[] { "trp" }, false, p => { if (p != null && p.Length > 0) { result = p[0]; } }, false);
            if (!string.IsNullOrEmpty(result))
            {
                if (result != this._currentFile)
                {
                    this._playerTerminal.Stop();
                    this._playerTerminal.MoveTo(0);
                    this.sliderValue = 0;
                    this._playerTerminal.Disconnect();

                    // Tells the Disconnected handler that this disconnect was requested, so it
                    // reloads _currentFile instead of reporting an error.
                    this._isDisconnectOnUserRequest = true;
                    this._isPlaying = false;

                    this._currentFile = result;
                }
            }
        }

        [Action("butStopPlay_Click:")]
        void _handlebuttonStopPlay(NSObject sender)
        {
            // The state is toggled first, and the branch below acts on the new value.
            this.isPlaying = !this.isPlaying;

            if (this.isPlaying)
            {
                // Pressing play at the end of the recording restarts from zero and resets the
                // elapsed text.
                if (this._sliderValue >= sliderVideoLength.MaxValue)
                {
                    this._playerTerminal.MoveTo(0);
                    this.sliderValue = 0;
                    this._currentTimeString = NSResources.HoursMinutesSecondsTextDefalutValue;
                }
                this._playerTerminal.Start();
            }
            else
            {
                this._playerTerminal.Stop();
            }
        }

        private void _observeValue_newSession(String keyPath, NSObject ofObject, NSDictionary change)
        {
            // During playback the slider is driven by CurrentPlayTime, so only a paused slider
            // seeks.
            if (!this.isPlaying)
            {
                // Integer scaling from slider units to playback time: slider 50, MaxValue 100,
                // total 120000 gives 60000.
                var time = (this._sliderValue * this._playerTerminal.PlayerTotalTime) / (int)sliderVideoLength.MaxValue;
                this._playerTerminal.MoveTo(time);
            }
        }

        private void _playerTerminal_CurrentPlayTime(object sender, long playTime)
        {
            this._lastTime = playTime;
            // A total of 0 or less is replaced by 1 so the division below cannot divide by zero.
            var totalTime = this._playerTerminal.PlayerTotalTime > 0 ? this._playerTerminal.PlayerTotalTime : 1;

            ThreadManager.Invoke(() =>
            {
                // Scaling from play time to slider units: playTime 30000, MaxValue 100, total
                // 120000 gives 25.
                this.sliderValue = System.Convert.ToInt32((playTime * this.sliderVideoLength.MaxValue) / totalTime);

                TimeSpan elapsed = TimeSpan.FromMilliseconds(playTime);

                this._currentTimeString = _formatStringTimeSpan(elapsed);

                // Keeps the terminal scrolled to its left edge on every tick.
                this._playerTerminal.HorizontalScroller.ScrollPoint(new CGPoint(0, 0));

            }, false);
        }

        private void _playerTerminal_Disconnected(object sender, EventArgs e)
        {
            // Playback ends on any disconnect, whatever its reason.
            this.isPlaying = false;

            if (this._playerTerminal.DisconnectionReason != CompletionCode.Success)
            {
                // Failures are shown only when the user did not ask for the disconnect.
                if (!_isDisconnectOnUserRequest)
                {
                    MessageBox.ShowMessage(string.Format(MsgResources.AnUnexpectedErrorOccuredErrorCodeX, this._playerTerminal.DisconnectionReason));
                }
            }

            // A clean disconnect requested by a file change loads the new file.
            if (this._playerTerminal.DisconnectionReason == CompletionCode.Success && _isDisconnectOnUserRequest == true)
            {
                this._load();
            }
        }

        private void _playerTerminal_PlayStopped(object sender, EventArgs e)
        {
            // The property update and button image change are dispatched through
            // ThreadManager.Invoke because the event may arrive on another thread.
            ThreadManager.Invoke(() =>
            {
                this.isPlaying = false;
            }, false);

        }

        #endregion

        #region methods

        /// <summary>
        /// The hour part appears only when Hours is above zero and uses TotalHours, so days fold
        /// into hours: 1h5m3s gives "1:05:03", 65 seconds gives "01:05".
        /// </summary>
        private string _formatStringTimeSpan(TimeSpan time)
        {
            var result = string.Empty;

            if (time.Hours > 0)
            {
                result += (int)time.TotalHours + ":";
            }

            result += time.Minutes.ToString("00") + ":";
            result += time.Seconds.ToString("00");

            return result;
        }

        private void _setButtonState()
        {
            if (this.isPlaying)
            {
                // Pause image while playing, start image otherwise.
                this.butStopPlay.Image = ImageResources.RibbonPauseLarge;
                return;
            }
            this.butStopPlay.Image = ImageResources.RibbonStartLarge;
        }

        private void _load()
        {
            // Labels and the user-request flag are reset before connecting, so a failed connect
            // leaves the default time text.
            this._currentTimeString = NSResources.HoursMinutesSecondsTextDefalutValue;
            this._totalTimeString = NSResources.HoursMinutesSecondsTextDefalutValue;
            this._isDisconnectOnUserRequest = false;
            this._playerTerminal.PlaybackPath = this._currentFile;
            var connectResult = this._playerTerminal.Connect();
            // Session info, window size and title are applied only after a successful connect.
            if (connectResult)
            {
                var info = PlayerTerminal.GetSessionInfo(this._currentFile);
                TimeSpan time = TimeSpan.FromMilliseconds(info.TotalTime);
                this._totalTimeString = this._formatStringTimeSpan(time);

                this._setSCreenLenght(info);

                Window.Title = this._currentFile;
            }
        }

        /// <summary>
        /// Estimates the terminal width as a line of info.MaxWidth "A" characters measured in the
        /// terminal's font.
        /// </summary>
        private void _setSCreenLenght(PlayerTerminal.Info info)
        {
            var biggestLine = string.Empty;

            var font = this._playerTerminal.TerminalControl.Font;

            for (var i = 1; i <= info.MaxWidth; i++)
            {
                biggestLine += "A";
            }

            var title = new NSAttributedString(biggestLine, new CoreText.CTStringAttributes()
            {
                ForegroundColorFromContext = true,
                Font = new CoreText.CTFont(font.FontName, font.PointSize)
            });

            // The vertical scroller's width is added so the widest line fits beside it; with a
            // MaxWidth of 0 the line is empty and only the scroller width remains.
            var windowSize = new CGSize(title.Size.Width + this._playerTerminal.VerticalScroller.Frame.Width, this.boxTerminalContainer.Bounds.Height);

            // Only the width changes; the window keeps its location and height before being
            // centered.
            Window.SetFrame(new CGRect(Window.Frame.Location, new CGSize(windowSize.Width, Window.Frame.Height)), true);
            Window.Center();
        }

        #endregion

    }
}
