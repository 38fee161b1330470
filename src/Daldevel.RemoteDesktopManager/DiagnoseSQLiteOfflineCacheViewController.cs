/*
 * Hosts a dialog that runs diagnostics on a SQLite database: either the offline cache of a data
 * source, or the data source's own SQLite file when it is one. Each button handler resolves a
 * connection string through ConnectionString and does nothing when it is blank. Otherwise it
 * passes Output_Changed as the callback that appends progress text to Output, which raises
 * key-value change notifications so the bound output view refreshes. Cache and DataSource must be
 * set before the nib loads, because AwakeFromNib reads Cache for the title and immediately runs
 * the repair check.
 */
using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using Client.Controls;
using Core.Graphics;
using Foundation;
using System.Data.SQLite;
using Exception = System.Exception;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("DiagnoseSQLiteOfflineCacheViewController")]
	public class DiagnoseSQLiteOfflineCacheViewController : BaseViewController
	{
        private HeaderView _hvHeader;

        private NSScrollView _svOutput;

		private string _output;
        
        /// <summary>
        /// When true, the target is the offline cache for DataSource; when false, it is
        /// DataSource's own SQLite file.
        /// </summary>
        private bool _cache;

	    private BaseConnectionDataSource _dataSource;

        public DiagnoseSQLiteOfflineCacheViewController (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public DiagnoseSQLiteOfflineCacheViewController (NSCoder coder) : base(coder)
		{
		}

	    public DiagnoseSQLiteOfflineCacheViewController() : base("DiagnoseSQLiteOfflineCacheView", NSBundle.MainBundle)
	    {
	        
	    }

        [Outlet]
	    private HeaderView hvHeader
	    {
	        get => _hvHeader;
	        set => _hvHeader = value;
	    }

	    [Outlet]
	    private NSScrollView svOutput
	    {
	        get => _svOutput;
	        set => _svOutput = value;
	    }

	    [Action("butAnalyseClick:")]
	    private void butAnalyseClick(NSObject sender)
	    {
            if (string.IsNullOrWhiteSpace(ConnectionString))
                return;
	        
            SQLiteHelper.PerformCacheAnalysis(ConnectionString, Cache, Output_Changed);
        }

	    [Action("butClearOutputClick:")]
	    private void butClearOutputClick(NSObject sender)
	    {
            Output = string.Empty;
	    }

	    [Action("butDeleteClick:")]
	    private void butDeleteClick(NSObject sender)
	    {
	        if (string.IsNullOrWhiteSpace(ConnectionString))
	            return;
	        
            // Parsed only so the confirmation can show the database path from the Data Source key;
            // the delete itself is given DataSource, not this connection string.
            var connectionString = new SQLiteConnectionStringBuilder(ConnectionString);

            if (Kernel.UIService.ShowConfirmationMessage(string.Format(MsgResources.AreYouSureYouWantToDeleteTheCacheFile, connectionString.DataSource), false, System.Windows.Forms.MessageBoxIcon.Warning))
	            ActionManager.ClearOfflineCache(DataSource, Output_Changed);
	    }

	    [Action("butRepairClick:")]
	    private void butRepairClick(NSObject sender)
	    {
	        if (string.IsNullOrWhiteSpace(ConnectionString))
	            return;

            SQLiteHelper.IntegrityCheckAndReindex(ConnectionString, Cache, Output_Changed);
	    }

	    [Action("butVaccuumClick:")]
	    private void butVaccuumClick(NSObject sender)
	    {
	        if (string.IsNullOrWhiteSpace(ConnectionString))
	            return;

	        // Unlike analysis and repair, the vacuum call is not given the Cache flag.
	        SQLiteHelper.Vacuum(ConnectionString, Output_Changed);
	    }

	    private void dispose()
	    {
	        if (hvHeader != null)
	        {
	            hvHeader.Dispose();
	            hvHeader = null;
	        }

            if (svOutput != null)
	        {
	            svOutput.Dispose();
	            svOutput = null;
	        }
	    }

        [Export("cache")]
        public bool Cache
        {
            get => _cache;
            set => _cache = value;
        }

        public BaseConnectionDataSource DataSource
        {
            get => _dataSource;
            set => _dataSource = value;
        }

        /// <summary>
        /// Exported so a binding can read it; it always reports false.
        /// </summary>
        [Export("editable")]
        public bool Editable => false;

        [Export("output")]
        public string Output
        {
            get => _output;
            set
            {
                WillChangeValue("output");
                _output = value;
                DidChangeValue("output");
            }
        }

	    public new DiagnoseSQLiteOfflineCacheView View => (DiagnoseSQLiteOfflineCacheView)base.View;

        private string ConnectionString
	    {
	        get
	        {
	            // Cache mode asks the offline service for DataSource's cache connection string.
	            // Otherwise only a SQLiteConnectionDataSource yields a string, and any other type
	            // returns null, which makes the analyse, delete, repair and vacuum handlers return
	            // early.
	            if (Cache)
	                return Kernel.OfflineService.ConnectionString(DataSource);

	            var sqLiteConnectionDataSource = DataSource as SQLiteConnectionDataSource;

	            if (sqLiteConnectionDataSource == null)
	                return null;

	            return sqLiteConnectionDataSource.ConnectionString;
	        }
	    }

        public override void AwakeFromNib()
	    {
	        base.AwakeFromNib();

	        hvHeader.Image = ImageResources.RibbonCleanUpLogsLarge;
	        hvHeader.Title = Cache ? UIResources.FrmDiagnoseSQLiteOfflineCache_WizardTitle : UIResources.FrmDiagnoseOfflineCache_WizardTitle_SQLite;
            
            if (DialogHost != null)
	        {
	            DialogHost.OKButton.Title = UIResources.butClose;
	            DialogHost.CancelButton.Hidden = true;
	        }
	        
	        // Runs the integrity check and reindex as soon as the view loads, so results start
	        // arriving without a click.
	        butRepairClick(null);
        }
	    
        private void Output_Changed(string message)
        {
            // Each message becomes its own line, e.g. "OK" then "Done" gives "OK\nDone\n" with
            // length 8. The zero-length range at that length then scrolls the text view to the
            // newest line.
            Output = Output + message + Environment.NewLine;

            var outputView = svOutput.DocumentView as RDMTextView;
            outputView?.ScrollRangeToVisible(new NSRange(Output.Length, 0));
        }

	}
}
