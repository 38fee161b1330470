/*
 * Runs a search field that filters the main form's connection list. Each keystroke restarts a
 * debounce timer. When it fires, ApplyResearch is sent to the UI thread, unless an option limits
 * filtering to the Enter key. ApplyResearch passes the trimmed text to the main form and applies
 * the filter. It also restores the selection if the filter was cleared. When the navigation pane
 * is hidden, it shows a popover of results below the field. The arrow keys move through those
 * results while the caret stays in the field. LoadView builds the field and its search menu;
 * Initialize wires up the timer and the popover.
 */
using System;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Managers;
using AppKit;
using Client;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;
using UI = Daldevel.RemoteDesktopManager.App;
using Daldevel.Utils;
using System.Linq;
using System.Timers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using CoreGraphics;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
    [Register("ConnectionFilterViewController")]
    public class ConnectionFilterViewController : BaseViewController
    {
        /// <summary>
        /// True only while DoCommandBySelector runs an arrow-key selection call; it is read through
        /// PopoverCanBecomeFirstResponder.
        /// </summary>
        private bool m_popoverCanBecomeFirstResponder = false;

        private readonly FilterMenuManager m_filterManager = new FilterMenuManager();
        private readonly NSSearchField m_filter = new NSSearchField(new CGRect(0,0,200,22));
        private readonly NSPopover m_popover = new NSPopover();
        private readonly NavigationSearchResultViewController m_connectionsListViewController = new NavigationSearchResultViewController();

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread unless it is given a
        /// SynchronizingObject, so the handler sends its work to the UI through UIService.Invoke.
        /// </summary>
        private readonly Timer m_filterUpdateTimer = new Timer(300);

        public ConnectionFilterViewController(IntPtr handle) : base(handle)
        {
        }

        [Foundation.Export("initWithCoder:")]
        public ConnectionFilterViewController(Foundation.NSCoder coder) : base(coder)
        {
        }

        public ConnectionFilterViewController()
        {
        }

        public NSTextFieldBezelStyle BezelStyle
        {
            get => m_filter.BezelStyle; set{
                m_filter.BezelStyle = value;
            } }

        public bool Enabled
        {
            get => m_filter.Enabled; set
            {
                m_filter.Enabled = value;
            }
        }

        public string Filter
        {
            // The getter trims, so "  abc " reads back as "abc", and whitespace-only text reads
            // back as empty. The setter compares the raw value and skips the assignment when
            // nothing changed.
            get=> m_filter.StringValue.Trim(); set
            {
                if (m_filter.StringValue ==value )
                {
                    return;
                }
                m_filter.StringValue = value;
            } }

        public NSFocusRingType FocusRingType
        {
            get => m_filter.FocusRingType; set{
                m_filter.FocusRingType = value;
            } }

        public bool PopoverCanBecomeFirstResponder
        {
            get => m_popoverCanBecomeFirstResponder;
            private set => m_popoverCanBecomeFirstResponder = value;
        }

        public NavigationSearchResultViewController SearchResultViewController => m_connectionsListViewController;

        [Foundation.Export("controlTextDidBeginEditing:")]
        public void ControlTextDidBeginEditing(NSNotification notification)
        {
		}
		[Foundation.Export("controlTextDidChange:")]
		public void ControlTextDidChange(NSNotification notification)
        {
            // In Enter-only mode typing does nothing; the filter is applied from
            // DoCommandBySelector instead.
            if (OptionManager.Options.FilterTreeListOnlyOnEnterKeySearchOption)
            {
                return;
            }

            // Stopping and starting again restarts the countdown on every keystroke, so the filter
            // runs once after typing pauses. The interval never drops below 300 ms: a
            // FilterInterval of 100 gives 300, and one of 500 gives 500.
            m_filterUpdateTimer.Stop();
			m_filterUpdateTimer.Interval = Math.Max(300, OptionManager.Options.FilterInterval);
            m_filterUpdateTimer.Start();
        }

		[Foundation.Export("controlTextDidEndEditing:")]
		public void ControlTextDidEndEditing(NSNotification notification)
        {
		}

		[Export("control:textView:doCommandBySelector:")]
		public bool DoCommandBySelector(NSControl control, NSTextView textView, Selector commandSelector)
		{
			// Enter is handled here only in Enter-only mode; otherwise the method returns false
			// and leaves it to the field's default handling.
			if (commandSelector.Name == "insertNewline:")
            {

				if (OptionManager.Options.FilterTreeListOnlyOnEnterKeySearchOption)
				{
					ApplyResearch();
					return true;
				}
			}
			
			// While the popover is shown, up and down move the selection in its tree. The flag is
			// raised only around the call. Returning true stops the field from moving its caret.
			if (commandSelector.Name == "moveDown:")
            {
				if (m_popover.Shown)
                {
					m_popoverCanBecomeFirstResponder = true;
					SearchResultViewController.ConnectionTreeViewController.SelectNext(true, View.Window);
					m_popoverCanBecomeFirstResponder = false;
					return true;
                }
			}
			if (commandSelector.Name == "moveUp:")
			{
				if (m_popover.Shown)
				{
					m_popoverCanBecomeFirstResponder = true;
					SearchResultViewController.ConnectionTreeViewController.SelectPrevious(true, View.Window);
					m_popoverCanBecomeFirstResponder = false;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Makes the search field the first responder, but only once it is in a window.
		/// </summary>
		public void Focus()
        {
			if (m_filter != null)
            {
                if (m_filter.Window != null )
                {
					var res =  m_filter.Window.MakeFirstResponder(m_filter);
				}
			}
        }

		public void FocusFilter()
        {
		}

		public override void LoadView()
		{
			// The field is sized before the container is made from its frame, so the container
			// matches the fitted size.
			m_filter.SizeToFit();
            m_filter.AutoresizingMask = ObjectHelper.NSViewResizingMaskFill;
            m_filter.Cell.PlaceholderString = UIResources.gbSearch;
			// Making this object the delegate sends the field's text notifications and command
			// selectors here. Activated applies the filter at once, without the timer.
			m_filter.WeakDelegate = this;
			m_filter.Activated += (sender, e) => ApplyResearch();

			// The search menu holds fixed entries with the tags set here, followed by the filter
			// manager's items.
			NSMenu menu = new NSMenu("AAA");
			NSMenuItem item = new NSMenuItem(UIResources.ModMenuNoFilter);
			item.Tag = 1002;
            menu.AddItem(item);

			item = NSMenuItem.SeparatorItem;
			item.Tag = 1000;
			menu.AddItem(item);

			item = new NSMenuItem(UIResources.ModMenuFilterPasswordDatabase);
			item.Tag = 1000;
			menu.AddItem(item);

            item = new NSMenuItem(UIResources.ModMenuShowAllProperties);
			item.Tag = 1001;
			menu.AddItem(item);

			item = NSMenuItem.SeparatorItem;
			item.Tag = 1000;
			menu.AddItem(item);

            m_filterManager.Menus.Cast<ToolStripMenuItem>().ForEach(menu.AddItem);

			m_filter.Cell.SearchMenuTemplate = menu;
			var containerView = new BaseView(m_filter.Frame);
			containerView.AddSubview(m_filter);
            View = containerView;
		}

        /// <summary>
        /// Resizes the container and gives the field the same size at origin (0,0).
        /// </summary>
        public void SetSize(CGSize size)
        {
            View.SetFrameSize(size);
            m_filter.Frame = new CoreGraphics.CGRect(CGPoint.Empty, size);
        }
        /// <summary>
        /// The Elapsed handler is attached only here. A transient popover closes when the user
        /// interacts outside it.
        /// </summary>
        protected override void Initialize()
		{
            m_filterManager.Initialize();

			m_filterUpdateTimer.Elapsed += m_timer_Elapsed;
			m_popover.Animates = false;
			m_popover.Appearance = NSPopoverAppearance.Minimal;
			m_popover.Behavior = NSPopoverBehavior.Transient;
			m_popover.ContentViewController = SearchResultViewController;
                base.Initialize();
		}

        /// <summary>
        /// Does nothing until the main form exists. The current connection is read before
        /// ApplyFilter so that it can be selected again after a clear when
        /// KeepSelectionOnClearFilter is set.
        /// </summary>
        void ApplyResearch()
        {
			if (!UI.MainFormCreated)
			{
				return;
			}
			if (UI.MainForm.Filter != Filter)
			{
				UI.MainForm.Filter = Filter;
			}
			Connection connection = UI.MainForm.CurrentConnectionWithGroup;
			UI.MainForm.ApplyFilter();
            
            if (string.IsNullOrWhiteSpace(Filter))
            {
				if (OptionManager.Options.KeepSelectionOnClearFilter)
				{
					UI.MainForm.SelectConnection(connection, false);
				}
			}

            FilterManager.IsFiltering = false;

			// The popover hangs from a 1-point strip as wide as the field. It opens only when the
			// pane is hidden and the filter is not empty. The next block closes it in the opposite
			// cases, so the two blocks together keep its visibility tied to that state.
			if ( DecoratorManager.NavBarControlDecorator.NavigationViewController.NavigationPaneHidden )
            {
				if ( !m_popover.Shown )
                {
                    if (!string.IsNullOrEmpty(Filter))
                    { 
				        m_popover.Show(new CoreGraphics.CGRect(0, 0, View.Frame.Width, 1), View, NSRectEdge.MinYEdge);
                    }
                }
            }

			if (!DecoratorManager.NavBarControlDecorator.NavigationViewController.NavigationPaneHidden || string.IsNullOrEmpty(Filter))
            {
				if (m_popover.Shown)
				{
					m_popover.Close();
				}
            }
        }

		void m_timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// AutoReset is true by default, so stopping here keeps the timer from firing again
			// until the next keystroke.
			m_filterUpdateTimer.Stop();
            Kernel.UIService.Invoke(ApplyResearch);
		}
	}
}
