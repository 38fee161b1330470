/*
 * Shows report categories in an outline view and report types in a collection view, and lets the
 * user pick types valid for the chosen category. AwakeFromNib loads the type list view model,
 * fills both models, observes the categories' selectionIndexPaths and schedules initializeTree for
 * a later run-loop pass. Each category selection change makes ObserveValue rearrange the nested
 * array controller, whose ArrangeObjects keeps only items that CanDisplay accepts for the selected
 * category. CurrentReport gathers descriptors from the selected types, and a double-click on a
 * type clicks the dialog host's OK button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;
using ObjCRuntime;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Implements generic ui for selecting a report from a treeview and a collection view.
    /// </summary>
    [Register("ReportListViewController")]
    public class ReportListViewController : Client.BaseViewController
    {
		/// <summary>
		/// Array controller that filters the type nodes by the selected category; Container must be
		/// set before any arrangement, because ArrangeObjects reads through it without a null
		/// check.
		/// </summary>
		[Register("ReportTypesArrayController")]
		private class ReportTypesArrayController : NSArrayController
		{
			private ReportListViewController _container;

			public ReportTypesArrayController(IntPtr handle) : base(handle)
			{
			}

			internal ReportListViewController Container
			{
				set { _container = value; }
				get { return _container; }
			}

			public override NSObject[] ArrangeObjects(NSObject[] objects)
			{
				var tmp = new List<BindingNode>();

				// The categories model's selected object is cast to TreeNode; a null result means
				// no category is selected.
				var selectedNode = (TreeNode) _container.CategoriesModel.SelectedObject;

				Client.ReportItem selectedItem;
				if (selectedNode == null)
				{
					// With no category selected an empty array is arranged, so the collection view
					// shows no types.
					return base.ArrangeObjects(tmp.ToArray());
				}
				else
				{
					selectedItem = selectedNode.GetContentObject<Client.ReportItem>();
				}

				foreach (BindingNode node in objects)
				{
					var item = node.GetContentObject<Client.ReportItem>();
					// Each node is kept only when the view model accepts its ReportItem under the
					// selected category's ReportItem, in the incoming order.
					if (_container._types.CanDisplay(item, selectedItem))
					{
						tmp.Add(node);
					}
				}

				return base.ArrangeObjects(tmp.ToArray());
			}
		}

        #region Private Fields

        private ReportTypesArrayController _acTypes;
	    private Client.SimpleCollectionView _cvTypes;
	    private NSOutlineView _ovCategories;
	    private NSTreeController _tcCategories;

	    private string _type;
	    private readonly SimpleTreeModel _categoriesModel = new SimpleTreeModel();
	    private readonly Client.ReportItemTypeListViewModel _types = new Client.ReportItemTypeListViewModel ();
		private readonly BaseArrayModel _typesModel = new SimpleArrayModel();
		private bool _observingCategories;

        #endregion

        #region Constructors

        // Called when created from unmanaged code
        public ReportListViewController(IntPtr handle) : base(handle)
        {
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ReportListViewController(NSCoder coder) : base(coder)
        {
        }

        // Call to load from the XIB/NIB file
        public ReportListViewController() : base("ReportListView", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// Sets only the type string and does not name the ReportListView nib as the parameterless
        /// constructor does.
        /// </summary>
        public ReportListViewController(string type)
        {
            _type = type;
        }

        #endregion

        #region Outlets

        [Outlet]
	    private ReportTypesArrayController acTypes
	    {
	        get { return _acTypes; }
	        set { _acTypes = value; }
	    }
	    [Outlet]
	    private Client.SimpleCollectionView cvTypes
	    {
            get { return _cvTypes; }
	        set { _cvTypes = value; }
	    }
	    [Outlet]
	    private NSOutlineView ovCategories
	    {
	        get { return _ovCategories; }
	        set { _ovCategories = value; }
	    }
	    [Outlet]
	    private NSTreeController tcCategories
	    {
	        get { return _tcCategories; }
	        set { _tcCategories = value; }
	    }
        #endregion

        #region Private Methods

        /// <summary>
        /// Disposes each outlet that is still set and clears its field, so a second call finds
        /// nulls and does nothing.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_acTypes != null)
            {
                _acTypes.Dispose();
                _acTypes = null;
            }
            if (_cvTypes != null)
            {
                _cvTypes.Dispose();
                _cvTypes = null;
            }
            if (_ovCategories != null)
            {
                _ovCategories.Dispose();
                _ovCategories = null;
            }
            if (_tcCategories != null)
            {
                _tcCategories.Dispose();
                _tcCategories = null;
            }
        }

        #endregion

        #region Public Methods

        //strongly typed view accessor
        public new ReportListView View
        {
            get { return (ReportListView) base.View; }
        }

	    [Export("typesModel")]
		public BaseArrayModel TypesModel
		{
			get
			{
				return _typesModel;
			}
		}

		[Export("categoriesModel")]
		public SimpleTreeModel CategoriesModel
		{
			get
			{
				return _categoriesModel;
			}
		}

		public ReportDescriptor[] CurrentReport
		{
			get
			{
				// With nothing selected an empty array is returned instead of null.
				if (!acTypes.SelectedObjects.Any())
				{
					return new ReportDescriptor[0];
				}

				var reportDescriptors = new List<ReportDescriptor>();
				foreach (var obj in acTypes.SelectedObjects)
				{
					var r = ((BindingNode) obj).GetContentObject<Client.ReportItem>();
					// Selected nodes without a ReportItem or without a descriptor are skipped, so
					// the result can be shorter than the selection.
					if (r != null && r.ReportDescriptor != null)
					{
						reportDescriptors.Add(r.ReportDescriptor);
					}
				}

				return reportDescriptors.ToArray();
			}
		}

	    public override void AwakeFromNib()
	    {
	        // Load runs first because the images, categories and types read below come from it.
	        _types.Load();

	        // Set before the models are filled, since arranging calls back into ArrangeObjects,
	        // which reads the container.
	        acTypes.Container = this;
            cvTypes.Images = _types.TypeImages;
	        ovCategories.Delegate = new ImageListOutlineViewDelegate(_types.CategoryImages);
	        cvTypes.OnDoubleClick += (sender, e) =>
	        {
	            DoubleClickRow();
            };

            CategoriesModel.InsertObjects(_types.Categories.ToArray());

		    var types = _types.Types.ToArray();
            // Types are sorted by their Text, with the Compare result cast to int to serve as the
            // comparison.
            Array.Sort(types, (n1, n2) => (int) n1.Text.Compare(n2.Text));

			TypesModel.InsertObjects(types);
            // The flag set next records this registration so Dispose removes the observer only
            // when it was added.
            CategoriesModel.AddObserver (this, (NSString)"selectionIndexPaths", 0, IntPtr.Zero);
            _observingCategories = true;

            base.AwakeFromNib();

			// A zero delay still defers initializeTree to a later run-loop pass, after nib loading
			// finishes.
			PerformSelector(new Selector("initializeTree"), null, 0);
		}

		protected override void Dispose(bool disposing)
		{
			// Observer removal happens only on explicit disposal and only once, because the flag
			// is cleared after removal.
			if (disposing && _observingCategories)
			{
				CategoriesModel.RemoveObserver (this, "selectionIndexPaths", IntPtr.Zero);
				_observingCategories = false;
			}

			base.Dispose(disposing);
		}

        [Export("initializeTree")]
        public void InitializeTree()
        {
            ovCategories.ExpandAll();

            // After expanding, the first row is selected only when the tree has more than one row.
            if (ovCategories.RowCount > 1)
            {
                ovCategories.SelectRow(0, false);
            }
        }

        public override void ObserveValue (NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            if (ofObject == CategoriesModel)
            {
                if (keyPath == "selectionIndexPaths")
                {
                    // Rearranging reruns ArrangeObjects, so the visible types follow the new
                    // category.
                    acTypes.RearrangeObjects ();

					// When the outline has lost its selection, the first row is selected again.
					if (ovCategories.SelectedRow == -1)
					{
						ovCategories.SelectRow(0, false);
					}
					// The first filtered type becomes the selection after every category change.
					acTypes.SelectionIndex = 0u;
                }
            }
        }

	    #endregion

		#region Events Handler

		/// <summary>
		/// Outline delegate whose cells bind their text to the item's text and their image to its
		/// imageIndex, turned into an image by the image list transformer.
		/// </summary>
		private class ImageListOutlineViewDelegate : NSOutlineViewDelegate
		{
			private readonly ImageListIndexToImageTransformer _imageListTransformer;

			public ImageListOutlineViewDelegate(ImageList imageList)
			{
				_imageListTransformer = new ImageListIndexToImageTransformer(imageList);
			}

	        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
	        {
		        // The cell comes from the outline view's "categoryCell" view, so that identifier
		        // must exist there.
		        var result = (NSTableCellView) outlineView.MakeView("categoryCell", this);
		        result.TextField.Bind((NSString) "value", item, "text", ObjectHelper.NSDictionaryEmpty);
		        result.ImageView.Bind((NSString) "value", item, "imageIndex",
		            NSDictionary.FromObjectAndKey(_imageListTransformer, Client.AppkitConstants.NSValueTransformerBindingOption));
		        return result;
	        }
        }

        /// <summary>
        /// Double-clicking a type confirms the dialog as if OK had been clicked.
        /// </summary>
        private void DoubleClickRow()
        {
            DialogHost.OKButton.PerformClick(this);
        }

		#endregion
	}
}
