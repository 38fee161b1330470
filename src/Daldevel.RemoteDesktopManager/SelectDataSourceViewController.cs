using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("SelectDataSourceViewController")]
	public class SelectDataSourceViewController : BaseViewController
	{
		private bool _showCurrent;

		#region Constructors

		public SelectDataSourceViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectDataSourceViewController(NSCoder coder) : base(coder)
		{
		}

		public SelectDataSourceViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public SelectDataSourceViewController(bool showCurrent = true) : base(nameof(SelectDataSourceViewController), NSBundle.MainBundle)
		{
			ShowCurrent = showCurrent;
		}

		#endregion

		[Export("showCurrent")]
		public bool ShowCurrent
		{
			get { return _showCurrent; }
			set
			{
				WillChangeValue("showCurrent");
				_showCurrent = value;
				DidChangeValue("showCurrent");
			}
		}

		public BaseConnectionDataSource[] DataSources { get; set; }

		public BaseConnectionDataSource DataSource { get; set; }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			DataSources = DataSourceManager.DataSources?.ToArray() ?? new BaseConnectionDataSource[0];
			if (DataSource == null && !ShowCurrent)
			{
				DataSource = DataSources.FirstOrDefault();
			}
		}
	}
}
