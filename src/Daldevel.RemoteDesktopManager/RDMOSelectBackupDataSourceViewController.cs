using System;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOSelectBackupDataSourceViewController")]
	public class RDMOSelectBackupDataSourceViewController : BaseViewController
	{
		private string[] _dataSources = new string[0];
		private string _selectedDataSource;

		#region Constructors

		public RDMOSelectBackupDataSourceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOSelectBackupDataSourceViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMOSelectBackupDataSourceViewController() : base(nameof(RDMOSelectBackupDataSourceViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("dataSources")]
		public string[] DataSources
		{
			get { return _dataSources; }
			set
			{
				WillChangeValue("dataSources");
				_dataSources = value ?? new string[0];
				DidChangeValue("dataSources");
			}
		}

		[Export("selectedDataSource")]
		public string SelectedDataSource
		{
			get { return _selectedDataSource; }
			set
			{
				WillChangeValue("selectedDataSource");
				_selectedDataSource = value;
				DidChangeValue("selectedDataSource");
			}
		}

		public void LoadDataSources()
		{
			DataSources = RDMOManager.GetBackupDataSourceNames();
			if (string.IsNullOrEmpty(SelectedDataSource) || !DataSources.Contains(SelectedDataSource))
			{
				SelectedDataSource = DataSources.FirstOrDefault();
			}
		}
	}
}
