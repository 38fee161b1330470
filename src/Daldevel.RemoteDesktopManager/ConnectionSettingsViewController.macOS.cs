/*
 * Two macOS connection editors are defined here: one for Apple Remote Desktop and one for
 * command-line connections. Each keeps an array of three labelled TabPage entries holding child
 * settings controllers. LoadView builds an NSTabView from these, binding every child to the parent
 * under "Connection" so all tabs edit the same connection model. OK validation and disposal are
 * passed on to each child, and a tab change resizes the outer view from the chosen child's
 * preferred size. When saving, the Apple Remote Desktop editor copies VNC fields from the model
 * onto the target connection, skipping host and credentials in batch edit.
 */
using System;
using System.Linq;
using Client;
using Foundation;
using AppKit;
using CoreGraphics;
using ObjCRuntime;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The attribute ties this editor to the Apple Remote Desktop descriptor. Its three tabs get
    /// the same descriptor and bind to this controller, so they read and write one shared
    /// connection model.
    /// </summary>
    [EditorForTypeDescriptor(typeof(AppleRemoteDesktopConnectionTypeDescriptor))]
    public class AppleRemoteDesktopConnectionSettingsViewController : BaseSettingsViewController
    {
        #region Variables

        /// <summary>
        /// Only the descriptor constructor assigns this array. The handle and coder constructors
        /// leave it null, so the methods that walk it depend on that constructor having run.
        /// ResizeView matches pages by label, so each label must be distinct.
        /// </summary>
        private readonly TabPage<BaseSettingsViewController>[] _tabViewController;
        private NSTabView _tabView;
        /// <summary>
        /// This is the same instance as the second tab page. It is kept in its own field because
        /// SaveConnectionFromControls reads its DisplayValue.
        /// </summary>
        private readonly AppleRemoteDesktopSettingsTabViewController _settingsViewController;

        #endregion

        #region Constructors

        public AppleRemoteDesktopConnectionSettingsViewController(IntPtr handle)
            : base(handle)
        {

        }

        /// <summary>
        /// Exported as initWithCoder: so the Objective-C runtime can create the controller from an
        /// archive.
        /// </summary>
        [Export("initWithCoder:")]
        public AppleRemoteDesktopConnectionSettingsViewController(NSCoder coder)
            : base(coder)
        {

        }

        /// <summary>
        /// The base gets an empty nib name and the main bundle. The tabs are created in display
        /// order: General, Settings, Advanced.
        /// </summary>
        public AppleRemoteDesktopConnectionSettingsViewController(IConnectionTypeDescriptor descriptor)
            : base(descriptor, string.Empty, NSBundle.MainBundle)
        {
            this._settingsViewController = new AppleRemoteDesktopSettingsTabViewController(this.ConnectionTypeDescriptor);
            this._tabViewController = new[] {
                new TabPage<BaseSettingsViewController>(UIResources.gbGeneral,
                    new AppleRemoteDesktopGeneralTabViewController(this.ConnectionTypeDescriptor)),
                new TabPage<BaseSettingsViewController>(UIResources.gbSettings,
                    _settingsViewController),
                new TabPage<BaseSettingsViewController>(UIResources.gbAdvanced,
                    new AppleRemoteDesktopAdvancedTabViewController(this.ConnectionTypeDescriptor)) };
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Each child controller is disposed before the base. The null-conditional call skips pages
        /// that have no controller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this._tabViewController.ForEach(c => c.ViewController?.Dispose());

            base.Dispose(disposing);
        }

        /// <summary>
        /// This is true only outside batch edit and when the credential source mode has a value
        /// equal to NoInteractiveUi. A null mode gives false. SaveConnectionFromControls uses it to
        /// decide whether the VNC user and password are kept or blanked.
        /// </summary>
        private bool ShowNoInteractiveRequest
        {
            get
            {
                return !this.BatchEdit && this.ConnectionModel.CredentialSourceModeValue != null && this.ConnectionModel.CredentialSourceModeValue.Value == (int)CredentialSourceMode.NoInteractiveUi;
            }
        }

        public override void LoadConnectionInControls(Business.Connection connection)
        {
            base.LoadConnectionInControls(connection);

            // In batch edit, the model's host and credentials are cleared after the base load, so
            // these fields show blank. Because SaveConnectionFromControls skips them in batch
            // mode, the blanks never reach the saved connections.
            if (this.BatchEdit)
            {
                this.ConnectionModel.VNC.Host = string.Empty;
                this.ConnectionModel.VNC.MsUser = string.Empty;
                this.ConnectionModel.VNC.MsPassword = string.Empty;
            }
        }

        /// <summary>
        /// The view is built in code. Its size is the largest child frame in each dimension. For
        /// example, child frames of 400x300, 500x250 and 450x320 give 500x320 for both the tab view
        /// and the outer view.
        /// </summary>
        public override void LoadView()
        {
            this.View = new BaseView();

            this._tabView = new NSTabView {
                Frame = this.View.Frame,
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable
            };

            // This runs only when the selection changes. The first size comes from the maximum
            // computed below.
            this._tabView.DidSelect += (sender, e) => {
                this.ResizeView();
            };

            nfloat height = 0;
            nfloat width = 0;

            this._tabViewController.ForEach(c => {
                NSTabViewItem tab = new NSTabViewItem {
                    Label = c.Label,
                };

                if (c.ViewController != null)
                {
                    // Binding and IsNew are set before View is read. Reading View loads the
                    // child's view.
                    c.ViewController.Bind("Connection", this);
                    c.ViewController.IsNew = this.IsNew;
                    tab.View = c.ViewController.View;

                    if (tab.View.Frame.Height > height)
                    {
                        height = tab.View.Frame.Height;
                    }

                    if (tab.View.Frame.Width > width)
                    {
                        width = tab.View.Frame.Width;
                    }
                }

                this._tabView.Add(tab);
            });

            var size = new CGSize(width, height);

            this._tabView.SetFrameSize(size);
            this.View.PreferredSize = size;

            this.View.SetFrameSize(size);
            this.View.AddSubview(this._tabView);
        }

        /// <summary>
        /// If the connection type is no longer Apple Remote Desktop, the model's VNC fields are
        /// reset and true is returned. In that case the base result is ignored and the tabs are not
        /// asked.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            var res = base.OnBeforeOKClick();
            if (this.ConnectionModel.Connection.ConnectionType != ConnectionType.AppleRemoteDesktop)
            {
                this.ConnectionModel.Connection.VNC.Host = string.Empty;
                this.ConnectionModel.Connection.VNC.Port = 0;
                this.ConnectionModel.Connection.VNC.Options = string.Empty;
                this.ConnectionModel.Connection.VNC.VNCType = VNCType.None;
                this.ConnectionModel.Connection.VNC.ConfigFileName = string.Empty;
                return true;
            }

            // The non-short-circuit &= calls every child's OnBeforeOKClick even after one returns
            // false, so every tab runs its own check.
            this._tabViewController.ForEach(c => res &= c.ViewController.OnBeforeOKClick());

            if (!res)
            {
                return false;
            }

            return res;
        }

        /// <summary>
        /// The base handles the change first, then the new mode is pushed to every tab's
        /// controller.
        /// </summary>
        protected override void ConnectionEditModeChanged()
        {
            base.ConnectionEditModeChanged();

            foreach (var viewController in this._tabViewController)
            {
                viewController.ViewController.ConnectionEditMode = this.ConnectionEditMode;
            }
        }

        /// <summary>
        /// A false result from the base aborts the save. For any other connection type, nothing
        /// VNC-related is copied and true is returned.
        /// </summary>
        public override bool SaveConnectionFromControls(Connection connection, ConnectionType connectionType, string connectionSubType)
        {
            if (!base.SaveConnectionFromControls(connection, connectionType, connectionSubType))
            {
                return false;
            }

            if (connectionType != ConnectionType.AppleRemoteDesktop)
            {
                return true;
            }

            // An empty host is rejected only for new connections outside batch edit. Existing
            // connections and batch edits may save with no host.
            if (this.ConnectionEditMode == ConnectionEditMode.New && string.IsNullOrEmpty(this.ConnectionModel.Connection.VNC.Host) && !this.BatchEdit)
            {
				var result = Kernel.UIService.ShowErrorMessage(MsgResources.TheVNCHostUrlIsEmpty);
                return false;
            }

            if (!this.BatchEdit)
            {
                connection.VNC.Host = this.ConnectionModel.Connection.VNC.Host;
            }

            // The port and all options below are copied even in batch edit. Only the host and
            // credentials are gated on BatchEdit.
            connection.VNC.Port = this.ConnectionModel.Connection.VNC.Port;

            if (!this.BatchEdit)
            {
                // Credentials are kept only when ShowNoInteractiveRequest holds. Otherwise they
                // are blanked, so a saved connection keeps a VNC user and password only in
                // NoInteractiveUi mode.
                if (this.ShowNoInteractiveRequest)
                {
                    connection.VNC.MsUser = this.ConnectionModel.Connection.VNC.MsUser;
                    connection.VNC.MsPassword = this.ConnectionModel.Connection.VNC.MsPassword;
                }
                else
                {
                    connection.VNC.MsUser = string.Empty;
                    connection.VNC.MsPassword = string.Empty;
                }                
            }

            connection.VNC.Scaled = this.ConnectionModel.Connection.VNC.Scaled;
            connection.VNC.SelectDisplayMode = this.ConnectionModel.Connection.VNC.SelectDisplayMode;
            connection.VNC.FullScreen = this.ConnectionModel.Connection.VNC.FullScreen;
            // The settings tab's DisplayValue is shifted down by one. A value of 1 is stored as
            // SelectDisplayIndex 0, and a value of 0 would become -1.
            connection.VNC.SelectDisplayIndex = this._settingsViewController.DisplayValue - 1; // offset necessary
            connection.VNC.ViewOnly = this.ConnectionModel.Connection.VNC.ViewOnly;
            connection.VNC.RequestSharedSession = this.ConnectionModel.Connection.VNC.RequestSharedSession;
            connection.VNC.DisableClipboard = this.ConnectionModel.Connection.VNC.DisableClipboard;
            connection.VNC.AuthentificationType = this.ConnectionModel.Connection.VNC.AuthentificationType;
            connection.VNC.ARDSessionSelectRequestType = this.ConnectionModel.Connection.VNC.ARDSessionSelectRequestType;
            connection.VNC.MouseCursorMode = this.ConnectionModel.Connection.VNC.MouseCursorMode;
            connection.VNC.EmulateThreeButton = this.ConnectionModel.Connection.VNC.EmulateThreeButton;
            connection.VNC.SwapMouseButtons = this.ConnectionModel.Connection.VNC.SwapMouseButtons;
            connection.VNC.PreferredEncoding = this.ConnectionModel.Connection.VNC.PreferredEncoding;
            connection.VNC.CustomCompressionLevel = this.ConnectionModel.Connection.VNC.CustomCompressionLevel;
            connection.VNC.JPEGCompressionLevel = this.ConnectionModel.Connection.VNC.JPEGCompressionLevel;
            connection.VNC.RenderingEngineMac = this.ConnectionModel.Connection.VNC.RenderingEngineMac;

            // Special Keys
            connection.VNC.ARDAltKeySymbol = this.ConnectionModel.Connection.VNC.ARDAltKeySymbol;
            connection.VNC.CtrlKeySymbol = this.ConnectionModel.Connection.VNC.CtrlKeySymbol;
            connection.VNC.ShiftKeySymbol = this.ConnectionModel.Connection.VNC.ShiftKeySymbol;
            connection.VNC.WindowskeySymbol = this.ConnectionModel.Connection.VNC.WindowskeySymbol;
            connection.VNC.CommandKeySymbol = this.ConnectionModel.Connection.VNC.CommandKeySymbol;

            return true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The page is found by the selected tab's label. Single throws if no page or more than one
        /// page carries that label. The child's preferred size is padded by 20 in width and 46 in
        /// height, so 480x300 becomes 500x346.
        /// </summary>
        private void ResizeView()
        {
            var tmpViewController = this._tabViewController.Single(p => p.Label == this._tabView.Selected.Label);
            this.View.PreferredSize = new CGSize(tmpViewController.ViewController.View.PreferredSize.Width + 20, tmpViewController.ViewController.View.PreferredSize.Height + 46);
        }

        #endregion
    }

    /// <summary>
    /// This editor handles command-line connections. It follows the same tab pattern, with General,
    /// Host and Credentials, and Parameters pages.
    /// </summary>
    [EditorForTypeDescriptor(typeof(CommandLineConnectionTypeDescriptor))]
    public class CmdConnectionSettingsViewController : BaseSettingsViewController
    {
        #region Variables

        /// <summary>
        /// Only the descriptor constructor assigns this array. DefaultName reads its first entry.
        /// </summary>
        private readonly TabPage<BaseSettingsViewController>[] _tabViewController;
        private NSTabView _tabView;

        #endregion

        #region Constructors

        public CmdConnectionSettingsViewController(IntPtr handle)
            : base(handle)
        {

        }

        /// <summary>
        /// Exported as initWithCoder: so the Objective-C runtime can create the controller from an
        /// archive.
        /// </summary>
        [Export("initWithCoder:")]
        public CmdConnectionSettingsViewController(NSCoder coder)
            : base(coder)
        {

        }

        public CmdConnectionSettingsViewController(IConnectionTypeDescriptor descriptor)
            : base(descriptor, string.Empty, NSBundle.MainBundle)
        {
            this._tabViewController = new[] {
                new TabPage<BaseSettingsViewController>(UIResources.gbGeneral, new CmdGeneralTabViewController(this.ConnectionTypeDescriptor)),
                new TabPage<BaseSettingsViewController>(UIResources.gbHostAndCredentials, new CmdHostTabViewController(this.ConnectionTypeDescriptor)),
                new TabPage<BaseSettingsViewController>(UIResources.gbParameters, new CmdPrametersTabViewController(this.ConnectionTypeDescriptor))};
        }

        #endregion

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            this._tabViewController.ForEach(c => c.ViewController?.Dispose());

            base.Dispose(disposing);
        }

        /// <summary>
        /// The default name comes from the first tab's controller, the General page.
        /// </summary>
        public override string DefaultName
        {
            get
            {
                return this._tabViewController[0].ViewController.DefaultName;
            }
        }

        /// <summary>
        /// The tab view takes the outer view's frame and resizes with it. The outer view's size is
        /// not set from the children here. Unlike the Apple Remote Desktop editor, IsNew is not
        /// passed to the children.
        /// </summary>
        public override void LoadView()
        {
            this.View = new BaseView();

            this._tabView = new NSTabView();
            this._tabView.Frame = this.View.Frame;
            this._tabView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

            this._tabView.DidSelect += (sender, e) =>
            {
                this.ResizeView();
            };

            nfloat height = 0;
            nfloat width = 0;

            this._tabViewController.ForEach(c => {
                NSTabViewItem tab = new NSTabViewItem();
                tab.Label = c.Label;

                if (c.ViewController != null)
                {
                    // The key is passed as an NSString. Binding happens before View is read, which
                    // loads the child's view.
                    c.ViewController.Bind("Connection".ToNSString(), this);
                    tab.View = c.ViewController.View;

                    if (tab.View.Frame.Height > height)
                    {
                        height = tab.View.Frame.Height;
                    }

                    if (tab.View.Frame.Width > width)
                    {
                        width = tab.View.Frame.Width;
                    }
                }

                this._tabView.Add(tab);
            });

            this.View.AddSubview(this._tabView);
        }

        /// <summary>
        /// If the type is no longer command line, the model's CommandLine is cleared and true is
        /// returned without asking the tabs. Otherwise each child's result is combined with &amp;=,
        /// so every child is called.
        /// </summary>
        public override bool OnBeforeOKClick()
        {
            var res = base.OnBeforeOKClick();

            if (this.ConnectionModel.Connection.ConnectionType != ConnectionType.CommandLine)
            {
                this.ConnectionModel.CommandLine = string.Empty;
                return true;
            }

            this._tabViewController.ForEach(c => res &= c.ViewController.OnBeforeOKClick());

            if (!res)
            {
                return false;
            }

            return res;
        }

        #endregion

        #region Methods

        /// <summary>
        /// This works the same as the Apple Remote Desktop editor's resize. It uses a single label
        /// match and the same 20 and 46 padding on the selected child's preferred size.
        /// </summary>
        private void ResizeView()
        {
            var tmpViewController = this._tabViewController.Single(p => p.Label == this._tabView.Selected.Label);
            this.View.PreferredSize = new CGSize(tmpViewController.ViewController.View.PreferredSize.Width + 20, tmpViewController.ViewController.View.PreferredSize.Height + 46);
        }

        #endregion
    }

    /// <summary>
    /// The view is registered under this Objective-C name so it can be created from an interface
    /// file or archive. It only offers the two native constructors.
    /// </summary>
    [Register("CmdGeneralTabView")]
    public class CmdGeneralTabView : BaseView
    {
        #region Constructors

        public CmdGeneralTabView(IntPtr handle)
            : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public CmdGeneralTabView(NSCoder coder)
            : base(coder)
        {
        }

        #endregion
    }
}
