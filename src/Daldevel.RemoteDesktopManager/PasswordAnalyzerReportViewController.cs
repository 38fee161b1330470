/*
 * Shows a table of connections with their password analysis and lets the user edit a connection or
 * manage forbidden passwords from the same dialog. Connections come from Kernel.ConnectionService.
 * Group entries are dropped, and each remaining connection is wrapped in a PasswordAnalyzeInfo and
 * then in a PasswordAnalyzeInfoModel, which is published through the key-value observed property
 * sessionDataListModel. Two checkboxes are bound to ShowAll and ShowPwned. ShowAll rebuilds both
 * lists, and ShowPwned hides or shows the "pwned" column. A successful edit or forbidden-password
 * dialog reloads the lists, and a nested table delegate binds each row's password quality view to
 * its model's score.
 */
using System;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using System.Collections.Generic;
using System.Linq;
using Daldevel.Utils;
using WebKit;

namespace Daldevel.RemoteDesktopManager
{
    [Register("PasswordAnalyzerReportViewController")]
    public partial class PasswordAnalyzerReportViewController : BaseViewController
    {
        /// <summary>
        /// These buttons are built in code rather than the nib and are handed to the dialog host
        /// through AdditionalDialogControls.
        /// </summary>
        private readonly NSButton btEdit = new NSButton();
        private readonly NSButton btn_Forbidden = new NSButton();
        private readonly NSButton cbShowAll = new NSButton();
        private readonly NSButton btn_Pwned = new NSButton();

        public PasswordAnalyzerReportViewController(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PasswordAnalyzerReportViewController(NSCoder coder) : base(coder)
        {
        }

        public PasswordAnalyzerReportViewController() : base("PasswordAnalyzerReportViewController",
            NSBundle.MainBundle)
        {
            btEdit.BezelStyle = NSBezelStyle.Texture;
            btEdit.SetButtonType(NSButtonType.MomentaryChange);
            btEdit.Title = UIResources.butEdit;
            btEdit.Activated += BtEdit_Activated;
            btEdit.ToolTip = UIResources.lblEdit;
            cbShowAll.BezelStyle = NSBezelStyle.HelpButton;
            cbShowAll.SetButtonType(NSButtonType.Switch);
            cbShowAll.Title = UIResources.cbShowAll;
            cbShowAll.ToolTip = UIResources.cbShowAll_ToolTip;
            btn_Pwned.BezelStyle = NSBezelStyle.HelpButton;
            btn_Pwned.SetButtonType(NSButtonType.Switch);
            btn_Pwned.Title = UIResources.lblShowPwnedPasswordAnalysis;
            btn_Forbidden.BezelStyle = NSBezelStyle.Texture;
            btn_Forbidden.SetButtonType(NSButtonType.MomentaryChange);
            btn_Forbidden.Title = UIResources.butForbiddenPassword;
            btn_Forbidden.Activated += BtnForbidden_Activated;
            // Binding each checkbox value to an exported key makes a click run the ShowAll or
            // ShowPwned setter, so these key strings must match the Export names exactly.
            cbShowAll.Bind("value", this, "showAll", null);
            btn_Pwned.Bind("value", this, "showPwned", null);

        }

        private NSArrayController _acSessions;
        
        [Outlet]
        private NSArrayController acSessions
        {
            get { return _acSessions; }
            set { _acSessions = value; }
        }
        
        private NSTableView _tvSessions;
        [Outlet]
        private NSTableView tvSessions
        {
            get { return _tvSessions; }
            set { _tvSessions = value; }
        }

        /// <summary>
        /// Disposes each outlet and clears it, so a second call finds null and skips that outlet.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (acSessions != null)
            {
                acSessions.Dispose();
                acSessions = null;
            }

            if (tvSessions != null)
            {
                tvSessions.Dispose();
                tvSessions = null;
            }
        }

        /// <summary>
        /// A new array is built on every access, in the order edit, show all, pwned, forbidden.
        /// </summary>
        public override IEnumerable<NSControl> AdditionalDialogControls => new NSButton[]
        {
            btEdit, cbShowAll, btn_Pwned, btn_Forbidden
        };

