/*
 * Shows a dialog for a database schema error carried as an exception, with one extra button whose
 * role depends on the exception type. AwakeFromNib picks the mode: a DisconnectConnectionException
 * turns the button into a fix action that resets connection history through the exception's data
 * source, and any other exception fills a details text view that the button expands and collapses.
 * The host's Cancel button is retitled to send a support request, which passes the details text or
 * the exception message to the current database data source. Only the Exception constructor sets
 * _ex; otherwise it stays null and the dialog shows the generic message with the button hidden.
 */
namespace Daldevel.RemoteDesktopManager
{
    using Client;
    using Foundation;
    using System;
    using System.Collections.Generic;
    using AppKit;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;
    using Daldevel.RemoteDesktopManager.Properties;
    using Daldevel.RemoteDesktopManager.Business.DataSources;

    [Register("SchemaErrorViewController")]
    public partial class SchemaErrorViewController : BaseViewController
    {
        private Exception _ex;
        /// <summary>
        /// Built in code rather than in the nib, and handed out through AdditionalDialogControls.
        /// </summary>
        AppKit.NSButton _otherButton = new AppKit.NSButton();
        private DatabaseConnectionDataSource _dataSource;

        /// <summary>
        /// Decides both what the extra button does and what text _GetSchemaErrorValue sends to
        /// support.
        /// </summary>
        private enum OtherButtonMode
        {
            Details,
            FixIt,
        }
        /// <summary>
        /// Defaults to Details, the first enum value, until AwakeFromNib chooses.
        /// </summary>
        private OtherButtonMode _otherButtonMode;

        public SchemaErrorViewController(IntPtr handle) : base(handle)
        {

        }

        [Export("initWithCoder:")]
        public SchemaErrorViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the nib named by the constant from the main bundle and keeps the exception for
        /// AwakeFromNib to read.
        /// </summary>
        public SchemaErrorViewController(Exception ex) : base(Constants.uiSchemaErrorViewController, NSBundle.MainBundle)
        {
            _ex = ex;
        }

        public override IEnumerable<AppKit.NSControl> AdditionalDialogControls
        {
            get
            {
                // The only additional control this controller supplies.
                return new NSButton[] { _otherButton };
            }
        }

        public SchemaErrorView View
        {
            get
            {
                // Typed shortcut over base.View; the cast throws if the nib's root view is not a
                // SchemaErrorView.
                return (SchemaErrorView)base.View;
            }
        }
        
        /// <summary>
        /// Exported under the key "message" so nib bindings can observe it; the setter wraps the
        /// change in Will/DidChangeValue so observers refresh.
        /// </summary>
        [Export("message")]
        private string _Message
        {
            get { return _message; }
            set
            {

                WillChangeValue("message");
                _message = value;
                DidChangeValue("message");
            }
        }
        private string _message;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            _otherButton.Title = UIResources.butDetails;
            _otherButton.SetButtonType(AppKit.NSButtonType.MomentaryPushIn);
            _otherButton.BezelStyle = AppKit.NSBezelStyle.Rounded;
            // One handler serves both modes and switches on _otherButtonMode.
            _otherButton.Activated += _butRestart_Click;
            this.hvHeaderView.Title = UIResources.FrmSchemaError_WizardTitle;
            
            // Button titles are changed only when the controller runs inside a dialog host.
            if (DialogHost != null)
            {
                DialogHost.OKButton.Title = UIResources.butClose;
                DialogHost.CancelButton.Title = UIResources.butSendSupportRrequest;
            }

            var disconnect = _ex as DisconnectConnectionException;

            if (disconnect != null)
            {
                _SetFixButton(disconnect);
            }
            else
            {
                _otherButtonMode = OtherButtonMode.Details;
            
                txtDetails.Editable = true;
                txtDetails.Value = (_ex != null ? _ex.ToString() : string.Empty);
                txtDetails.Editable = false;
                // The button is hidden only when stack traces are disabled, the debug level is
                // None and the machine is not a development computer; any other combination leaves
                // it visible.
                if (OptionManager.Options.DisableStackTrace)
                {
                
                    if (OptionManager.Options.DebugLevel == DebugLevel.None)
                    {
                        if (Kernel.SystemService.IsDevelopmentComputer == false)
                        {
                            _otherButton.Hidden =true;
                        }
                    }
                }

                // A visible button is still hidden when there is nothing to show, as when _ex is
                // null and the text is empty.
                if (_otherButton.Hidden == false)
                {
                    if (string.IsNullOrEmpty(txtDetails.Value))
                    {
                        _otherButton.Hidden = true;
                    }
                }

                _Message = UIResources.lblAnUnexpectedDatabaseSchemaError;
                // At Trace level the raw exception message replaces the generic text.
                if (OptionManager.Options.IsDebugLevel(DebugLevel.Trace) && _ex != null)
                {
                    _Message = _ex.Message;
                }
            }
        }
        
        protected override bool OnBeforeCancelClick()
        {
            // The base class may veto the cancel; no report is sent then.
            if (!base.OnBeforeCancelClick()) return false;

            // The report goes out only when the current data source is a database connection;
            // otherwise cancel still proceeds.
            var data = DataSourceManager.DataSource as DatabaseConnectionDataSource;

            if (data != null)
                data.SendSchemaToSupport(_GetSchemaErrorValue());

            return true;
        }

        private void _butRestart_Click(object sender, EventArgs e)
        {
            switch (_otherButtonMode)
            {
                case OtherButtonMode.Details:
                    {
                        // Toggles the height between 0 and 180, so 180 collapses to 0 and 0
                        // expands to 180, while the scroll view's hidden flag flips alongside.
                        txtDetailsHeight.Constant = txtDetailsHeight.Constant > 0 ? 0 : 180;
                        txtDetailsScrollView.Hidden = !txtDetailsScrollView.Hidden;
                        break;
                    }
                case OtherButtonMode.FixIt:
                    {
                        // Starts as None so the dialog closes with None when _dataSource is null
                        // (the return still runs finally) or when the reset throws; Retry is set
                        // only after the reset returns.
                        var result = System.Windows.Forms.DialogResult.None;
                        try
                        {
                            if (_dataSource == null) return;
                            _dataSource.ResetConnectionHistorySQL();
                            result = System.Windows.Forms.DialogResult.Retry;
                        }
                        finally
                        {
                            if (DialogHost != null)
                                DialogHost.Close(result);
                        }
                        break;
                    }
            }
        }

        private string _GetSchemaErrorValue()
        {
            switch (_otherButtonMode)
            {
                case OtherButtonMode.Details:
                    // Details mode sends the whole text view plus a trailing newline; FixIt mode
                    // sends only the exception message.
                    return $@"{txtDetails.Value}{Environment.NewLine}";
                case OtherButtonMode.FixIt:
                    return _ex == null ? string.Empty : _ex.Message;
            }

            return string.Empty;
        }

        private void _SetFixButton(DisconnectConnectionException disconnect)
        {
            // Stores the exception's Value as the reset target; the button is hidden when that is
            // not a DatabaseConnectionDataSource or cannot reset connection history.
            _Message = disconnect.Message;
            _otherButtonMode = OtherButtonMode.FixIt;
            _otherButton.Title = UIResources.butFixIt;
            _dataSource = (disconnect.Value as DatabaseConnectionDataSource);
            _otherButton.Hidden = (_dataSource == null || ! _dataSource.SupportResetConnectionHistorySQL);
        }
        
    }
}
