// The dialog that edits a data source before it is added or saved: its name and the user it connects as.
using System;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceViewController")]
	public class DataSourceViewController : BaseViewController
	{
		private readonly BaseConnectionDataSource _dataSource;
		private string _name;
		private string _userName;

		public DataSourceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DataSourceViewController(NSCoder coder) : base(coder)
		{
		}

		public DataSourceViewController(BaseConnectionDataSource dataSource) : base(nameof(DataSourceViewController), NSBundle.MainBundle)
		{
			_dataSource = dataSource;
			_name = dataSource?.Name ?? string.Empty;
			_userName = dataSource?.ConnectionUserName ?? string.Empty;
		}

		public BaseConnectionDataSource DataSource => _dataSource;

		[Export("typeName")]
		public string TypeName => _dataSource?.TypeName ?? string.Empty;

		[Export("name")]
		public string Name
		{
			get { return _name; }
			set
			{
				WillChangeValue("name");
				_name = value;
				DidChangeValue("name");
			}
		}

		[Export("userName")]
		public string UserName
		{
			get { return _userName; }
			set
			{
				WillChangeValue("userName");
				_userName = value;
				DidChangeValue("userName");
			}
		}

		/// <summary>
		/// A data source needs a name; the edits go to the data source only when the dialog is accepted.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (_dataSource == null || !base.OnBeforeOKClick())
			{
				return false;
			}

			if (string.IsNullOrWhiteSpace(Name))
			{
				MessageHelper.ShowError(MsgResources.TheDataSourceNameIsRequired);
				return false;
			}

			_dataSource.Name = Name.Trim();
			_dataSource.ConnectionUserName = UserName ?? string.Empty;
			return true;
		}
	}
}
