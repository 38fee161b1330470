/*
 * Holds the paged preferences controller's state: the page list, the icon, a selection observer
 * and a sidebar tree model. currentTabIndex and the model are exported to Objective-C for
 * key-value coding, and the file also registers the paged preferences view class.
 */
using System;
using AppKit;
using Client;
using Client.Scaffolds;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PagedPreferencesViewController")]
	public partial class PagedPreferencesViewController : BasePreferencesViewController
	{
	    private NSImage PreferencesIcon { get; }
	    private nuint _currentTabIndex = 0;
	    [Export("currentTabIndex")]
	    private nuint currentTabIndex
	    {
	        get => _currentTabIndex;
	        set
	        {
	            // The will/did pair around the assignment notifies key-value observers of
	            // currentTabIndex on each change.
	            WillChangeValue("currentTabIndex");
	            _currentTabIndex = value;
	            DidChangeValue("currentTabIndex");
	        }
	    }

	    private TabPage<BasePreferencesViewController>[] Pages { get; set; }

        readonly ObservingHandler _tabsSelectionObserver = new ObservingHandler();



	    [Export("preferencesTabsModel")]
        private SimpleTreeModel PreferencesTabsModel { get; set; }

	}

    [Register("PagedPreferencesView")]
    public class PagedPreferencesView : BaseView
    {
        public PagedPreferencesView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public PagedPreferencesView(NSCoder coder) : base(coder)
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
