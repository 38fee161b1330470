/*
 * Creates or edits a play list. It builds a filtered tree of connections in a
 * SelectSessionViewController that is hosted inside the cvSessions outlet. It also keeps its own
 * ordered list of selected connections, which decides the item order and is what the order editor
 * receives. The Guid[] constructor starts an add and the model constructor starts an edit. On OK
 * the name and selection are checked, the play list is rebuilt from the ordered list and, unless
 * saving was turned off, saved. An edit that renames the play list deletes the list under its old
 * name. The exported properties raise WillChangeValue and DidChangeValue so that bound controls
 * follow them.
 */
using System;
using AppKit;
using Foundation;
using Client;
using System.Collections.Generic;
using System.Linq;
using Array = System.Array;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Properties;
using Action = System.Action;
using Console = System.Console;
using Tuple = System.Tuple;
using Image = System.Drawing.Image;

namespace Daldevel.RemoteDesktopManager
{
	#region Parent Classes
    [Register("PlayListEditorViewController")]
	public partial class PlayListEditorViewController : BaseViewController
	{
        #region Variables

        private NSView m_cvSessions;
        /// <summary>
        /// When false, OK only fills the model and nothing is saved, deleted or written to the
        /// options.
        /// </summary>
        private readonly bool m_saving;
        private ConnectionPlayListModel m_connectionPlayListModel;
        private NSImage m_image;
        private string m_imageName;
        /// <summary>
        /// The name the play list had when the editor opened. OK compares against it, ignoring
        /// case, to detect a rename.
        /// </summary>
        private string m_OldName;
        private SelectSessionViewController m_selectSessionViewController;
        private bool m_loading = false;
        private NSArray m_indexArray;
        private RDMImagePicker m_connectionImage;
        private bool m_add;

        private readonly ConnectionTreeViewModel m_treeViewModel = new ConnectionTreeViewModel(ConnectionTreeMode.SingleSelection);
        /// <summary>
        /// The selected connections in play-list order. OK writes the items in this order.
        /// </summary>
        private List<Connection> m_listSelectedConnections = new List<Connection>();

        private Guid[] m_selectedGuids;

        #endregion
        #region Constructors

