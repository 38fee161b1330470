using System;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SearchItemKeywordViewController")]
	public class SearchItemKeywordViewController : SearchItemTextViewController
	{
		public SearchItemKeywordViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SearchItemKeywordViewController(NSCoder coder) : base(coder)
		{
		}

		public SearchItemKeywordViewController(BaseSearchFieldViewController parentController, SearchItemText defaultExpressionValue)
			: base(parentController, defaultExpressionValue)
		{
		}

		public override Core.ISearchData SaveDataFromControls()
		{
			var data = base.SaveDataFromControls();
			if (data != null && data.Value != null)
			{
				data.Value = data.Value.Trim();
			}

			return data;
		}
	}
}
