/*
 * Drives a dialog that checks stored connection entries. It loads the data source's raw diagnostic
 * table, decrypts each row's Data, deserializes it to a Connection and reserializes it, then
 * compares the length and the stored MetaData with freshly computed values. Analyze starts
 * DBRepairClean on a background thread, and that worker sends every UI change back to the main
 * thread through AddSearchResult, LogMessage and UpdateProgress. Each result row keeps its source
 * row index at position 4, which the double-click diff and the context menu use to reach the same
 * row of mvarEntries again. The Analyze button only reports, while the Optimize button and the
 * per-row menu item also save entries that changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Linq;

using Foundation;
using AppKit;
using ObjCRuntime;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

using Client;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	[Register("PackDataSourceViewController")]
	public partial class PackDataSourceViewController : BaseViewController
	{
		/// <summary>
		/// Hands the dialog host the two buttons built in Initialize; each read creates a new array
		/// around the same two instances.
		/// </summary>
		public override IEnumerable<NSControl> AdditionalDialogControls
		{
			get
			{
				return new NSButton[] { btnAnalyze, btnRepairPack };
			}
		}

		#region Private fields

		private readonly NSButton btnAnalyze = new NSButton();
		private readonly NSButton btnRepairPack = new NSButton();
		/// <summary>
		/// One entry per scanned connection, in table order: upper-case ID, name, checksum note or
		/// empty, space-saved text or empty, and the row index into mvarEntries as a string.
		/// </summary>
		private readonly List<List<string>> mvarSearchResults = new List<List<string>>();
		private readonly List<string> mvarOutputLog = new List<string>();
		/// <summary>
		/// Checked before each row; ResetTvLog clears it at the start of every run.
		/// </summary>
		private bool mvarCancelSearch;
		private int mvarSearchCount;
		private int mvarOptimizedCount;
		private DataTable mvarEntries;
		/// <summary>
		/// Row index of mvarEntries picked through the context menu, or -1 when none has been
		/// picked.
		/// </summary>
		private int mvarSelectedRow = -1;
		/// <summary>
		/// mvarOptimizedSpace sums characters saved and mvarOriginalSpace sums reserialized
		/// lengths; DoDoEvents shows the first as a percentage of the second.
		/// </summary>
		private int mvarOptimizedSpace;
		private int mvarOriginalSpace;
		private int mvarHashedCount;

		#endregion

		#region Constructors


		// Called when created from unmanaged code
		public PackDataSourceViewController(IntPtr handle)
			: base(handle)
		{
		}
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public PackDataSourceViewController(NSCoder coder)
			: base(coder)
		{
		}
		// Call to load from the XIB/NIB file
		public PackDataSourceViewController()
			: base("PackDataSourceView", NSBundle.MainBundle)
		{
		}

		#endregion

		#region Public members
		
		#region Overrides

        /// <summary>
        /// Wires both tables, the row context menu and double-click to this controller, then
        /// reduces the dialog to a single Close button and shows zeroed counters until the first
        /// scan.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.tvElementsLog.Delegate = new TvElementsLogDelegate(this);
            this.tvElementsLog.DataSource = new TvElementsLogDataSource(this);

            this.tvElements.Delegate = new TvElementsDelegate(this);
            this.tvElements.DataSource = new TvElementsDataSource(this);

            this.tvElements.Menu = this.menuTvElement;

            this.menuTvElement.Delegate = new MenuDelegate(this);
            
            this.tvElements.DoubleClick += tvElements_DoubleClick;

			DialogHost.CancelButton.Hidden = true;
			DialogHost.OKButton.Title = "Close";

			var zero = "0";
			this.lblProcessing.StringValue = $"{zero} {UIResources.lblOf} {zero}";
			this.lblSpaceSaved.StringValue = $"{StringUtils.FormatByteToString(0)}{zero} {UIResources.lblOf} {StringUtils.FormatByteToString(0)}";
        }

		/// <summary>
		/// Builds the two extra dialog buttons in code: Analyze starts a report-only scan and the
		/// Optimize button starts a repairing scan.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			this.btnAnalyze.Title = UIResources.butAnalyze;
			this.btnAnalyze.BezelStyle = NSBezelStyle.Rounded;
			this.btnAnalyze.Bordered = true;
			this.btnAnalyze.Font = NSFont.SystemFontOfSize(13);
			this.btnAnalyze.SetButtonType(NSButtonType.MomentaryPushIn);
			
			this.btnAnalyze.Activated += btnAnalyze_Click;

			this.btnRepairPack.Title = UIResources.butOptimize;
			this.btnRepairPack.BezelStyle = NSBezelStyle.Rounded;
			this.btnRepairPack.Bordered = true;
			this.btnRepairPack.Font = NSFont.SystemFontOfSize(13);
			this.btnRepairPack.SetButtonType(NSButtonType.MomentaryPushIn);
			
			this.btnRepairPack.Activated += btnRepairPack_Click;
		}

		#endregion

		#region Properties

		public PackDataSourceView View
		{
			get { return (PackDataSourceView)base.View; }
		}

		/// <summary>
		/// Read through ConnectionManager each time, so decrypts and saves use the data source that
		/// is current at that moment.
		/// </summary>
		protected BaseConnectionDataSource DataSource
		{
			get { return ConnectionManager.DataSource; }
		}

		#endregion

		#endregion

		#region Private members

		#region Invoked Methods

		/// <summary>
		/// Called from the worker thread; the list is changed only on the main thread, where the
		/// results table is then reloaded.
		/// </summary>
		private void AddSearchResult(List<string> mvResults)
		{
			BeginInvokeOnMainThread(() =>
			{
				this.mvarSearchResults.Add(mvResults);
				this.tvElements.ReloadData();
			});
		}

		/// <summary>
		/// Opens a compare view for one row. The left side is the decrypted text, or the stored
		/// MetaData when reset is true, and the right side is the metadata string computed from the
		/// deserialized connection. Shows nothing when the text does not deserialize.
		/// </summary>
		private void CheckData(int idx, bool reset)
		{
			var dr = this.mvarEntries.Rows[idx];
			string cypData = dr["Data"].ToString();
			string decryptedText = GetDecryptedData(dr, cypData);
			string diff = dr["MetaData"].ToString();
			Connection c = decryptedText.LoadObjectFromString<Connection>(false);

			//si c est vide error
			if (c == null)
				return;

			string metaDataString = RDMOBusinessHelper.GetMetaDataString(c);

			string diffText = DiffPlexHelper.GenerateDiffHtml("diff.html", reset ? diff : decryptedText, "Stored Text"
				, metaDataString, ManifestManager.GetText("Diff.html.css"));

			var result = Kernel.UIService.ShowCompareView(diffText);
		}

		/// <summary>
		/// Creates a provider per call and decrypts using the row's ID together with the current
		/// data source.
		/// </summary>
		private string GetDecryptedData(DataRow dr, string cypData)
		{
			BasicSecurityProvider provider = new BasicSecurityProvider();
			return provider.Decrypt(DataSource, (Guid)dr["ID"], cypData);
		}

		private DataTable GetDiagnosticData()
		{
			return this.DataSource.GetDiagnosticDataRAW();
		}

		/// <summary>
		/// Appends a line to the log table on the main thread, so the worker can call it directly.
		/// </summary>
		private void LogMessage(string message)
		{
			BeginInvokeOnMainThread(() =>
			{
				this.mvarOutputLog.Add(message);
				this.tvElementsLog.ReloadData();
			});
		}
		
		/// <summary>
		/// Records one row's saving on the main thread: a positive result counts the entry as
		/// optimized, and any result, 0 included, refreshes the labels. Results 300, 0 and 120 give
		/// two optimized entries and 420 saved.
		/// </summary>
		private void LogMessage(int result)
		{
			BeginInvokeOnMainThread(() =>
			{
				if (result > 0)
					this.mvarOptimizedCount++;

				this.mvarOptimizedSpace += result;

				DoDoEvents();
			});
		}

		/// <summary>
		/// Context-menu action: re-runs a repairing, non-full scan on only the row chosen in
		/// MenuWillOpen.
		/// </summary>
		private void tvElements_ItemClick(object sender, EventArgs e)
		{
			if (mvarSelectedRow != -1)
				Analyze(true, false, mvarSelectedRow);
		}

		/// <summary>
		/// Entry point for every scan. repair allows saving, fullScan suppresses the space
		/// comparison so no entry counts as optimized, and singularEntry limits the work to one row
		/// index.
		/// </summary>
		private void Analyze(bool repair, bool fullScan, int singularEntry = -1)
		{
			//Disable buttons
			this.btnAnalyze.Enabled = false;

			ResetTvLog();

			// The table is reloaded on each run, so the worker sees the data source as it is now.
			this.mvarEntries = GetDiagnosticData();

			//data prepared to be worked on.
			if (mvarEntries != null)
			{
				//if we select a singular entry.
				if (singularEntry != -1)
				{
					// Single-entry runs keep the current results table; only the full-scan branch
					// clears it first.
					Thread t = new Thread(() => DBRepairClean(mvarEntries, repair, fullScan, singularEntry));
					t.Start();
				}
				else
				{
					//clean log if we scan everything.
					mvarSearchResults.Clear();
					Thread t = new Thread(() => DBRepairClean(mvarEntries, repair, fullScan));
					t.Start();
				}

			}
			else
				LogMessage(UIResources.msgConnectionDataNoData);

			//Enable buttons
			this.btnAnalyze.Enabled = true;
		}

		/// <summary>
		/// Worker body, run off the main thread. Rows that fail to deserialize are skipped, and any
		/// exception is written to the console so one bad row does not end the scan.
		/// </summary>
		private void DBRepairClean(DataTable dt, bool repair, bool fullScan, int singularEntry = -1)
		{
			// Set before any progress call so the label's total matches the table size even in
			// single-entry mode.
			mvarSearchCount = dt.Rows.Count;

			//single entry.
			if (singularEntry != -1)
			{
				List<string> arrResults = new List<string>();
				// Shows the entry's 1-based position; row 4 of 10 shows 5 of 10.
				UpdateProgress(singularEntry + 1, mvarSearchCount);
				try
				{
					if (mvarCancelSearch)
					{
						LogMessage(UIResources.msgProcessCancelled);
						return;
					}
					var dr = dt.Rows[singularEntry];
					string cypData = dr["Data"].ToString();
					string diff = dr["MetaData"].ToString();
					// A null or empty SecurityGroupID becomes Guid.Empty; this group is written
					// onto the connection before any save.
					Guid GroupId = GetGuid(dr["SecurityGroupID"]);
					string decryptedText = GetDecryptedData(dr, cypData);
					var con = SerializationManager.LoadObjectFromString<Connection>(decryptedText, false);

					if (con == null)
						return;

					LogMessage(UIResources.msgConnectionData + con.Name + ", " + UIResources.lblId + ": " + con.ID + UIResources.msgLogTextElement);

					var saveJsonString = SerializationManager.SaveObjectToString(con);
					var metaDataString = RDMOBusinessHelper.GetMetaDataString(con);
					bool needUpdate = false;
					bool isOptimized = false;

					//did security checksum changed?
					if (diff != metaDataString)
					{
						needUpdate = true;
					}

					// Added for every deserialized row, optimized or not, so the percentage covers
					// the whole scan.
					this.mvarOriginalSpace = this.mvarOriginalSpace + saveJsonString.Length;

					//same data, not better to overwrite current format, or last save wasnt optimized and we reloaded RDM
					if ((decryptedText == saveJsonString || decryptedText.Length <= saveJsonString.Length) | fullScan)
					{
						// Reached when the stored text is no longer than the reserialized one, or
						// whenever fullScan is set; the non-short-circuit OR evaluates both sides.
						// A 0 result refreshes labels without counting the entry.
						arrResults.Add(String.Empty);
						LogMessage(0);
					}
					else
					{
						// Reached only when reserialization is shorter and fullScan is false:
						// stored 1200 characters reserialized to 900 saves 300, shown as 300 (25%)
						// by integer division.
						isOptimized = true;
						var spaceSaved = decryptedText.Length - saveJsonString.Length;
						var testSavedSpace = $"{spaceSaved} ({ spaceSaved * 100 / decryptedText.Length }%)";
						LogMessage(String.Format(UIResources.msgDatabaseDataTotalSize, testSavedSpace));
						LogMessage(spaceSaved);
					}
					// With fullScan set isOptimized stays false, so only a metadata mismatch can
					// lead to a save.
					if (repair && (isOptimized || needUpdate))
					{
						LogMessage(UIResources.msgProcessForcedConnectionSave);
						con.SecurityGroup = GroupId;
						DoUpdate(con);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e);
				}
				UpdateProgress(mvarSearchCount, mvarSearchCount);
			}
			//All database
			else
			{
				for (int i = 0; i < mvarSearchCount; i++)
				{
					// Filled in the order described on mvarSearchResults. Rows skipped or failing
					// before AddSearchResult leave no entry, so table positions and row indexes
					// can differ.
					List<string> arrResults = new List<string>();
					UpdateProgress(i + 1, mvarSearchCount);
					try
					{
						if (mvarCancelSearch)
						{
							LogMessage(UIResources.msgProcessCancelled);
							// Ends the whole scan, not only this row.
							return;
						}
						var dr = dt.Rows[i];
						string cypData = dr["Data"].ToString();
						string diff = dr["MetaData"].ToString();
						Guid GroupId = GetGuid(dr["SecurityGroupID"]);
						string decryptedText = GetDecryptedData(dr, cypData);
						var con = SerializationManager.LoadObjectFromString<Connection>(decryptedText, false);

						// Skipped rows add no result entry and nothing to the space totals.
						if (con == null)
							continue;

						LogMessage(UIResources.msgConnectionData + con.Name + ", " + UIResources.lblId + ": " + con.ID + UIResources.msgLogTextElement);

						var saveJsonString = SerializationManager.SaveObjectToString(con);
						var metaDataString = RDMOBusinessHelper.GetMetaDataString(con);
						string testSavedSpace = string.Empty;
						bool needUpdate = false;
						bool isOptimized = false;

						//new column
						arrResults.Add(con.ID.ToString().ToUpperInvariant());
						arrResults.Add(con.Name);

						//did security checksum changed?
						if (diff != metaDataString)
						{
							// Column 2 carries this note only when the stored MetaData no longer
							// matches the recomputed string.
							testSavedSpace = UIResources.msgLogTextConnectionSecurityChecksumChanged;
							needUpdate = true;
						}

						arrResults.Add(testSavedSpace);

						this.mvarOriginalSpace = this.mvarOriginalSpace + saveJsonString.Length;

						//same data, not better to overwrite current format, or last save wasnt optimized and we reloaded RDM
						if ((decryptedText == saveJsonString || decryptedText.Length <= saveJsonString.Length) | fullScan)
						{
							arrResults.Add(String.Empty);
							LogMessage(0);
						}
						else
						{
							isOptimized = true;
							var spaceSaved = decryptedText.Length - saveJsonString.Length;
							testSavedSpace = $"{spaceSaved} ({ spaceSaved * 100 / decryptedText.Length }%)";
							LogMessage(string.Format(UIResources.msgDatabaseDataTotalSize, testSavedSpace));
							arrResults.Add(testSavedSpace);
							LogMessage(spaceSaved);
						}

						// The index in dt, kept so later clicks find the same DataRow even when
						// earlier rows were skipped.
						arrResults.Add(i.ToString());
						// Queued before the save, so the row appears even when the save throws.
						AddSearchResult(arrResults);

						if (repair && (isOptimized || needUpdate))
						{
							LogMessage(UIResources.msgProcessForcedConnectionSave);
							con.SecurityGroup = GroupId;
							DoUpdate(con);
						}
					}
					catch (Exception e)
					{
						Console.WriteLine(e);
					}
					UpdateProgress(mvarSearchCount, mvarSearchCount);
				}
			}
		}

		/// <summary>
		/// A null value, or one whose text is empty (DBNull's text is empty), gives Guid.Empty, and
		/// a Guid is returned as is. Other text is parsed, and text that is not a GUID throws
		/// FormatException, which DBRepairClean's per-row catch absorbs.
		/// </summary>
		private Guid GetGuid(object id)
		{
			if (id == null)
			{
				return Guid.Empty;
			}

			if (id is Guid)
			{
				return (Guid)id;
			}

			string strVal = id.ToString();

			if (string.IsNullOrEmpty(strVal))
			{
				return Guid.Empty;
			}

			return new Guid(strVal);
		}

		/// <summary>
		/// Clears the log, cancel flag, progress bar and counters for a new run; mvarSearchResults
		/// is cleared separately, by Analyze, for full scans only.
		/// </summary>
		private void ResetTvLog()
		{
			this.mvarOutputLog.Clear();
			this.pbPackDataSource.DoubleValue = 0;

			this.mvarCancelSearch = false;

			this.mvarOptimizedSpace = 0;
			this.mvarOriginalSpace = 0;
			this.mvarOptimizedCount = 0;
			this.mvarSearchCount = 0;
		}

		private void DoUpdate(Connection con)
		{
			var test = this.DataSource.SaveConnection(con);
		}

		private void UpdateProgress()
		{
			BeginInvokeOnMainThread(DoDoEvents);
		}

		/// <summary>
		/// total becomes the bar's maximum, and currentProcess becomes both the bar value and the
		/// processed count that DoDoEvents shows.
		/// </summary>
		private void UpdateProgress(int currentProcess, int total)
		{
			BeginInvokeOnMainThread(() =>
			{
				this.pbPackDataSource.MaxValue = total;
				this.pbPackDataSource.DoubleValue = currentProcess;
				this.mvarHashedCount = currentProcess;
			});
		}

		/// <summary>
		/// ClickedRow is -1 when the double-click lands outside any row.
		/// </summary>
		private void ShowClickedEntryDiff()
		{
			var clickedRow = tvElements.ClickedRow;
			if (clickedRow == -1)
				return;

			// Holding Shift diffs the stored MetaData instead of the decrypted text.
			var diff = ((NSApplication.SharedApplication.CurrentEvent.ModifierFlags & NSEventModifierMask.ShiftKeyMask) ==
						NSEventModifierMask.ShiftKeyMask);

			// Position 4 maps the table row back to its index in mvarEntries.
			CheckData(int.Parse(mvarSearchResults[(int)clickedRow][4]), diff);
		}

		/// <summary>
		/// Refreshes the three counter labels from the fields; callers reach it on the main thread
		/// through BeginInvokeOnMainThread.
		/// </summary>
		private void DoDoEvents()
		{
			this.lblProcessing.StringValue = $"{mvarHashedCount} {UIResources.lblOf} {this.mvarSearchCount}";
			this.lblOptimizedEntries.StringValue = this.mvarOptimizedCount.ToString();

			string savedSpacePercent = string.Empty;

			// Avoids dividing by zero before any row is counted; 300 saved of 900 shows (33%).
			if (mvarOriginalSpace > 0)
				savedSpacePercent = $" ({this.mvarOptimizedSpace * 100 / mvarOriginalSpace}%)";

			this.lblSpaceSaved.StringValue = $"{StringUtils.FormatByteToString(this.mvarOptimizedSpace)}{savedSpacePercent} {UIResources.lblOf} {StringUtils.FormatByteToString(mvarOriginalSpace)}";
		}

        #endregion

        #region Event Handlers

        #region Overrides

        #endregion

        #region Menus

        /// <summary>
        /// Rebuilds the row context menu each time it opens, based on the row under the click.
        /// </summary>
        class MenuDelegate : NSMenuDelegate
		{
			private PackDataSourceViewController owner;

			public MenuDelegate(PackDataSourceViewController owner)
			{
				this.owner = owner;
			}

			public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
			{

			}

			public override void MenuWillOpen(NSMenu menu)
			{
				// Drops items from earlier openings; a click outside any row leaves the menu
				// empty.
				menu.RemoveAllItems();

				var clickedRow = owner.tvElements.ClickedRow;
				if (-1 != clickedRow)
				{
					string result = owner.mvarSearchResults[(int)owner.tvElements.ClickedRow][1];
					// Stores the row's mvarEntries index for tvElements_ItemClick; the item title
					// uses the connection name from position 1.
					owner.mvarSelectedRow = int.Parse(owner.mvarSearchResults[(int)clickedRow][4]);
					menu.AddItem(new NSMenuItem(UIResources.butOptimize +" "+result + " entry", owner.tvElements_ItemClick));
				}
			}
		}

		#endregion

		#region Search Table

		/// <summary>
		/// The row count comes straight from mvarSearchResults, so new rows show only after
		/// AddSearchResult reloads the table.
		/// </summary>
		class TvElementsDataSource : NSTableViewDataSource
		{
			private PackDataSourceViewController owner;

			public TvElementsDataSource(PackDataSourceViewController owner)
			{
				this.owner = owner;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return owner.mvarSearchResults.Count;
			}
		}

		class TvElementsDelegate : NSTableViewDelegate
		{
			private PackDataSourceViewController owner;

			public TvElementsDelegate(PackDataSourceViewController owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Fills a reused cell by column identifier from positions 0 to 3 of the row's result
			/// list; position 4 is never displayed.
			/// </summary>
			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var view = tableView.MakeView(tableColumn.Identifier, this) as NSTableCellView;

				//First row
				if (row == 0)
				{
					// Only the first row gets this text color.
					var col = NSColor.FromRgb(66, 134, 244);
					view.TextField.TextColor = col;
				}

				if (tableColumn.Identifier == "ID")
				{
					view.TextField.StringValue = (NSString)owner.mvarSearchResults[(int)row][0];
				}

				if (tableColumn.Identifier == "Name")
				{
					view.TextField.StringValue = (NSString)owner.mvarSearchResults[(int)row][1];
				}

				if (tableColumn.Identifier == "!EXPIDTABLE")
				{
					view.TextField.StringValue = (NSString)owner.mvarSearchResults[(int)row][2];
				}

				if (tableColumn.Identifier == UIResources.tpToolOpSate)
				{
					view.TextField.StringValue = (NSString)owner.mvarSearchResults[(int)row][3];
				}

				// Attaches the shared context menu to each cell, so a right-click on a cell opens
				// it too.
				view.Menu = owner.menuTvElement;

				return view;
			}
		}

		#endregion

		#region Log Table

		/// <summary>
		/// Backs the log table with mvarOutputLog, one line per table row.
		/// </summary>
		class TvElementsLogDataSource : NSTableViewDataSource
		{
			private PackDataSourceViewController owner;

			public TvElementsLogDataSource(PackDataSourceViewController owner)
			{
				this.owner = owner;
			}

			public override nint GetRowCount(NSTableView tableView)
			{
				return owner.mvarOutputLog.Count;
			}
		}

		class TvElementsLogDelegate : NSTableViewDelegate
		{
			private PackDataSourceViewController owner;

			public TvElementsLogDelegate(PackDataSourceViewController owner)
			{
				this.owner = owner;
			}

			public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var view = tableView.MakeView(tableColumn.Identifier, this) as NSTableCellView;

				// Only this column is filled; cells of any other column come back unfilled.
				if (tableColumn.Identifier == "EXPTABLEOutput")
				{
					view.TextField.StringValue = (NSString)owner.mvarOutputLog[(int)row];
				}

				return view;
			}
		}

        #endregion

        #region Buttons

        /// <summary>
        /// Report only: no saves, and fullScan keeps every entry out of the optimized count.
        /// </summary>
        void btnAnalyze_Click(object sender, EventArgs e)
		{
			Analyze(false, true);
		}

		/// <summary>
		/// Repairing scan over all rows: saves entries that reserialize shorter or whose metadata
		/// changed.
		/// </summary>
		void btnRepairPack_Click(object sender, EventArgs e)
		{
			Analyze(true, false);
		}

		void tvElements_DoubleClick(object sender, EventArgs e)
		{
			ShowClickedEntryDiff();
		}

        #endregion

        #endregion
    }
    #endregion
}
