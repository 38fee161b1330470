/*
 * Backs a plain-text search criterion made of the text, a match expression from the SearchItemText
 * enum and a case-sensitivity flag, each exposed to the nib as a key-value coded property. Each
 * setter wraps its write in change notifications and then calls ItemChanged to tell the parent.
 * LoadData fills the properties from a stored criterion, and SaveDataFromControls copies the
 * backing fields into a new data object.
 */
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using System;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SearchItemTextViewController")]
    public partial class SearchItemTextViewController : SearchItemViewController
	{
		private bool _checkCaseSensitive;
		/// <summary>
		/// Built lazily on first read of SearchExpressions and then reused.
		/// </summary>
		private NSArray searchExpressionEnum;
		private SearchItemText _selectedExpression;
		private string _textValue;

		public SearchItemTextViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SearchItemTextViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Accepts any BaseSearchFieldViewController. The default expression is in place before any
		/// binding reads it.
		/// </summary>
		public SearchItemTextViewController(BaseSearchFieldViewController parentController, SearchItemText defaultExpressionValue) : base("SearchItemTextView", NSBundle.MainBundle, parentController)
		{
			_checkCaseSensitive = false;
			_selectedExpression = defaultExpressionValue;			
		}

		[Export("checkCaseSensitive")]
		public bool CheckCaseSensitive 
		{ 
			get
			{
				return _checkCaseSensitive;
			}
			set
			{
				WillChangeValue("checkCaseSensitive");
				_checkCaseSensitive = value;
				DidChangeValue("checkCaseSensitive");
				ItemChanged();
			}
		}

		[Export("searchExpressions")]
		public NSArray SearchExpressions
		{
			get
			{
				if (searchExpressionEnum == null)
					searchExpressionEnum = Client.UIHelper.GetEnumValues<SearchItemText>();
				return searchExpressionEnum;
			}
		}

		[Export("selectedSearchExpression")]
		public Client.Scaffolds.EnumValueModel SelectedSearchExpression
		{
			get
			{
				var items = SearchExpressions.ToManagedArray<Client.Scaffolds.EnumValueModel>();
				// Gives null when no entry has the stored integer value.
				return items.FirstOrDefault((c) => (int)_selectedExpression == c.Value);
			}
			set
			{
				WillChangeValue("selectedSearchExpression");
				// A null or undefined value falls back to enum value 0 instead of failing on the
				// cast.
				if (value == null || !Enum.IsDefined(typeof(SearchItemText), value.Value))
					_selectedExpression = 0;
				else
					_selectedExpression = (SearchItemText)value.Value;
				DidChangeValue("selectedSearchExpression");
				ItemChanged();
			}
		}

		[Export("textValue")]
		public string TextValue
		{
			get
			{
				return _textValue;
			}
			set
			{
				WillChangeValue("textValue");
				_textValue = value;
				DidChangeValue("textValue");
				ItemChanged();
			}
		}

		public new SearchItemTextView View
		{
			get
			{
				return (SearchItemTextView)base.View;
			}
		}

		public override void LoadData(Core.ISearchData item)
		{
			// A null item leaves the current values untouched; otherwise each setter fires
			// ItemChanged.
			if (item == null)
				return;
			TextValue = item.Value;
			var items = SearchExpressions.ToManagedArray<Client.Scaffolds.EnumValueModel>();
			// If the stored option has no matching entry, the setter receives null and resets the
			// expression to 0.
			SelectedSearchExpression = items.FirstOrDefault((c) => (int)item.ExpressionOption == c.Value);
			CheckCaseSensitive = item.CaseSensitive;
		}

		public override Core.ISearchData SaveDataFromControls()
		{
			var data = GetDataTypeByController();
			// A field that was never edited leaves _textValue null; saving it as an empty string
			// means the saved Value is never null.
			if (_textValue == null)
				data.Value = string.Empty;
			else
				data.Value = _textValue;
			data.ExpressionOption = _selectedExpression;
			data.CaseSensitive = _checkCaseSensitive;
			return data;
		}
    }
}