        /// <summary>
        /// Returns null before the array controller outlet is connected or when no row is selected
        /// or right-clicked; otherwise it returns the connection of the first selected model.
        /// </summary>
        public Connection CurrentConnection 
        { 
            get 
            {  
                if (acSessions == null) 
                    return null;
                
                if (IsConnectionSelectedOrRightClicked)
                    return ((PasswordAnalyzeInfoModel)acSessions.SelectedObjects[0]).PasswordAnalyzeInfo.Connection;
                
                return null;
            } 
        }
        
        private PasswordAnalyzeInfo[] _connectionPasswordDataList;
        private PasswordAnalyzeInfoModel[] _sessionDataListModel;

        [Export("sessionDataListModel")]
        public PasswordAnalyzeInfoModel[] SessionDataListModel
        {
            get { return _sessionDataListModel;} 
            set
            {
                // The will/did pair notifies key-value observers of sessionDataListModel, so
                // anything bound to it sees the replaced array.
                WillChangeValue("sessionDataListModel");
                _sessionDataListModel = value;
                DidChangeValue("sessionDataListModel");
            }
        }

        
        private bool _showAll;

        [Export("showAll")]
        public bool ShowAll
        {
            get { return _showAll;} 
            set
            {
                WillChangeValue("showAll");
                _showAll = value;
                DidChangeValue("showAll");
                
                // The reload must follow the assignment because _LoadConnections reads ShowAll to
                // decide whether empty-password connections stay, and _LoadSessionDataListModel
                // must come second because it builds on that result.
                _LoadConnections();
                _LoadSessionDataListModel();
            }
        }
        
        private bool _showPwned;

        [Export("showPwned")]
        public bool ShowPwned
        {
            get { return _showPwned;}
            set
            {
                WillChangeValue("showPwned");
                _showPwned = value;
                DidChangeValue("showPwned");
                
                // The identifier must match the table column's identifier, and tvSessions must
                // already be connected, which is why AwakeFromNib sets ShowPwned only at its end.
                var pwnedColumn = new NSString("pwned");
                tvSessions.FindTableColumn(pwnedColumn).Hidden = !_showPwned;
            }
        }

        public new PasswordAnalyzerReportView View => (PasswordAnalyzerReportView) base.View;

        /// <summary>
        /// User is left or right clicking a connection
        /// </summary>
        private bool IsConnectionSelectedOrRightClicked
        {
            // ClickedRow is -1 unless a row was just clicked, as for a context menu; in that case
            // the array controller's selection decides.
            get
            {
                // Right Click 
                if (tvSessions.ClickedRow > -1)
                    return true;
                else
                    return _acSessions.SelectedObjects.Any();
            }
        }
        
        /// <summary>
        /// Setting ShowAll already reloads both lists through its setter, so the two explicit load
        /// calls that follow build them a second time. When the view runs inside a dialog host,
        /// Cancel is hidden and OK becomes a close button.
        /// </summary>
        public override void AwakeFromNib()
        {
            ShowAll = false;
            
            _LoadConnections();
            _LoadSessionDataListModel();

            tvSessions.DoubleClick += TvSessions_DoubleClick;
            tvSessions.Delegate = new PasswordAnalyzerReportViewControllerDelegate(this);
            if (DialogHost != null)
            {
                DialogHost.CancelButton.Hidden = true;
                DialogHost.OKButton.Title = UIResources.butClose;
            }
            
            TableViewExportHelper.AddTableViewExportMenus(tvSessions.Menu, tvSessions);
            ShowPwned = false;
        }

