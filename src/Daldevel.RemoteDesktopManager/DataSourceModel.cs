/*
 * An array model that lists the configured data sources, sorted by display text, and keeps track
 * of which one is selected. Load rebuilds the list and picks which entry to select. The
 * selection-change override then makes the selected source the active one in ConnectionManager and
 * refreshes the main form's control states. A loading flag and a set-in-progress flag stop that
 * override from reacting to list rebuilding or to its own selection writes.
 */
using System;
using Foundation;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register("DataSourceModel")]
	public class DataSourceModel : SimpleArrayModel
	{
		#region Fields

		/// <summary>
		/// True while Load inserts objects, so SelectionIndexDidChange ignores the changes made
		/// during a rebuild.
		/// </summary>
		private bool _isLoading;

		private int _selectionIndex;
		/// <summary>
		/// Set while the SelectionIndex setter writes SelectionIndexes, so SelectionIndexDidChange
		/// does not call the setter again.
		/// </summary>
		private bool _isSetSelectionIndex;

		#endregion

		#region Constructors

		public DataSourceModel()
		{
		}

		#endregion

		public new BaseConnectionDataSourceModel SelectedObject
		{
			get
			{
				return (BaseConnectionDataSourceModel)base.SelectedObject;
			}
		}

		public event EventHandler DataLoaded;

		[Export("selectionIndex")]
		public int SelectionIndex
		{
			get => _selectionIndex;
			set
			{
				WillChangeValue("selectionIndex");
				_selectionIndex = value;
				_isSetSelectionIndex = true;
				SelectionIndexes = NSIndexSet.FromIndex(value);
				_isSetSelectionIndex = false;
				DidChangeValue("selectionIndex");
			}
		}

		public void Load()
		{
			// The ID of the current selection is remembered before the list is cleared, so the
			// same source can be reselected after the rebuild.
			Guid? lastID = null;
			if (SelectedObject != null)
				lastID = SelectedObject.DataSource.ID;

			RemoveAllObjects();

			_isLoading = true;

			BaseConnectionDataSource[] dataSources = OptionManager.Options.DataSourceList.ToArray();
			// Sorting is case-insensitive: "alpha", "Beta" and "gamma" keep that order.
			Array.Sort(dataSources, new Comparison<BaseConnectionDataSource>((x, y) =>
			{
				return string.Compare(x.DisplayText, y.DisplayText, StringComparison.OrdinalIgnoreCase);
			}));

			for (int i = 0; i < dataSources.Length; i++)
			{
				BaseConnectionDataSource source = dataSources[i];

				// Selection rules: a match on the previous ID wins. With no previous selection,
				// the default source is used when no auto-open ID is set. A source whose ID equals
				// the auto-open ID replaces either of these. For example, with no previous
				// selection, no auto-open ID and a default at sorted position 2, index 2 is
				// selected. If nothing matches, _selectionIndex keeps its earlier value.
				if (lastID == source.ID)
					_selectionIndex = i;
				else
				{
					if (lastID == null)
					{
						if (source.IsDefault && UIApplication.AutoOpenDataSourceID == Guid.Empty)
						{
							lastID = source.ID;
							_selectionIndex = i;
						}
					}
					if (source.ID == UIApplication.AutoOpenDataSourceID)
					{
						lastID = source.ID;
						_selectionIndex = i;
					}
				}

				InsertObject(new BaseConnectionDataSourceModel(source));
			}

			if (DataLoaded != null)
				DataLoaded(this, EventArgs.Empty);

			_isLoading = false;

			// Applied after _isLoading is cleared, so this write does go through
			// SelectionIndexDidChange and activates the chosen source.
			SelectionIndexes = NSIndexSet.FromIndex(_selectionIndex);
		}

		protected override void SelectionIndexDidChange()
		{
			try
			{
				if (!_isLoading)
				{
					if (SelectedObject != null)
					{
						if (!Kernel.DataSourceService.DisableDataSourceChanged)
						{
							// Keeps SelectionIndex in step when the change comes from the UI
							// rather than from the setter.
							if (!_isSetSelectionIndex)
								SelectionIndex = (int)SelectionIndexes.FirstIndex;

							ConnectionManager.ClearLoadedDataSource();

							ConnectionManager.DataSource = SelectedObject.DataSource;

							if (UIApplication.MainForm != null && UIApplication.AllPhasesInitialized)
								((IMainForm)UIApplication.MainForm).SetControlStates();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are only logged at debug level, so the base SelectionIndexDidChange
				// below still runs.
				Kernel.LogService.LogDebug(ex);
			}

			base.SelectionIndexDidChange();
		}
	}
}
