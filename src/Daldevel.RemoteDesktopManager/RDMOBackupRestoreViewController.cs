using System;
using System.Globalization;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOBackupRestoreViewController")]
	public class RDMOBackupRestoreViewController : BaseViewController
	{
		private readonly RDMOBackupHistory _backupHistory;
		private bool _restoreToNewDataSource;
		private string _newDataSourceName = string.Empty;

		#region Constructors

		public RDMOBackupRestoreViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOBackupRestoreViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMOBackupRestoreViewController(RDMOBackupHistory backupHistory) : base(nameof(RDMOBackupRestoreViewController), NSBundle.MainBundle)
		{
			_backupHistory = backupHistory;
			if (backupHistory != null)
			{
				_newDataSourceName = backupHistory.DataSourceName;
			}
		}

		#endregion

		#region Properties

		public RDMOBackupHistory BackupHistory
		{
			get { return _backupHistory; }
		}

		/// <summary>The backup being restored, as the dialog shows it.</summary>
		[Export("backupDescription")]
		public string BackupDescription
		{
			get
			{
				return _backupHistory == null
					? string.Empty
					: string.Format(CultureInfo.CurrentCulture, "{0:g} - {1} ({2})", _backupHistory.Date, _backupHistory.DataSourceName, _backupHistory.EntryCount);
			}
		}

		/// <summary>The entries go into a new data source instead of the current one.</summary>
		[Export("restoreToNewDataSource")]
		public bool RestoreToNewDataSource
		{
			get { return _restoreToNewDataSource; }
			set
			{
				WillChangeValue("restoreToNewDataSource");
				_restoreToNewDataSource = value;
				DidChangeValue("restoreToNewDataSource");
			}
		}

		/// <summary>The name of the new data source.</summary>
		[Export("newDataSourceName")]
		public string NewDataSourceName
		{
			get { return _newDataSourceName; }
			set
			{
				WillChangeValue("newDataSourceName");
				_newDataSourceName = value ?? string.Empty;
				DidChangeValue("newDataSourceName");
			}
		}

		#endregion

		#region Methods

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			if (_backupHistory == null)
			{
				DialogHelper.ShowError(MsgResources.PleaseSelectABackup);
				return false;
			}

			var historyId = _backupHistory.ID.ToString(CultureInfo.InvariantCulture);

			if (RestoreToNewDataSource)
			{
				if (string.IsNullOrWhiteSpace(NewDataSourceName))
				{
					DialogHelper.ShowError(MsgResources.TheNameOfTheNewDataSourceIsRequired);
					return false;
				}

				return BackupManager.RestoreToNewDatasource(_backupHistory.DataSourceName, historyId, NewDataSourceName.Trim());
			}

			if (DialogHelper.ShowConfirmMessage(MsgResources.TheEntriesOfTheBackupWillBeRestoredInTheCurrentDataSourceDoYouWantToContinue) != System.Windows.Forms.DialogResult.OK)
			{
				return false;
			}

			return BackupManager.Restore(historyId);
		}

		#endregion
	}
}