        private void _ShowSelectedConnection()
        {
            var ds = CurrentConnection;
            
            if (ds == null)
                return;
            
            // Only a clone is edited, so the stored connection is saved only when the edit dialog
            // returns OK. After that, the main view is refreshed and the lists reloaded.
            var cloneDataSource = ds.Clone(true, true);
            var saveResult = Kernel.ActionService.EditConnection(cloneDataSource, false);

            if (saveResult != System.Windows.Forms.DialogResult.OK)
                return;
            
            Kernel.ConnectionService.SaveConnection(Kernel.DataSourceService.DataSource, cloneDataSource, null);
            (Kernel.UIService.FrmMain as IConnectionSource).RefreshView();
            
            _LoadConnections();
            _LoadSessionDataListModel();
        }

        private void _ShowForbiddenPasswordsViewController()
        {
            // The selection is remembered as a row index because reloading replaces the array. If
            // a right click happened with no selected row, SelectedRow stays -1 and the selection
            // is cleared afterward. Restoring goes by index, not by connection: if row 3 was
            // selected and the reload changes the list, row 3 may now show a different connection.
            nint selected = -1;
            
            if (IsConnectionSelectedOrRightClicked)
                selected = tvSessions.SelectedRow;
            
            using (var controller = new ForbiddenPasswordViewController())
            {
                if (DialogHelper.RunSheetForController(controller) == System.Windows.Forms.DialogResult.OK)
                {
                    _LoadConnections();
                    _LoadSessionDataListModel();
                }
            }
            
            if (selected >= 0)
                acSessions.SelectionIndex = (ulong)selected;
            else
                acSessions.SelectionIndexes = new NSIndexSet();
        }

        /// <summary>
        /// Load Connections and filter them
        /// </summary>
        private void _LoadConnections()
        {
            // With ShowAll false, a connection whose analysis reports an empty password is
            // dropped. With ShowAll true, it is kept. Groups are always excluded.
            _connectionPasswordDataList = Kernel.ConnectionService
                .Connections
                .Where(x => x.ConnectionType != ConnectionType.Group)
                .Select(x => new PasswordAnalyzeInfo(x))
                .Where(x => !x.IsPasswordEmpty || ShowAll)
                .ToArray();
        }

        /// <summary>
        /// Load SessionDataListModel
        /// </summary>
        private void _LoadSessionDataListModel()
        {
            // Assigning through the property, not the field, raises the change notification for
            // sessionDataListModel.
            SessionDataListModel = _connectionPasswordDataList
                .Select(x => new PasswordAnalyzeInfoModel(x))
                .ToArray();
        }

        private void BtEdit_Activated(object sender, EventArgs e)
        {
            _ShowSelectedConnection();
        }

        private void BtnForbidden_Activated(object sender, EventArgs e)
        {
            _ShowForbiddenPasswordsViewController();
        }

        private void TvSessions_DoubleClick(object sender, EventArgs e)
        {
            _ShowSelectedConnection();
        }

        private class PasswordAnalyzerReportViewControllerDelegate : NSTableViewDelegate
        {
            private readonly PasswordAnalyzerReportViewController _controller;

            public PasswordAnalyzerReportViewControllerDelegate(PasswordAnalyzerReportViewController controller)
            {
                _controller = controller;
            }

            /// <summary>
            /// The row index is resolved against ArrangedObjects, the controller's displayed order.
            /// In the "pwned" column, the first subview's strength is bound to that row model's
            /// qualityScore. If the first subview is not a PasswordQualityView, or the password is
            /// empty, null is returned and the cell stays blank. Other columns get the reused view
            /// unchanged.
            /// </summary>
            public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
            {
                if (_controller == null)
                    return null;
                
                var result = tableView.MakeView(tableColumn.Identifier, this);

                if (tableColumn.Identifier == "pwned" && result != null)
                {
                    if (!result.Subviews.IsNullOrEmpty())
                    {
                        if (result.Subviews[0] is Client.Controls.PasswordQualityView passwordQualityView
                            && !((PasswordAnalyzeInfoModel)_controller.acSessions.ArrangedObjects()[row]).IsPasswordEmpty)
                            passwordQualityView.Bind("strength", _controller.acSessions.ArrangedObjects()[row], "qualityScore", ObjectHelper.NSDictionaryEmpty);
                        else
                            return null;
                    }
                }
                
                return result;
            }
        }
    }
}
