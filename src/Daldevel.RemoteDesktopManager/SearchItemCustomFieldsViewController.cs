/*
 * Backs one search criterion that matches text against a chosen custom field, and exposes its
 * state to the nib through key-value coded properties. Each settable property wraps its write in
 * will/did-change notifications and then calls ItemChanged, so the parent search controller learns
 * of every edit. LoadData pushes a stored criterion through those setters. SaveDataFromControls
 * copies the backing fields into a new data object whose concrete type depends on the parent
 * controller. The field-title choices are a fixed list of five localized strings built in the
 * constructor.
 */
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
    [Register("SearchItemCustomFieldsViewController")]
    public partial class SearchItemCustomFieldsViewController : SearchItemViewController
	{
		private bool _checkCaseSensitive;
		private string _customComboSelectedValue;
		private NSArray _customComboContent;
		/// <summary>
		/// Holds the currently selected match expression. It starts from the constructor argument,
		/// is overwritten whenever SelectedSearchExpression is set, and is the value that gets
		/// saved.
		/// </summary>
		private SearchItemText _defaultExpressionValue;
		private string _textValue;
		/// <summary>
		/// Filled lazily by SearchExpressions so the enum list is built once per controller.
		/// </summary>
		private NSArray searchExpressionEnum;

		public SearchItemCustomFieldsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SearchItemCustomFieldsViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Unlike the text controller, this constructor takes SearchFieldViewController rather than
		/// the base type. The first title is preselected so a fresh criterion has a field title
		/// before the user touches the combo.
		/// </summary>
		public SearchItemCustomFieldsViewController(SearchFieldViewController parentController, SearchItemText defaultExpressionValue) : base("SearchItemCustomFieldsView", NSBundle.MainBundle, parentController)
		{
			var items = new List<string>();
			items.Add(Strings.Custom_fields_1);
			items.Add(Strings.Custom_fields_2);
			items.Add(Strings.Custom_fields_3);
			items.Add(Strings.Custom_fields_4);
			items.Add(Strings.Custom_fields_5);
			CustomComboContent = NSArray.FromStrings(items.ToArray());
			
			_defaultExpressionValue = defaultExpressionValue;
			_customComboSelectedValue = items.FirstOrDefault();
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
				// The will/did pair lets bound controls refresh; ItemChanged runs after it so the
				// parent sees the new value.
				WillChangeValue("checkCaseSensitive");
				_checkCaseSensitive = value;
				DidChangeValue("checkCaseSensitive");
				ItemChanged();
			}
		}

		[Export("customComboContent")]
		public NSArray CustomComboContent
		{
			get
			{
				return _customComboContent;
			}
			private set
			{
				_customComboContent = value;
			}
		}

		[Export("customComboSelectedValue")]
		public string CustomComboSelectedValue
		{
			get
			{
				return _customComboSelectedValue;
			}
			set
			{
				WillChangeValue("customComboSelectedValue");
				_customComboSelectedValue = value;
				DidChangeValue("customComboSelectedValue");
				ItemChanged();
			}
		}

		[Export("searchExpressions")]
		public NSArray SearchExpressions
		{
			get
			{
				if (searchExpressionEnum == null)
				    searchExpressionEnum = Client.UIHelper.GetEnumValues<SearchItemText>() ;
				return searchExpressionEnum;
			}
		}

		[Export("selectedSearchExpression")]
		public Client.Scaffolds.EnumValueModel SelectedSearchExpression
		{
			get
			{
				var items = SearchExpressions.ToManagedArray<Client.Scaffolds.EnumValueModel>();
				// Maps the stored enum back to the list entry with the same integer value, and
				// gives null if no entry matches.
				return items.FirstOrDefault((c) => (int)_defaultExpressionValue == c.Value);
			}
			set
			{
				WillChangeValue("selectedSearchExpression");
				// A null or undefined value falls back to enum value 0 instead of failing on the
				// cast; for example, value.Value 99 with no such member becomes 0.
				if (value == null || !Enum.IsDefined(typeof(SearchItemText), value.Value))
					_defaultExpressionValue = 0;
				else
					_defaultExpressionValue = (SearchItemText)value.Value;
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

		public new SearchItemCustomFieldsView View
		{
			get
			{
				return (SearchItemCustomFieldsView)base.View;
			}
		}

		/// <summary>
		/// A null item leaves the current values untouched. Every assignment goes through a setter,
		/// so one load raises four ItemChanged calls to the parent.
		/// </summary>
		public override void LoadData(Core.ISearchData item)
		{
			if (item == null)
				return;
			TextValue = item.Value;
			CustomComboSelectedValue = item.CustomFieldTitle;
			var items = SearchExpressions.ToManagedArray<Client.Scaffolds.EnumValueModel>();
			// If the stored option has no matching entry, FirstOrDefault yields null and the
			// setter resets the expression to 0.
			SelectedSearchExpression = items.FirstOrDefault((c) => (int)item.ExpressionOption == c.Value);
			CheckCaseSensitive = item.CaseSensitive;
		}

		public override Core.ISearchData SaveDataFromControls()
		{
			// This reads the backing fields directly, so it raises no notifications, and Value is
			// saved as null if the text was never set.
			var data = GetDataTypeByController();
			data.Value = _textValue;
			data.CustomFieldTitle = _customComboSelectedValue;
			data.ExpressionOption = _defaultExpressionValue;
			data.CaseSensitive = _checkCaseSensitive;
			return data;
		}
	}
}
