/*
 * Runs the root dashboard, a split view whose left pane holds two action panels: general commands,
 * and administration commands whose set depends on the edition. The controller observes the admin
 * panel's "actions" key and mirrors its HasActions into the KVO-compliant SupportAdministation
 * property under the key "supportAdministration". AwakeFromNib first restores the action pane
 * width through LoadOptions, then builds both panels and registers the observer; SaveOptions
 * stores the width back. Dispose removes the observer only when AwakeFromNib registered it. The
 * split delegate keeps the action pane from resizing with the window.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;

using Client;
using Client.Controls;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Managers.OptionManager;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public partial class DashboardRootViewController : ConnectionModelViewController
    {
        private readonly ActionPanelViewController _actionPanel = new ActionPanelViewController();
        /// <summary>
        /// Fills cvAdminActionPanelContainer, and its "actions" key drives SupportAdministation.
        /// </summary>
        private readonly ActionPanelViewController _adminActionPanel = new ActionPanelViewController();

	    /// <summary>
	    /// Backing field for SupportAdministation; it is set only through the property so that
	    /// change notifications fire.
	    /// </summary>
	    private bool _supportAdministation;
	    /// <summary>
	    /// Set only after AddObserver succeeds, so Dispose never removes an observer that was not
	    /// added and removes it once at most.
	    /// </summary>
	    private bool _isObservingAdminActions;

	    /// <summary>
	    /// KVO observers see this property under the exported key, which must match the string
	    /// passed to WillChangeValue and DidChangeValue.
	    /// </summary>
	    [Export("supportAdministration")]
	    public bool SupportAdministation
	    {
	        get => _supportAdministation; 
	        set
	        {
	            // The WillChangeValue and DidChangeValue pair is what makes observers of
	            // "supportAdministration" receive the new value.
	            WillChangeValue("supportAdministration");
	            _supportAdministation = value;
	            DidChangeValue("supportAdministration");
	        }
	    }

        public DashboardRootView View => base.View as DashboardRootView;

        #region Constructors
        public DashboardRootViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DashboardRootViewController(NSCoder coder) : base(coder)
        {
        }

        public DashboardRootViewController() : base(UIResources.DashboardRootViewController)
        {
        }
        #endregion
        
        #region Methods

        public override void AwakeFromNib()
        {
            // Sizes svActionPane from the saved width before the delegate and panels are set up.
            LoadOptions();
            
            svDashboardRoot.WeakDelegate = new MySplitDelegate(this);
            View.PreventDrawingWithSubViews = false;
            View.BackgroundColour = NSColor.WindowBackground;

            rightBox.FillColor = ColorConstants.DashboardDarkBackground;
            
            groupBox.SetActionPanelBoxAttributes();
            // Unlike groupBox, the admin box is given the dark dashboard background explicitly.
            groupBoxAdmin.SetActionPanelBoxAttributes(ColorConstants.DashboardDarkBackground);
            
            //Action panel
            cvActionPanelContainer.AddSubview(_actionPanel.View);
            cvAdminActionPanelContainer.AddSubview(_adminActionPanel.View);
            
            _actionPanel.View.ResetConstraintsForEmbedding(cvActionPanelContainer);
            // Each panel view is constrained to the container it was just added to.
            _adminActionPanel.View.ResetConstraintsForEmbedding(cvAdminActionPanelContainer);

            // Action panel for Normal
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddEntry);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddConnection);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddGroup);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddDataEntry);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddCredential);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddContact);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddDocument);
            _actionPanel.Add(MainMenuManager.EditMenuManager.MnuAddSessionScriptTool);
            _actionPanel.Add(MainMenuManager.MnuMyDataSourceInfo);
            _actionPanel.Add(MainMenuManager.MnuGoOffline);
            _actionPanel.Add(MainMenuManager.MnuGoOnline);
            _actionPanel.Add(MainMenuManager.MnuLockApplication);
            
            _actionPanel.Add(MainMenuManager.MnuDataSources);
            _actionPanel.Add(MainMenuManager.MnuRefresh);
            
            // Action panel for Admin
            if (RegistrationManager.IsFreeEdition)
            {
                // The free edition gets only root settings, and the full edition gets seven admin
                // commands.
                _adminActionPanel.Add(MainMenuManager.MnuRootSettings);
            }
            else
            {
                _adminActionPanel.Add(MainMenuManager.MnuUsers);
                _adminActionPanel.Add(MainMenuManager.MnuSecurityGroups);
                _adminActionPanel.Add(MainMenuManager.MnuRepository);
                _adminActionPanel.Add(MainMenuManager.MnuRoles);
                _adminActionPanel.Add(MainMenuManager.MnuRootSettings);
                _adminActionPanel.Add(MainMenuManager.MnuDatabaseSettings);
                _adminActionPanel.Add(MainMenuManager.MnuDataSourcePermissions);
            }

            // The Initial option makes ObserveValue run at once, so SupportAdministation already
            // reflects the admin panel's current HasActions.
            _adminActionPanel.AddObserver(this, "actions", NSKeyValueObservingOptions.Initial, IntPtr.Zero);
            _isObservingAdminActions = true;
            
            base.AwakeFromNib();
        }
        
        protected override void Dispose(bool disposing)
        {
            // Skips removal when AwakeFromNib never ran or removal already happened, since
            // removing an unregistered observer raises an exception.
            if (_adminActionPanel != null && _isObservingAdminActions)
            {
                _adminActionPanel.RemoveObserver(this, "actions", IntPtr.Zero);
                _isObservingAdminActions = false;
            }

            base.Dispose(disposing);
        }
        
        public void LoadOptions()
        {
            // A saved value of -1 means no width has been stored yet, so the width from the nib is
            // kept.
            if (OptionExtension.DashboardRootViewVerticalSplitterPosition != -1)
            {
                svActionPane.SetFrameSize(new CGSize(OptionExtension.DashboardRootViewVerticalSplitterPosition,
                    svActionPane.Frame.Size.Height));
            }
        }
        
        public override void ObserveValue(NSString keyPath, NSObject observedValue, NSDictionary change, IntPtr context)
        {
            // Handles only the admin panel's "actions" key; every other notification goes to the
            // base class.
            if (observedValue == _adminActionPanel)
            {
                if (keyPath == "actions")
                {
                    // For example, a free edition panel holding only root settings sets this to
                    // true, provided HasActions reports that command.
                    SupportAdministation = _adminActionPanel.HasActions;
                    return;
                }
            }
            
            base.ObserveValue(keyPath, observedValue, change, context);
        }
        
        public override void SaveOptions()
        {
            // The width is cast to float for storage, and LoadOptions applies it to svActionPane
            // on the next load.
            OptionExtension.DashboardRootViewVerticalSplitterPosition = (float)svActionPane.Frame.Width;
        }
        
        #endregion

        class MySplitDelegate :BaseSplitViewDelegate
        {
            private readonly DashboardRootViewController _parent;
            public MySplitDelegate(DashboardRootViewController parent)
            {
               _parent = parent;
            }

            public override bool ShouldAdjustSize(NSSplitView splitView, NSView view)
            {
                // Returns false only for svActionPane, so the split view keeps the action pane
                // width and resizes the other pane.
                return !(view == _parent.svActionPane);
            }
        }
    }
}
