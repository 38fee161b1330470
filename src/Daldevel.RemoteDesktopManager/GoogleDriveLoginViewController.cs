/*
 * Runs the Google OAuth authorization page in an embedded WebView and captures the authorization
 * code it returns. AwakeFromNib builds the authorization URL and navigates to it. When auto login
 * is requested, it also hides the browser's cookies and starts a background worker that fills in
 * the stored username and password. The worker runs each DOM step on the UI thread and waits
 * between steps. ResourceLoadDelegate watches every outgoing request: the first one whose query
 * has a non-blank "code" sets Token and closes the dialog. The saved cookies are restored once, on
 * whichever of that path or OnBeforeOKClick runs first.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AppKit;
using Core;
using Client;
using Client.Controls;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("GoogleDriveLoginViewController")]
    public class GoogleDriveLoginViewController : BaseViewController
    {
        #region Constants

        private const string GoogleAuthUrl = "https://accounts.google.com/o/oauth2/v2/auth";
        private const string LoginFormId = "gaia_loginform";
        private const string PasswordPlaceholder = "[password]";
        /// <summary>
        /// Element ids used with ClickElement; WorkerDoWork and ClickElement also use the same
        /// texts as literals.
        /// </summary>
        private const string IdentifierNextControlId = "identifierNext";
        private const string PasswordNextControlId = "passwordNext";
        private const string ApproveAccessControlId = "submit_approve_access";
        private const string UsernamePlaceholder = "[username]";

        #endregion

        #region Variables

        private readonly bool _autoLogin;
        private readonly string _password;
        private readonly string _username;
        private readonly string _codeVerifier;
        /// <summary>
        /// Holds what CookiesManager.SuppressCookies returned; it is set back to null after
        /// restoring so the cookies are restored at most once.
        /// </summary>
        private NSHttpCookie[] _cookies;
        private BackgroundWorker _queueWorker;
        /// <summary>
        /// Progress flags for the auto login steps. WorkerDoWork skips a step whose flag is already
        /// true, so a later fill request carries on rather than starting over; the first two are
        /// written through AutoLogin's out parameter.
        /// </summary>
        private bool usernameSet = false;
        private bool passwordSet = false;
        private bool authenticated = false;
        private string _token;
        private HeaderView _hvHeaderView;
        private bool _canAutoFill = true;
        private WebView _wvWebView;
        private string _url;
        #endregion

        #region Properties

        /// <summary>
        /// Raises key-value change notifications so anything bound to canAutoFill sees it; the
        /// worker sets it false while it runs and true when it completes.
        /// </summary>
        [Export("canAutoFill")]
        public bool CanAutoFill
        {
            get { return _canAutoFill; }
            set
            {
                WillChangeValue("canAutoFill");
                _canAutoFill = value;
                DidChangeValue("canAutoFill");
            }
        }

        /// <summary>
        /// Updated by FrameLoadDelegate each time the main frame finishes loading, with the same
        /// key-value notifications as CanAutoFill.
        /// </summary>
        [Export("url")]
        string Url
        {
            get { return _url; }
            set
            {
                WillChangeValue("url");
                _url = value;
                DidChangeValue("url");
            }
        }
        /// <summary>
        /// The authorization code taken from a request's query by ResourceLoadDelegate; it stays
        /// null until such a request is seen.
        /// </summary>
        public string Token
        {
            get { return _token; }
            private set { _token = value; }
        }
        public new GoogleDriveLoginView View => (GoogleDriveLoginView)base.View;

        [Outlet]
        private HeaderView hvHeaderView
        {
            get { return _hvHeaderView; }
            set { _hvHeaderView = value; }
        }

        [Outlet]
        private WebView wvWebView
        {
            get { return _wvWebView; }
            set { _wvWebView = value; }
        }

        #endregion

        #region Constructors

        public GoogleDriveLoginViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public GoogleDriveLoginViewController(NSCoder coder) : base(coder)
        {
        }
        
        /// <summary>
        /// Loads the nib named after this class; codeVerifier is put into the code_challenge
        /// parameter exactly as given.
        /// </summary>
        public GoogleDriveLoginViewController(string username, string password, bool autoLogin, string codeVerifier) : base(
            nameof(GoogleDriveLoginViewController), NSBundle.MainBundle)
        {
            _username = username;
            _password = password;
            _autoLogin = autoLogin;
            _codeVerifier = codeVerifier;
        }
        #endregion

        #region Base Overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            hvHeaderView.Image = ImageResources.RibbonCredentialsLarge;
            hvHeaderView.Title = UIResources.FrmGoogleDriveLogin_WizardTitle;
            
            // The OK button is relabelled as cancel and the real cancel button is hidden, so the
            // only visible button closes the dialog through OnBeforeOKClick.
            if (DialogHost != null)
            {
                DialogHost.CancelButton.Hidden = true;
                DialogHost.OKButton.Title = UIResources.butCancel;
            }

            wvWebView.CustomUserAgent = Constant.DefaultWebViewUserAgent;
            wvWebView.FrameLoadDelegate = new FrameLoadDelegate(this);
            wvWebView.ResourceLoadDelegate = new ResourceLoadDelegate(this);

            var verifierCode = _codeVerifier;
            var redirectUri = Constant.GoogleAPIRedirectUri;
            // Placeholders map as {0} endpoint, {1} escaped redirect URI, {2} client id and {3}
            // the verifier; response type, access type and scope are concatenated without
            // escaping.
            var googleUri = string.Format("{0}?response_type=" + Constant.GoogleAPIResponseType + "&access_type=" + Constant.GoogleAPIAccessType + "&client_id={2}&redirect_uri={1}&code_challenge={3}&scope=" + Constant.GoogleAPIScope, 
                GoogleAuthUrl,
                Uri.EscapeDataString(redirectUri),
                Constant.GoogleAPIClientId,
                verifierCode);
            
            if (_autoLogin)
            {
                // Done before Navigate so the page loads with the cookies suppressed; the returned
                // set is kept for restoring later.
                _cookies = CookiesManager.SuppressCookies();
            }
            
            wvWebView.Navigate(googleUri);
            
            if (_autoLogin)
            {
                // Started right after navigation begins; the worker sleeps a second before its
                // first DOM step.
                CheckForCredentials();
            }
        }

        /// <summary>
        /// Clicks the first element in the main frame whose id matches controlId, ignoring case. It
        /// returns false for a null view or frame, for no match, or for any exception.
        /// </summary>
        public bool ClickElement(WebView webView, string controlId)
        {
            if (webView == null)
            {
                return false;
            }

            var mainFrame = webView.MainFrame;
            if (mainFrame == null)
            {
                return false;
            }

            try
            {
                // Once usernameSet is true, a later AutoLogin pass reports success for the
                // identifier button without clicking it again.
                if (controlId == "identifierNext" && usernameSet)
                {
                    return true;
                }

                var IdIdentifierNext = mainFrame.GetAllElements<DomHtmlElement>().Where(e => string.Compare(e.GetAttribute("id"), controlId, StringComparison.OrdinalIgnoreCase) == 0).ToArray();
                if (IdIdentifierNext.Count() != 0)
                {
                    IdIdentifierNext[0].Click(webView);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }
        /// <summary>
        /// Reached when the user closes the dialog; clearing _cookies stops ResourceLoadDelegate
        /// from restoring them a second time.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            if (!base.OnBeforeOKClick())
            {
                return false;
            }

            if (_autoLogin && _cookies != null)
            {
                CookiesManager.RestoreCookies(_cookies);
                _cookies = null;
            }

            return true;
        }
        /// <summary>
        /// controlId only picks a strategy: USERNAME or PASSWORD in any case. Any other name, a
        /// null frame or an empty value returns false, and an exception (including a null
        /// controlId) also returns false.
        /// </summary>
        public bool SetElementValue(WebFrame mainFrame, string controlId, string value)
        {
            try
            {
                if (mainFrame == null || string.IsNullOrEmpty(value))
                {
                    return false;
                }

                if (controlId.ToUpper() == "USERNAME")
                {
                    if (SetElementValueByType(mainFrame, value))
                    {
                        return true;
                    }
                }

                if (controlId.ToUpper() == "PASSWORD")
                {
                    if (SetElementValueByTypeAndGetParent(mainFrame, value))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Actions

        /// <summary>
        /// Lets the user re-run the fill sequence; the progress flags make it continue from the
        /// first unfinished step.
        /// </summary>
        [Action("butFillLoginClick:")]
        private void ButFillLoginClick(NSObject sender)
        {
            CheckForCredentials();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Detaching the handlers of an earlier worker stops its completion from resetting
        /// CanAutoFill, but it does not stop a run already in progress.
        /// </summary>
        private void CheckForCredentials()
        {
            if (_queueWorker != null)
            {
                _queueWorker.DoWork -= WorkerDoWork;
                _queueWorker.RunWorkerCompleted -= WorkerCompleted;
            }

            _queueWorker = new BackgroundWorker();
            _queueWorker.DoWork += WorkerDoWork;
            _queueWorker.RunWorkerCompleted += WorkerCompleted;
            _queueWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Fills the username, then the password, and success ends as the result of the last click
        /// tried. For example, if the username is filled and identifierNext is clicked but
        /// passwordNext is not found, success is false.
        /// </summary>
        private void AutoLogin(out bool success)
        {
            WebView web = wvWebView;
            WebFrame mainFrame = web.MainFrame;
            success = false;
            if (mainFrame == null)
            {
                return;
            }

            var usernameValueSuccess = false;
            var passwordValueSuccess = false;

            if (!string.IsNullOrEmpty(Constant.GoogleAPIUsernameControlName))
            {
                usernameValueSuccess = this.SetElementValue(mainFrame, Constant.GoogleAPIUsernameControlName, this._username);

                // A failed fill is tried once more; a retry that succeeds does not click
                // identifierNext but still allows the passwordNext click below.
                if (!usernameValueSuccess)
                {
                    usernameValueSuccess = this.SetElementValue(mainFrame, Constant.GoogleAPIUsernameControlName, this._username);
                }
                else
                {
                    success = this.ClickElement(web, IdentifierNextControlId);
                }
            }
            if (!string.IsNullOrEmpty(Constant.GoogleAPIPasswordControlName))
            {
                passwordValueSuccess = this.SetElementValue(mainFrame, Constant.GoogleAPIPasswordControlName, this._password);
            }
            if (usernameValueSuccess | passwordValueSuccess)
            {
                success = this.ClickElement(web, PasswordNextControlId);
            }

        }

        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Kernel.UIService.Invoke(() => { CanAutoFill = true; });
        }

        /// <summary>
        /// Runs on a worker thread, and every DOM access is sent to the UI thread. It sleeps 1 s at
        /// the start, 1 s after the username pass and 1.5 s after the password pass, and then tries
        /// the consent button. Both fill passes call the same AutoLogin, and the flags decide which
        /// passes run.
        /// </summary>
        private void WorkerDoWork(object sender, DoWorkEventArgs e)
        {
            Kernel.UIService.Invoke(() => { CanAutoFill = false; });
            const int KWait = 1000;

            System.Threading.Thread.Sleep(KWait);
            
            if (!usernameSet)
            {
                Kernel.UIService.Invoke(()=> { AutoLogin(out usernameSet); });
                System.Threading.Thread.Sleep(KWait);
            }
            if (!passwordSet)
            {
                Kernel.UIService.Invoke(() => { AutoLogin(out passwordSet); });
                System.Threading.Thread.Sleep(KWait + 500);
            }
            if (!authenticated)
            {
                Kernel.UIService.Invoke(() => { authenticated = ClickElement(wvWebView, "submit_approve_access"); });
            }
        }

        /// <summary>
        /// The parameter named id carries the value. The first INPUT whose type attribute is
        /// exactly "text" receives it and the focus; an input with no type attribute is skipped.
        /// </summary>
        private bool SetElementValueByType(WebFrame mainFrame, string id)
        {
            foreach (WebKit.DomHtmlInputElement element in mainFrame.GetAllElements<WebKit.DomElement>().Where(e=>string.Equals(e.LocalName, "INPUT", StringComparison.OrdinalIgnoreCase)))
            {
                if (element.GetAttribute("type") == "text")
                {
                    element.Value = id;
                    element.Focus();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes the value into the input just before the first text input found from index 1 on.
        /// For inputs [hidden, password, text], index 2 matches and index 1, the password field,
        /// gets the value. A text input only at index 0 gives false.
        /// </summary>
        private bool SetElementValueByTypeAndGetParent(WebFrame mainFrame, string id)
        {
            var domElements = mainFrame.GetAllElements<WebKit.DomElement>().Where(e => string.Equals(e.LocalName, "INPUT", StringComparison.OrdinalIgnoreCase)).ToArray();
            for (int index = 1; index < domElements.Length; index++)
            {
                if (((WebKit.DomHtmlInputElement)domElements[index]).GetAttribute("type") == "text")
                {
                    ((WebKit.DomHtmlInputElement)domElements[index-1]).Value = id;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disposes each outlet and nulls it, so calling this again does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (hvHeaderView != null)
            {
                hvHeaderView.Dispose();
                hvHeaderView = null;
            }

            if (wvWebView != null)
            {
                wvWebView.Dispose();
                wvWebView = null;
            }
        }

        #endregion

        #region Delegates

        private class FrameLoadDelegate : BaseWebFrameLoadDelegate
        {
            private readonly GoogleDriveLoginViewController controller;

            
            public FrameLoadDelegate(GoogleDriveLoginViewController controller) : base(true, true)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Loads of subframes are ignored; only the main frame's completion updates Url.
            /// </summary>
            public override void FinishedLoad(WebView sender, WebFrame forFrame)
            {
                if (sender.MainFrame == forFrame)
                {

                    controller.Url = sender.MainFrameUrl;

                }
            }


        }
        private class ResourceLoadDelegate : WebKit.WebResourceLoadDelegate
        {
            private readonly GoogleDriveLoginViewController controller;

            public ResourceLoadDelegate(GoogleDriveLoginViewController controller)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Called for each request, including redirects, so the redirect that carries the code
            /// is caught before it loads. A URL without a query parses as empty and passes through.
            /// </summary>
            public override NSUrlRequest OnSendRequest(WebView sender, NSObject identifier, NSUrlRequest request, NSUrlResponse redirectResponse, WebDataSource dataSource)
            {
                var code = System.Web.HttpUtility.ParseQueryString(request.Url?.Query ?? string.Empty).Get("code");
                if (!string.IsNullOrWhiteSpace(code))
                {
                    controller.Token = code;
                    if (controller.DialogHost != null)
                    {
                        controller.DialogHost.Close();
                        // Cookies are restored here only when a dialog host exists; otherwise they
                        // wait for OnBeforeOKClick.
                        if (controller._autoLogin && controller._cookies != null)
                        {
                            CookiesManager.RestoreCookies(controller._cookies);
                            controller._cookies = null;
                        }
                    }

                    // Replaces the redirect with a blank page so the redirect target itself is
                    // never loaded.
                    return new NSUrlRequest(new NSUrl("about:blank"));
                }
                return request;
            }
        }

        #endregion
    }
}
