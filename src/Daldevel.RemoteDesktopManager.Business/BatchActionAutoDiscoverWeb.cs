/*
 * Autodiscovers a web connection's login form. Execute loads the connection's URL in a WebView
 * hosted in a zero-size borderless window run as a modal session. It polls until the page finishes
 * loading or a timer-driven tick count runs out, then asks HtmlDiscoverHelper.Discover to find the
 * form, and if nothing is found it waits a few more ticks and retries once. Any form, user name,
 * password and submit control IDs found are written into connection.Web and saved inside a
 * data-source batch. Execute resets the shared tick counter, and only OnTimedEvent advances it.
 */
using System;
using System.Timers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using AppKit;
using CoreGraphics;
using Foundation;
using WebKit;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class BatchActionAutoDiscoverWeb : BaseBatchAction
    {
        /// <summary>
        /// Fires every 500 ms once started; each tick bumps _iTimerTick, which bounds both wait
        /// loops in Execute.
        /// </summary>
        private readonly Timer _timer = new Timer();
        /// <summary>
        /// Reset to 0 before each wait loop; written by the timer's Elapsed handler and read by the
        /// loops in Execute.
        /// </summary>
        private int _iTimerTick;

        public BatchActionAutoDiscoverWeb()
        {
            SmallImage = ImageResources.BatchActionAutoDiscoverAutofillWebSmall;
            LargeImage = ImageResources.BatchActionAutoDiscoverAutofillWebLarge;

            _timer.Interval = 500;
            _timer.Elapsed += this.OnTimedEvent;
        }

        public override BatchActionCategory Category
        {
            get { return BatchActionCategory.Web; }
        }

        public override string Name
        {
            get { return UIResources.mnuAutoDiscoverAutofillWeb; }
        }

        public override bool CanExecute(Connection connection, BatchActionParameter batchActionParameter)
        {
            return connection.ConnectionType == ConnectionType.Web;
        }

        public override BatchActionResult Execute(Connection connection, BatchActionParameter batchActionParameter)
        {
            BatchActionResult result = new BatchActionResult();
            result.ConnectionId = connection.ID;
            // Starts as Failure and this method never sets another status itself, so any other
            // status must come from Discover, which is handed this result.
            result.Status = BatchActionResultStatus.Failure;

            // Paired with EndBatch in the finally block so the batch is closed even when
            // navigation or discovery throws.
            ConnectionService.DataSource.BeginBatch();

            WebView web = new WebView();
            NSWindow window = new NSWindow(new CGRect(0, 0, 0, 0), NSWindowStyle.Borderless, NSBackingStore.Nonretained, false)
            {
                ReleasedWhenClosed = true
            };

            try
            {
                window.ContentView = web;

                // The modal session lets the WebView load while this method keeps control; it is
                // closed by EndModalSession after both discovery attempts.
                nint session = NSApplication.SharedApplication.BeginModalSession(window);

                web.Navigate(connection.WebBrowserUrl);

                _iTimerTick = 0;
                _timer.Start();

                NSRunResponse runResponse = NSRunResponse.Continues;

                // Interval is 500, so each pass waits about 0.5 s and the cap of 10 ticks gives
                // the page roughly 5 s to load; the loop also stops once IsLoading is false or the
                // session can no longer continue.
                while (_iTimerTick < 10 && web.IsLoading && runResponse.CanContinue())
                {
                    runResponse = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession(session);
                    NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.FromTimeIntervalSinceNow(_timer.Interval / 1000));
                }

                _timer.Stop();

                var htmlDiscoverResult = HtmlDiscoverHelper.Discover(web.MainFrame, connection, result, true);
                
                // When nothing is found, the code waits up to 5 more ticks (about 2.5 s) whether
                // or not the page is still loading, then retries discovery once.
                if (!htmlDiscoverResult.Discovered)
                {
                    _iTimerTick = 0;
                    _timer.Start();

                    runResponse = NSRunResponse.Continues;

                    while (_iTimerTick < 5 && runResponse.CanContinue())
                    {
                        runResponse = (NSRunResponse)(int)NSApplication.SharedApplication.RunModalSession(session);
                        NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.FromTimeIntervalSinceNow(_timer.Interval / 1000));
                    }

                    _timer.Stop();

                    htmlDiscoverResult = HtmlDiscoverHelper.Discover(web.MainFrame, connection, result, true);
                }                                

                NSApplication.SharedApplication.EndModalSession(session);

                // Only a successful discovery changes and saves the connection; otherwise its
                // stored control IDs are left as they were.
                if (htmlDiscoverResult.Discovered)
                {
                    connection.Web.SubmitControlId = htmlDiscoverResult.SubmitControlId;
                    connection.Web.UserNameControlId = htmlDiscoverResult.UserNameControlId;
                    connection.Web.PasswordControlId = htmlDiscoverResult.PasswordControlId;
                    connection.Web.FormId = htmlDiscoverResult.FormId;

                    ConnectionService.SaveConnection(ConnectionService.DataSource, connection);
                }
            }
            finally
            {
                ConnectionService.DataSource.EndBatch();
            }

            ((IConnectionSource)UIService.FrmMain).RefreshView(false);

            return result;
        }

        /// <summary>
        /// Runs on a timer thread; stopping at 10 ticks matches the first loop's cap, while the
        /// second loop exits earlier at 5.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            _iTimerTick++;

            if (_iTimerTick >= 10)
            {
                _timer.Stop();
                return;
            }
        }
    }
}
