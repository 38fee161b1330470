using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AdvancedSearchViewController")]
	public class AdvancedSearchViewController : BaseViewController, IAdvancedSearch
	{
		private readonly List<SearchFieldViewController> _searchFields = new List<SearchFieldViewController>();
		private readonly ConnectionListViewController _resultsViewController = new ConnectionListViewController();
		private readonly AdvancedSearchWindowController _windowController;
		private SearchItemParameters _searchParameters = new SearchItemParameters();

		#region Constructors

		public AdvancedSearchViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AdvancedSearchViewController(NSCoder coder) : base(coder)
		{
		}

		public AdvancedSearchViewController(AdvancedSearchWindowController windowController)
			: base("AdvancedSearchView", NSBundle.MainBundle)
		{
			_windowController = windowController;
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSView vwSearchFields { get; set; }

		[Outlet]
		private NSView vwResults { get; set; }

		#endregion

		#region Properties

		public new AdvancedSearchView View => (AdvancedSearchView)base.View;

		/// <summary>The criteria of the last change, as the search uses them.</summary>
		public SearchItemParameters SearchParameters
		{
			get { return _searchParameters; }
		}

		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			if (vwResults != null)
			{
				_resultsViewController.View.Frame = vwResults.Bounds;
				_resultsViewController.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
				vwResults.AddSubview(_resultsViewController.View);
			}

			View.AddSubview(new NSButton { Title = UIResources.butAdd, Action = new Selector("butAddSearchFieldClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butRemove, Action = new Selector("butRemoveSearchFieldClick:"), Target = this });
			View.AddSubview(new NSButton { Title = UIResources.butSearch, Action = new Selector("butSearchClick:"), Target = this });
			AddSearchField(SearchItemType.Name);
		}

		#region Criteria

		[Action("butAddSearchFieldClick:")]
		private void AddSearchFieldClick(NSObject sender)
		{
			AddSearchField(SearchItemType.None);
		}

		[Action("butRemoveSearchFieldClick:")]
		private void RemoveSearchFieldClick(NSObject sender)
		{
			if (_searchFields.Count > 1)
			{
				RemoveSearchField(_searchFields[_searchFields.Count - 1]);
			}
		}

		/// <summary>Adds a criterion of the given kind at the end of the list.</summary>
		public SearchFieldViewController AddSearchField(SearchItemType searchItemType)
		{
			var field = new SearchFieldViewController(this, searchItemType);
			_searchFields.Add(field);
			if (vwSearchFields != null)
			{
				vwSearchFields.AddSubview(field.View);
				LayoutSearchFields();
			}

			SaveSearchItemParametersModified();
			return field;
		}

		/// <summary>Takes a criterion out of the list.</summary>
		public void RemoveSearchField(SearchFieldViewController field)
		{
			if (field == null || !_searchFields.Remove(field))
			{
				return;
			}

			field.View.RemoveFromSuperview();
			LayoutSearchFields();
			SaveSearchItemParametersModified();
		}

		/// <summary>Shows the criteria again with the values of the current data source (another data source is open).</summary>
		public void RefreshSearchFields()
		{
			foreach (var field in _searchFields)
			{
				field.RefreshSearchField();
			}
		}

		/// <summary>Keeps the criteria as they are now, for the next search.</summary>
		public void SaveSearchItemParametersModified()
		{
			var parameters = new SearchItemParameters();
			parameters.Data.AddRange(_searchFields.Select(f => f.GetFieldData()).Where(d => d != null && d.SearchItemType != SearchItemType.None));
			_searchParameters = parameters;
		}

		/// <summary>Lays the criteria one under the other, from the top of their area, each as wide as the area.</summary>
		private void LayoutSearchFields()
		{
			if (vwSearchFields == null)
			{
				return;
			}

			var width = vwSearchFields.Bounds.Width;
			var top = vwSearchFields.Bounds.Height;
			foreach (var field in _searchFields)
			{
				var height = field.View.Frame.Height;
				top -= height;
				field.View.Frame = new CoreGraphics.CGRect(0, top, width, height);
				field.View.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.MinYMargin;
			}
		}

		#endregion

		#region Search

		[Action("butSearchClick:")]
		private void SearchClick(NSObject sender)
		{
			Search();
		}

		/// <summary>Lists the loaded entries that match every criterion.</summary>
		public void Search()
		{
			SaveSearchItemParametersModified();
			_resultsViewController.LoadConnections(AdvancedSearchManager.Search(_searchParameters) ?? new Connection[0]);
		}

		#endregion
	}
}
