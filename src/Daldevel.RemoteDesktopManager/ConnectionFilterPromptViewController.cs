/*
 * Builds a prompt that stacks a connection filter view above a connection tree view, and exposes
 * the filter text and focus. LoadView creates a private view, adds both child views and pins them
 * with visual-format constraints. The private view refreshes the tree each time it moves into a
 * window. LoadData refreshes it on demand with the flag set the other way.
 */
using System;
using Client;
using AppKit;

namespace Daldevel.RemoteDesktopManager
{
    public class ConnectionFilterPromptViewController : BaseViewController
    {
        private readonly ConnectionFilterViewController m_filter = new ConnectionFilterViewController();
        private readonly ConnectionTreeViewController m_connectionList = new ConnectionTreeViewController();

        public ConnectionFilterPromptViewController()
        {
        }

        public ConnectionFilterPromptViewController(IntPtr handle) : base(handle)
        {
        }

        [Foundation.Export("initWithCoder:")]
        public ConnectionFilterPromptViewController(Foundation.NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Passes straight through to the child filter controller, so the text is held only there.
        /// </summary>
        public string Filter
        {
            get => m_filter.Filter;
            set { m_filter.Filter = value; }
        }

        public override void LoadView()
        {
            BaseView view = new ConnectionFilterPromptView(this);

            // Turning off autoresizing-mask translation keeps frame-based constraints from
            // conflicting with the visual-format ones added below.
            m_filter.View.TranslatesAutoresizingMaskIntoConstraints = false;
            view.AddSubview(m_filter.View);

            m_connectionList.View.TranslatesAutoresizingMaskIntoConstraints = false;
            view.AddSubview(m_connectionList.View);

            // Maps the names in the format strings to the two child views. It is passed as the
            // views argument of each FromVisualFormat call.
            Foundation.NSDictionary metrics = Foundation.NSDictionary.FromObjectsAndKeys(
                new object[] {
                    m_filter.View,
                    m_connectionList.View
                },
                new object[] {
                    "filter",
                    "connectionList"
                });

            // The filter height is read once here, so the layout keeps the height the filter
            // view's frame has at load time.
            Foundation.NSDictionary verticalMetrics = Foundation.NSDictionary.FromObjectAndKey(
                new Foundation.NSNumber(m_filter.View.Frame.Height),
                new Foundation.NSString("height"));

            view.AddConstraints(NSLayoutConstraint.FromVisualFormat(
                "H:|[filter]|",
                0,
                ObjectHelper.NSDictionaryEmpty,
                metrics));

            view.AddConstraints(NSLayoutConstraint.FromVisualFormat(
                "H:|[connectionList]|",
                0,
                ObjectHelper.NSDictionaryEmpty,
                metrics));

            // Places the filter on top at that fixed height, then a 4-point gap, then the list
            // filling the rest down to the bottom edge.
            view.AddConstraints(NSLayoutConstraint.FromVisualFormat(
                "V:|[filter(height)]-4-[connectionList]|",
                0,
                verticalMetrics,
                metrics));

            View = view;
        }

        public void FocusFilter()
        {
            m_filter.FocusFilter();
        }

        public void LoadData()
        {
            // Same refresh as when the view enters a window, but with the flag set to true.
            m_connectionList.RefreshConnectionList(Daldevel.RemoteDesktopManager.Managers.ConnectionManager.Connections, true);
        }


        private class ConnectionFilterPromptView : BaseView
        {
            ConnectionFilterPromptViewController m_controller;

            public ConnectionFilterPromptView(ConnectionFilterPromptViewController controller)
            {
                m_controller = controller;
            }

            public override void ViewDidMoveToWindow()
            {
                // When hosted as a dialog, the host's cancel button is hidden.
                if (m_controller.IsDialog)
                {
                    m_controller.DialogHost.CancelButton.Hidden = true;
                }
                m_controller.m_connectionList.RefreshConnectionList(Daldevel.RemoteDesktopManager.Managers.ConnectionManager.Connections, false);
                base.ViewDidMoveToWindow();
            }
        }
    }
}
