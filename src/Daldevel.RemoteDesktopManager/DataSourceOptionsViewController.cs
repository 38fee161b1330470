using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceOptionsViewController")]
	public class DataSourceOptionsViewController : BaseViewController
	{
		private readonly List<BaseConnectionDataSourceModel> dataSources = new List<BaseConnectionDataSourceModel>();

		private readonly NSButton addButton = new NSButton { Title = UIResources.butAdd };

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

			addButton.Activated += (sender, e) => AddDataSource();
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

		public override IEnumerable<NSControl> AdditionalDialogControls => new NSControl[] { addButton };

		#endregion

		/// <summary>The popup of the data sources, bound to the current one.</summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			var names = new NSPopUpButton();
			names.Bind("content", this, "DataSourceNames", ObjectHelper.NSDictionaryEmpty);
			names.Bind("selectedIndex", this, "CurrentIndex", ObjectHelper.NSDictionaryEmpty);
			View.AddSubview(names);
		}

		/// <summary>
		/// The user picks the type of the new data source, then gives its name and settings; it becomes the current one.
		/// </summary>
		private void AddDataSource()
		{
			Business.DataSources.BaseConnectionDataSource dataSource;
			using (var typeController = new AddDataSourceViewController(Kernel.DataSourceTypeService.DataSourceTypes))
			{
				if (DialogHelper.RunSheetForController(typeController) != DialogResult.OK)
				{
					return;
				}

				dataSource = typeController.CurrentDataSourceType.Clone();
				dataSource.ID = Guid.NewGuid();
				dataSource.SetDefaultSettings();
			}

			using (var settingsController = new DataSourceViewController(dataSource))
			{
				if (DialogHelper.RunSheetForController(settingsController) != DialogResult.OK)
				{
					return;
				}
			}

			WillChangeValue("DataSourceNames");
			var model = new BaseConnectionDataSourceModel(dataSource);
			dataSources.Add(model);
			DidChangeValue("DataSourceNames");
			CurrentDataSource = model;
		}
	}
}
