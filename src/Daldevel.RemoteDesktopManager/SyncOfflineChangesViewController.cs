/*
 * Shows a list of offline connection changes, each set against its live counterpart, and lets the
 * user accept or reject them one at a time or all together, or compare the XML of the two
 * versions. The constructor sets a default Accept value for each change, counts changes by kind,
 * and fills both a DataTable and the SimpleArrayModel that the table view is bound to.
 * AwakeFromNib binds the columns to the array controller and starts observing the model's
 * selection. Each selection change recomputes CanCompare, which drives the hidden state of the
 * extra dialog text field. Dispose removes that observer again.
 */
namespace Daldevel.RemoteDesktopManager
{	
	using System;
	using System.Collections.Generic;
	using AppKit;
	using Client;
	using Client.Scaffolds;	
	using Core;
	using Core.Graphics;
	using Foundation;
	using Daldevel.RemoteDesktopManager.Business;
	using Daldevel.RemoteDesktopManager.Managers;
	using Daldevel.RemoteDesktopManager.Properties;
	using Daldevel.Utils;

	[Register("SyncOfflineChangesViewController")]
	public class SyncOfflineChangesViewController : BaseViewController
	{
		private const string per_Filter_GroupControl = "listModel";

		private readonly SimpleArrayModel _simpleArrayModel = new SimpleArrayModel();

		private readonly List<OfflineChange> _changes;
		private readonly DataTable _dataTable;

		/// <summary>
		/// Each DataPropertyName must match a property exposed by OfflineChangeModel, because
		/// BindColumn binds these columns through acList.
		/// </summary>
		private readonly ColumnBinding[] _columns =
		{
			new ColumnBinding { Name = "Result", HeaderText = "Result", DataPropertyName = "result", Width = 80f },
			new ColumnBinding { Name = "Action", HeaderText = "Action", DataPropertyName = "action", Width = 80f },
			new ColumnBinding { Name = "Name", HeaderText = UIResources.gbName, DataPropertyName = "name", Width = 200f },
			new ColumnBinding { Name = "Group", HeaderText = UIResources.gbFolder, DataPropertyName = "group", Width = 150f },
			new ColumnBinding { Name = "Host", HeaderText = UIResources.lblHost, DataPropertyName = "host", Width = 150f }
		};
		
		private readonly NSTextField _nsGeneric = new NSTextField();

		private NSArrayController _arrayController;

		private HeaderView _HeaderView;

		private NSTableView _tableView;

		private bool _canCompare;

		/// <summary>
		/// These counts are set once in the constructor and are read only by ParseResult.
		/// </summary>
		private readonly int _uploadCount;
		private readonly int _conflicCount;
		private readonly int _editCount;
		private readonly int _deleteCount;
		private bool _showGoOffline;

