namespace Daldevel.RemoteDesktopManager {
	[Foundation.Register ("SearchFieldView")]
	partial class SearchFieldView {
		
		void ReleaseDesignerOutlets ()
		{
		}
	}

	[Foundation.Register ("SearchFieldViewController")]
	partial class SearchFieldViewController {
		[Foundation.Outlet]
		AppKit.NSView searchItemView { get; set; }
		
		void ReleaseDesignerOutlets ()
		{
			if (searchItemView != null) {
				searchItemView.Dispose ();
				searchItemView = null;
			}
		}
	}

	[Foundation.Register ("SearchItemBoolView")]
	partial class SearchItemBoolView {
	}

	[Foundation.Register ("SearchItemComboEnumView")]
	partial class SearchItemComboEnumView {
	}

	[Foundation.Register ("SearchItemComboTextView")]
	partial class SearchItemComboTextView {
	}

	[Foundation.Register ("SearchItemCustomFieldsView")]
	partial class SearchItemCustomFieldsView {
	}
}
