/*
 * Edits and previews the Markdown handbook pages of one connection in a macOS view. Pages are
 * fetched from the data source into a working list, sorted, and mirrored into a pop-up button. The
 * selected page's text goes into an editor, and edits are debounced, copied back into the page
 * object and rendered to HTML in one or two WebViews. Toolbar actions wrap the selection or prefix
 * whole lines with Markdown syntax, and sheets handle pages, images, code languages and history
 * comparisons. Saving stamps every page with the user names, writes all pages, and reloads history
 * filtered to the selected page, while KVO-exported properties drive the interface bindings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppKit;
using CoreGraphics;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using ObjCRuntime;
using WebKit;
using Client;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Diagnostics = System.Diagnostics;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Many actions use the connection field directly, so LoadConnectionInControls is expected to
    /// have run before the user interacts with the view.
    /// </summary>
    [Register ("ConnectionHandbookViewController")]
	public class ConnectionHandbookViewController : BaseViewController
	{
        /// <summary>
        /// Exposes one history entry to the acHistory array controller; it derives from NSObject so
        /// bindings can read its values by the exported key names. Each exported property reads
        /// through to the wrapped history when it is accessed, so nothing is cached.
        /// </summary>
        class ConnectionHandbookPageHistoryWrapper : NSObject
        {
            private ConnectionHandbookPageHistory history;

            public ConnectionHandbookPageHistoryWrapper(ConnectionHandbookPageHistory history)
            {
                History = history;
            }
            public ConnectionHandbookPageHistory History { get => history; set => history = value; }

            [Export("historyType")]
            public string historyType => History.HistoryTypeDescription;
            /// <summary>
            /// The date is shown with DateTime.ToString's default current-culture format.
            /// </summary>
            [Export("modifiedDate")]
            public string modifiedDate => History.ModifiedDate.ToString();
            [Export("modifiedLoggedUserName")]
            public string modifiedLoggedUserName => History.ModifiedLoggedUsername;
            [Export("modifiedUserName")]
            public string modifiedUserName => History.ModifiedUsername;
            [Export("name")]
            public string name => History.DisplayName;
        }

        /// <summary>
        /// Wraps a page for Cocoa bindings: "text" is the page's ToString and "textWithDefault" is
        /// its display name with the default-page marker.
        /// </summary>
        public class ConnectionHandbookPageMacWrapper : NSObject
        {
            public ConnectionHandbookPageMacWrapper(ConnectionHandbookPage page)
            {
                Page = page;
            }

            public ConnectionHandbookPage Page { get; set; }

            [Export("text")]
            public string Text
            {
                get => this.Page.ToString();
            }

            [Export("textWithDefault")]
            public string TextWithDefault
            {
                get => this.Page.DisplayNameWithDefaultIndicator;
            }
        }

        /// <summary>
        /// Pop-up button whose menu is rebuilt from an observable list. Each menu item carries its
        /// page through a ContainerMac in RepresentedObject, because that property only accepts
        /// NSObject values. It raises valueChanged on user selection and also on every assignment
        /// to SelectedValue.
        /// </summary>
        [Register("customPopButton")]
        class CustomPopButton : NSPopUpButton
        {
            public CustomPopButton(IntPtr handle) : base(handle)
            {
                // The collection field initializer runs before this constructor body, so the list
                // already exists when the handler is attached.
                this.collection.OnListChanged += Collection_OnListChanged;
                // The button targets itself, so choosing a menu item calls OnValueChanged through
                // the exported selector and is turned into a managed event.
                this.Action = new Selector("valueChanged:");
                this.Target = this;
            }

            public event EventHandler valueChanged;

            [Export("valueChanged:")]
            private void OnValueChanged(Foundation.NSObject sender)
            {
                if (this.valueChanged != null)
                    this.valueChanged(this, new EventArgs());
            }

            /// <summary>
            /// The getter returns null when the list is empty, nothing is selected, or the selected
            /// item has no container. Otherwise it returns the stored page. The setter compares
            /// each container's page with == and selects the match; if several match, the last one
            /// stays selected. A null or non-page value clears the selection.
            /// </summary>
            public object SelectedValue
            {
                get
                {
                    // This checks the backing list rather than the menu items, so an empty list
                    // reports null even if the menu still shows entries.
                    if (this.collection.Count == 0)
                    {
                        return null;
                    }
                    var item = this.SelectedItem;

                    if (item == null)
                    {
                        return null;
                    }

                    if (item.RepresentedObject == null)
                    {
                        return null;
                    }

                    ContainerMac container = item.RepresentedObject as ContainerMac;

                    if (container == null)
                    {
                        return null;
                    }

                    return container.Value;
                }

                set
                {
                    ConnectionHandbookPage newValue = value as ConnectionHandbookPage;

                    if (newValue != null)
                    {
                        foreach (var item in this.Items())
                        {
                            if (item.RepresentedObject != null)
                            {
                                ContainerMac container = item.RepresentedObject as ContainerMac;

                                if (container != null)
                                {
                                    if (container.Value == newValue)
                                    {
                                        this.SelectItem(item);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        this.SelectItem(null);
                    }

                    // The event is raised on every set, even when nothing matched or the selection
                    // did not change. As a result, programmatic selection also runs the
                    // controller's page-switch handler: history reload, editor refill and preview.
                    this.OnValueChanged(this);
                }
            }

            /// <summary>
            /// Boxes a managed object in an NSObject so it can be stored in a menu item's
            /// RepresentedObject.
            /// </summary>
            class ContainerMac : NSObject
            {
                object value;

                public ContainerMac()
                {
                    
                }

                public object Value { get => value; set => this.value = value; }
            }

            /// <summary>
            /// Rebuilds the whole menu in list order, titling each item with the page's
            /// DisplayName. Entries that are not pages are skipped, so they never get a menu item.
            /// </summary>
            private void RefreshItems()
            {
                this.RemoveAllItems();

                foreach (object p in this.collection)
                {
                    ConnectionHandbookPage page = p as ConnectionHandbookPage;

                    if (page != null)
                    {
                        this.AddItem(page.DisplayName);
                        // LastItem is the item just added, so the container is attached to that
                        // item.
                        this.LastItem.RepresentedObject = new ContainerMac { Value = page };
                    }
                }
            }

            /// <summary>
            /// This list is the source of truth for the menu. RefreshPageList fills it through
            /// ItemBindingList, and any list change rebuilds the menu.
            /// </summary>
            private global::RemoteDesktopManager.ObservableList<object> collection = new global::RemoteDesktopManager.ObservableList<object>();

            public global::RemoteDesktopManager.ObservableList<object> ItemBindingList
            {
                get
                {
                    return this.collection;
                }
            }

            /// <summary>
            /// Every list change rebuilds the entire menu, which removes the old items and their
            /// selection. Callers that change the list therefore reselect a page afterwards, as
            /// RefreshPageList does.
            /// </summary>
            private void Collection_OnListChanged(global::RemoteDesktopManager.ObservableList<object> sender)
            {
                this.RefreshItems();
            }
        }

        /// <summary>
        /// Split-view delegate that treats the second subview's visibility as the switch. While
        /// Subviews[1] is hidden, the divider gets an empty hit rectangle, so it cannot be dragged,
        /// and it is also hidden. The split view must have at least two subviews.
        /// </summary>
        class CustomSplitView : NSSplitViewDelegate
        {
            public CustomSplitView()
            {
            }

            public override CGRect GetEffectiveRect(NSSplitView splitView, CGRect proposedEffectiveRect, CGRect drawnRect, nint dividerIndex)
            {
                if (splitView.Subviews[1].Hidden)
                {
                    return CGRect.Empty;
                }

                return proposedEffectiveRect;
            }

            public override bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex)
            {
                if (splitView.Subviews[1].Hidden)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// When the maximize window closes, this ends its modal loop and moves the view back into
        /// the superview it had before maximizing, pinned to all four edges.
        /// </summary>
        class CustomWindowDelegate : NSWindowDelegate
        {
            public readonly ConnectionHandbookViewController controller;
            private readonly NSView superView;

            public CustomWindowDelegate(ConnectionHandbookViewController controller)
            {
                this.controller = controller;
                // The superview is captured here because ButMaximizeClick builds this delegate
                // before it detaches the view. After that, Superview would no longer be the
                // original container.
                this.superView = this.controller.View.Superview;
            }

            public override void WillClose(NSNotification notification)
            {
                var contentView = this.controller.MaximizeWindow.ContentView;
                // This ends the modal session started by RunModalForWindow in ButMaximizeClick, so
                // that method resumes after the call and resets the button image.
                NSApplication.SharedApplication.StopModalWithCode(this.controller.nsWindowsResult);
                // Clearing the field makes the next maximize click open a new window instead of
                // trying to close this one.
                this.controller.MaximizeWindow = null;

                // With autoresizing-mask translation off, only the four constraints below set the
                // view's frame, and no generated constraints conflict with them.
                contentView.TranslatesAutoresizingMaskIntoConstraints = false;
                contentView.RemoveFromSuperview();
                this.superView.AddSubview(contentView);
                // A multiplier of 1 and a constant of 0 make each edge match the superview's edge
                // exactly.
                this.superView.AddConstraint(NSLayoutConstraint.Create(contentView, NSLayoutAttribute.Leading, NSLayoutRelation.Equal, this.superView, NSLayoutAttribute.Leading, 1, 0));
                this.superView.AddConstraint(NSLayoutConstraint.Create(contentView, NSLayoutAttribute.Trailing, NSLayoutRelation.Equal, this.superView, NSLayoutAttribute.Trailing, 1, 0));
                this.superView.AddConstraint(NSLayoutConstraint.Create(contentView, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, this.superView, NSLayoutAttribute.Bottom, 1, 0));
                this.superView.AddConstraint(NSLayoutConstraint.Create(contentView, NSLayoutAttribute.Top, NSLayoutRelation.Equal, this.superView, NSLayoutAttribute.Top, 1, 0));
            }
        }

        /// <summary>
        /// Text view that raises TextChanged for user edits, through its delegate's TextDidChange,
        /// and for programmatic changes made through FixedString. Setting the text in code does not
        /// post AppKit's text-did-change notification, so FixedString raises the event itself.
        /// </summary>
        [Register("customTextView")]
        class CustomTextView : NSTextView
        {
            public CustomTextView(IntPtr handle) : base(handle)
            {
                // Each instance gets its own delegate, which calls back into textChanged.
                this.Delegate = new CustomTextDelegate() { TextChangedDelegate = textChanged };
            }

            public string FixedString
            {
                get
                {
                    return base.Value;
                }
                set
                {
                    // Assigning identical text is ignored, so it neither raises TextChanged nor
                    // marks the page as changed.
                    if (value != base.Value)
                    {
                        base.Value = value;
                        this.OnTextChanged();
                    }
                }
            }

            public event EventHandler TextChanged;

            private void OnTextChanged()
            {
                if (this.TextChanged != null)
                {
                    this.TextChanged(this, new EventArgs());
                }
            }

            private void textChanged()
            {
                this.OnTextChanged();
            }

            /// <summary>
            /// Forwards AppKit's TextDidChange callback to a plain Action set by the owning text
            /// view.
            /// </summary>
            class CustomTextDelegate : NSTextViewDelegate
            {
                Action textChangedDelegate;

                public CustomTextDelegate()
                {
                }

                public Action TextChangedDelegate { get => textChangedDelegate; set => this.textChangedDelegate = value; }

                public override void TextDidChange(NSNotification notification)
                {
                    if (this.TextChangedDelegate != null)
                    {
                        this.TextChangedDelegate();
                    }
                }
            }
        }

        /// <summary>
        /// Navigation policy shared by both WebViews. Clicked links first go to
        /// openConnectionFromLink: links it handles are ignored by the WebView, and the rest are
        /// loaded. Form submissions, resubmissions and back/forward navigation are blocked. Reloads
        /// and navigations of type Other are allowed.
        /// </summary>
        class CustomWebPolicy : WebPolicyDelegate
        {
            private readonly ConnectionHandbookViewController controller;

            public CustomWebPolicy(ConnectionHandbookViewController controller)
            {
                this.controller = controller;
            }
            public override void DecidePolicyForNavigation(WebView webView, NSDictionary actionInformation, NSUrlRequest request, WebFrame frame, NSObject decisionToken)
            {
                // The navigation type arrives as an NSNumber in the action dictionary and is cast
                // to the WebNavigationType enum.
                switch ((WebNavigationType)((NSNumber)actionInformation[WebActionNavigationTypeKey]).Int32Value)
                {
                    case WebNavigationType.LinkClicked:
                        {
                            // The clicked URL text is handed to the controller, which looks for
                            // its page-link and connection-link markers.
                            var path = ((actionInformation[WebActionOriginalUrlKey] as NSUrl)).ToString();

                            if(controller.openConnectionFromLink(path))
                            {
                                WebPolicyDelegate.DecideIgnore(decisionToken);
                                return;
                            }

                            WebPolicyDelegate.DecideUse(decisionToken);
                            break;
                        }
                    case WebNavigationType.FormSubmitted:
                    case WebNavigationType.BackForward:
                        WebPolicyDelegate.DecideIgnore(decisionToken);
                        break;
                    case WebNavigationType.Reload:
                        WebPolicyDelegate.DecideUse(decisionToken);
                        break;
                    case WebNavigationType.FormResubmitted:
                        WebPolicyDelegate.DecideIgnore(decisionToken);
                        break;
                    case WebNavigationType.Other:
                        WebPolicyDelegate.DecideUse(decisionToken);
                        break;
                    // Types not listed get no decision call at all.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only instances created through this handle constructor subscribe to
        /// CurrentConnectionChanged and prompt to save when the current connection changes. The
        /// coder and parameterless constructors do not subscribe.
        /// </summary>
        public ConnectionHandbookViewController(IntPtr handle) : base(handle)
        {
            Managers.ConnectionManager.CurrentConnectionChanged += CurrentConnectionChanged;
        }

        [Export("initWithCoder:")]
        public ConnectionHandbookViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Loads the view from the interface file of the same name in the main bundle.
        /// </summary>
        public ConnectionHandbookViewController() : base("ConnectionHandbookViewController", NSBundle.MainBundle)
        {

        }

        /// <summary>
        /// Array controller whose content is bound to handbookPagesHistory. Its selection drives
        /// compare, revert and delete, and it is observed in ViewDidLoad to refresh control states.
        /// </summary>
        [Outlet]
        NSArrayController acHistory { get; set; }
        [Outlet]
        NSButton butMaximize { get; set; }
        [Outlet]
        CustomPopButton cbPreviewPages { get; set; }
        [Outlet]
        NSSplitView splitview { get; set; }
        [Outlet]
        NSTabView tabControl { get; set; }
        [Outlet]
        NSTabViewItem tpEditor { get; set; }
        [Outlet]
        NSTabViewItem tpHistory { get; set; }
        [Outlet]
        CustomTextView txtEditor { get; set; }
        [Outlet]
        WebView wbPreview { get; set; }
        /// <summary>
        /// Second preview, filled only while the side-by-side pane is shown (splitViewIsHidden
        /// true).
        /// </summary>
        [Outlet]
        WebView wbSideBySide { get; set; }

        [Action("butBoldClick:")]
        private void ButBoldClick(Foundation.NSObject sender)
        {
            // For example, text "a word b" with "word" selected becomes "a **word** b". With an
            // empty selection, "****" is inserted at the caret.
            this.WrapSelection("**", "**");
        }

        [Action("butBulletedListClick:")]
        private void ButBulletedListClick(Foundation.NSObject sender)
        {
            this.PrefixSelectedLines("* ");
        }

        [Action("butCodeClick:")]
        private void ButCodeClick(Foundation.NSObject sender)
        {
            // The language picker runs as a sheet; cancelling it leaves the text untouched.
            MarkdownLanguageSelectionViewController form = new MarkdownLanguageSelectionViewController();

            if (DialogHelper.RunSheetForController(form, this.View.Window) != DialogResult.OK)
            {
                return;
            }

            // For language "cs" and selection "x", the result is the fence line "```cs", a
            // newline, then "x```". The closing fence follows the selected text directly, with no
            // newline before it.
            this.WrapSelection("```" + form.SelectedLanguage + Environment.NewLine, "```");
        }

        [Action("butCompareClick:")]
        private void ButCompareClick(Foundation.NSObject sender)
        {
            this.BUTTON_COMPARE_CLICK();
        }

        [Action("butDeleteAllClick:")]
        private void ButDeleteAllClick(Foundation.NSObject sender)
        {
            // The confirmation names "all" in lowercase; the second placeholder is filled with an
            // empty string.
            if (!(string.Format(Properties.MsgResources.DoYouReallyWantToDeleteXY, Properties.UIResources.lblAll.ToLower(), string.Empty).AskYesNo()))
                return;

            // The list holds only the selected page's history, because LoadHistory filters it, so
            // only that page's entries are deleted. An exception partway through stops the loop
            // with some entries already removed.
            foreach (var item in this.handbookPagesHistory)
            {
                Kernel.DataSourceService.DataSource.Handbook.DeleteHandbookPageHistory(item.History);
            }

            // The local list is emptied first and then reloaded from the data source, so the table
            // shows what actually remains.
            this.handbookPagesHistory = new ConnectionHandbookPageHistoryWrapper[0]; 
            this.LoadHistory();
        }

        [Action("butDeleteClick:")]
        private void ButDeleteClick(Foundation.NSObject sender)
        {
            // Only the first selected entry is deleted, even when several are selected.
            if (acHistory.SelectedObjects.Length == 0)
            {
                return;
            }

            var history = ((ConnectionHandbookPageHistoryWrapper)this.acHistory.SelectedObjects[0]).History;

            if (!(string.Format(Properties.MsgResources.DoYouReallyWantToDeleteX, history.DisplayName).AskYesNo()))
                return;

            // The entry is removed locally before the data-source delete; LoadHistory then
            // replaces the list with fresh data.
            this.handbookPagesHistory = this.handbookPagesHistory.Where(Hp => Hp.History != history).ToArray();
            Kernel.DataSourceService.DataSource.Handbook.DeleteHandbookPageHistory(history);
            this.LoadHistory();
        }

        [Action("butHeaderClick:")]
        private void ButHeaderClick(Foundation.NSObject sender)
        {
            this.PrefixSelectedLines("# ");
        }

        [Action("butHorizontalLineClick:")]
        private void ButHorizontalLineClick(Foundation.NSObject sender)
        {
            this.InsertText("---", null);
        }

        [Action("butItalicClick:")]
        private void ButItalicClick(Foundation.NSObject sender)
        {
            this.WrapSelection("*", "*");
        }

        [Action("butLinkClick:")]
        private void ButLinkClick(Foundation.NSObject sender)
        {
            // Produces "[text]()", leaving the URL empty for the user to fill in.
            this.WrapSelection("[", "]()");
        }

        [Action("butManageImagesClick:")]
        private void ButManageImagesClick(Foundation.NSObject sender)
        {
            // The selection is captured before the sheet runs, so an image link chosen in the
            // sheet goes where the selection was.
            var range = this.txtEditor.SelectedRange;
            var form = new ConnectionHandbookImagesViewController(this.connection);

            var result = DialogHelper.RunSheetForController(form, this.View.Window);

            // OK and Abort can both follow attachment changes, so the attachments are reloaded for
            // either. Abort additionally inserts a link to the image picked in the sheet.
            if (result == DialogResult.OK || result == DialogResult.Abort)
            {
                this.LoadAttachments();

                if (result == DialogResult.Abort)
                {
                    this.InsertText(HandbookManager.GetHandbookImageLink(form.SelectedItem.Item), range);
                }
            }
        }

        [Action("butManagePagesClick:")]
        private void ButManagePagesClick(Foundation.NSObject sender)
        {
            // Unsaved default text is turned into a real page first, so the dialog sees it. If the
            // user cancels naming it, this method continues anyway without that page.
            this.AddDefaultPageIfModified();
            var range = this.txtEditor.SelectedRange;
            // The dialog receives an array copy of the working list, not the list itself.
            var form = new ConnectionHandbookPagesViewController(this.connection, this.pages.ToArray());
            var result = DialogHelper.RunSheetForController(form, this.View.Window);

            if (result == DialogResult.OK || result == DialogResult.Abort)
            {
                // The pages are replaced only when the dialog reports a change. The dialog's order
                // is then re-sorted by RefreshPageList.
                if (form.Changed)
                {
                    this.Changed = true;
                    this.pages.Clear();
                    this.pages.AddRange(form.HandbookPages.Select(Hp => Hp.Page));
                    this.RefreshPageList();
                    this.UpdateControlStates();
                }

                if (result == DialogResult.Abort)
                {
                    // Abort inserts a link to the chosen page at the selection captured before the
                    // sheet opened.
                    this.InsertText(HandbookManager.GetHandbookPageLink(form.SelectedItem.Page), range);
                }
                else
                {
                    if (form.SelectedItem != null)
                    {
                        // Otherwise the chosen page is selected. That raises valueChanged, which
                        // loads the page into the editor and reloads its history.
                        this.cbPreviewPages.SelectedValue = form.SelectedItem.Page;
                    }
                }
            }
        }

        [Action("butMaximizeClick:")]
        private void ButMaximizeClick(Foundation.NSObject sender)
        {
            // A second click while maximized closes the window. The delegate's WillClose then ends
            // the modal loop and puts the view back.
            if (this.MaximizeWindow != null)
            {
                this.MaximizeWindow.Close();
                this.butMaximize.Image = ImageResources.RibbonFullscreenLarge;
                this.ButMaximizeToolTip = Properties.UIResources.mnuMaximize;
                return;
            }

            var superView = this.View.Superview;
            this.MaximizeWindow = new NSWindow();

            this.MaximizeWindow.Delegate = new CustomWindowDelegate(this);

            // The view is detached and becomes the window's content. CustomWindowDelegate has
            // already stored the original superview.
            this.View.RemoveFromSuperview();
            this.MaximizeWindow.ContentView = this.View;
            this.MaximizeWindow.StyleMask = NSWindowStyle.Closable | NSWindowStyle.Resizable | NSWindowStyle.Titled;
            // VisibleFrame is the main screen's area excluding the menu bar and Dock, so the
            // window fills the usable space.
            this.MaximizeWindow.SetFrame(NSScreen.MainScreen.VisibleFrame, true, true);

            this.butMaximize.Image = ImageResources.RibbonExitFullscreenLarge;
            this.ButMaximizeToolTip = Properties.UIResources.mnuMinimize;

            // This call blocks until WillClose calls StopModalWithCode, whether the window is
            // closed by the button or by its title bar. The lines after it then run and reset the
            // button.
            this.nsWindowsResult = NSApplication.SharedApplication.RunModalForWindow(this.MaximizeWindow);

            butMaximize.Image = ImageResources.RibbonFullscreenLarge;
            ButMaximizeToolTip = Properties.UIResources.mnuMaximize;
        }

        [Action("butNewPageClick:")]
        private void ButNewPageClick(Foundation.NSObject sender)
        {
            // Pending default text becomes a page first, so the duplicate-name check below also
            // covers it.
            bool saved = this.AddDefaultPageIfModified();

            var form = new ConnectionHandbookNewPageViewController(Kernel.RootConnectionService.RootConnection);
            if (DialogHelper.RunSheetForController(form, this.View.Window) != DialogResult.OK)
            {
                return;
            }

            if (string.IsNullOrEmpty(form.PageName))
            {
                return;
            }

            // The comparison is case-insensitive through ToUpper, so "Notes" is rejected when
            // "NOTES" already exists.
            if (this.pages.Any(P => P.DisplayName.ToUpper() == form.PageName.ToUpper()))
            {
                Properties.MsgResources.ThisNameAlreadyExists.ShowWarning();
                return;
            }

            // The page starts from the connection's default content for the chosen template type
            // and is then renamed.
            var page = HandbookManager.GetConnectionDefaultPage(this.connection, form.TemplateType);
            page.Name = form.PageName;

            // For a custom template, the template's data replaces the default content only when
            // the dialog actually returned a template.
            if (form.TemplateType == HandbookTemplateType.CustomTemplate)
            {
                if (form.Template != null)
                {
                    page.Data = form.Template.Data;
                }
            }

            this.pages.Add(page);
            this.changed = true;
            // RefreshPageList sorts the list and rebuilds the menu before the new page is
            // selected, so the selection lands on a current menu item.
            this.RefreshPageList();
            this.UpdateControlStates();
            // Selecting the page loads its data into the editor, and the editor tab is then
            // brought forward.
            this.cbPreviewPages.SelectedValue = page;
            this.tabControl.Select(this.tpEditor);
        }

        [Action("butNumberedListClick:")]
        private void ButNumberedListClick(Foundation.NSObject sender)
        {
            this.PrefixSelectedLines("1. ");
        }

        [Action("butPreviewAddPageClick:")]
        private void ButPreviewAddPageClick(Foundation.NSObject sender)
        {
            // The preview tab's buttons reuse the editor tab's handlers.
            this.ButNewPageClick(this);
        }

        [Action("butPreviewManagePagesClick:")]
        private void ButPreviewManagePagesClick(Foundation.NSObject sender)
        {
            this.ButManagePagesClick(this);
        }

        [Action("butPrintClick:")]
        private void ButPrintClick(Foundation.NSObject sender)
        {
            // Only the main preview WebView is printed, not the side-by-side one.
            this.wbPreview.MainFrame.FrameView.DocumentView.Print(this);
        }

        [Action("butQuoteClick:")]
        private void ButQuoteClick(Foundation.NSObject sender)
        {
            this.PrefixSelectedLines("> ");
        }

        [Action("butRefreshClick:")]
        private void ButRefreshClick(Foundation.NSObject sender)
        {
            this.LoadHistory();
        }

        [Action("butRevertClick:")]
        private void ButRevertClick(Foundation.NSObject sender)
        {
            this.BUTTON_REVERT_CLICK();
        }

        [Action("butSaveClick:")]
        private void ButSaveClick(Foundation.NSObject sender)
        {
            this.Save();
        }

        [Action("butSplitClick:")]
        private void ButSplitClick(Foundation.NSObject sender)
        {
            this.BUTTON_SPLIT_CLICK();
        }

        [Action("butUnderlineClick:")]
        private void ButUnderlineClick(Foundation.NSObject sender)
        {
            this.WrapSelection("__", "__");
        }

        /// <summary>
        /// MaximizeWindow is non-null only while the view is shown in the maximize window;
        /// nsWindowsResult keeps the value returned by the modal run.
        /// </summary>
        NSWindow MaximizeWindow;
        nint nsWindowsResult;
        string butMaximizeToolTip;

        /// <summary>
        /// Exported with explicit change notifications so the button's tooltip binding updates when
        /// the maximize state flips.
        /// </summary>
        [Export("butMaximizeToolTip")]
        public string ButMaximizeToolTip
        {
            get
            {
                return this.butMaximizeToolTip;
            }

            set
            {
                this.WillChangeValue("butMaximizeToolTip");
                this.butMaximizeToolTip = value;
                this.DidChangeValue("butMaximizeToolTip");
            }
        }

        bool changed;
        /// <summary>
        /// Dirty flag bound through KVO. Edits, page management and revert set it to true. Loading
        /// a connection and a successful Save reset it to false. PromptToSaveChanges reads the
        /// backing field.
        /// </summary>
        [Export("changed")]
        public bool Changed
        {
            get
            {
                return this.changed;
            }

            set
            {
                this.WillChangeValue("changed");
                this.changed = value;
                this.DidChangeValue("changed");
            }
        }

        /// <summary>
        /// Hides the base View with a cast; an InvalidCastException results if the loaded view is
        /// not a ConnectionHandbookView.
        /// </summary>
        public ConnectionHandbookView View
        {
            get
            {
                return (ConnectionHandbookView)base.View;
            }
        }

        private Connection connection;
        private bool compareEnabled;
        private bool deleteEnabled;
        private bool editEnabled;

        /// <summary>
        /// The three enable flags are bound to controls and are set only in UpdateControlStates;
        /// each setter posts KVO notifications.
        /// </summary>
        [Export("enableCompare")]
        bool enableCompare
        {
            get
            {
                return this.compareEnabled;
            }

            set
            {
                this.WillChangeValue("enableCompare");
                this.compareEnabled = value;
                this.DidChangeValue("enableCompare");
            }
        }
        [Export("enableDelete")]
        bool enableDelete
        {
            get
            {
                return this.deleteEnabled;
            }

            set
            {
                this.WillChangeValue("enableDelete");
                this.deleteEnabled = value;
                this.DidChangeValue("enableDelete");
            }
        }
        [Export("enableEdit")]
        bool enableEdit
        {
            get
            {
                return this.editEnabled;
            }

            set
            {
                this.WillChangeValue("enableEdit");
                this.editEnabled = value;
                this.DidChangeValue("enableEdit");
            }
        }

        ConnectionHandbookPageHistoryWrapper[] pagesHistory;
        /// <summary>
        /// Content of acHistory. Every assignment posts KVO so the table refreshes. After
        /// LoadHistory, it holds only the entries of the selected page.
        /// </summary>
        [Export("handbookPagesHistory")]
        private ConnectionHandbookPageHistoryWrapper[] handbookPagesHistory
        {
            get
            {
                return this.pagesHistory;
            }

            set
            {
                this.WillChangeValue("handbookPagesHistory");
                this.pagesHistory = value;
                this.DidChangeValue("handbookPagesHistory");
            }
        }

        /// <summary>
        /// Builds a new default page from the root's template type on every call, so two calls
        /// return separate objects; callers compare only their Data. For a custom template, it
        /// copies the data of the template whose ID equals the root's default custom template ID.
        /// Any exception is logged and an empty page is returned.
        /// </summary>
        private ConnectionHandbookPage getDefaultPage()
        {
            try
            {
                var templateType = Kernel.RootConnectionService.RootConnection.Root.HandbookTemplateType;
                var page = HandbookManager.GetConnectionDefaultPage(this.connection, templateType);

                if (templateType == HandbookTemplateType.CustomTemplate)
                {
                    // With no templates, an empty template array, or no ID match, the page keeps
                    // the content from GetConnectionDefaultPage.
                    if (Kernel.RootConnectionService.RootConnection.Root.HandbookTemplates != null)
                        if (Kernel.RootConnectionService.RootConnection.Root.HandbookTemplates.Length != 0)
                        {
                            var template = Kernel.RootConnectionService.RootConnection.Root.HandbookTemplates
                                .FirstOrDefault(
                                    O =>
                                        O.ID == Kernel.RootConnectionService.RootConnection.Root
                                            .HandbookDefaultCustomTemplateID);

                            if (template != null)
                            {
                                page.Data = template.Data;
                            }
                        }
                }
                return page;
            }
            catch (Exception ex)
            {
                global::RemoteDesktopManager.LogHelper.LogException(ex);
            }

            return new ConnectionHandbookPage();
        }

        /// <summary>
        /// Asks only when changed is set. Declining leaves everything in place; in
        /// LoadConnectionInControls, the following ClearControls then discards the unsaved pages.
        /// </summary>
        private void PromptToSaveChanges()
        {
            if (changed)
            {
                if (Properties.MsgResources.DoYouWantToSaveYourChanges.AskYesNo())
                    this.Save();
            }
        }

        /// <summary>
        /// A null connection or the already loaded one is ignored, so reselecting it neither
        /// prompts nor reloads. Otherwise the order is: offer to save the old connection, switch
        /// and clear the controls, drop the editing tabs without update rights, fetch pages, then
        /// attachments, page menu, default selection, a reset Changed flag, control states and the
        /// split-pane preference.
        /// </summary>
        public void LoadConnectionInControls(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            if (this.connection == connection)
            {
                return;
            }

            if (this.connection != null)
            {
                PromptToSaveChanges();
            }

            this.connection = connection;
            this.ClearControls();

            // Read-only users lose the editor and history tabs; ClearControls adds them back on
            // the next load.
            if (!Kernel.SecurityRoleService.HasAccess(this.connection, SecurityRoleRight.Update))
            {
                this.tabControl.Remove(this.tpEditor);
                this.tabControl.Remove(this.tpHistory);
            }

            var pages = new ConnectionHandbookPage[0];
            // Data-source errors are logged and treated as having no pages, so the view falls back
            // to default template text.
            try
            {
                pages = Kernel.DataSourceService.DataSource.Handbook.GetHandbookPages(this.connection);
            }
            catch (Exception ex)
            {
                global::RemoteDesktopManager.LogHelper.LogException(ex);
            }

            if (pages != null)
            {
                this.pages.AddRange(pages);
            }

            if (this.pages.Count == 0)
            {
                // With no pages, the editor shows default template text without any page behind
                // it. AddDefaultPageIfModified later turns edited text into a named page. Changed
                // is reset further down, after this assignment has raised TextChanged.
                this.txtEditor.FixedString = getDefaultPage().Data;
            }
            this.LoadAttachments();
            this.RefreshPageList();
            this.SelectDefaultPage();
            this.Changed = false;
            this.UpdateControlStates();

            // The toggle runs only when the option asks for the split pane and splitViewIsHidden
            // is still false, which brings the flag in line with the option. When the option is
            // off, the current pane state is kept.
            if(OptionManager.OptionExtension.HandbookSplitView && !this.splitViewIsHidden)
            {
                this.BUTTON_SPLIT_CLICK();
            }
        }

        /// <summary>
        /// Called for the selectedObjects observation registered in ViewDidLoad; all other key
        /// paths are ignored.
        /// </summary>
        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            if (keyPath == "selectedObjects")
            {
                this.UpdateControlStates();
            }
        }

        /// <summary>
        /// Working set of pages for the loaded connection. Editor text is written back into these
        /// objects, and Save persists them all together.
        /// </summary>
        private List<ConnectionHandbookPage> pages = new List<ConnectionHandbookPage>();
        private readonly object locker = new object();

        /// <summary>
        /// Does nothing without a connection or when nothing changed. Default text must first
        /// become a named page; cancelling the name aborts the save with Changed still true. Every
        /// page is stamped with the user names, not just edited ones. On a write failure, the error
        /// is logged and shown, and the method returns with Changed still set.
        /// </summary>
        public void Save()
        {
            lock (this.locker)
            {
                if (this.connection == null)
                    return;

                if (changed)
                {
                    if (!this.AddDefaultPageIfModified())
                        return;

                    foreach (ConnectionHandbookPage page in this.pages)
                    {
                        page.ModifiedUsername = SecurityManager.CurrentLoggedUserName;
                        page.ModifiedLoggedUsername = SecurityManager.CurrentWindowsUserName;
                    }

                    try
                    {
                        HandbookManager.SaveHandbookPagesToConnection(this.pages.ToArray(), this.connection);
                    }
                    catch (Exception ex)
                    {
                        global::RemoteDesktopManager.LogHelper.LogException(ex);
                        ex.Message.ShowWarning();
                        return;
                    }

                    this.LoadHistory();
                    this.Changed = false;
                    this.UpdateControlStates();
                }
            }
        }

        /// <summary>
        /// Returns false only when there are no pages, the editor text differs from the default
        /// page data, and the name prompt is cancelled or left empty. For example, with no pages
        /// and typed text, entering "Setup" adds a page named "Setup" holding the editor text. In
        /// every other case it returns true without adding anything.
        /// </summary>
        private bool AddDefaultPageIfModified()
        {
            if (this.pages.Count == 0)
            {
                var defaultPage = this.getDefaultPage();

                if (this.txtEditor.FixedString != defaultPage.Data)
                {
                    var name = Properties.UIResources.lblName.AskUserWithCancel(null, null, null);

                    if (string.IsNullOrEmpty(name))
                    {
                        return false;
                    }

                    defaultPage.Name = name;
                    defaultPage.Data = txtEditor.FixedString;
                    this.pages.Add(defaultPage);
                    this.RefreshPageList();
                }
            }

            return true;
        }

        public override void ViewDidLoad()
        {
            // Observing the array controller's selection keeps the compare, delete and edit states
            // current. Dispose removes the observer again.
            this.acHistory.AddObserver(this, "selectedObjects", NSKeyValueObservingOptions.New, IntPtr.Zero);
            this.splitview.Delegate = new CustomSplitView();
            this.ButMaximizeToolTip = Properties.UIResources.mnuMaximize;
            // splitViewIsHidden starts false, so this first call hides the second pane.
            // UpdatePreview returns early because no connection is loaded yet.
            this.ApplySplitView();

            wbSideBySide.PolicyDelegate = new CustomWebPolicy(this);
            wbPreview.PolicyDelegate = new CustomWebPolicy(this);
            this.cbPreviewPages.valueChanged += this.CbPreviewPages_TextChanged;
            this.txtEditor.TextChanged += this.TxtEditor_TextChanged;
        }

        /// <summary>
        /// Runs whenever the selected page changes, including programmatic selection. It reloads
        /// history for the new page, then loads the page's data into the editor. The flag stops
        /// TxtEditor_TextChanged from marking this as an edit. With no selected page, the editor
        /// keeps its text.
        /// </summary>
        private void CbPreviewPages_TextChanged(object sender, EventArgs e)
        {
            this.LoadHistory();

            if (this.cbPreviewPages.SelectedValue != null)
            {
                this.txtEditorSelectionChanged = true;
                this.txtEditor.FixedString = ((ConnectionHandbookPage)this.cbPreviewPages.SelectedValue).Data;
                this.txtEditorSelectionChanged = false;
            }

            this.UpdatePreview();
        }

        /// <summary>
        /// Removes the observer added in ViewDidLoad before the base class disposes the object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.acHistory.RemoveObserver(this, "selectedObjects", IntPtr.Zero);
            base.Dispose(disposing);
        }

        /// <summary>
        /// With one selected history entry, the current editor text, wrapped as a history record
        /// stamped now, is shown on top and the entry below. With two or more, the second selected
        /// entry goes on top and the first below; any further selections are ignored. The one-entry
        /// case needs a selected page for its ID and name.
        /// </summary>
        private void BUTTON_COMPARE_CLICK()
        {
            if (this.acHistory.SelectedObjects.Length < 1)
            {
                return;
            }

            ConnectionHandbookPageHistory history1 = null;
            ConnectionHandbookPageHistory history2 = null;

            if (this.acHistory.SelectedObjects.Length == 1)
            {
                history1 = new ConnectionHandbookPageHistory
                {
                    ConnectionID = this.connection.ID.ToString(),
                    ConnectionHandbookPageID = ((ConnectionHandbookPage)this.cbPreviewPages.SelectedValue).ID,
                    Data = this.txtEditor.String,
                    ModifiedDate = DateTime.Now,
                    Name = ((ConnectionHandbookPage)this.cbPreviewPages.SelectedValue).Name
                };

                history2 = ((ConnectionHandbookPageHistoryWrapper)this.acHistory.SelectedObjects[0]).History;
            }
            else
            {
                history2 = ((ConnectionHandbookPageHistoryWrapper)this.acHistory.SelectedObjects[0]).History;
                history1 = ((ConnectionHandbookPageHistoryWrapper)this.acHistory.SelectedObjects[1]).History;
            }

            var topData = history1.Data;
            var bottomData = history2.Data;

            string topHTitle = string.Format(Properties.MsgResources.BackupHandbookPageOpenConnection, history1.DisplayName, history1.ModifiedDate.ToString(FormatManager.GetDateTimeFormat(false, false)));
            string bottomHTitle = string.Format(Properties.MsgResources.BackupHandbookPageOpenConnection, history2.DisplayName, history2.ModifiedDate.ToString(FormatManager.GetDateTimeFormat(false, false)));

            // The diff HTML is generated from both texts with a bundled stylesheet and shown in a
            // compare sheet.
            DialogHelper.RunSheetForController(new CompareViewController(DiffPlexHelper.GenerateDiffHtml(topHTitle, topData, bottomHTitle, bottomData, ManifestManager.GetText("diffmacstyle.css")), null), this.View.Window);
        }

        private void createDirectoryIfItDoesntExists()
        {
            // Per-connection folder under the temporary directory, named by the connection ID,
            // which LoadAttachments fills with image files.
            var directoryPath = System.IO.Path.Combine(Managers.FileManager.TempDirectory, "HandbookAttachments", this.connection.ID.ToString());

            if (!System.IO.Directory.Exists(directoryPath))
            {
                System.IO.Directory.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// Uses the root's first custom stylesheet when any exist. Otherwise it concatenates the
        /// two bundled stylesheets, the highlighting styles first.
        /// </summary>
        private string getStyleSheetContent()
        {
            var stylesheetContent = string.Empty;

            if (Kernel.RootConnectionService.RootConnection.Root.HandbookStyleSheets == null || Kernel.RootConnectionService.RootConnection.Root.HandbookStyleSheets.Length == 0)
            {
                stylesheetContent =
                    MarkdownHelper.GetResourceContent("highlight.js-9.12.0.min.css");

                stylesheetContent += MarkdownHelper.GetResourceContent("macstyle.css");
            }
            else
            {
                stylesheetContent = Kernel.RootConnectionService.RootConnection.Root.HandbookStyleSheets[0].Data;
            }

            return stylesheetContent;
        }

        /// <summary>
        /// Returns true when the link was handled, which makes the WebView ignore the navigation.
        /// For page links, the text after the scheme is tried as a GUID and otherwise taken as an
        /// exact, case-sensitive page name. A page that is already selected returns false, so the
        /// navigation proceeds. Connection links open the connection whose ID follows the marker.
        /// </summary>
        private bool openConnectionFromLink(string link)
        {
            if (link.Contains("localhandbookpage:"))
            {
                var pageID = Guid.Empty;
                var index = link.IndexOf("localhandbookpage:");

                if (index == -1)
                {
                    return false;
                }

                ConnectionHandbookPage page = null;

                // The offset is computed from PageLinkScheme's length. A GUID in the form
                // 8-4-4-4-12 is 32 hex digits plus 4 hyphens, which is 36 characters, hence the
                // fixed substring length.
                var start = index + HandbookManager.PageLinkScheme.Length;
                if (start + 36 <= link.Length && Guid.TryParse(link.Substring(start, 36), out pageID))
                {
                    page = this.pages.FirstOrDefault(H => H.ID == pageID.ToString());
                }
                else
                {
                    var pageName = link.Substring(start);
                    page = this.pages.FirstOrDefault(H => H.Name == pageName);
                }

                if (page == null)
                {
                    return false;
                }

                if (this.cbPreviewPages.SelectedValue != page)
                {
                    this.cbPreviewPages.SelectedValue = page;
                    return true;
                }

                return false;
            }

            if (link.Contains("openconnection:"))
            {
                // "openconnection" is 14 characters, plus 1 for the colon and 36 for the GUID,
                // giving 51. With the marker at index 0, the link must therefore be at least 51
                // characters long.
                var linkLength = "openconnection".Length + 1 + 36;
                var index = link.IndexOf("openconnection:");

                // This bounds check keeps Substring from throwing on links that are too short to
                // hold a full GUID.
                if (index + linkLength <= link.Length)
                {
                    Guid connectionID;

                    if (Guid.TryParse(link.Substring(index + "openconnection".Length + 1, 36), out connectionID))
                    {
                        var linkedConnection = Managers.ConnectionManager.FindConnection(connectionID, null);

                        if (linkedConnection != null)
                        {
                            Managers.ConnectionManager.OpenConnection(linkedConnection, OpenConnectionMode.Default);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resets the view for a new connection: pages, history, both previews and the menu items
        /// are cleared, and the first tab is selected. Tabs removed for a previous read-only
        /// connection are added back. The editor text and Changed are left for the caller to set.
        /// </summary>
        private void ClearControls()
        {
            this.pages.Clear();
            this.handbookPagesHistory = new ConnectionHandbookPageHistoryWrapper[0];
            this.wbPreview.MainFrame.LoadHtmlString(string.Empty, null);
            this.wbSideBySide.MainFrame.LoadHtmlString(string.Empty, null);
            this.cbPreviewPages.RemoveAllItems();
            this.tabControl.SelectAt(0);


            if (!this.tabControl.Items.Contains(this.tpEditor))
            {
                this.tabControl.Add(this.tpEditor);
            }

            if (!this.tabControl.Items.Contains(this.tpHistory))
            {
                this.tabControl.Add(this.tpHistory);
            }
        }

        private void WrapSelection(string prefix, string suffix)
        {
            // NSRange counts UTF-16 units, matching .NET string indexing, so the range can be used
            // directly with Substring.
            var selection = this.txtEditor.SelectedRange;
            var content = this.txtEditor.String.Substring(Convert.ToInt32(selection.Location), Convert.ToInt32(selection.Length));
            this.txtEditor.Replace(selection, prefix + content + suffix);
        }

        /// <summary>
        /// Expands the selection to whole lines and prefixes each one. For example, lines "a\nb\n"
        /// with prefix "* " become "a\n* b\n* " after Replace. The trailing prefix characters are
        /// then trimmed, giving "a\n* b\n", and the leading prefix gives "* a\n* b\n". The result
        /// replaces the whole text through FixedString, which raises TextChanged.
        /// </summary>
        private void PrefixSelectedLines(string prefix)
        {
            var range = this.txtEditor.SelectedRange;

            var nsString = new NSString(this.txtEditor.String);
            var lineRange = nsString.LineRangeForRange(range);

            var content =
                nsString.ToString()
                    .Substring(Convert.ToInt32(lineRange.Location), Convert.ToInt32(lineRange.Length))
                    .Replace(Environment.NewLine, Environment.NewLine + prefix);

            if (content.EndsWith(Environment.NewLine + prefix))
            {
                content = content.TrimEnd(prefix.ToCharArray());
            }

            content = prefix + content;

            this.txtEditor.FixedString =
                nsString.Replace(lineRange, new NSString(content)).ToString();
        }

        private void InsertText(string text, NSRange? range = null)
        {
            // An explicit range is the selection captured before a sheet opened; without one, the
            // current selection is replaced.
            if (range != null)
            {
                this.txtEditor.Replace(range.Value, text);
            }
            else
            {
                this.txtEditor.Replace(this.txtEditor.SelectedRange, text);
            }

            // The change handler is called directly so the insertion marks the page changed and
            // schedules a preview update.
            this.TxtEditor_TextChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Remembers the selected page, sorts the working list in place, and refills the menu. It
        /// then reselects the page with the same ID, or falls back to the default page. Matching by
        /// ID keeps the selection even after the list is rebuilt. With an empty list, the editor
        /// shows default template text.
        /// </summary>
        private void RefreshPageList()
        {
            var selectedItem = this.cbPreviewPages.SelectedValue as ConnectionHandbookPage;
            var datasource = Managers.HandbookManager.SortPages(this.pages).ToArray();
            this.pages.Clear();
            this.pages.AddRange(datasource);
            this.cbPreviewPages.ItemBindingList.Clear();
            this.cbPreviewPages.ItemBindingList.AddRange(this.pages.ToArray());

            if (selectedItem != null)
            {
                var newSelectedItem = this.cbPreviewPages.ItemBindingList.Cast<ConnectionHandbookPage>().FirstOrDefault(HP => HP.ID == selectedItem.ID);

                if (newSelectedItem != null)
                {
                    this.cbPreviewPages.SelectedValue = newSelectedItem;
                }
                else
                {
                    this.SelectDefaultPage();
                }
            }
            else
            {
                this.SelectDefaultPage();
            }

            if (this.pages.Count == 0)
            {
                var defaultPage = this.getDefaultPage();
                this.txtEditor.FixedString = defaultPage.Data;
            }
        }

        /// <summary>
        /// Fetches all history of the connection and keeps only entries whose page ID equals the
        /// selected page's ID. If the fetch throws, the list becomes empty. If it returns null, the
        /// previous list is filtered again. Each assignment posts KVO to the table.
        /// </summary>
        private void LoadHistory()
        {
            var history = new ConnectionHandbookPageHistory[0];
            try
            {
                history = Kernel.DataSourceService.DataSource.Handbook.GetHandbookPagesHistory(this.connection);
            }
            catch (Exception ex)
            {
                global::RemoteDesktopManager.LogHelper.LogException(ex);
            }

            if (history != null)
            {
                this.handbookPagesHistory =
                    history.Select(V => new ConnectionHandbookPageHistoryWrapper(V)).ToArray();
            }


            var page = this.cbPreviewPages.SelectedValue as ConnectionHandbookPage;
            string pageID = string.Empty;
            if (page != null)
                pageID = page.ID;

            var filteredHistory = new SortableBindingList<ConnectionHandbookPageHistoryWrapper>();
            foreach (var h in this.handbookPagesHistory)
            {
                if (h.History.ConnectionHandbookPageID == pageID)
                {
                    filteredHistory.Add(h);
                }
            }
            this.handbookPagesHistory = filteredHistory.ToArray();
        }

        private void LoadSideBySide(string content)
        {
            wbSideBySide.MainFrame.LoadHtmlString(content, null);
        }

        /// <summary>
        /// Pipeline: editor text, then image references resolved against the loaded attachments,
        /// then an HTML document with the stylesheet, then the main preview. The side-by-side
        /// WebView gets the same HTML only while splitViewIsHidden is true.
        /// </summary>
        private void UpdatePreview()
        {
            if (this.connection == null)
            {
                return;
            }

            var markdown = this.txtEditor.FixedString;
            markdown = HandbookManager.ProcessImage(markdown, this.attachments.ToArray(), this.connection);
            markdown = MarkdownHelper.GenerateMarkdown(markdown, this.getStyleSheetContent());
            this.wbPreview.MainFrame.LoadHtmlString(markdown, null);

            if (this.splitViewIsHidden)
            {
                this.LoadSideBySide(markdown);
            }
        }

        /// <summary>
        /// Copies name and data from the first selected history entry into the selected page and
        /// marks it changed; nothing is saved until Save. RefreshPageList reselects the page, which
        /// raises valueChanged and loads the reverted data into the editor.
        /// </summary>
        private void BUTTON_REVERT_CLICK()
        {
            if (this.acHistory.SelectedObjects.Length == 0)
            {
                return;
            }

            var history = ((ConnectionHandbookPageHistoryWrapper)this.acHistory.SelectedObjects[0]).History;
            var page = (ConnectionHandbookPage)this.cbPreviewPages.SelectedValue;

            page.Name = history.Name;
            page.Data = history.Data;
            this.Changed = true;

            this.RefreshPageList();
            this.UpdatePreview();
        }

        /// <summary>
        /// Picks the first page flagged Default in the current sorted order, or else the first
        /// page. With no pages, the selection is cleared, which still raises valueChanged.
        /// </summary>
        private void SelectDefaultPage()
        {
            ConnectionHandbookPage defaultPage = null;

            if (this.pages.Count == 0)
            {
                this.cbPreviewPages.SelectedValue = null;
                return;
            }

            foreach (var page in this.pages)
            {
                if (page.Default)
                {
                    defaultPage = page;
                    break;
                }
            }

            if (defaultPage == null)
            {
                defaultPage = this.pages[0];
            }

            this.cbPreviewPages.SelectedValue = defaultPage;
        }

        /// <summary>
        /// Compare needs at least one selected history entry. Delete is reserved for
        /// administrators. Edit follows the update right on the connection.
        /// </summary>
        private void UpdateControlStates()
        {
            var labels = Kernel.SecurityRoleService.HasAccess(this.connection, SecurityRoleRight.Update);

            this.enableCompare = this.acHistory.SelectedObjects.Length >= 1;
            this.enableDelete = Kernel.SecurityService.IsAdministrator;
            this.enableEdit = labels;
        }

        /// <summary>
        /// Debounces editing. Each change marks the page changed and restarts the stopwatch, and
        /// only one background task runs at a time. It polls every 10 ms until 500 ms pass without
        /// a change. Then, on the main thread, it copies the editor text into the selected page and
        /// updates the preview and control states. For example, keystrokes at 0, 200 and 400 ms
        /// store the text about 900 ms after the first.
        /// </summary>
        private void TxtEditor_TextChanged(object sender, EventArgs e)
        {
            // Set while a page switch loads text into the editor, so loading a page is not counted
            // as an edit.
            if (txtEditorSelectionChanged)
            {
                return;
            }

            this.Changed = true;

            stopwatch.Reset();
            stopwatch.Start();

            // A task already waiting picks up this change through the restarted stopwatch, so no
            // second task is started.
            if (task != null)
            {
                return;
            }

            task = Task.Run(
                () =>
                {
                    while (stopwatch.ElapsedMilliseconds < 500)
                    {
                        Task.Delay(10).Wait();
                    }

                    NSApplication.SharedApplication.InvokeOnMainThread(
                        () =>
                        {
                            var page = this.pages.FirstOrDefault(P => P == this.cbPreviewPages.SelectedValue);

                            if (page == null)
                            {
                                return;
                            }

                            page.Data = this.txtEditor.FixedString;
                        });
                }).ContinueWith(x =>
                {
                    NSApplication.SharedApplication.InvokeOnMainThread(
                        () =>
                        {
                            this.UpdatePreview();
                            this.UpdateControlStates();
                        });
                    // Clearing the task once the work is done lets the next edit start a new wait.
                    stopwatch.Stop();

                    task = null;
                });
        }

        /// <summary>
        /// Handbook image attachments of the loaded connection, used by UpdatePreview to resolve
        /// image references.
        /// </summary>
        private readonly List<Business.AttachmentItem> attachments = new List<Business.AttachmentItem>();
        private bool txtEditorSelectionChanged;
        /// <summary>
        /// When true, the side-by-side pane is visible; ApplySplitView and UpdatePreview both read
        /// it with that meaning.
        /// </summary>
        private bool splitViewIsHidden;
        readonly Diagnostics.Stopwatch stopwatch = new Diagnostics.Stopwatch();
        private Task task;

        /// <summary>
        /// Flips the pane state, applies it, and stores it in the options so
        /// LoadConnectionInControls can restore it.
        /// </summary>
        private void BUTTON_SPLIT_CLICK()
        {
            this.splitViewIsHidden = !this.splitViewIsHidden;
            this.ApplySplitView();
            OptionManager.OptionExtension.HandbookSplitView = this.splitViewIsHidden;
        }

        /// <summary>
        /// When true, the second subview is shown with its divider at 200 points. When false, it is
        /// hidden and CustomSplitView also hides the divider. The preview is refreshed so the
        /// side-by-side view gets content once it is shown.
        /// </summary>
        private void ApplySplitView()
        {
            if (this.splitViewIsHidden)
            {
                this.splitview.Subviews[1].Hidden = false;
                this.splitview.SetPositionOfDivider(200, 0);
            }
            else
            {
                this.splitview.Subviews[1].Hidden = true;
            }

            this.UpdatePreview();
            this.splitview.AdjustSubviews();
        }

        /// <summary>
        /// Refreshes the attachment list and writes each attachment's document into the
        /// connection's temp folder so the preview can reference the files. Attachments with empty
        /// filenames are skipped. A document is fetched and written only when the existence check
        /// does not find the file.
        /// </summary>
        private void LoadAttachments()
        {
            try
            {
                createDirectoryIfItDoesntExists();
                var attachments =
                    Kernel.DataSourceService.DataSource.Attachment.GetPrivateAttachments(this.connection,
                        PrivateAttachmentType.HandbookImage);
                this.attachments.Clear();
                this.attachments.AddRange(attachments);

                var attachmentsDirectory = System.IO.Path.GetFullPath(System.IO.Path.Combine(Managers.FileManager.TempDirectory, "HandbookAttachments",
                    this.connection.ID.ToString()));
                // The trailing separator keeps a sibling folder such as ".../abcd" from passing
                // the StartsWith check against ".../abc". Filenames like "../x.png" resolve
                // outside the folder and are skipped.
                var attachmentsDirectoryPrefix = attachmentsDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;

                foreach (AttachmentItem attachment in attachments)
                {
                    if (string.IsNullOrEmpty(attachment.Filename))
                    {
                        continue;
                    }

                    var tempFilePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(attachmentsDirectory, attachment.Filename));

                    if (!tempFilePath.StartsWith(attachmentsDirectoryPrefix, StringComparison.Ordinal))
                    {
                        continue;
                    }

                    if (!System.IO.File.Exists(FileUtils.Combine(Managers.FileManager.TempDirectory, attachment.Filename)))
                    {
                        var data = Kernel.DataSourceService.DataSource.Attachment.GetDocument(attachment);
                        System.IO.File.WriteAllBytes(tempFilePath, data);
                    }
                }
            }
            catch (Exception ex)            
            {
                // Any failure is logged silently. Because the list was cleared and refilled before
                // the files were written, the list may be current while some files are missing.
                Kernel.LogService.LogSilentError(ex);
            }
        }

        /// <summary>
        /// Handler for the global current-connection change, subscribed only by the handle
        /// constructor; it offers to save pending edits.
        /// </summary>
        private void CurrentConnectionChanged()
        {
            this.PromptToSaveChanges();
        }
    }
}
