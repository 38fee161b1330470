/*
 * Runs the multi-page preferences window: each page is a preferences view controller shown through
 * a toolbar item that uses the page title as its identifier. When the nib loads, the pages are
 * built and the window width is set from the widest page. Then the toolbar is installed and the
 * first page is shown. Switching pages or closing the window first asks the user about unsaved
 * changes on the current page, and a refusal keeps the current page or the open window. Closing
 * then lets every page finish, refreshes the main form and saves the options.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Client;
using Client.Controls;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Daldevel.RemoteDesktopManager
{
    [Register("OptionsWindowController")]
    public class OptionsWindowController : BaseWindowController, IOptionForm
    {
        #region Members

        /// <summary>
        /// Pages in toolbar order. Titles must be unique, because each lookup uses Single on the
        /// title.
        /// </summary>
        private readonly List<BasePreferencesViewController> _controllers = new List<BasePreferencesViewController>();

        /// <summary>
        /// Title of the page now shown. Used to find the page to check for changes and to restore
        /// the toolbar selection when a switch is refused.
        /// </summary>
        private string _lastSelectedId;
        private NSToolbar _toolbar;
        private CToolbarToolbarDelegate _toolbarDelegate;

        /// <summary>
        /// Starts at zero and only grows; UpdateWindowWidth sets it to the largest page width.
        /// </summary>
        private nfloat _windowWidth;
        /// <summary>
        /// Compares the text forms of the snapshot taken at construction and the current restart
        /// options, so any difference in their string output counts.
        /// </summary>
        public bool RestartRequired => RestartOptions.ToString() != RestartOptions.Current.ToString();

        public new OptionsWindow Window => (OptionsWindow)base.Window;

        #endregion

        public OptionsWindowController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public OptionsWindowController(NSCoder coder) : base(coder)
        {
        }

        public OptionsWindowController(int index) : base("mac.OptionsWindowController")
        {
            // Snapshot for RestartRequired; only this constructor takes it.
            RestartOptions = RestartOptions.Current;
        }

        [Outlet]
        private RDMBaseView containerView { get; set; }

        #region Properties

        protected RestartOptions RestartOptions { get; set; }

        #endregion

        public override void AwakeFromNib()
        {
            // The window delegate routes close requests through the same unsaved-changes check
            // used for page switches.
            var windowDelegate = Window.Delegate = new CWindowDelegate(this);

            var generalControllers = new List<BasePreferencesViewController>
            {
                new GeneralGeneralPreferencesViewController(),
                new ApplicationStartGeneralPreferencesViewController(),
                new ApplicationCloseGeneralPreferencesViewController(),
                new ProxyGeneralPreferencesViewController(),
                new QuickConnectGeneralPreferencesViewController(),
                new CustomVariablesGeneralPreferencesViewController(),
            };

            // The cloud page is added only on a development computer.
            if (Kernel.SystemService.IsDevelopmentComputer)
            {
                generalControllers.Add(new CloudGeneralPreferencesViewController());
            }

            // Insertion order sets both the toolbar order and the first page shown.
            _controllers.Add(new PagedPreferencesViewController(UIResources.gbGeneral, Resources.SettingsGeneralLarge, generalControllers.ToArray()));

            _controllers.Add(new PagedPreferencesViewController(UIResources.gbUserInterface, Resources.SettingsUserInterfaceLarge, new BasePreferencesViewController[]
            {
                new UserInterfaceUserInterfacePreferencesViewController(),
                new ContextMenuUserInterfacePreferencesViewController(),
                new DashboardUserInterfacePreferencesViewController(),
                new FavoritesUserInterfacePreferencesViewController(),
                new TrayiconUserInterfacePreferencesViewController(),
                new FilterUserInterfacePreferencesViewController(),
                new TabBarUserInterfacePreferencesViewController(),
                new ShortcutUserInterfacePreferencesViewController(),
                new TitleBarUserInterfacePreferencesViewController(),
                new TreeViewUserInterfacePreferencesViewController(),
            }));

            _controllers.Add(new PagedPreferencesViewController(UIResources.gbSessionType, Resources.SettingsSessionTypeLarge, new BasePreferencesViewController[]
            {
                new SessionTypeSessionTypePreferencesViewController(),
                new CredentialsSessionTypePreferencesViewController(),
                new RDPSessionTypePreferencesViewController(),
                new ScreenConnectSessionTypePreferencesViewController(),
                new SSHShellSessionTypePreferencesViewController(),
                new WaykSessionTypePreferencesViewController(),
                new OtherSessionTypePreferencesViewController(),
            }));

            _controllers.Add(new BrowserExtensionsPreferencesViewController());
            _controllers.Add(new SecurityPreferencesViewController());

            _controllers.Add(new PagedPreferencesViewController(UIResources.gbTools, Resources.SettingsToolsLarge, new List<BasePreferencesViewController>
            {
                new ToolsToolsPreferencesViewController(),
                new RemoteManagementToolsPreferencesViewController(),
                new RemoteToolsToolsPreferencesViewController(),
            }.ToArray()));

            _controllers.Add(new AdvancedPreferencesViewController());

            // The width must be known before InitializeToolbar shows the first page, because that
            // sizes the window through GetControllerBounds.
            UpdateWindowWidth();
            InitializeToolbar();
            base.AwakeFromNib();
        }

        /// <summary>
        /// Returns a frame of the widest page width, centred on the current frame, with the height
        /// changed by the given difference and the top edge kept fixed. AppKit's origin is
        /// bottom-left, so y is raised by that difference. For example, a 500-high window with a
        /// difference of 100 becomes 400 high, and y rises by 100.
        /// </summary>
        private CGRect GetControllerBounds(nfloat height)
        {
            var width = _windowWidth;
            var viewHeight = Window.Frame.Height - height;
            var x = Window.Frame.X + (Window.Frame.Width - width) / 2;
            var y = Window.Frame.Y + (Window.Frame.Height - viewHeight);

            return new CGRect(x, y, width, viewHeight);
        }

        private void UpdateWindowWidth()
        {
            foreach (var controller in _controllers)
            {
                // Reading View makes each page load its view.
                var width = controller.View.Frame.Width;

                if (_windowWidth < width)
                {
                    _windowWidth = width;
                }

            }
        }

        /// <summary>
        /// Returns true when the current page has no changes or its changes were handled. An OK
        /// result applies them and None reverts them. Cancel, or an apply or revert that returns
        /// false, gives false.
        /// </summary>
        private bool PreSelectionChangeToolbarItem()
        {
            var currentController = _controllers.Single(c => c.Title == _lastSelectedId);

            if (currentController.HasChanges)
            {
                var result = DialogHelper.RunAlert(NSAlertStyle.Warning, string.Format(UIResources.PreferncesDiscardChangeMsg, _lastSelectedId), UIResources.PreferncesDiscardChanges, UIResources.DiscardButtonLabel, UIResources.SaveButtonLabel);

                Func<bool> alertAction = null;

                if (result == DialogResult.OK)
                {
                    alertAction = currentController.ApplyChanges;
                }
                else if (result == DialogResult.None)
                {
                    alertAction = currentController.RevertChanges;
                }

                if (result == DialogResult.Cancel || !alertAction())
                {
                    return false;
                }
            }

            return true;
        }

        private void OnToolBarSelectionChanged()
        {
            // The toolbar has already moved its selection, so it is set back to the page that is
            // still shown.
            if (!PreSelectionChangeToolbarItem())
            {
                _toolbar.SelectedItemIdentifier = _lastSelectedId;
                return;
            }

            var currentController = _controllers.Single(c => c.Title == _toolbar.SelectedItemIdentifier);

            Window.Title = currentController.Title;

            ChangeController(currentController);

            // Recorded only after the new page is shown, so a refused switch leaves the old title
            // in place.
            _lastSelectedId = _toolbar.SelectedItemIdentifier;
        }

        private void InitializeToolbar()
        {
            // The delegate keeps the same list object, so it sees the pages as they are whenever
            // the toolbar asks.
            _toolbarDelegate = new CToolbarToolbarDelegate(_controllers);
            _toolbarDelegate.SelectionChanged += OnToolBarSelectionChanged;

            _toolbar = new NSToolbar("prefToolbar")
            {
                AllowsUserCustomization = false,
                Delegate = _toolbarDelegate,
                SelectedItemIdentifier = _controllers.First().Title,
            };
            // Must be set before the call below, because the change check looks up the current
            // page by this title, and a null title would match no page.
            _lastSelectedId = _toolbar.SelectedItemIdentifier;
            Window.Toolbar = _toolbar;

            // Shows the first page through the normal path. The change check passes because no
            // page has changes yet.
            OnToolBarSelectionChanged();
        }

        private void OnClose()
        {
            // A locked window skips the close work entirely, including saving options.
            if (Window.Locked)
            {
                return;
            }

            _controllers.ForEach(c => c.OnClose());

            MainForm.Instance.ReinitializeWindow();
            MainForm.Instance.UpdateDataSourceAndRepositoryLocation();
            MainForm.Instance.UpdateNavigationTabLocation();
            MainForm.Instance.SetToolbarItemsVisibility();
            MainForm.Instance.RefreshView(true);

            // Options are saved last, after every page's OnClose and the main form refresh.
            OptionManager.SaveOptions();
        }

        private void ChangeController(BasePreferencesViewController controller)
        {
            // The height difference between container and page is measured before the animation,
            // while the container still holds the outgoing view.
            var height = containerView.Frame.Height - controller.View.Frame.Height;

            containerView.PopChildView(RDMChildViewAnimationEffect.Push, () =>
            {
                // Inside the completion of the pop, the window is resized, the page is told it
                // will appear, and then its view is pushed.
                Window.SetFrame(GetControllerBounds(height), true, true);

                controller.WillAppear();
                containerView.PushChildView(controller.View, RDMChildViewAnimationEffect.Push);
            });
        }

        private class CToolbarToolbarDelegate : NSToolbarDelegate
        {
            private readonly IEnumerable<BasePreferencesViewController> _controllers;
            private readonly List<NSToolbarItem> _toolbarItems = new List<NSToolbarItem>();

            public CToolbarToolbarDelegate(IEnumerable<BasePreferencesViewController> controllers)
            {
                _controllers = controllers;
            }

            internal event Action SelectionChanged;

            /// <summary>
            /// Recomputed on every call from the page titles, so the allowed, default and
            /// selectable sets are always the same list in page order.
            /// </summary>
            private string[] ItemIdentifiers => _controllers.Select(c => c.Title).ToArray();

            public override string[] AllowedItemIdentifiers(NSToolbar toolbar)
            {
                return ItemIdentifiers;
            }

            public override string[] DefaultItemIdentifiers(NSToolbar toolbar)
            {
                return ItemIdentifiers;
            }

            public override void DidRemoveItem(NSNotification notification)
            {
            }

            public override string[] SelectableItemIdentifiers(NSToolbar toolbar)
            {
                return ItemIdentifiers;
            }

            public override void WillAddItem(NSNotification notification)
            {
            }

            public override NSToolbarItem WillInsertItem(NSToolbar toolbar, string itemIdentifier, bool willBeInserted)
            {
                // Items are cached per identifier, so repeated requests return the same item and
                // its Activated handler is attached only once.
                var toolbarItem = _toolbarItems.FirstOrDefault(item => item.Identifier == itemIdentifier);

                if (toolbarItem == null)
                {
                    var controller = _controllers.Single(c => c.Title == itemIdentifier);

                    toolbarItem = new NSToolbarItem(controller.Title)
                    {
                        Image = controller.Icon, Label = controller.Title
                    };

                    // Every item raises the same event; the controller reads the toolbar's
                    // selected identifier to find out which page was chosen.
                    toolbarItem.Activated += (sender, args) => { SelectionChanged?.Invoke(); };

                    _toolbarItems.Add(toolbarItem);
                }

                return toolbarItem;
            }
        }

        private class CWindowDelegate : NSWindowDelegate
        {
            private readonly OptionsWindowController _controller;

            public CWindowDelegate(OptionsWindowController controller)
            {
                _controller = controller;
            }

            public override bool WindowShouldClose(NSObject sender)
            {
                // The window closes only if the unsaved-changes check on the current page passes.
                return _controller.PreSelectionChangeToolbarItem();
            }

            public override void WillClose(NSNotification notification)
            {
                _controller.OnClose();
            }
        }

    }
}
