/*
 * Builds one row of an advanced search on macOS: the row's criterion type decides which editor
 * controller is created, that editor's view is embedded in searchItemView, and its values are read
 * back as SearchItemData. SearchFieldViewController owns the current editor in
 * selectedSearchItemView, replaces it in DisplaySearchFields and asks it to load or save data.
 * Each editor exposes key-value-observable properties for its XIB bindings, calls ItemChanged on
 * every property change, and fills a data object obtained from GetDataTypeByController. When
 * restoring a saved criterion, the type must be selected first so that the matching editor exists
 * before its data is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Client;
using Daldevel.RemoteDesktopManager.Business;
using Foundation;
using AppKit;

using Core;
using Client.Scaffolds;

namespace Daldevel.RemoteDesktopManager
{
	public partial class SearchFieldView : BaseView
	{
		#region Constructors

		// Called when created from unmanaged code
		public SearchFieldView(IntPtr handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SearchFieldView(NSCoder coder) : base(coder)
		{
		}
		#endregion
	}

	public partial class SearchFieldViewController : BaseSearchFieldViewController
	{
		/// <summary>
		/// Editor for the currently selected criterion type. It is null for SearchItemType.None,
		/// and GetFieldData returns null while it is null.
		/// </summary>
		private SearchItemViewController selectedSearchItemView;

		// Called when created from unmanaged code
		public SearchFieldViewController (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SearchFieldViewController (NSCoder coder) : base (coder)
		{
		}
		
		/// <summary>
		/// Stores the starting criterion type in selectedSearchItem. This constructor itself does
		/// not call DisplaySearchFields, so no editor is created here.
		/// </summary>
		public SearchFieldViewController (AdvancedSearchViewController parentController , SearchItemType defaultSelectedValue = SearchItemType.None) : base(parentController, "SearchFieldView", NSBundle.MainBundle)
		{
			this.selectedSearchItem = defaultSelectedValue;
		}

		public SearchFieldView View
		{
			get { return (SearchFieldView)base.View; }
		}

		/// <summary>
		/// Lets the active editor build its own data object, then overwrites SearchItemType with
		/// this row's selection, so the result always carries the row's type whatever the editor
		/// filled in.
		/// </summary>
		public SearchItemData GetFieldData()
		{
			if (selectedSearchItemView == null)
				return null;

			var item = (SearchItemData)selectedSearchItemView.SaveDataFromControls();
			item.SearchItemType = this.selectedSearchItem;
			return item;
		}

		/// <summary>
		/// Finds the EnumValueModel whose integer Value equals the enum. For Host, that is the
		/// model with Value == (int)SearchItemType.Host. It assigns that model through the
		/// property, where FirstOrDefault yields null if no model matches, and then rebuilds the
		/// editor for the stored type.
		/// </summary>
		public void SelectSearchItem(SearchItemType item)
		{
			var searchModels = this.SearchItemTypes.ToManagedArray<EnumValueModel>();
			this.SelectedSearchItem = searchModels.FirstOrDefault(c => c.Value == (int)item);
			DisplaySearchFields();
		}

		/// <summary>
		/// The order matters: selecting the type replaces selectedSearchItemView first, so LoadData
		/// reaches the new editor of the right kind. For SearchItemType.None the field becomes
		/// null, so this path needs an item of another type.
		/// </summary>
		public void SelectSearchItem(SearchItemData item)
		{
			SelectSearchItem(item.SearchItemType);
			this.selectedSearchItemView.LoadData(item);
		}

		/// <summary>
		/// Tears down the previous editor, creates the editor that fits selectedSearchItem, and
		/// pins its view to all four edges of searchItemView. Combo-based cases take their entries
		/// from the descriptor and preselect the first entry.
		/// </summary>
		protected override void DisplaySearchFields()
		{
			//Remove our old view if any
			RemoveOldSearchFields();

			// The descriptor is fetched for every type. Only the combo cases below cast it to
			// their specific descriptor class to get the list entries.
			var descriptor = Daldevel.RemoteDesktopManager.Kernel.AdvancedSearchService.GetDescriptor(this.selectedSearchItem);

			switch (this.selectedSearchItem)
			{
				case SearchItemType.None:
					selectedSearchItemView = null;
					break;
				case SearchItemType.ConnectionType:
					var connectionTypeDescriptor = (Daldevel.RemoteDesktopManager.Managers.SearchConnectionTypeDescriptor)descriptor;
					var connectionTypeComboContent = connectionTypeDescriptor.GetComboBoxContent();
					// FirstOrDefault makes the first connection type the initial selection, or
					// null when the list is empty.
					selectedSearchItemView = new SearchItemComboEnumViewController(this, NSArray.FromStrings(connectionTypeComboContent), connectionTypeComboContent.FirstOrDefault());
					break;
				case SearchItemType.ContactRef:
					var contactRefDescriptor = (Daldevel.RemoteDesktopManager.Managers.SearchContactReferenceDescriptor)descriptor;
					var contactRefComboContent = contactRefDescriptor.GetComboBoxContent();
					// Both branches build the same editor and differ only in the initial value.
					// For entries ["a","b"] the editor starts on "a"; with no entries it starts on
					// "" instead of null.
					if (contactRefComboContent.Length > 0)
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(contactRefComboContent), SearchItemText.EqualTo, contactRefComboContent.FirstOrDefault());
					else
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(contactRefComboContent), SearchItemText.EqualTo, "");
					break;
				case SearchItemType.CreationDate:
					selectedSearchItemView = new SearchItemDateTimeViewController(this);
					break;
				case SearchItemType.CustomFields:
					// NotContains is the preselected expression for this text-style editor.
					selectedSearchItemView = new SearchItemCustomFieldsViewController(this,SearchItemText.NotContains);
					break;
				case SearchItemType.Description:
					selectedSearchItemView = new SearchItemTextViewController(this, SearchItemText.NotContains);
					break;
				case SearchItemType.Domain:
					var domainDescriptor = (Daldevel.RemoteDesktopManager.Managers.SearchDomainDescriptor)descriptor;
					var domainComboContent = domainDescriptor.GetComboBoxContent();
					// Same pattern as ContactRef: the first domain is preselected, or "" when
					// there are none.
					if (domainComboContent.Length > 0)
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(domainComboContent), SearchItemText.EqualTo, domainComboContent.FirstOrDefault());
					else
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(domainComboContent), SearchItemText.EqualTo, "");
					break;
				case SearchItemType.Email:
					selectedSearchItemView = new SearchItemTextViewController(this, SearchItemText.NotContains);
					break;
				case SearchItemType.Host:
					var hostDescriptor = (Daldevel.RemoteDesktopManager.Managers.SearchHostDescriptor)descriptor;
					var hostComboContent = hostDescriptor.GetComboBoxContent();
					// Same pattern for hosts: the first entry is preselected, or "" when the list
					// is empty.
					if (hostComboContent.Length > 0)
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(hostComboContent), SearchItemText.EqualTo, hostComboContent.FirstOrDefault());
					else
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(hostComboContent), SearchItemText.EqualTo, "");
					break;
				case SearchItemType.HasCustomFields:
					// This editor has no inputs. Its saved data always has BoolValue set to true.
					selectedSearchItemView = new SearchItemBoolViewController(this);
					break;
				case SearchItemType.Id:
					// The keyword editor is given NotContains as its starting expression.
					selectedSearchItemView = new SearchItemKeywordViewController(this, SearchItemText.NotContains);
					break;
				case SearchItemType.ModificationDate:
					selectedSearchItemView = new SearchItemDateTimeViewController(this);
					break;
				case SearchItemType.Name:
					selectedSearchItemView = new SearchItemTextViewController(this, SearchItemText.NotContains);
					break;
				case SearchItemType.OperatingSystem:
					var osDescriptor = (Daldevel.RemoteDesktopManager.Managers.SearchOSDescriptor)descriptor;
					var osComboContent = osDescriptor.GetComboBoxContent();
					// Same pattern for operating systems: the first entry is preselected, or ""
					// when the list is empty.
					if (osComboContent.Length > 0)
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(osComboContent), SearchItemText.EqualTo, osComboContent.FirstOrDefault());
					else
						selectedSearchItemView = new SearchItemComboTextViewController(this, NSArray.FromStrings(osComboContent), SearchItemText.EqualTo, "");
					break;
				case SearchItemType.PasswordStrength:
					var pwdStrengthDescriptor = (Daldevel.RemoteDesktopManager.Managers.SearchPasswordStrengthDescriptor)descriptor;
					var pwdStrengthItemsComboContent = pwdStrengthDescriptor.GetPasswordStrengthItems();
					// The first strength text is preselected. Unlike the text combos, an empty
					// list gives null here.
					selectedSearchItemView = new SearchItemComboEnumViewController(this, NSArray.FromStrings(pwdStrengthItemsComboContent), pwdStrengthItemsComboContent.FirstOrDefault());
					break;
				case SearchItemType.Platform:
					selectedSearchItemView = new SearchItemTextViewController(this, SearchItemText.NotContains);
					break;
				case SearchItemType.ServerRole:
					var serverRoleDescriptor = (Daldevel.RemoteDesktopManager.Managers.SearchServerRoleDescriptor)descriptor;
					var serverRoleComboContent = serverRoleDescriptor.GetComboBoxContent();
					selectedSearchItemView = new SearchItemComboEnumViewController(this, NSArray.FromStrings(serverRoleComboContent), serverRoleComboContent.FirstOrDefault());
					break;
				case SearchItemType.Status:
					// The entries come from the ConnectionStatusBehavior enum rather than from the
					// descriptor. Its display texts are copied in enum order, and the first one is
					// preselected.
					var statusModels = UIHelper.GetEnumValues<ConnectionStatusBehavior>().ToManagedArray<EnumValueModel>();
					var count = statusModels.Length;
					var statuses = new List<string>();
					for (var i = 0; i < count; i++)
						statuses.Add(statusModels[i].Text);
					var statusesNS = NSArray.FromStrings(statuses.ToArray());
					selectedSearchItemView = new SearchItemComboEnumViewController(this, statusesNS, statuses.FirstOrDefault());
					break;
				case SearchItemType.Tag:
					selectedSearchItemView = new SearchItemTextViewController(this, SearchItemText.NotContains);
					break;
				case SearchItemType.UserName:
					selectedSearchItemView = new SearchItemTextViewController(this, SearchItemText.NotContains);
					break;
			}

			if (selectedSearchItemView != null)
			{
				// Auto Layout is turned on for the embedded view so the four constraints below,
				// not its autoresizing mask, set its frame.
				selectedSearchItemView.View.TranslatesAutoresizingMaskIntoConstraints = false;
				searchItemView.AddSubview(selectedSearchItemView.View);
				// With multiplier 1 and constant 0, each edge lines up with the matching edge of
				// searchItemView, so the editor fills the container exactly. The array is kept so
				// RemoveOldSearchFields can remove exactly these constraints later.
				searchItemConstraints = new NSLayoutConstraint[] 
				{
					   NSLayoutConstraint.Create (selectedSearchItemView.View,
						NSLayoutAttribute.Left,
						NSLayoutRelation.Equal,
						searchItemView,
						NSLayoutAttribute.Left,
						1, 0),
					NSLayoutConstraint.Create (selectedSearchItemView.View,
						NSLayoutAttribute.Top,
						NSLayoutRelation.Equal,
						searchItemView,
						NSLayoutAttribute.Top,
						1, 0),
					NSLayoutConstraint.Create (selectedSearchItemView.View,
						NSLayoutAttribute.Right,
						NSLayoutRelation.Equal,
						searchItemView,
						NSLayoutAttribute.Right,
						1, 0 ),
					NSLayoutConstraint.Create (selectedSearchItemView.View,
						NSLayoutAttribute.Bottom,
						NSLayoutRelation.Equal,
						searchItemView,
						NSLayoutAttribute.Bottom,
						1, 0)
				};
				searchItemView.AddConstraints(searchItemConstraints);
			}

		}

		/// <summary>
		/// Removes the stored constraints first, then every subview of searchItemView, leaving the
		/// container empty for the next editor.
		/// </summary>
		private void RemoveOldSearchFields()
		{
			// On the first call no constraints are stored yet, so this check skips removal.
			// Clearing the field afterwards stops a later call from removing the same constraints
			// again.
			if (searchItemConstraints != null && searchItemConstraints.Length > 0)
			{
				searchItemView.RemoveConstraints(searchItemConstraints);
				searchItemConstraints = null;
			}

			foreach (var view in searchItemView.Subviews)
				view.RemoveFromSuperview();
		}
	}

	public partial class SearchItemBoolView : BaseView
	{
		#region Constructors

		// Called when created from unmanaged code
		public SearchItemBoolView(IntPtr handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SearchItemBoolView(NSCoder coder) : base(coder)
		{
		}
		#endregion
	}

	[Register("SearchItemBoolViewController")]
	public class SearchItemBoolViewController : SearchItemViewController
	{
		#region Constructors

		// Called when created from unmanaged code
		public SearchItemBoolViewController(IntPtr handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SearchItemBoolViewController(NSCoder coder) : base(coder)
		{
		}
		public SearchItemBoolViewController(SearchFieldViewController parentController) : base("SearchItemBoolView", NSBundle.MainBundle, parentController)
		{
		}
		#endregion
		#region Methods

		public SearchItemBoolView View
		{
			get { return (SearchItemBoolView)base.View; }
		}


		/// <summary>
		/// The presence of this criterion is itself the condition, so BoolValue is always saved as
		/// true.
		/// </summary>
		public override Core.ISearchData SaveDataFromControls()
		{
			var data = this.GetDataTypeByController();
			data.BoolValue = true;
			return data;
		}
		#endregion
	}

	public partial class SearchItemComboEnumView : BaseView
	{
		#region Constructors

		// Called when created from unmanaged code
		public SearchItemComboEnumView (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SearchItemComboEnumView (NSCoder coder) : base (coder)
		{
		}
		#endregion
	}

	[Register("SearchItemComboEnumViewController")]
	public partial class SearchItemComboEnumViewController : SearchItemViewController
	{
		#region Fields

		/// <summary>
		/// These fields back the exported properties that the XIB binds to.
		/// </summary>
		private String _comboSelectedValue = null;
		private NSArray _comboContent = null;
		#endregion
		#region Constructors

		// Called when created from unmanaged code
		public SearchItemComboEnumViewController(IntPtr handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SearchItemComboEnumViewController(NSCoder coder) : base(coder)
		{
		}
		/// <summary>
		/// Values go straight to the fields, so construction sends no change notifications and does
		/// not call ItemChanged.
		/// </summary>
		public SearchItemComboEnumViewController(SearchFieldViewController parentController, NSArray data, String defaultDataValue) : base("SearchItemComboEnumView", NSBundle.MainBundle, parentController)
		{
			ComboContent = data;
			_comboSelectedValue = defaultDataValue;
		}
		#endregion
		#region Properties

		/// <summary>
		/// The exported key lets bindings read the entries. The setter is private and sends no
		/// change notification, so the list stays fixed after construction.
		/// </summary>
		[Export("comboContent")]
		public NSArray ComboContent
		{
			get { return _comboContent; }
			private set { _comboContent = value; }
		}
		[Export("comboSelectedValue")]
		public String ComboSelectedValue
		{
			get { return _comboSelectedValue; }
			// The value change is wrapped in Will/DidChangeValue so bound controls refresh.
			// ItemChanged then runs for user edits and for LoadData alike.
			set
			{
				WillChangeValue("comboSelectedValue");
				_comboSelectedValue = value;
				DidChangeValue("comboSelectedValue");
				this.ItemChanged();
			}
		}
		public SearchItemComboEnumView View
		{
			get { return (SearchItemComboEnumView)base.View; }
		}
		#endregion
		#region Methods

		/// <summary>
		/// A null item leaves the current selection alone. Otherwise the value is set through the
		/// property so the bound combo shows it.
		/// </summary>
		public override void LoadData(ISearchData item)
		{
			if (item == null)
				return;

			this.ComboSelectedValue = item.Value;
		}
		
		/// <summary>
		/// The data object comes from GetDataTypeByController. Only Value is filled, taken from the
		/// current selection.
		/// </summary>
		public override Core.ISearchData SaveDataFromControls()
		{
			var data = this.GetDataTypeByController();
			data.Value = _comboSelectedValue;
			return data;
		}
		#endregion
	}

	public partial class SearchItemComboTextView : BaseView
	{
		#region Constructors

		// Called when created from unmanaged code
		public SearchItemComboTextView (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SearchItemComboTextView (NSCoder coder) : base (coder)
		{
		}
		#endregion
	}

	[Register("SearchItemComboTextViewController")]
	public partial class SearchItemComboTextViewController : SearchItemViewController
	{
		#region Fields

		/// <summary>
		/// These fields back the exported properties bound in the XIB. The expression is kept as
		/// the enum itself, not as its display model.
		/// </summary>
		private bool _checkCaseSensitive = false;
		private String _comboSelectedValue = null;
		private NSArray _searchExpressions = null;
		private SearchItemText _selectedSearchExpression;
		private NSArray _comboContent = null;
		#endregion
		#region Constructors

		// Called when created from unmanaged code
		public SearchItemComboTextViewController(IntPtr handle) : base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public SearchItemComboTextViewController(NSCoder coder) : base(coder)
		{
		}
		/// <summary>
		/// The editor starts case-insensitive, with the given expression and value. When
		/// defaultDataValue is omitted, the value is "".
		/// </summary>
		public SearchItemComboTextViewController(SearchFieldViewController parentController, NSArray data, SearchItemText defaultExpressionValue, string defaultDataValue = "") : base("SearchItemComboTextView", NSBundle.MainBundle, parentController)
		{
			ComboContent = data;
			_comboSelectedValue = defaultDataValue;
			this._checkCaseSensitive = false;
			this._selectedSearchExpression = defaultExpressionValue;
		}
		#endregion
		#region Properties

		[Export("checkCaseSensitive")]
		public bool CheckCaseSensitive
		{
			get { return _checkCaseSensitive; }
			set
			{
				WillChangeValue("checkCaseSensitive");
				_checkCaseSensitive = value;
				DidChangeValue("checkCaseSensitive");
				this.ItemChanged();
			}
		}
		[Export("comboContent")]
		public NSArray ComboContent
		{
			get { return _comboContent; }
			private set { _comboContent = value; }
		}
		[Export("comboSelectedValue")]
		public String ComboSelectedValue
		{
			get { return _comboSelectedValue; }
			set
			{
				WillChangeValue("comboSelectedValue");
				_comboSelectedValue = value;
				DidChangeValue("comboSelectedValue");
				this.ItemChanged();
			}
		}
		[Export("searchExpressions")]
		public NSArray SearchExpressions
		{
			// The list of expression choices is built once from SearchItemText and cached for
			// later reads.
			get
			{
				if (_searchExpressions == null)
				{
					_searchExpressions = UIHelper.GetEnumValues<SearchItemText>();
                }
				return _searchExpressions;

            }

		}	
		
		/// <summary>
		/// The getter maps the stored enum to its display model by integer value. The setter falls
		/// back to NotContains when the model is null or its Value is not a defined SearchItemText,
		/// so a model with an undefined Value such as 99 ends up as NotContains.
		/// </summary>
		[Export("selectedSearchExpression")]
		public EnumValueModel SelectedSearchExpression
		{
			get
			{
				return this.SearchExpressions.ToManagedArray<EnumValueModel>().FirstOrDefault(c => c.Value == (int)_selectedSearchExpression);
			}
			set
			{
				WillChangeValue("selectedSearchExpression");
                if (value != null && Enum.IsDefined(typeof(SearchItemText), value.Value))
					_selectedSearchExpression = (SearchItemText)value.Value;
				else
					_selectedSearchExpression = SearchItemText.NotContains;
                DidChangeValue("selectedSearchExpression");
				this.ItemChanged();
			}
		}
		public SearchItemComboTextView View
		{
			get { return (SearchItemComboTextView)base.View; }
		}
		#endregion
		#region Methods

		/// <summary>
		/// The value, expression and case flag are all set through their properties, so the
		/// bindings update and ItemChanged fires three times. If ExpressionOption has no matching
		/// model, FirstOrDefault passes null and the expression becomes NotContains.
		/// </summary>
		public override void LoadData(ISearchData item)
		{
			if (item == null)
				return;

			this.ComboSelectedValue = item.Value;
			var sches = this.SearchExpressions.ToManagedArray<EnumValueModel>();
			this.SelectedSearchExpression = sches.FirstOrDefault(c => c.Value == (int)item.ExpressionOption);
            this.CheckCaseSensitive = item.CaseSensitive;
			
		}
		/// <summary>
		/// Copies the three backing fields into the data object supplied by
		/// GetDataTypeByController.
		/// </summary>
		public override ISearchData SaveDataFromControls()
		{
			var data = GetDataTypeByController();
			data.Value = _comboSelectedValue;
			data.ExpressionOption = _selectedSearchExpression;
			data.CaseSensitive = _checkCaseSensitive;
			return data;
		}
		#endregion
	}

	public partial class SearchItemCustomFieldsView : BaseView
	{
		#region Constructors

		// Called when created from unmanaged code
		public SearchItemCustomFieldsView (IntPtr handle) : base (handle)
		{
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SearchItemCustomFieldsView (NSCoder coder) : base (coder)
		{
		}
		#endregion
	}
}
