using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AddDataSourceViewController")]
	public class AddDataSourceViewController : BaseViewController
	{
		private DataSourceTypeItem[] _dataSourceTypes = new DataSourceTypeItem[0];
		private DataSourceTypeItem _selectedDataSourceType;

		public AddDataSourceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AddDataSourceViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Offers <paramref name="dataSourceTypes"/> (one new data source of each type), the first one chosen.
		/// </summary>
		public AddDataSourceViewController(BaseConnectionDataSource[] dataSourceTypes) : base(nameof(AddDataSourceViewController), NSBundle.MainBundle)
		{
			DataSourceTypes = (dataSourceTypes ?? new BaseConnectionDataSource[0])
				.Where(ds => ds != null)
				.OrderBy(ds => ds.TypeName, StringComparer.CurrentCultureIgnoreCase)
				.Select(ds => new DataSourceTypeItem(ds))
				.ToArray();
			SelectedDataSourceType = DataSourceTypes.FirstOrDefault();
		}

		[Export("dataSourceTypes")]
		public DataSourceTypeItem[] DataSourceTypes
		{
			get { return _dataSourceTypes; }
			set
			{
				WillChangeValue("dataSourceTypes");
				_dataSourceTypes = value ?? new DataSourceTypeItem[0];
				DidChangeValue("dataSourceTypes");
			}
		}

		[Export("selectedDataSourceType")]
		public DataSourceTypeItem SelectedDataSourceType
		{
			get { return _selectedDataSourceType; }
			set
			{
				WillChangeValue("selectedDataSourceType");
				_selectedDataSourceType = value;
				DidChangeValue("selectedDataSourceType");
			}
		}

		/// <summary>
		/// The data source of the chosen type; null when none is chosen.
		/// </summary>
		public BaseConnectionDataSource CurrentDataSourceType => SelectedDataSourceType?.DataSource;

		/// <summary>The popup of the types, showing their names, bound to the chosen one.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var types = NibPopups.Popup(this, "dataSourceTypes", this, "selectedDataSourceType", "name");
			View.AddSubview(types);
		}

		public override bool OnBeforeOKClick()
		{
			return CurrentDataSourceType != null && base.OnBeforeOKClick();
		}

		public class DataSourceTypeItem : NSObject
		{
			public DataSourceTypeItem(BaseConnectionDataSource dataSource)
			{
				DataSource = dataSource;
			}

			public BaseConnectionDataSource DataSource { get; private set; }

			[Export("name")]
			public string Name => DataSource.TypeName;
		}
	}
}
