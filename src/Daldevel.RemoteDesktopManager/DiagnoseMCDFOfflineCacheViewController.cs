/*
 * Runs and shows diagnostics for a data source's offline cache inside a dialog. The analyse and
 * delete handlers pass WriteLine to the offline engine or ActionManager as a callback. WriteLine
 * appends each line to the observable Output string and scrolls the text view to the end.
 * DataSource must be assigned before either of those buttons is used, since both dereference it,
 * while the clear button only resets Output.
 */
using System;
using AppKit;
using Client;
using Client.Controls;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name so the nib can create it.
    /// </summary>
    [Register("DiagnoseMCDFOfflineCacheViewController")]
    public class DiagnoseMCDFOfflineCacheViewController : BaseViewController
    {
        #region Constructors

        public DiagnoseMCDFOfflineCacheViewController(IntPtr handle) : base(handle)
        {
        }

        // Called when created from unmanaged code
        [Export("initWithCoder:")]
        public DiagnoseMCDFOfflineCacheViewController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public DiagnoseMCDFOfflineCacheViewController() : base(Strings.DiagnoseMCDFOfflineCacheView, NSBundle.MainBundle)
        {
        }
        #endregion

        #region Variables
        /// <summary>
        /// Backing text for Output; it starts as null, which the string concatenation in WriteLine
        /// treats as empty.
        /// </summary>
        private string outputValue;
        private BaseConnectionDataSource dataSource;
        #endregion

        #region Properties

        [Outlet]
        HeaderView hvHeader
        {
            get;
            set;
        }

        [Outlet]
        NSScrollView svOutput
        {
            get;
            set;
        }
        #endregion

        #region Methods

        [Action("butAnalyseClick:")]
        void ButAnalyseClick(NSObject sender)
        {
            // WriteLine is handed over as a callback, so analysis messages land in the same output
            // text.
            DataSource.OfflineEngine.PerformCacheAnalysis(WriteLine);
        }

        [Action("butClearOutputClick:")]
        void ButClearOutputClick(NSObject sender)
        {
            Output = string.Empty;
        }

        [Action("butDeleteClick:")]
        void ButDeleteClick(NSObject sender)
        {

            // The cache is cleared only after the user confirms a prompt that names the engine's
            // offline file.
            if (ModalHelper.Question(string.Format(MsgResources.AreYouSureYouWantToDeleteTheCacheFile, DataSource.OfflineEngine.OfflineFileName)))
            {
                ActionManager.ClearOfflineCache(DataSource, WriteLine);
            }
        }

        /// <summary>
        /// Disposes each connected outlet and nulls it, so later checks see null rather than a
        /// disposed view.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (hvHeader != null)
            {
                hvHeader.Dispose();
                hvHeader = null;
            }

            if (svOutput != null)
            {
                svOutput.Dispose();
                svOutput = null;
            }
        }


        private void WriteLine(string value)
        {
            // With Output empty and value "abc", Output becomes "abc" plus a newline, a length of
            // 4 on macOS, where the newline is one character.
            Output += value + Environment.NewLine;
            RDMTextView rdmTextView = this.svOutput.DocumentView as RDMTextView;
            if (rdmTextView != null)
            {
                // A zero-length range at Output.Length marks the end of the text, so the newest
                // line is scrolled into view; if the document view is not an RDMTextView, no
                // scrolling happens.
                rdmTextView.ScrollRangeToVisible(new NSRange(Output.Length, 0));
            }
        }
        #endregion

        /// <summary>
        /// Hides the base View with a typed one; the cast throws if the loaded view is of another
        /// type.
        /// </summary>
        new public DiagnoseMCDFOfflineCacheView View
        {
            get { return (DiagnoseMCDFOfflineCacheView)base.View; }
        }

        #region Methods overrides

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.hvHeader.Image = ImageResources.RibbonCleanUpLogsLarge;
            this.hvHeader.Title = UIResources.FrmDiagnoseMCDFOfflineCache_WizardTitle;

            // Inside a dialog the OK button becomes Close and Cancel is hidden, leaving a single
            // way to dismiss; without a host only the header is set.
            if (this.DialogHost != null)
            {
                this.DialogHost.OKButton.Title = UIResources.butClose;
                this.DialogHost.CancelButton.Hidden = true;
            }

        }

        #endregion

        public BaseConnectionDataSource DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// Exposed to bindings under "editable" and always false.
        /// </summary>
        [Export("editable")]
        public bool Editable
        {
            get
            {
                return false;
            }
        }

        [Export("output")]
        public string Output
        {
            get { return outputValue; }
            set
            {
                // The will/did change pair around the store notifies key-value observers of
                // "output", so bound views refresh whenever text is appended or cleared.
                WillChangeValue("output");
                outputValue = value;
                DidChangeValue("output");
            }
        }

  }

}