		public SyncOfflineChangesViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SyncOfflineChangesViewController(NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Used for code-created instances. It is the only constructor that fills _changes,
		/// _dataTable and the model list, so the button handlers rely on this path.
		/// </summary>
		public SyncOfflineChangesViewController(List<OfflineChange> changes) : base(SyncOfflineChangesView.IdName, NSBundle.MainBundle)
		{
			_changes = changes;

			_dataTable = new DataTable();
			_dataTable.Columns.Add(new DataColumn("Offline"));
			_dataTable.Columns.Add(new DataColumn("Live"));
			_dataTable.Columns.Add(new DataColumn("Action"));
			_dataTable.Columns.Add(new DataColumn("Name"));
			_dataTable.Columns.Add(new DataColumn("Group"));
			_dataTable.Columns.Add(new DataColumn("Host"));

			// A change is accepted by default when it is an add, when its live and offline XML are
			// equal, or when it is a delete with no live copy. A live copy with different XML sets
			// Accept to false. In any other case Accept keeps its incoming value.
			foreach (var change in _changes)
			{
				if (change.Offline.OfflineAction == OfflineAction.Add)
				{
					change.Accept = true;
				}
				else if (change.Live != null)
				{
					change.Accept = change.LiveXml == change.OfflineXml;
				}
				else if (change.Offline.OfflineAction == OfflineAction.Delete)
				{
					change.Accept = true;
				}


				// Only a change still at null after the rules above counts as a conflict. The
				// count must be taken before the null is replaced below.
				switch (change.Accept)
				{
					case null:
						_conflicCount++;
						break;
				}
				
				
				switch (change.Offline.OfflineAction)
				{
					case OfflineAction.Add:
						_uploadCount++;
						break;
					case OfflineAction.Edit:
						_editCount++;
						break;
					case OfflineAction.Delete:
						_deleteCount++;
						break;
				}

				// Unresolved changes default to accepted, so the conflict count is the only place
				// they remain visible.
				if (change.Accept == null)
				{
					change.Accept = true;
				}


				// The text comes from the Accept value after defaulting. A difference between live
				// and offline XML therefore shows "Reject", and a conflict shows "Update".
				var result = "Update";
				if (change.Accept == false)
				{
					result = "Reject";
				}
				

				// The row values are positional: the change object goes in the "Offline" column
				// and the result text in the "Live" column.
				_dataTable.Rows.Add(change, result, change.Offline.OfflineAction.ToString(), change.Offline.Name, change.Offline.Group, change.Offline.Host);			
				var _offlineChangeModel = new OfflineChangeModel(change);
				ConnectionSyncModelList.InsertObject(_offlineChangeModel); 
			}
		}

		[Outlet]
		private NSArrayController acList
		{
			get { return _arrayController; }
			set { _arrayController = value; }
		}

		[Outlet]
		private HeaderView hvHeaderView
		{
			get { return _HeaderView; }
			set { _HeaderView = value; }
		}

		[Outlet]
		private NSTableView tvList
		{
			get { return _tableView; }
			set { _tableView = value; }
		}

		[Action("butAccept_Click:")]
		private void ButtonAcceptOnClick(NSObject sender)
		{
			var model = ConnectionSyncModelList.SelectedObject as OfflineChangeModel;

		    if (model == null)
		        return;
		    model.Accept = true;
			tvList.ReloadData();
		}

		/// <summary>
		/// This loop sets Accept on the raw OfflineChange objects, not on the OfflineChangeModel
		/// wrappers. The reload lets the table show the new values.
		/// </summary>
		[Action("butAcceptAll_Click:")]
		private void ButtonSelectAllOnClick(NSObject sender)
		{
			foreach (var change in _changes)
			{
				change.Accept = true;
			}

			tvList.ReloadData();
		}

		[Action("butCompare_Click:")]
		private void ButtonConfirmReuseOnClick(NSObject sender)
		{
			var model = ConnectionSyncModelList.SelectedObject as OfflineChangeModel;
			if (model == null)
			{
				return;
			}

			var offline = model.OfflineXml;
			var live = model.LiveXml;

			// When offline and live are the same, the original XML takes the live side, so the
			// diff shows the offline edits against the starting version.
			if (offline == live)
			{
				live = model.OriginalXml;
			}

			var offlineName = model.OfflineName;

			// A known update time is added on a second line. For example, a name of "Srv" becomes
			// "Srv", then a line break, then the formatted time followed by the offline label.
			if (model.OfflineUpdateTime != null)
			{
				offlineName = String.Format("{0}\r\n{1} {2}", offlineName, model.OfflineUpdateTime.Value.ToString(FormatManager.GetDateTimeFormat()), UIResources.lblOffline);
			}
			
			var liveName = model.LiveName;
			
			if (model.LiveUpdateTime != null)
			{
				liveName = String.Format("{0}\r\n{1} {2}", liveName, model.LiveUpdateTime.Value.ToString(FormatManager.GetDateTimeFormat()), UIResources.lblLive);
			}

			var html = DiffPlexHelper.GenerateDiffHtml(liveName, live, offlineName, offline, ManifestManager.GetText("GeneratedCSS"));
			Kernel.UIService.ShowCompareView(html);
		}

		[Action("butReject_Click:")]
		private void ButtonReuseOnClick(NSObject sender)
		{
			var model = ConnectionSyncModelList.SelectedObject as OfflineChangeModel;

		    if (model == null)
		        return;
		    model.Accept = false;
			tvList.ReloadData();
		}

		[Action("butRejectAll_Click:")]
		private void ButtonUnselectAllOnClick(NSObject sender)
		{
			foreach (var change in _changes)
			{
				change.Accept = false;
			}

			tvList.ReloadData();
		}

		/// <summary>
		/// Each outlet is disposed and then set to null, so a second call skips it.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (acList != null)
			{
				acList.Dispose();
				acList = null;
			}

			if (tvList != null)
			{
				tvList.Dispose();
				tvList = null;
			}

			if (hvHeaderView != null)
			{
				hvHeaderView.Dispose();
				hvHeaderView = null;
			}
		}