        public PlayListEditorViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public PlayListEditorViewController (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// An add with no connections preselected.
		/// </summary>
		public PlayListEditorViewController() : this(new Guid[0])
        {
            
        }

        public PlayListEditorViewController(Guid[] selectedSessionIDs, bool saving = true) : base("PlayListEditorView", NSBundle.MainBundle)
        {
            SelectedSessionIDs = selectedSessionIDs;
            IsAdd = true;
            m_saving = saving;
        }

        public PlayListEditorViewController(ConnectionPlayListModel model, bool saving = true) : base("PlayListEditorView", NSBundle.MainBundle)
        {
            ConnectionPlayListModel = model;
            // Editing preselects the connections that are already in the play list.
            SelectedSessionIDs = ConnectionPlayListModel.ConnectionPlayList.ConnectionIDs;
            IsAdd = false;
            m_saving = saving;
        }

        #endregion

        #region View Binder

        [Outlet]
        NSView cvSessions { get { return m_cvSessions; } set { m_cvSessions = value; } }

        [Outlet]
        RDMImagePicker ipImage { get { return m_connectionImage; } set { m_connectionImage = value; } }

        [Action("butCollapseAll_Click:")]
        void CollapseAll(NSObject sender)
        {
            m_selectSessionViewController.CollapseAll();
        }

        [Action("butExpandAll_Click:")]
        void ExpandAll(NSObject sender)
        {
            m_selectSessionViewController.ExpandAll();
        }

        [Action("butOrder_Click:")]
        void ButOrder_Click(NSObject sender)
        {
            // Syncs the ordered list with the tree's current checks first, so the order editor
            // sees what is ticked now.
            RefreshSelectedRDMConnection();

            using (PlayListOrderEditorViewController ctrlOrderEditor = new PlayListOrderEditorViewController(this.m_listSelectedConnections))
            {
                if (DialogHelper.RunSheetForController(ctrlOrderEditor, View.Window) == System.Windows.Forms.DialogResult.OK)
                {
                    List<Guid> orderedGuids = new List<Guid>();

                    foreach (Connection connection in ctrlOrderEditor.Connections)
                    {
                        orderedGuids.Add(connection.ID);
                    }

                    // The reordered IDs replace the selector's selection IDs, and then the checks
                    // are cleared and the tree is rebuilt.
                    m_selectSessionViewController.SelectedConnectionGuids = orderedGuids.ToArray();
                    m_selectSessionViewController.UnselectAll();
                    m_selectSessionViewController.InitializeTree();
                }
            }
        }

        [Action("butSelectAll_Click:")]
        void SelectAll(NSObject sender)
        {
            m_selectSessionViewController.SelectAll();
        }

        [Action("butUnselectAll_Click:")]
        void UnselecAll(NSObject sender)
        {
            m_selectSessionViewController.UnselectAll();
        }

        void ReleaseDesignerOutlets()
		{
			if (cvSessions != null) {
				// Both outlets are disposed and nulled, so a second call finds them null and skips
				// them.
				cvSessions.Dispose ();
				cvSessions = null;
			}

			if (ipImage != null) {
				ipImage.Dispose ();
				ipImage = null;
			}

		}
        #endregion

        #region Private Methods  

        #region Private Methods  

        #region Binder properties
        [Export("arrangedObjects")]
        public TreeList ArrangedObjects
        {
            get { return (TreeList)m_treeViewModel.TreeView; }
        }
        [Export("model")]
        public ConnectionPlayListModel ConnectionPlayListModel
        {
            get { return m_connectionPlayListModel; }
            set
            {
                WillChangeValue("model");
                m_connectionPlayListModel = value;
                DidChangeValue("model");
            }
        }

        [Export("imageName")]
        public string ImageName
        {
            get { return m_imageName; }
            set
            {
                WillChangeValue("imageName");
                m_imageName = value;

                // A non-empty image name clears the stored image. From then on the getter loads
                // the named custom image instead.
                if (!string.IsNullOrEmpty(value))
                {
                    PlayListImage = null;
                }

                DidChangeValue("imageName");
            }
        }

        public bool Loading
        {
            get { return m_loading; }
            private set { m_loading = value; }
        }

        [Export("image")]
        public NSImage PlayListImage
        {
            get
            {
                // A named custom image takes priority over m_image, so the picker shows the named
                // image whenever a name is set.
                if (!string.IsNullOrEmpty(ImageName))
                {
                    return CustomImageManager.LoadCustomLargeImage(ImageName).ToNSImage();
                }

                return m_image;
            }
            set
            {
                WillChangeValue("image");
                m_image = value;
                DidChangeValue("image");
            }
        }
        #endregion

        [Export("selectionIndexPaths")]
        public NSArray SelectionIndexPaths
        {
            get { return m_indexArray; }
            set { m_indexArray = value; }
        }

        public new PlayListEditorView View { get { return (PlayListEditorView) base.View; } }

        private bool IsAdd
        {
            get { return m_add; }
            set { m_add = value; }
        }

        private Guid[] SelectedSessionIDs
        {
            get { return m_selectedGuids; }
            set { m_selectedGuids = value; }
        }
       

        public override void AwakeFromNib ()
		{
			// The tree is built from the filtered connection set before anything below uses
			// m_selectSessionViewController.
			m_selectSessionViewController = new SelectSessionViewController(GetAllConnections());

			if (ConnectionPlayListModel == null)
			{
				ConnectionPlayListModel = new ConnectionPlayListModel(new ConnectionPlayList());
                // A new play list starts with a WaitTime of 1000.
                ConnectionPlayListModel.WaitTime = 1000;
			}
			else
			{
				// The old name is recorded only in edit mode. The rename check in OnBeforeOKClick
				// reads it when saving an edit.
				m_OldName = ConnectionPlayListModel.Name;
			}

			if (ConnectionPlayListModel.Image == null)
			{
				// With no model image, the ribbon image is used. OK compares against this same
				// resource to decide whether to store an image on the model.
				PlayListImage = (NSImage)ImageResources.RibbonPlayListLarge;
			}
			else
			{
				PlayListImage = ConnectionPlayListModel.Image;
			}

			if (ipImage != null)
			{
				// Binds the picker's image to this controller's exported image key, so the picker
				// shows PlayListImage.
				ipImage.Bind("image", this, "image", ObjectHelper.NSDictionaryEmpty);
			}

			m_selectSessionViewController.SelectedConnectionGuids = SelectedSessionIDs;

			cvSessions.AddSubview(m_selectSessionViewController.View);

			// Seeds the ordered list from the preselected IDs, in their array order, before any
			// merge runs.
			foreach (Guid id in m_selectSessionViewController.SelectedConnectionGuids)
			{
				this.m_listSelectedConnections.Add(ConnectionManager.FindConnection(id, null));
			}

			base.AwakeFromNib();
        }

        public override bool OnBeforeOKClick()
        {
            // Validation failures show an error and return false before the base call is reached.
            if (string.IsNullOrEmpty(ConnectionPlayListModel.Name))
            {
                UIService.ShowErrorMessage(MsgResources.TheNameIsRequired);
                return false;
            }
            
            Connection[] selections = m_selectSessionViewController.SelectedConnections;
            
            if (selections.Length == 0)
            {
                UIService.ShowErrorMessage(MsgResources.NoSessionSelected);
                return false;
            }
            
            // Clearing before refilling means connections that were unchecked do not stay in the
            // play list.
            ConnectionPlayListModel.ConnectionPlayList.Clear();

            RefreshSelectedRDMConnection();

            foreach (Connection connection in this.m_listSelectedConnections)
            {
                ConnectionPlayListModel.ConnectionPlayList.Add(new ConnectionPlayListItem(connection.DataSourceID, connection.ID, connection.GroupMain));
            }

            // The image is copied to the model only when it is not the default ribbon image, so an
            // untouched image leaves the model's image as it was.
            if (!PlayListImage.Equals((NSImage)ImageResources.RibbonPlayListLarge))
            {
                ConnectionPlayListModel.Image = PlayListImage;
            }

            if(m_saving)
            {
                if (IsAdd)
                {
                    // An add is saved with the single-argument overload.
                    PlayList.SavePlayList(ConnectionPlayListModel.ConnectionPlayList);
                }
                else
                {
                    // The flag is true when the name is unchanged apart from case. For example,
                    // "Servers" to "SERVERS" passes true. "Servers" to "Prod" passes false, and
                    // after a successful save the "Servers" list is deleted. If "Servers" was the
                    // default play list, the default moves to "Prod".
                    if (PlayList.SavePlayList(ConnectionPlayListModel.ConnectionPlayList, m_connectionPlayListModel.Name.ToUpper() == m_OldName.ToUpper()))
                    {
                        if (ConnectionPlayListModel.Name.ToUpper() != m_OldName.ToUpper())
                        {
                            PlayListManager.DeletePlayList(m_OldName);
                            if (!string.IsNullOrEmpty(OptionManager.Options.DefaultPlayList) && OptionManager.Options.DefaultPlayList.ToUpper() == m_OldName.ToUpper())
                                PlayListManager.SetPlayListToDefault(ConnectionPlayListModel.Name);
                        }

                        // In edit mode, the last-opened name and the options are saved only after
                        // SavePlayList reports success.
                        OptionManager.Options.LastOpenedPlayList = ConnectionPlayListModel.Name;
                        OptionManager.SaveOptions();
                    }

                }
            }

            return base.OnBeforeOKClick();
        }

        protected override void Initialize()
        {
            // The selection index paths start as an empty array before the base initialization
            // runs.
            SelectionIndexPaths = new NSArray();
            base.Initialize();
        }

        #endregion

         #endregion

        #region Connection Helper

        /// <summary>
        /// Lists the connections that can be picked. Macros, application tools, groups and
        /// session-script tools are skipped. Each remaining connection is cloned, and the clone's
        /// children are replaced by session-type children only.
        /// </summary>
        private static Connection[] GetAllConnections()
        {
            List<Connection> connections = new List<Connection>();

            foreach (Connection connection in ConnectionManager.Connections)
            {
                if (connection.ConnectionType == ConnectionType.Macro)
                {
                    continue;
                }
                
                if (ConnectionDefinitionManager.IsApplicationTool(connection))
                {
                    continue;
                }
                
                if (ConnectionDefinitionManager.IsGroupType(connection) || ConnectionDefinitionManager.IsSessionScriptToolType(connection))
                {
                    continue;
                }

                Connection connec = connection.Clone(true);
                connec.Children = GetChildren(connection);
                
                connections.Add(connec);
            }

            return connections.ToArray();
        }

        private static Connection[] GetChildren(Connection connection)
        {
            List<Connection> childrenConnections = new List<Connection>();
            
            foreach (Connection childrenConnection in connection.Children)
            {
                // Only session-type children are kept. Each kept child is added as a clone made
                // with Clone(true).
                if (ConnectionDefinitionManager.IsSessionType(childrenConnection))
                {
                    childrenConnections.Add(childrenConnection.Clone(true));
                }
            }

            return childrenConnections.ToArray();
        }

        #endregion

        private void RefreshSelectedRDMConnection()
        {
            Connection[] newConnections = m_selectSessionViewController.SelectedConnections;

            // An order-keeping merge. Entries no longer selected are dropped, and newly selected
            // ones are appended. For example, list [A,B,C] with selection [C,D,A]:
            // list.Except(selection) gives [B], list.Except([B]) gives [A,C], and D is then
            // appended to give [A,C,D]. Except also drops duplicates.
            this.m_listSelectedConnections = this.m_listSelectedConnections.Except(this.m_listSelectedConnections.Except(newConnections)).ToList();
            this.m_listSelectedConnections.AddRange(newConnections.Except(this.m_listSelectedConnections));
        }
    }
    #endregion
}
