/*
 * Shows an IDrac connection's URL in an embedded browser tab and can auto-fill its login form.
 * Setup stores the connection and its URL, and Connect opens a tab or navigates the existing one.
 * ProcessAction starts a 500 interval timer whose Elapsed handler runs ProcessLogin. ProcessLogin
 * waits AutoFillTimer, fills the form on the UI thread and may press Enter to submit.
 * _tryLoginOnce records a successful fill, so later attempts do nothing until Reconnect clears it.
 */
using System;
using Core;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using System.Web;
using Client.Controls;
using Daldevel.RemoteDesktopManager.Services;
using WebKit;
using System.Timers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    public class EmbeddedIDracWebViewController : EmbeddedWebBrowserPagerViewController
    {
        private Connection _connection;
        private bool _tryLoginOnce; //use to redo the login in case the server is really slow to load the login page and it cause the field detection to fail
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the form fill below is
        /// marshalled through Kernel.UIService.Invoke.
        /// </summary>
        private readonly System.Timers.Timer timer = new System.Timers.Timer();


        public EmbeddedIDracWebViewController(EmbeddedConnectionResult embeddedConnectionResult) : base(embeddedConnectionResult, embeddedConnectionResult.Connection)
        {
        }

        /// <summary>
        /// Both connection properties return null until Setup has stored a connection.
        /// </summary>
        protected IDracConnection IDracConnection
        {
            get
            {
                if (this._connection == null)
                    return null;

                return _connection.IDrac;
            }
        }

        protected override IWebConnection WebConnection
        {
            get
            {
                if (this._connection == null)
                    return null;

                return _connection.IDrac;
            }
        }

        public override bool Connect()
        {
            // The first call opens a tab and installs a frame-load delegate on the new browser;
            // later calls reuse that browser and only navigate.
            if (this.WebBrowser == null)
            {
                var tab = this.OpenNewTab(this.Url);
                this.WebBrowser.FrameLoadDelegate = new EmbeddedWebBrowserFrameLoadDelegate(this, 500);
            }
            else
            {
                this.WebBrowser.Navigate(this.Url);
            }

            return true;
        }

        /// <summary>
        /// Stops the timer before changing its interval, then subscribes ProcessLogin and starts it
        /// after the base action has run.
        /// </summary>
        public override void ProcessAction()
        {
            base.ProcessAction();
            timer.Stop();
            timer.Interval = 500;
            timer.Elapsed += ProcessLogin;
            timer.Start();
        }



        /// <summary>
        /// Clearing the flag lets the next login attempt fill the form again after the page
        /// reloads.
        /// </summary>
        public override void Reconnect()
        {
            this._tryLoginOnce = false;
            this.Connect();
        }

        /// <summary>
        /// Stores the connection before building the URL; a null connection throws here.
        /// </summary>
        public override bool Setup(Connection connection, OpenConnectionMode openConnectionMode)
        {
            this._connection = connection;
            return this.SetupUrl(connection.IDrac.Url, null);
        }

        void ProcessLogin()
        {
            // Stopping first limits each start to one attempt, since a System.Timers.Timer repeats
            // by default.
            timer.Stop();

            if (!_tryLoginOnce)
            {
                // With auto-fill off it returns at once and _tryLoginOnce stays false.
                if (!this._connection.IDrac.AutoFillLogin)
                {
                    return;
                }

                // Blocks the timer thread for the configured AutoFillTimer, giving the page time
                // to load before fields are detected.
                Kernel.UIService.Sleep(this._connection.IDrac.AutoFillTimer);

                bool retry = false;
                bool success = false;
                // The web view is touched only on the UI thread; the outcome comes back through
                // the captured success variable.
                Kernel.UIService.Invoke(delegate
                {
                    success = WebBrowserManager.FillAutoLogin(WebBrowser, this._connection.IDrac, _tryLoginOnce, out retry);
                });

                if (success)
                {
                    if (this._connection.IDrac.AutoSubmit)
                    {
                        // Submits by sending Enter only when the upper-cased SubmitControlId
                        // matches a string-table value, after a 2000 pause and focusing the page
                        // content.
                        if (this.WebConnection.SubmitControlId.ToUpper() == RecoveredStringTable.Get(65471))
                        {
                            AppShell.Sleep(2000);
                            FocusContent();
                            Kernel.SendKeyService.SendEnter();
                        }
                    }
                }

                // Only a successful fill sets the flag; after a failure a later ProcessAction can
                // try again.
                _tryLoginOnce = success;
            }
        }

        /// <summary>
        /// Adapter with the Elapsed event's signature that forwards to the parameterless
        /// ProcessLogin.
        /// </summary>
        private void ProcessLogin(Object sender, EventArgs e)
        {
            ProcessLogin();
        }
    }
}
