using System;
using System.Linq;
using Client;
using Foundation;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	[Register("RDMOBackupHistoryViewController")]
	public class RDMOBackupHistoryViewController : BaseViewController
	{
		/// <summary>What the list is opened for: to look at the backups (and restore one), or to pick the one to restore.</summary>
		public enum BackupHistoryMode
		{
			Manage,
			Restore
		}

		private RDMOBackupHistory[] _backupHistories = new RDMOBackupHistory[0];
		private int _selectedIndex = -1;

		#region Constructors

		public RDMOBackupHistoryViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public RDMOBackupHistoryViewController(NSCoder coder) : base(coder)
		{
		}

		public RDMOBackupHistoryViewController() : base(nameof(RDMOBackupHistoryViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		#region Properties

		public new RDMOBackupHistoryView View => (RDMOBackupHistoryView)base.View;

		public BackupHistoryMode Mode { get; private set; }

		public string DataSourceName { get; private set; }

		/// <summary>The backups of the data source, newest first.</summary>
		public RDMOBackupHistory[] BackupHistories
		{
			get { return _backupHistories; }
			private set
			{
				WillChangeValue("backupHistories");
				_backupHistories = value ?? new RDMOBackupHistory[0];
				DidChangeValue("backupHistories");
			}
		}

		[Export("backupHistories")]
		public NSArray BackupHistoriesArray
		{
			get
			{
				return NSArray.FromStrings(_backupHistories.Select(h => string.Format("{0:g} - {1} ({2})", h.Date, h.DataSourceName, h.EntryCount)).ToArray());
			}
		}

		/// <summary>The row selected in the list, -1 when none.</summary>
		[Export("selectedIndex")]
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				WillChangeValue("selectedIndex");
				_selectedIndex = value;
				DidChangeValue("selectedIndex");

				if (SelectedBackupHistory != null)
				{
					LastSelectedBackupHistory = SelectedBackupHistory;
				}
			}
		}

		/// <summary>The backup selected now, null when none.</summary>
		public RDMOBackupHistory SelectedBackupHistory
		{
			get
			{
				return _selectedIndex >= 0 && _selectedIndex < _backupHistories.Length ? _backupHistories[_selectedIndex] : null;
			}
		}

		/// <summary>The last backup the user selected, kept when the selection is cleared.</summary>
		public RDMOBackupHistory LastSelectedBackupHistory { get; private set; }

		#endregion

		#region Methods

		/// <summary>Reads the backups of the data source named <paramref name="dataSourceName"/> from the cloud account.</summary>
		public void LoadBackupHistory(string dataSourceName, BackupHistoryMode mode)
		{
			Mode = mode;
			DataSourceName = dataSourceName;
			LastSelectedBackupHistory = null;

			var histories = RDMOManager.GetBackupHistory(dataSourceName) ?? new RDMOBackupHistory[0];
			BackupHistories = histories.OrderByDescending(h => h.Date).ToArray();
			SelectedIndex = BackupHistories.Length > 0 ? 0 : -1;
		}

		public override bool OnBeforeOKClick()
		{
			if (!base.OnBeforeOKClick())
			{
				return false;
			}

			var history = Mode == BackupHistoryMode.Restore ? SelectedBackupHistory : LastSelectedBackupHistory;
			if (history == null)
			{
				DialogHelper.ShowError(Properties.MsgResources.PleaseSelectABackup);
				return false;
			}

			return true;
		}

		#endregion
	}
}
