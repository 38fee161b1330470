/*
 * Hosts a WebKit WebView page inside an embedded browser pager, with a toolbar that drives back,
 * forward, navigate and reload through this controller. The constructor stores the URL, favicon
 * slot and connection and prepares a one-shot auto-login timer; AwakeFromNib then configures the
 * view, installs the JavaScript-dialog and frame-load delegates and starts the first navigation.
 * The frame-load delegate sets and clears the pager container's processing flag and, once the main
 * frame or one of its child frames finishes loading, calls the load handler. That handler updates
 * the toolbar URL and favicon and runs auto-fill login either at once or after the timer delay.
 * Dispose detaches the delegate, closes the view and releases the timer and outlet.
 */
using Client.Controls;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using AppKit;
using WebKit;
using System.Timers;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using ImageList = Core.Graphics.ImageList;
using Timer = System.Timers.Timer;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Makes the class known to the Objective-C runtime under this name, which nib loading and the
    /// outlet binding rely on.
    /// </summary>
    [Register("EmbeddedSafariWebBrowserPageViewController")]
    public class EmbeddedSafariWebBrowserPageViewController : EmbeddedWebBrowserPageViewController, IWebBrowserToolbarController
    {
        /// <summary>
        /// The toolBar and timer fields are initialized at declaration, so both exist before this
        /// body runs.
        /// </summary>
        public EmbeddedSafariWebBrowserPageViewController(string url, EmbeddedWebBrowserPagerViewController freEmbeddedWebBrowserPager, ImageList imlFavicon, Connection connection, IWebConnection webConnection)
            : base(typeof(EmbeddedSafariWebBrowserPageViewController).Name)
        {
            // Toolbar buttons call back into the IWebBrowserToolbarController members below.
            toolBar.Controller = this;
            SetUrl(url);
            FreEmbeddedWebBrowserPager = freEmbeddedWebBrowserPager;
            ImageList = imlFavicon;
            // The favicon slot is the last image in the shared list; with three images the index
            // is 2, and the load handler overwrites that entry.
            ImageIndex = imlFavicon.Images.Count - 1;
            WebConnection = webConnection;
            Connection = connection;

            // The timer fires once per Start, so each page load can schedule at most one delayed
            // auto-fill.
            _autoLoginTimer.AutoReset = false;
            _autoLoginTimer.Elapsed += OnAutoLoginTimerElapsed;
            if (WebConnection != null)
            {
                // System.Timers intervals are in milliseconds. Without a web connection the
                // interval keeps the timer's default of 100 ms.
                _autoLoginTimer.Interval = WebConnection.AutoFillDelay;
                _ = OptionManager.Options.WebBrowserScriptErrorsSuppressed;
            }


            InitializeComponent();
        }

        public override void AwakeFromNib()
        {
            // Sends a fixed desktop Chrome user-agent string instead of the WebView default.
            webBrowser.CustomUserAgent = @"Mozilla/5.0 (Macintosh; Intel Mac OS X 10_11_6) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/56.0.2924.87 Safari/537.36";

            webBrowser.Preferences.JavaEnabled = true;
            webBrowser.Preferences.JavaScriptEnabled = true;
            webBrowser.Preferences.PlugInsEnabled = true;
            webBrowser.UIDelegate = new WebUIDelegate();
            // Certificate errors are ignored only when a pager exists and has that option enabled.
            webBrowser.FrameLoadDelegate = new WebFrameLoadDelegate(this, FreEmbeddedWebBrowserPager == null ? false : FreEmbeddedWebBrowserPager.IgnoreCertificateErrors);

            // Navigation starts only after both delegates are installed, so the first load's
            // events reach them.
            Extensions.Navigate(webBrowser, Url);


            base.AwakeFromNib();
        }

        [Outlet]
        private WebView webBrowser { get; set; }

        /// <summary>
        /// The null check makes repeated calls harmless, and clearing the property drops the
        /// reference to the disposed view.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (webBrowser != null)
            {
                webBrowser.Dispose();
                webBrowser = null;
            }
        }

        #region IWebBrowserToolbarController
        public bool CanGoBack => webBrowser.CanGoBack();

        public bool CanGoForward => webBrowser.CanGoForward();

        public EmbeddedSafariWebBrowserPageView View => (EmbeddedSafariWebBrowserPageView)base.View;

        public void GoBack()
        {
            var result = webBrowser.GoBack();
        }

        public void GoForward()
        {
            var result = webBrowser.GoForward();
        }

        public void Navigate()
        {
            // Navigates to the address currently in the toolbar, not the stored Url.
            Extensions.Navigate(webBrowser, toolBar.Url);
        }

        public void RefreshPage()
        {
            webBrowser.Reload(this);
        }

        public void Stop()
        {
        }

        public WebView WebBrowser => webBrowser;

        #endregion
        #region EmbeddedForm
        /// <summary>
        /// Reports success at once, because the page load begun in AwakeFromNib is the only
        /// connection work.
        /// </summary>
        public override bool Connect()
        {
            return true;
        }

        public override void Disconnecting()
        {
        }
        #endregion

        #region AutoLogin
        public void FillAutoLogin(bool alreadySubmitedValue, out bool submited)
        {
            // WebBrowserManager is told whether a submit already happened, and it reports through
            // submited whether it submitted the form this time.
            var result = WebBrowserManager.FillAutoLogin(webBrowser, WebConnection, alreadySubmitedValue, out submited);
        }
        #endregion

        #region Override BaseEmbeddedForm
        /// <summary>
        /// Making the web view first responder goes through the UI service, and any exception from
        /// it is swallowed.
        /// </summary>
        public override void FocusContent()
        {
            base.FocusContent();
            try
            {
                Kernel.UIService.Invoke(() =>
                {
                    if (View != null)
                    {
                        if (View.Window != null)
                        {
                            var res = View.Window.MakeFirstResponder(webBrowser);
                        }
                    }
                });
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// The frame-load delegate is cleared before Close, so load callbacks stop reaching a
        /// controller that is being torn down. Disposing the timer stops later Elapsed events.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            webBrowser.FrameLoadDelegate = null;
            webBrowser.Close();

            _autoLoginTimer.Dispose();

            ReleaseDesignerOutlets();

            base.Dispose(disposing);
        }



        protected override void ResetStatus()
        {
        }

        private void InitializeComponent()
        {
            ResetStatus();
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so auto-login is marshalled through
        /// ThreadManager before it touches the web view.
        /// </summary>
        private void OnAutoLoginTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (sender is Timer timer)
            {
                timer.Stop();
                ThreadManager.Invoke(() =>
                {
                    OnAutoLogin();
                }, false);
            }
        }

        /// <summary>
        /// AlreadySubmited and SubmitedDate change only when a form was actually submitted; a
        /// failed fill leaves them as they were.
        /// </summary>
        private void OnAutoLogin()
        {
            FillAutoLogin(AlreadySubmited, out var submited);
            if (submited)
            {
                AlreadySubmited = true;
                SubmitedDate = DateTime.Now;
            }
        }
        private void SetUrl(string url)
        {
            Url = url;
            toolBar.Url = url;
        }

        #region EventHandlers

        /// <summary>
        /// Called by the frame-load delegate once the main frame finishes loading.
        /// </summary>
        private void OnWebBrowserOnLoad(object sender, EventArgs e)
        {
            if (webBrowser.MainFrameUrl == null)
                return;

            // The toolbar shows the address actually loaded, which may differ from the requested
            // one after redirects or link clicks.
            toolBar.Url = webBrowser.MainFrameUrl;

            ResetStatus();
            // Update Favicon
            ImageList.Images[ImageIndex] = toolBar.Favicon;
            if(WebConnection != null && WebConnection.AutoFillLogin)
            {
                //If this is the first time the url has been entered (AlreadySubmited==false) or users wants to repeat login after a time has expired (ResubmitTimeout>0)
                if (SubmitedTimeoutExpired)
                {
                    // Auto-fill runs on the first successful load. After that it repeats only when
                    // ResubmitTimeout is positive; with a timeout of 0, one submit ends auto-login
                    // for the page.
                    if (!AlreadySubmited || WebConnection.ResubmitTimeout > 0)
                    {
                        if (WebConnection != null)
                        {
                            if (WebConnection.EnableAutoFillDelay)
                            {
                                // Stopping before starting restarts the countdown, so several
                                // loads in quick succession produce one fill after the last load.
                                _autoLoginTimer.Stop();
                                _autoLoginTimer.Start();
                                return;
                            }
                        }

                        OnAutoLogin();

                    }
                }
            }
        }
        #endregion


        private readonly Timer _autoLoginTimer = new Timer();
        private readonly WebBrowserToolBar toolBar = new WebBrowserToolBar();

        /// <summary>
        /// Ties WebKit frame-load events to the pager container's busy flag and to the controller's
        /// load handler.
        /// </summary>
        private class WebFrameLoadDelegate : BaseWebFrameLoadDelegate
        {
            private readonly EmbeddedSafariWebBrowserPageViewController _controller;

            public WebFrameLoadDelegate(EmbeddedSafariWebBrowserPageViewController controller, bool ignoreCertificateErrors) : base(ignoreCertificateErrors, true)
            {
                _controller = controller;
            }

            public override void FailedProvisionalLoad(WebView webView, NSError error, WebFrame frame)
            {
                // A failed provisional load clears the processing flag for any frame, since no
                // FinishedLoad follows it.
                base.FailedProvisionalLoad(webView, error, frame);

                // needs to be reset if we are navigating using links on the page
                if (_controller.FreEmbeddedWebBrowserPager != null)
                {
                    if (_controller.FreEmbeddedWebBrowserPager.EmbeddedContainer != null)
                        _controller.FreEmbeddedWebBrowserPager.EmbeddedContainer.IsProcessing = false;
                }
            }

            public override void FinishedLoad(WebView sender, WebFrame forFrame)
            {
                // IsSameWebFrameOrChild also matches child frames, so an iframe finishing can run
                // the load handler again.
                if(sender.MainFrame.IsSameWebFrameOrChild(forFrame))
                {
                    if (_controller.FreEmbeddedWebBrowserPager?.EmbeddedContainer != null)
                    {
                        _controller.FreEmbeddedWebBrowserPager.EmbeddedContainer.IsProcessing = false;
                        // The load handler runs only when a pager container exists, so a page
                        // without a pager gets no toolbar update and no auto-login.
                        _controller.OnWebBrowserOnLoad(null, EventArgs.Empty);
                    }
                }
            }

            public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
            {
                // The busy flag is set only for main-frame and child-frame loads, and only when a
                // pager container exists.
                if (sender.MainFrame.IsSameWebFrameOrChild(forFrame))
                {
                    if (_controller.FreEmbeddedWebBrowserPager?.EmbeddedContainer != null)
                        _controller.FreEmbeddedWebBrowserPager.EmbeddedContainer.IsProcessing = true;
                }
            }
        }

        /// <summary>
        /// Routes JavaScript alert, confirm and prompt requests to the application's own dialogs;
        /// each pair of overloads behaves the same.
        /// </summary>
        private class WebUIDelegate : WebKit.WebUIDelegate
        {
            public WebUIDelegate()
            {
            }

            public override void UIRunJavaScriptAlertPanel(WebView sender, string message)
            {
                Dialog.ShowOKDialog(message);
            }

            public override void UIRunJavaScriptAlertPanelMessage(WebView sender, string withMessage, WebFrame initiatedByFrame)
            {
                Dialog.ShowOKDialog(withMessage);
            }

            public override bool UIRunJavaScriptConfirmPanel(WebView sender, string message)
            {
                // The dialog's OK or Cancel result becomes the value of confirm() in the page.
                return Dialog.ShowOKCancelDialog(message);
            }

            public override bool UIRunJavaScriptConfirmationPanel(WebView sender, string withMessage, WebFrame initiatedByFrame)
            {
                return Dialog.ShowOKCancelDialog(withMessage);
            }

            public override string UIRunJavaScriptTextInputPanel(WebView sender, string prompt, string defaultText)
            {
                // The entered text becomes the prompt() result, with defaultText pre-filled in the
                // dialog.
                return Dialog.ShowInputTextDialog(prompt, defaultText, string.Format(UIResources.lblValue, UIResources.lblValue), null);
            }

            public override string UIRunJavaScriptTextInputPanelWithFrame(WebView sender, string prompt, string defaultText, WebFrame initiatedByFrame)
            {
                return Dialog.ShowInputTextDialog(prompt, defaultText, string.Format(UIResources.lblValue, UIResources.lblValue), null);
            }

        }
    }
}
