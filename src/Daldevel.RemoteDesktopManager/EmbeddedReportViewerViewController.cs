/*
 * Displays a report's HTML result in an embedded WebKit view, with print, refresh and save-as-HTML
 * toolbar actions, and turns link clicks inside the report into selections in the main form.
 * AwakeFromNib attaches a frame-load delegate and a navigation-policy delegate, then loads the
 * stored result's content. Refresh re-runs the report with the parameters of the result being
 * shown and reloads the page. The frame-load delegate sets the container's IsProcessing flag while
 * the main frame loads. The policy delegate allows every navigation, and link clicks with host
 * "session" or "datasource" also select a connection, and for "datasource" a data source.
 */
using System;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Foundation;
using AppKit;
using System.IO;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("EmbeddedReportViewerViewController")]
    public class EmbeddedReportViewerViewController : BaseEmbeddedViewController
    {
        /// <summary>
        /// Report that produced the content. Refresh is called on it, and its Title labels the view
        /// and the container.
        /// </summary>
        private readonly ReportDescriptor _report;
        /// <summary>
        /// Result being shown. Each refresh replaces it, and its Parameters are passed into the
        /// next run.
        /// </summary>
        private ReportResult _result;

        /// <summary>
        /// Native-handle constructor. It leaves _report and _result null, so AwakeFromNib closes
        /// the view instead of loading anything.
        /// </summary>
        public EmbeddedReportViewerViewController(IntPtr handle) : base(handle)
        {}

        public EmbeddedReportViewerViewController(ReportDescriptor report, ReportResult result) : base("EmbeddedReportViewerViewController")
        {
            _report = report;
            _result = result;
        }

        [Outlet]
        private WebView webView { get; set; }

        /// <summary>
        /// Disposes the web view outlet and clears the reference so later calls see null.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (webView != null)
            {
                webView.Dispose();
                webView = null;
            }
        }

        public new EmbeddedReportViewerView View
        {
            // Casts the base view to the concrete view type; the cast throws if the loaded view is
            // of another type.
            get { return (EmbeddedReportViewerView)base.View; }
        }


        public override void AwakeFromNib()
        {
            // The delegates are attached before any content is loaded, so the first LoadHtmlString
            // already raises the processing-state callbacks.
            webView.FrameLoadDelegate = new ReportFrameLoadDelegate(this);
            webView.PolicyDelegate = new ReportPolicyDelegate();

            // Without a report the view is closed and base.AwakeFromNib is skipped.
            if (_report == null)
            {
                Close();
                return;
            }

            Text = _report.Title;
            EmbeddedContainer.StandardTitle = _report.Title;

            var html = _result.Content;
            // The HTML is loaded with a null base URL.
            webView.MainFrame.LoadHtmlString(html, null);
            base.AwakeFromNib();
        }

        // ReSharper disable once UnusedMember.Local
        [Action("butPrintClick:")]
        private void OnButPrintClick(NSObject sender)
        {
            // Prints the main frame's frame view, with the print panel attached to this view's
            // window.
            DialogHelper.ShowPrintWebViewPanel(webView.MainFrame.FrameView, View.Window);
        }

        // ReSharper disable once UnusedMember.Local
        [Action("butRefreshClick:")]
        private void OnButRefreshClick(NSObject sender)
        {
            // Re-runs the report with the previous result's parameters. The page is reloaded only
            // when a document is already loaded and the new content is not null; otherwise the old
            // page stays on screen.
            _result = _report.Refresh(_result.Parameters);
            if (webView.MainFrameDocument != null)
            {
                if (_result.Content != null)
                    webView.MainFrame.LoadHtmlString(Extensions.ToNSString(_result.Content), null);
            }
        }

        // ReSharper disable once UnusedMember.Local
        [Action("butSaveClick:")]
        private void OnButSaveClick(NSObject sender)
        {
            // The save panel is limited to the "html" type and passes the chosen path to
            // SaveFilePath.
            DialogHelper.ShowSavePanel(new[] { "html" }, string.Empty, true, true,
                                       SaveFilePath, true, null);
        }


        #region Private Methods

        private void SaveFilePath(string path)
        {
            // Saves the bytes currently held by the main frame's data source, decoded as UTF-8,
            // rather than _result.Content.
            NSString content = new NSString(webView.MainFrame.DataSource.Data, NSStringEncoding.UTF8StringEncoding);
            string text = content.ToString();
            File.WriteAllText(path, text);
        }
        #endregion

        private class ReportPolicyDelegate : WebPolicyDelegate
        {
            public ReportPolicyDelegate()
            {}

            public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
            {
                // Only link-click navigations are inspected for app links. Every navigation,
                // including these, is still allowed by the DecideUse call below.
                if ((actionInformation[WebActionNavigationTypeKey] as NSNumber).Int32Value == (int)WebNavigationType.LinkClicked)
                {
                    CheckUrl(new Uri(request.Url.ToString()));
                }

                WebView.DecideUse(decisionToken);
            }

            // Returns the key of the query string, e.g. 'rdm://session?param=value' would return 'param'
            private string GetProtocolString(Uri url)
            {
                // Splitting on '=' makes "?param=value" into "?param" and "value", and trimming
                // '?' yields "param". With "?a=b&c=d" the parts are "?a", "b&c" and "d", so the
                // key is "a".
                var words = url.Query.Split(new char[] { '=' });

                if (ArrayUtils.IsNullOrEmpty(words) || words.Length < 2)
                    return string.Empty;

                return words[0].Trim(new char[] { '?' });
            }

            // Returns the value of the query string, e.g. 'rdm://session?param=value' would return 'value'
            private string GetProtocolParameterString(Uri url)
            {
                if (url == null)
                    return string.Empty;

                var words = url.Query.Split(new char[] { '=' });

                if (ArrayUtils.IsNullOrEmpty(words) || words.Length < 2)
                    return string.Empty;

                // The value is the second piece, so for "?a=b&c=d" it is "b&c". A query without
                // '=' gives one piece and an empty result.
                return words[1];
            }

            private void CheckUrl(Uri uri)
            {
                // Links to any other host are ignored here, and the navigation goes ahead
                // unchanged.
                if (uri.Host != "session" && uri.Host != "datasource")
                    return;

                var protocol = string.Empty;
                var param = string.Empty;
                var ds = string.Empty;
                if (uri.Host == "session")
                {
                    protocol = GetProtocolString(uri);
                    param = GetProtocolParameterString(uri);
                }

                if (uri.Host == "datasource")
                {
                    // A datasource link gets the key "session" directly. The connection and data
                    // source values come from ProtocolHandlerManager.
                    protocol = "session";
                    param = ProtocolHandlerManager.ExtractSessionUrlOpenParameter(uri);
                    ds = ProtocolHandlerManager.ExtractDataSourceUrlOpenParameter(uri);
                }

                // A missing key or value stops the link here, so nothing is selected.
                if (protocol == string.Empty || param == string.Empty)
                    return;

                if (uri.Host == "session")
                {
                    if (protocol == "session")
                    {
                        Program.MainForm.SelectConnection(ConnectionManager.FindConnection(param), false);
                    }
                }

                if (uri.Host == "datasource")
                {
                    // The data source is selected before the connection is looked up. new Guid
                    // throws a FormatException when ds is not a valid GUID.
                    Program.MainForm.SelectDataSource(new Guid(ds));
                    Program.MainForm.SelectConnection(ConnectionManager.FindConnection(param), false);
                }

            }
        }


        private class ReportFrameLoadDelegate : WebFrameLoadDelegate
        {
            private readonly EmbeddedReportViewerViewController _controller;

            public ReportFrameLoadDelegate(EmbeddedReportViewerViewController controller) 
            {
                _controller = controller;
            }

            public override void FinishedLoad(WebView sender, WebFrame forFrame)
            {
                // Loads of frames outside the main frame's tree leave the processing flag
                // untouched.
                if (!sender.MainFrame.IsSameWebFrameOrChild(forFrame))
                    return;

                // The container may be absent, in which case there is no processing state to
                // update.
                if (_controller.EmbeddedContainer != null)
                    _controller.EmbeddedContainer.IsProcessing = false;
            }

            public override void StartedProvisionalLoad(WebView sender, WebFrame forFrame)
            {
                if (!sender.MainFrame.IsSameWebFrameOrChild(forFrame))
                    return;

                // Paired with FinishedLoad, this marks the container as busy from the start of a
                // main-frame load until it finishes.
                if (_controller.EmbeddedContainer != null)
                    _controller.EmbeddedContainer.IsProcessing = true;
            }
        }
    }
}
