// The dialog that edits the list of data sources: it works on copies of the configured data sources, and tells
// which one is current; the caller writes the list back on OK.
using System;
using System.Collections.Generic;
using System.Linq;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceOptionsViewController")]
	public class DataSourceOptionsViewController : BaseViewController
	{
		private readonly List<BaseConnectionDataSourceModel> dataSources = new List<BaseConnectionDataSourceModel>();

		private BaseConnectionDataSourceModel currentDataSource;

		#region Constructors

		public DataSourceOptionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DataSourceOptionsViewController(NSCoder coder) : base(coder)
		{
		}

		public DataSourceOptionsViewController() : base(nameof(DataSourceOptionsViewController), NSBundle.MainBundle)
		{
			var current = ConnectionManager.DataSource;
			foreach (var dataSource in OptionManager.Options.DataSourceList)
			{
				var model = new BaseConnectionDataSourceModel(dataSource.Clone());
				dataSources.Add(model);

				if (current != null && dataSource.ID == current.ID)
				{
					currentDataSource = model;
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>The edited copies of the data sources.</summary>
		public IEnumerable<BaseConnectionDataSourceModel> DataSources
		{
			get { return dataSources; }
		}

		[Export("DataSourceNames")]
		public string[] DataSourceNames
		{
			get { return dataSources.Select(d => d.DisplayText).ToArray(); }
		}

		/// <summary>The data source to work in after the dialog closes.</summary>
		public BaseConnectionDataSourceModel CurrentDataSource
		{
			get { return currentDataSource; }
			set
			{
				WillChangeValue("CurrentIndex");
				currentDataSource = value;
				DidChangeValue("CurrentIndex");
			}
		}

		[Export("CurrentIndex")]
		public int CurrentIndex
		{
			get { return currentDataSource == null ? -1 : dataSources.IndexOf(currentDataSource); }
			set { CurrentDataSource = value >= 0 && value < dataSources.Count ? dataSources[value] : null; }
		}

		#endregion
	}
}
