/*
 * Shows the rows of a data table in a list dialog and lets the user pick one row, or several when
 * multi-select is on. The data-table constructor stores the model, column bindings and selection
 * mode, and AwakeFromNib applies them once the view loads. AwakeFromNib sets the preferred width,
 * binds each column through ModelBinder, and enables OK only while the array controller has a
 * selection. A double-click also presses OK, but only when something is selected. Buttons from
 * AddAdditionalButton reach the host through AdditionalDialogControls, and Dispose removes their
 * click handlers by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Daldevel.Utils;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SelectScreenDisplayViewController")]
    public class SelectScreenDisplayViewController : Client.BaseViewController
    {
        /// <summary>
        /// Key under which ListModel is exported to Objective-C, so key-value coding and bindings
        /// find the model by this name.
        /// </summary>
        private const string listModel = "listModel";

        private readonly List<NSButton> _additionalDialogControls = new List<NSButton>();
        private readonly ColumnBinding[] _bindings;
        private readonly bool _multiSelect;
        private DataTableModel _listModel;
        /// <summary>
        /// Preferred width in points, read only in AwakeFromNib, so a new Width must be set before
        /// the view loads.
        /// </summary>
        private float _width = 600;

        public SelectScreenDisplayViewController(nint handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SelectScreenDisplayViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public SelectScreenDisplayViewController(Core.DataTable values, ColumnBinding[] bindings, bool multiSelect = false) : base(nameof(SelectScreenDisplayViewController), NSBundle.MainBundle)
        {
            ListModel = new DataTableModel(values);
            _bindings = bindings;
            _multiSelect = multiSelect;
        }

        [Outlet]
        private NSArrayController acList { get; set; }

        [Outlet]
        private NSTableView tvList { get; set; }

        private void ReleaseDesignerOutlets()
        {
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

        public override IEnumerable<NSControl> AdditionalDialogControls
        {
            get { return _additionalDialogControls; }
        }

        [Export(listModel)]
        public DataTableModel ListModel
        {
            get { return _listModel; }
            set { _listModel = value; }
        }

        public new SelectScreenDisplayView View
        {
            get { return (SelectScreenDisplayView)base.View; }
        }

        public float Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Buttons added here are only collected, and the dialog host gets them through
        /// AdditionalDialogControls; add them before the dialog is shown.
        /// </summary>
        public void AddAdditionalButton(string text, EventHandler clickEvent)
        {
            var button = new NSButton();
            button.Title = text;
            button.Activated += clickEvent;
            _additionalDialogControls.Add(button);
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Only the width is overridden; the height stays the nib frame's.
            View.PreferredSize = new CGSize(_width, View.Frame.Height);
            tvList.DoubleClick += (sender, e) => { ClickOKButtonOnDoubleClick(); };

            _bindings.ForEach(b => { DeclareColumn(b); });

            // NSArrayController reports canRemove as true when it has a selection, so OK stays
            // disabled until a row is picked.
            DialogHost.OKButton.Bind("Enabled", acList, "canRemove", new NSDictionary());
            tvList.AllowsMultipleSelection = _multiSelect;
        }

        public void Close()
        {
            DialogHost.Close();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Runs on both the disposing and finalizer paths, after base cleanup.
            foreach (NSButton button in _additionalDialogControls)
            {
                DisposeDialogButton(button);
            }
        }

        private static void DisposeDialogButton(NSButton button)
        {
            //  We need to remove the default event handlers attached to the button click event in order to prevent a crash happening caused be disposing the view.
            //  The cause of the crash is a call to:
            //    DialogButtonEventTrampoline invoke_DialogButtonEventHandler_IntPtr_IntPtr(IntPtr block, IntPtr object, IntPtr sender)
            object changedEvent = typeof(NSButton).GetField("EventActivated", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(button);
            // The indexer returns the combined delegate stored under the Activated key, so
            // RemoveHandler drops every subscriber at once, including clickEvent.
            EventHandlerList events = (EventHandlerList)((button).GetType().GetProperty("EventArgs2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(button, null));
            events.RemoveHandler(changedEvent, events[changedEvent]);
        }

        private void DeclareColumn(ColumnBinding column)
        {
            ModelBinder.BindColumn(tvList, acList, column);
        }

        private void ClickOKButtonOnDoubleClick()
        {
            // Without this check, double-clicking empty space would submit the dialog with nothing
            // chosen.
            if (!ArrayUtils.IsNullOrEmpty(acList.SelectedObjects))
            {
                DialogHost.OKButton.PerformClick(this);
            }
        }
    }
}