		public override IEnumerable<NSControl> AdditionalDialogControls
		{
			get
			{
				return new[]
				{
					_nsGeneric
				};
			}
		}

		[Export("canCompare")]
		public bool CanCompare
		{
			get { return _canCompare; }
			// The change is raised by hand so that the binding on _nsGeneric's hidden state sees
			// the new value.
			set
			{
				WillChangeValue("canCompare");
				_canCompare = value;
				DidChangeValue("canCompare");
			}
		}

		[Export("connectionSyncModelList")]
		public SimpleArrayModel ConnectionSyncModelList
		{
			get
			{
				return _simpleArrayModel;
			}
		}

		[Export("parseResult")]
		public string ParseResult
		{
			get
			{
				// The format's arguments go in the order conflicts, adds, edits, deletes.
				return String.Format(MsgResources.ConflictXAddXEditXDeleteX, _conflicCount, _uploadCount, _editCount, _deleteCount);
			}
		}

		[Export("showGoOffline")]
		public bool ShowGoOffline
		{
			get { return _showGoOffline; }
			set { _showGoOffline = value; }
		}

		public new SyncOfflineChangesView View
		{
			get
			{
				return (SyncOfflineChangesView)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			hvHeaderView.Image = ImageResources.RibbonSyncOfflineLarge;
			hvHeaderView.Title = UIResources.FrmSyncOfflineChanges_WizardTitle;

			_nsGeneric.Editable = false;
			_nsGeneric.Selectable = false;
			_nsGeneric.DrawsBackground = false;
			_nsGeneric.Bordered = false;

			// The text field is hidden while CanCompare is true.
			_nsGeneric.Bind("hidden".ToNSString(), this, "canCompare", ObjectHelper.NSDictionaryEmpty);

			_columns.ForEach(binding => BindColumn(binding));

			tvList.AllowsMultipleSelection = false;

			if (DialogHost != null)
			{
				DialogHost.CancelButton.Hidden = false;
				// When ShowGoOffline is set, the cancel button is titled "Go Offline" instead of
				// "Cancel".
				DialogHost.CancelButton.Title = ShowGoOffline ? UIResources.butGoOffline : UIResources.butCancel;
			}

			// This observer must be matched by the RemoveObserver call in Dispose.
			ConnectionSyncModelList.AddObserver(this, "selectedObjects", NSKeyValueObservingOptions.New, IntPtr.Zero);

			var selected = ConnectionSyncModelList.SelectedObject as OfflineChangeModel;

			// The value is computed once here because the observer only reports later changes.
			// Comparing needs a live copy and a change that is not an add.
			CanCompare = selected != null && selected.LiveExists && selected.OfflineAction != OfflineAction.Add;
		}

		protected override void Dispose(bool disposing)
		{
			ConnectionSyncModelList.RemoveObserver(this, "selectedObjects", IntPtr.Zero);
			base.Dispose(disposing);
		}

		public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
			// Only selection changes on this controller's own model are handled here. Everything
			// else goes to the base class.
			if (keyPath == "selectedObjects" && ofObject == ConnectionSyncModelList)
			{
				var selected = ConnectionSyncModelList.SelectedObject as OfflineChangeModel;

				CanCompare = selected != null && selected.LiveExists && selected.OfflineAction != OfflineAction.Add;
			}
			else
			{
				base.ObserveValue(keyPath, ofObject, change, context);
			}
		}

		private void BindColumn(ColumnBinding binding)
		{
			ModelBinder.BindColumn(tvList, acList, binding);
		}
	}
}
