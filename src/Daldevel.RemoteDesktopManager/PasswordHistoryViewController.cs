/*
 * Shows a connection's past passwords in a table backed by an array controller, sorted oldest to
 * newest by their Modified key. AwakeFromNib wires everything up: the header, a copy-password
 * button on each row through the table delegate, and the dialog buttons for copying the username
 * and clearing the history. It then fills the list from the connection's meta information. Each
 * row model is watched for IsRevealed turning true so that the reveal is logged. Clearing the
 * history sets a flag, and closing with OK then refreshes the connection list.
 */
using AppKit;
using System;
using System.Collections.Generic;
using Foundation;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using System.Security;
using Client;
using Client.Scaffolds;
using Core.Graphics;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
    #region PasswordHistoryView

    [Register("PasswordHistoryView")]
    public partial class PasswordHistoryView : BaseView
    {
        public PasswordHistoryView(IntPtr handle) : base(handle) { }

        [Export("initWithCoder:")]
        public PasswordHistoryView(NSCoder coder) : base(coder) { }
    }
    #endregion

    #region PasswordHistoryViewController

    [Register("PasswordHistoryViewController")]
    public partial class PasswordHistoryViewController : BaseViewController
    {
        /// <summary>
        /// Set only after the history has been cleared and saved. OnBeforeOKClick reads it to
        /// decide whether the connection list needs to be reloaded.
        /// </summary>
        bool _isModified;

        /// <summary>
        /// Holds the IsRevealed observers registered in LoadPasswordHistories. ClearListDataSource
        /// removes them one by one, and Dispose disposes the whole handler.
        /// </summary>
        readonly ObservingHandler _observingHandler = new ObservingHandler();

        /// <summary>
        /// Created in code rather than in the nib. The dialog host receives them through
        /// AdditionalDialogControls, and AwakeFromNib sets their titles and click handlers.
        /// </summary>
        readonly NSButton _clearPasswordHistory = new NSButton();
        readonly NSButton _copyUsername = new NSButton();

        Connection Connection { get; set; }

        /// <summary>
        /// Each read builds a new array. Only administrators get the clear-history button, while
        /// everyone gets the copy-username button.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls
        {
            get
            {
                if (Kernel.SecurityService.IsAdministrator)
                {
                    return new NSButton[]
                    {
                        _clearPasswordHistory,
                        _copyUsername
                    };
                }

                return new NSButton[] {_copyUsername};
            }
        }

        public new PasswordHistoryView View => (PasswordHistoryView)base.View;

        /// <summary>
        /// A snapshot of the controller's arranged (sorted) rows, keeping only password history
        /// models. It returns an empty array when the outlet is not yet bound or nothing is
        /// arranged, so callers can call ForEach without null checks.
        /// </summary>
        PasswordHistoryModel[] Models
        {
            get
            {
                if (acPasswordHistory == null)
                {
                    return new PasswordHistoryModel[0];
                }

                var arrangedObjects = acPasswordHistory.ArrangedObjects();

                if (arrangedObjects == null)
                {
                    return new PasswordHistoryModel[0];
                }

                return
                    arrangedObjects
                    .Where(x => x is PasswordHistoryModel)
                    .Cast<PasswordHistoryModel>()
                    .ToArray();
            }
        }

        #region Constructor

        public PasswordHistoryViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PasswordHistoryViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Only this constructor sets Connection. The nib constructors leave it null, which the
        /// clear handler and the initial load both check for.
        /// </summary>
        public PasswordHistoryViewController(Connection connection) : base(nameof(PasswordHistoryViewController), NSBundle.MainBundle)
        {
            Connection = connection;
        }

        #endregion


        #region Awake/Dispose

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            hvHeaderView.Image = ImageResources.RibbonChangeHistoryLarge;
            hvHeaderView.Title = UIResources.FrmPasswordHistory_WizardTitle;

            // Ascending sort, so the oldest change is listed first.
            acPasswordHistory.SortDescriptors = new[] {new NSSortDescriptor("Modified",true)};

            // The delegate attaches the copy-password click handler to each row view as the table
            // adds it.
            var tableDelegate = new TableViewDelegate(this);
            tvPasswordHistory.Delegate = tableDelegate;

            // When shown inside a dialog, Cancel is hidden and OK is renamed to Close, leaving a
            // single way to dismiss the dialog.
            if (DialogHost != null)
            {
                DialogHost.CancelButton.Hidden = true;
                DialogHost.OKButton.Title = UIResources.butClose;
            }

            _clearPasswordHistory.Title = UIResources.butClearHistory;
            _clearPasswordHistory.BezelStyle = NSBezelStyle.Rounded;
            // Does nothing without a connection or its meta information. After the user confirms,
            // it clears and saves the connection, then rebuilds the list from the now-emptied
            // history and marks the dialog modified.
            _clearPasswordHistory.Activated += (s, e) =>
            {
                if (Connection == null)
                {
                    return;
                }

                if (Connection.MetaInformation == null)
                {
                    return;
                }

                if (Kernel.UIService.ShowConfirmationMessage(MsgResources.ClearPasswordHistory))
                {
                    Connection.ClearPasswordHistory();
                    Kernel.ConnectionService.SaveConnection(Kernel.ConnectionService.DataSource, Connection);
                    // Removes the old rows and their observers first, so the reload neither
                    // duplicates rows nor leaves stale observers behind.
                    ClearListDataSource();
                    LoadPasswordHistories(Connection.MetaInformation.PasswordHistory);
                    _isModified = true;
                }
            };


            _copyUsername.Title = UIResources.mnuClipboardUserName;
            _copyUsername.BezelStyle = NSBezelStyle.Rounded;
            _copyUsername.Activated += (s, e) =>
            {
                ActionManager.CopyUserName(Connection);
            };


            if (Connection != null)
            {
                if (Connection.MetaInformation != null)
                {
                    // Initial fill. The list is empty at this point, so no clearing is needed
                    // first.
                    LoadPasswordHistories(Connection.MetaInformation.PasswordHistory);
                }
            }
        }

        #endregion


        #region IDialogContentProvider

        public override bool OnBeforeOKClick()
        {
            // Hides every revealed password before closing. The observer logs only when IsRevealed
            // becomes true, so resetting it to false writes no log entry.
            Models.ForEach(x => x.IsRevealed = false);

            if (_isModified)
            {
                DataSourceManager.ShowConnections();
            }

            return base.OnBeforeOKClick();
        }

        #endregion


        #region Event Handlers

        protected override void Dispose(bool disposing)
        {
            _observingHandler.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Closing also unregisters the observers and empties the controller.
        /// </summary>
        protected override void OnClose()
        {
            base.OnClose();
            ClearListDataSource();
        }

        /// <summary>
        /// Records that the connection's password was viewed, tagged with the given UI text, as an
        /// open-session log entry.
        /// </summary>
        void NotifyRevealed(string uiName)
        {
            Kernel.LogService.LogConnectionViewed(Connection, uiName, null, ConnectionLogMessage.OpenSession);
        }

        #endregion


        #region Methods

        void ClearListDataSource()
        {
            // Observers are removed while the models are still arranged, because Models reads the
            // controller and would return nothing after Clear.
            Models.ForEach(x => _observingHandler.StopObserving(x, "IsRevealed"));

            acPasswordHistory.Clear();
        }

        void LoadPasswordHistories(PasswordHistory[] cc)
        {
            // Each stored entry is wrapped in a model. Observation then covers every arranged row,
            // so a caller must start from an empty list to avoid observing a row twice.
            acPasswordHistory.AddRange(cc.Select(x => new PasswordHistoryModel(x)));

            Models.ForEach(x =>
            {
                // Fires on every change of IsRevealed, but the callback acts only when the new
                // state is revealed.
                _observingHandler.StartObserving(x, "IsRevealed", NSKeyValueObservingOptions.Old | NSKeyValueObservingOptions.New, (keyPath, ofObject, change) =>
                {
                    var passwordHistoryModel = ofObject as PasswordHistoryModel;

                    if (passwordHistoryModel == null)
                    {
                        return;
                    }

                    if (passwordHistoryModel.IsRevealed)
                    {
                        NotifyRevealed(MsgResources.PasswordHistoryWasRevealed);
                    }
                });
            });
        }

        #endregion


        class TableViewDelegate : NSTableViewDelegate
        {
            readonly PasswordHistoryViewController _controller;

            public TableViewDelegate(PasswordHistoryViewController controller)
            {
                _controller = controller;
            }

            public override void DidAddRowView(NSTableView tableView, NSTableRowView rowView, nint row)
            {
                // Depends on the row layout: the sixth subview (index 5) is the cell holding the
                // copy button as its first subview. A row with fewer than six subviews gets no
                // handler.
                if (rowView?.Subviews == null || rowView.Subviews.Length < 6)
                {
                    return;
                }

                var view = rowView.Subviews[5];

                if (view?.Subviews == null || view.Subviews.Length < 1)
                {
                    return;
                }

                var button = view.Subviews[0] as NSButton;

                if (button == null)
                {
                    return;
                }

                // The model is found at click time from the button's cell ObjectValue rather than
                // from the row index, so the copied password matches whatever row the cell shows
                // after sorting.
                button.Activated += (s, e) =>
                {
                    var nsButton = s as NSButton;

                    if (nsButton == null)
                    {
                        return;
                    }

                    var nsTableCellView = nsButton.Superview as NSTableCellView;

                    if (nsTableCellView == null)
                    {
                        return;
                    }

                    var model = nsTableCellView.ObjectValue as PasswordHistoryModel;

                    if (model == null)
                    {
                        return;
                    }

                    // Only a successful copy is recorded, with an empty comment, and confirmed
                    // with a status tooltip. A failed copy does nothing.
                    if (ClipboardManager.CopySecure(model.Password, false))
                    {
                        DataEntryConnectionTypeManager.TouchCopyPassword(_controller.Connection, new OpenSessionComment(string.Empty, string.Empty), string.Empty);
                        Kernel.UserNotificationService.ShowStatusToolTip(MsgResources.ClipboardNotification, MsgResources.PasswordWasCopiedInTheClipboard, ImageResources.RibbonCopyPasswordLarge);

                    }
                };
            }
        }
    }

    #endregion
}
