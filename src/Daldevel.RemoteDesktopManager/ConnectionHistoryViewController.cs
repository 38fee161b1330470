/*
 * Shows the stored history of saved connections in a macOS dialog, either for one connection or
 * for deleted connections across the data source, and acts on the rows. The parameterless
 * constructor turns on delete mode. RefreshData loads entities from the data source log into an
 * observable list, and that list's change handler rebuilds the array controller that feeds the
 * table. The dialog buttons are tied through key-value bindings to exported properties such as
 * deleteMode, canCompare and hasContent. When the selection changes, UpdateControlStates re-raises
 * the change notifications so that every binding reads its value again.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionHistoryViewController")]
    public partial class ConnectionHistoryViewController: Client.BaseViewController
	{
        /// <summary>
        /// Backs canCompare; UpdateControlStates sets it to true only when exactly two entries are
        /// current.
        /// </summary>
        private bool _canCompare;
        /// <summary>
        /// Backs currentConnectionHistory; ObserveValue sets it to the first current entry, or to
        /// null when nothing is selected or clicked.
        /// </summary>
        private Client.Scaffolds.ConnectionHistoryEntityModel _currentConnectionHistory;
        private bool _hasContent;
        private readonly NSButton _butCompare = new NSButton();
        private readonly NSButton _butDelete = new NSButton();
        private readonly NSButton _butDeleteAll = new NSButton();
        private readonly NSButton _butResurrectSession = new NSButton();
        private readonly NSButton _butRevert = new NSButton();
        /// <summary>
        /// Holds the raw entities; the handler added in AwakeFromNib copies them into acList as
        /// model wrappers, so the table shows wrappers and never this list directly.
        /// </summary>
        private readonly global::RemoteDesktopManager.ObservableList<ConnectionHistoryEntity> _list = new global::RemoteDesktopManager.ObservableList<ConnectionHistoryEntity>();
        /// <summary>
        /// Default sort is newest first, because the descriptor sorts by ModifiedDate with
        /// ascending set to false.
        /// </summary>
        private NSSortDescriptor[] _sortDescriptors =
        {
            new NSSortDescriptor(nameof(ConnectionHistoryEntity.ModifiedDate), false)
        };

        public ConnectionHistoryViewController (IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public ConnectionHistoryViewController (NSCoder coder) : base (coder)
        {
        }

	    /// <summary>
	    /// Delete mode with no Connection; RefreshData loads deleted history and DeleteAllRows
	    /// clears the whole log instead of one connection's entries.
	    /// </summary>
	    public ConnectionHistoryViewController() : base("ConnectionHistoryView", NSBundle.MainBundle)
	    {
	        DeleteMode = true;
	    }

        /// <summary>
        /// History mode for one connection; Connection must not be null, since RefreshData and
        /// DeleteAllRows read Connection.ID.
        /// </summary>
        public ConnectionHistoryViewController(Connection connection) : base("ConnectionHistoryView", NSBundle.MainBundle)
	    {
            Connection = connection;
            DeleteMode = false;
        }

        [Outlet]
        NSArrayController acList { get; set; }

        [Outlet]
        NSTableView tvList { get; set; }

        /// <inheritdoc />
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // DialogHost can be null when the view is not hosted, and then the host buttons are
            // left as they are.
            if (DialogHost != null)
            {
                DialogHost.CancelButton.Hidden = true;
                DialogHost.OKButton.Title = UIResources.butClose;
            }

            _butCompare.Title = UIResources.butCompare;
            _butCompare.BezelStyle = NSBezelStyle.Rounded;
            _butCompare.Activated += (sender, ev) => { CompareSelectedRows(); };
            // The compare button is hidden whenever deleteMode is true, and it is enabled only
            // while canCompare is true.
            _butCompare.Bind("hidden", this, "deleteMode", ObjectHelper.NSDictionaryEmpty);
            _butCompare.Bind("enabled", this, "canCompare", ObjectHelper.NSDictionaryEmpty);

            _butDelete.Title = UIResources.butDelete;
            _butDelete.BezelStyle = NSBezelStyle.Rounded;
            _butDelete.Activated += (sender, ev) => {DeleteSelectedRows(); };
            // The negating transformer hides the button when hasSelection is false; AppKit ORs
            // numbered hidden bindings, so hidden2 also hides it when the log cannot delete
            // history.
            _butDelete.Bind("hidden", this, "hasSelection", NSDictionary.FromObjectAndKey(Client.AppkitConstants.NSNegateBooleanTransformerName, Client.AppkitConstants.NSValueTransformerNameBindingOption));
            _butDelete.Bind("hidden2", this, "canDeleteHistory", NSDictionary.FromObjectAndKey(Client.AppkitConstants.NSNegateBooleanTransformerName, Client.AppkitConstants.NSValueTransformerNameBindingOption));
            _butDelete.Bind("enabled", this, nameof(ContainerBusy), ObjectHelper.NSDictionaryEmpty);


            _butDeleteAll.Title = UIResources.butDeleteAll;
            _butDeleteAll.BezelStyle = NSBezelStyle.Rounded;
            _butDeleteAll.Activated +=  (sender, ev) => {DeleteAllRows();};
            // Hidden through the negated value when the log cannot delete history, and disabled
            // when hasContent is false, for example on an empty list.
            _butDeleteAll.Bind("hidden", this, "canDeleteHistory", NSDictionary.FromObjectAndKey(Client.AppkitConstants.NSNegateBooleanTransformerName, Client.AppkitConstants.NSValueTransformerNameBindingOption));
            _butDeleteAll.Bind("enabled", this, "hasContent", ObjectHelper.NSDictionaryEmpty);

            _butResurrectSession.Title = UIResources.butResurrectSession;
            _butResurrectSession.BezelStyle = NSBezelStyle.Rounded;
            _butResurrectSession.Activated +=  (sender, ev) => {ResurrectSession();};
            // The negation makes this button visible only in delete mode, the reverse of the
            // compare and revert buttons.
            _butResurrectSession.Bind("hidden", this, "deleteMode", NSDictionary.FromObjectAndKey(Client.AppkitConstants.NSNegateBooleanTransformerName, Client.AppkitConstants.NSValueTransformerNameBindingOption));
            _butResurrectSession.Bind("enabled", this, nameof(ContainerBusy), ObjectHelper.NSDictionaryEmpty);

            _butRevert.Title = UIResources.butRevert;
            _butRevert.BezelStyle = NSBezelStyle.Rounded;
            _butRevert.Activated += (sender, ev) => {RevertSession(); };
            _butRevert.Bind("hidden", this, "deleteMode", ObjectHelper.NSDictionaryEmpty);
            _butRevert.Bind("enabled", this, nameof(ContainerBusy), ObjectHelper.NSDictionaryEmpty);

            // Selection changes from the array controller reach ObserveValue through this
            // observer; Dispose removes it with the same key path and context.
            acList.AddObserver(this, "selectedObjects", NSKeyValueObservingOptions.New, IntPtr.Zero);
            _list.OnListChanged += list =>
            {
                // Removes every arranged object and then adds one model for each entity, so a
                // change rebuilds the array controller fully; with zero rows the range is empty
                // and nothing is removed.
                NSIndexSet indexes = NSIndexSet.FromNSRange(new NSRange(0, acList.ArrangedObjects().Count()));
                acList.Remove(indexes);
                foreach (ConnectionHistoryEntity entity in _list)
                    acList.AddObject(new Client.Scaffolds.ConnectionHistoryEntityModel(entity));
            };
            // Runs after the bindings and observer exist, so the first UpdateControlStates already
            // updates the bound buttons.
            RefreshData();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The observer must be removed while acList is still set, before the base class
            // releases the view.
            acList.RemoveObserver(this, "selectedObjects", IntPtr.Zero);
            base.Dispose(disposing);
        }
        
        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            // Handles only selectedObjects from acList; every other notification goes to the base
            // class.
            if ((string)keyPath == "selectedObjects")
            {
                if(ofObject == acList)
                {
                    // CurrentConnectionHistories may give the right-clicked row instead of the
                    // selection, so the current entry follows the row the context menu acts on.
                    if (CurrentConnectionHistories.Length == 0)
                    {
                        CurrentConnectionHistory = null;
                    }
                    else
                    {
                        CurrentConnectionHistory = CurrentConnectionHistories[0];
                    }
                    UpdateControlStates();
                    return;
                }
            }

            base.ObserveValue(keyPath, ofObject, change, context);
        }

        /// <summary>
        /// Button action for comparing selected rows.
        /// </summary>
        [Action("mnuCompare_Click:")]
        void CompareButtonActivated(NSObject sender)
	    {
	        CompareSelectedRows();
	    }

        /// <summary>
        /// Button action for deleting selected rows.
        /// </summary>
        [Action("mnuDelete_Click:")]
        void DeleteButtonActivated(NSObject sender)
	    {
            DeleteSelectedRows();
	    }

        /// <summary>
        /// Button action for deleting all rows.
        /// </summary>
        [Action("mnuDeleteAll_Click:")]
        void DeleteAllButtonActivated(NSObject sender)
	    {
            DeleteAllRows();
	    }

        /// <summary>
        /// Button action for resurrecting sessions.
        /// </summary>
        [Action("mnuResurrectSession_Click:")]
        void ResurrectSessionButtonActivated(NSObject sender)
	    {
            ResurrectSession();
	    }

        /// <summary>
        /// Button action for reverting selected session.
        /// </summary>
        [Action("mnuRevert_Click:")]
        void RevertSessionButtonActivated(NSObject sender)
	    {
            RevertSession();
	    }

        /// <summary>
        /// Releases the designer outlets.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            // Each outlet is disposed and set to null, so a second call skips it.
            if (acList != null)
            {
                acList.Dispose();
                acList = null;
            }

            if (tvList != null)
            {
                tvList.Dispose();
                tvList = null;
            }
        }

        /// <summary>
        /// Gets the buttons to add to the dialog host control.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls
        {
            get
            {
                // In delete mode the dialog gets resurrect, delete all and delete; otherwise it
                // gets compare, delete all, delete and revert, in that order.
                if (DeleteMode)
                {
                    return new NSButton[] { _butResurrectSession, _butDeleteAll, _butDelete};
                }

                return new NSButton[] { _butCompare, _butDeleteAll, _butDelete, _butRevert };
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the compare feature is available.
        /// </summary>
        [Export("canCompare")]
        public bool CanCompare
        {
            get { return _canCompare; }
            set
            {
                // Will/Did calls around the assignment make the bound compare button read the new
                // value.
                WillChangeValue("canCompare");
                _canCompare = value;
                DidChangeValue("canCompare");
            }
        }

        /// <summary>
        /// Gets a value indicating the delete control should be enabled or not.
        /// </summary>
        [Export("canDeleteHistory")]
        public bool CanDeleteHistory
        {
            get
            {
                // Read from the data source log on each access; no change notification exists for
                // it, so bindings see it when they bind or when they re-read.
                return Kernel.ConnectionService.DataSource.Log.IsVersionHistoryDeleteSupported;
            }
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        public Connection Connection { get; private set; }

        /// <summary>
        /// Gets the current data connection histories.
        /// </summary>
        /// <value>The data connection histories.</value>
        public Client.Scaffolds.ConnectionHistoryEntityModel[] CurrentConnectionHistories
        {
            get
            {
                // With a right-clicked row and fewer than two selected rows, only the clicked row
                // is returned. For example, with row 3 selected and row 5 right-clicked, row 5 is
                // returned. With two or more rows selected, the selection wins.
                if (HasSelectionOrClickedRow)
                {
                    if (tvList != null && acList != null)
                    {
                        if (tvList.ClickedRow > -1)
                        {
                            if (acList.SelectedObjects.Length < 2)
                            {
                                // ClickedRow indexes ArrangedObjects, the sorted order the table
                                // shows, so the row matches what the user clicked.
                                Client.Scaffolds.ConnectionHistoryEntityModel entity = (Client.Scaffolds.ConnectionHistoryEntityModel)acList.ArrangedObjects()[tvList.ClickedRow];

                                if (entity != null)
                                {
                                    return new[] { entity };
                                }
                            }
                        }

                        return acList.SelectedObjects.Cast<Client.Scaffolds.ConnectionHistoryEntityModel>().ToArray();
                    }
                }

                // An empty array, not null, so callers can test Length for zero.
                return new Client.Scaffolds.ConnectionHistoryEntityModel[] { };
            }
        }


        /// <summary>
        /// Gets the current data connection history.
        /// </summary>
        [Export("currentConnectionHistory")]
        public Client.Scaffolds.ConnectionHistoryEntityModel CurrentConnectionHistory
        {
            get { return _currentConnectionHistory; }
            set
            {
                // Raises the notification under the C# property name, while the export name is
                // currentConnectionHistory.
                WillChangeValue(nameof(CurrentConnectionHistory));
                _currentConnectionHistory = value;
                DidChangeValue(nameof(CurrentConnectionHistory));
            }
        }

        /// <summary>
        /// Gets the current or the clicked data connection history.
        /// </summary>
        public Client.Scaffolds.ConnectionHistoryEntityModel CurrentOrClickedConnectionHistory => CurrentConnectionHistories.Length == 0 ? null : CurrentConnectionHistories[0];

        /// <summary>
        /// Gets a value indicating the delete controls must be used to exert editions.
        /// </summary>
        [Export("deleteMode")]
        public bool DeleteMode { get; }

        /// <summary>
        /// Gets a value indicating the view has data.
        /// </summary>
        [Export("hasContent")]
        public bool HasContent
        {
            get { return _hasContent; }
            set
            {
                // UpdateControlStates sets this from the arranged object count; it enables the
                // delete-all button.
                WillChangeValue("hasContent");
                _hasContent = value;
                DidChangeValue("hasContent");
            }
        }

        /// <summary>
        /// Gets a value indicating the view has data selected.
        /// </summary>
        [Export("hasSelection")]
        public bool HasSelection => acList.SelectedObjects.Any();

        /// <summary>
        /// Gets a value indicating the view has data selected when the context menu is displaying.
        /// </summary>
        [Export("hasSelectionOrClickedRow")]
        public bool HasSelectionOrClickedRow => tvList.ClickedRow > -1 || acList.SelectedObjects.Any();

        /// <summary>
        /// Gets the header image.
        /// </summary>
        [Export("headerImage")]
        public NSImage HeaderImage => DeleteMode ? (NSImage)ImageResources.RibbonTrashLarge : (NSImage)ImageResources.RibbonEntryHistoryLarge;

        /// <summary>
        /// Gets the header title.
        /// </summary>
        [Export("headerTitle")]
        public string HeaderTitle => DeleteMode ? UIResources.FrmConnectionViewDelted_WizardTitle : UIResources.FrmConnectionViewHistory_WizardTitle;

        /// <summary>
        /// Gets the model rows.
        /// </summary>
        public global::RemoteDesktopManager.ObservableList<ConnectionHistoryEntity> ListModel => _list;

        /// <summary>
        /// Gets a value indicating this instance need to refresh.
        /// </summary>
        public bool NeedRefresh { get; private set; }


        /// <summary>
        /// Gets or sets the sort descriptors.
        /// </summary>
        [Export("sortDescriptors")]
        public NSSortDescriptor[] SortDescriptors
        {
            get { return _sortDescriptors; }
            set
            {
                WillChangeValue(nameof(SortDescriptors));
                // Any descriptor array that contains a SessionID key is ignored and the previous
                // sort stays. The notifications still fire, so bound views read the old
                // descriptors again, and clicking such a column leaves the order unchanged.
                if (value.Cast<NSSortDescriptor>().FirstOrDefault(s => s.Key == "SessionID") == null)
                {
                    _sortDescriptors = value;
                }
                DidChangeValue(nameof(SortDescriptors));
            }
        }

        /// <summary>
        /// Gets the dialog host
        /// </summary>
        public new ConnectionHistoryView View => (ConnectionHistoryView)base.View;

        /// <summary>
        /// Gets a value indicating this instance is deleted mode for viewing.
        /// </summary>
        public bool ViewDeletedMode { get; set; }

        /// <summary>
        /// Updates the control states.
        /// </summary>
        private void UpdateControlStates()
        {
            // Counts the arranged objects, not _list, so the value matches what the table shows.
            HasContent = acList.ArrangedObjects().Length > 0;

            // Force update of the button states
            WillChangeValue(nameof(ContainerBusy));
            DidChangeValue(nameof(ContainerBusy));

            WillChangeValue(nameof(HasSelectionOrClickedRow));
            DidChangeValue(nameof(HasSelectionOrClickedRow));

            // hasSelection is computed from acList, so nothing notifies its binding except this
            // manual Will/Did pair, which updates the delete button's hidden state.
            WillChangeValue("hasSelection");
            DidChangeValue("hasSelection");

            // Compare needs exactly two entries; one entry or three entries disable it.
            CanCompare = CurrentConnectionHistories.Length == 2;
        }

        /// <summary>
        /// Compares the selected rows.
        /// </summary>
        private void CompareSelectedRows()
        {
            // Returns unless exactly two entries are current, which mirrors CanCompare.
            if (CurrentConnectionHistories.Length != 2)
            {
                return;
            }

            // Sorts ascending by ModifiedDate, so items[0] is always the older entry and items[1]
            // the newer one, whatever the selection order or table sort.
            List<Client.Scaffolds.ConnectionHistoryEntityModel> items = CurrentConnectionHistories.Cast<Client.Scaffolds.ConnectionHistoryEntityModel>().OrderBy(s => s.ModifiedDate).ToList();

            Client.Scaffolds.ConnectionHistoryEntityModel old = items[0];
            if (old == null)
            {
                return;
            }

            Client.Scaffolds.ConnectionHistoryEntityModel latest = items[1];
            if (latest == null)
            {
                return;
            }

            // Both variables hold each entry's stored serialized data, which is the text being
            // compared.
            string oldDate = ConnectionManager.DataSource.Log.GetHistoryData(old.ConnectionID, old.ID);
            string newDate = ConnectionManager.DataSource.Log.GetHistoryData(latest.ConnectionID, latest.ID);

            string originalHistoryName = $"{old.Name} [{old.ModifiedDate}]";
            string compareHistoryName = $"{latest.Name} [{latest.ModifiedDate}]";

            // Builds HTML from the two texts, each labelled with its name and modification date,
            // together with the History.js script read from the manifest; the compare view
            // displays the result.
            string diff = DiffPlexHelper.GenerateDiffHtml(originalHistoryName, oldDate, compareHistoryName, newDate, ManifestManager.GetText("History.js"));

            Kernel.UIService.ShowCompareView(diff);
        }

        /// <summary>
        /// Delete the selected rows.
        /// </summary>
        private void DeleteSelectedRows()
        {
            // Get rows to delete
            Client.Scaffolds.ConnectionHistoryEntityModel[] rows = CurrentConnectionHistories;

            // No row clicked or selected
            if (rows.Length == 0)
            {
                return;
            }

            // Confirm deletion
            if (MessageBoxUtility.Confirm(string.Format(MsgResources.DoYouReallyWantToDeleteXY, rows.Length, HeaderTitle.ToLower())))
            {
                // The deletions and the reload run inside DoWithConfirmation with the Deleting
                // message.
                MessageBoxUtility.DoWithConfirmation(MsgResources.Deleting, () =>
                {
                    rows.ForEach(row => {
                        // In delete mode each row stands for a deleted connection, so all history
                        // for that connection ID is removed; otherwise only that version is
                        // removed.
                        if (DeleteMode)
                        {
                            ConnectionManager.DataSource.Log.DeleteHistory(row.ConnectionID);
                        }
                        else
                        {
                            ConnectionManager.DataSource.Log.DeleteHistory(row.ConnectionID, row.ID);
                        }
                    });

                    // Reloads once, after every row has been deleted.
                    RefreshData();
                });
            }
        }

        /// <summary>
        /// Deletes all the rows.
        /// </summary>
        private void DeleteAllRows()
        {
            // The count placeholder gets the lower-case "all" text instead of a number.
            if (MessageBoxUtility.Confirm(string.Format(MsgResources.DoYouReallyWantToDeleteXY, UIResources.lblAll.ToLower(), HeaderTitle.ToLower())))
            {
                MessageBoxUtility.DoWithConfirmation(MsgResources.Deleting, () =>
                {

                    if (DeleteMode)
                    {
                        // With no arguments, DeleteHistory clears every deleted entry; history
                        // mode limits it to this connection's ID.
                        ConnectionManager.DataSource.Log.DeleteHistory();
                    }
                    else
                    {
                        ConnectionManager.DataSource.Log.DeleteHistory(Connection.ID);
                    }
                    RefreshData();
                });
            }
        }

        /// <summary>
        /// Resurrects the sessions build from the selected rows.
        /// </summary>
        private void ResurrectSession()
        {
            Client.Scaffolds.ConnectionHistoryEntityModel[] rows = CurrentConnectionHistories;

            // No rows selected
            if (rows.Length == 0)
            {
                return;
            }

            // Item2 holds each row's stored data and Item4 its SharedTemplate flag; both are read
            // below.
            List<Tuple<Client.Scaffolds.ConnectionHistoryEntityModel, string, bool, bool>> histories = rows
                .Select(r => new Tuple<Client.Scaffolds.ConnectionHistoryEntityModel, string, bool, bool>(r, ConnectionManager.DataSource.Log.GetHistoryData(r.ConnectionID, r.ID), false, r.SharedTemplate)).ToList();

            List<Connection> ressurectedConnections = new List<Connection>();

            // Successfully decrypted rows
            var candidates = histories.Where(h => Kernel.SecurityProviderService.Provider.IsDecrypted(h.Item2));

            // Only entries whose data the security provider reports as decrypted are deserialized.
            // A failure is logged and skipped, so one bad entry does not stop the rest.
            candidates.ForEach(candidate =>
            {
                try
                {
                    Connection connection = (Connection)SerializationManager.LoadObjectFromString(candidate.Item2, typeof(Connection));
                    // Copies the history row's SharedTemplate flag onto the restored connection.
                    connection.SharedTemplate = candidate.Item4;
                    ressurectedConnections.Add(connection);
                }
                catch (Exception ex)
                {
                    Kernel.LogService.LogSilentError(ex);
                }

            });

            try
            {
                // All restored connections are imported in one call; a null result or an empty
                // Added list ends the method without a message.
                ImportResult importResult = ImportExportManager.ImportFromRDMFile(null, ressurectedConnections.ToArray());

                if (importResult == null)
                {
                    return;
                }

                if (ArrayUtils.IsNullOrEmpty(importResult.Added))
                {
                    return;
                }

                // The failed count is the selected rows minus the added ones, so it includes rows
                // skipped for encryption or parse errors. For example, 5 rows with 3 added reports
                // 3 resurrected and 2 failed.
                MessageBoxUtility.ShowMessage(string.Format(MsgResources.XConnectionsWereResurrectedAndYConnectionsFailed, importResult.Added.Count(), rows.Length - importResult.Added.Length));

                this.RefreshData();

                // Set only after a successful import, so the caller can tell that the connection
                // list changed.
                NeedRefresh = true;
            }
            catch (Exception ex)
            {
                Kernel.LogService.LogSilentError(ex);
            }
        }

        /// <summary>
        /// Revert to the session build from the selected row.
        /// </summary>
        private void RevertSession()
        {
            // Uses the first current entry, which is the clicked row or the first selected one.
            Client.Scaffolds.ConnectionHistoryEntityModel row = CurrentOrClickedConnectionHistory;

            if (row == null)
            {
                return;
            }

            string rowData = ConnectionManager.DataSource.Log.GetHistoryData(row.ConnectionID, row.ID);

            // Data that is not decrypted is never deserialized or saved, and the user sees an
            // error instead.
            if (Kernel.SecurityProviderService.Provider.IsDecrypted(rowData))
            {
                try
                {
                    Connection connection = (Connection)SerializationManager.LoadObjectFromString(rowData, typeof(Connection));

                    // Saves the deserialized version through the data source, replacing the
                    // connection's current state.
                    ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection);

                    MessageBoxUtility.ShowMessage(MsgResources.TheSessionHasBeenReverted);

                    this.RefreshData();

                    NeedRefresh = true;
                }
                catch (Exception ex)
                {
                    Kernel.LogService.LogSilentError(ex);
                    MessageBoxUtility.ShowError(MsgResources.UnableToResurrectTheSession);
                }
            }
            else
            {
                MessageBoxUtility.ShowError(MsgResources.UnableToResurrectTheSession);
            }
        }

        /// <summary>
        /// Refresh the data.
        /// </summary>
        public void RefreshData()
        {
            // Returns until the outlets are loaded and a log exists, so calls made before
            // AwakeFromNib do nothing.
            if (ConnectionManager.DataSource == null || ConnectionManager.DataSource.Log == null || _list == null || tvList == null)
            {
                return;
            }

            ConnectionHistoryEntity[] histories;

            if (DeleteMode)
            {
                histories = ConnectionManager.DataSource.Log.GetHistoryDeleted();
            }
            else
            {
                histories = ConnectionManager.DataSource.Log.GetHistory(Connection.ID);
            }

            // A null result leaves the current rows and button states as they were.
            if (histories == null)
            {
                return;
            }

            // Whenever OnListChanged fires, its handler rebuilds acList from the whole list, so
            // after these calls the array controller mirrors the loaded histories.
            _list.Clear();
            _list.AddRange(histories);

            tvList.ReloadData();

            // Runs after the reload, so hasContent, canCompare and the selection bindings reflect
            // the new rows.
            UpdateControlStates();
        }
    }
}
