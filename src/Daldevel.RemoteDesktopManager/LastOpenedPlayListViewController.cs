/*
 * Shows a list of connections in a dialog, each wrapped in a model with a check flag, and turns
 * the checked ones into a new play list when OK is clicked. LoadConnections must run before OK,
 * because OnBeforeOKClick walks the list it builds. The list reaches the UI through the exported
 * listModel property, and each item's selected key backs its check state. The exported title names
 * the default play list when one is set.
 */
using System;
using AppKit;
using Foundation;
using Client;
using Array = System.Array;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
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
    [Register("LastOpenedPlayListViewController")]
	public class LastOpenedPlayListViewController : BaseViewController
	{
        #region Variables

        private ConnectionPlayList m_selectedConnectionPlayList;
        private NSMutableArray m_connectionsList;

        #endregion

        #region Contructors

        public LastOpenedPlayListViewController (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public LastOpenedPlayListViewController (NSCoder coder) : base (coder)
		{
		}
		
		public LastOpenedPlayListViewController() : base("LastOpenedPlayListView", NSBundle.MainBundle)
		{
		}

		#endregion

        void ReleaseDesignerOutlets()
        {
        }

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// The dialog's OK button is relabelled from the resources so it reads as an open
			// action for this view.
			DialogHost.OKButton.Title = UIResources.butOpen;


		}
        
        public void LoadConnections(Connection[] connections)
        {
            // Each call replaces the list rather than appending to it, so a second load drops
            // every earlier item and its check state.
            m_connectionsList = new NSMutableArray();
            
            foreach (Connection connection in connections)
            {
                m_connectionsList.Add(new SelectedConnectionModel(connection));
            }
        }

        public override bool OnBeforeOKClick()
        {
            // A new play list is built on each OK click, so repeated clicks never stack items from
            // an earlier attempt.
            SelectedConnectionPlayList = new ConnectionPlayList();
            
            // The index is nuint because NSMutableArray counts and indexes with native unsigned
            // integers.
            for (nuint i = 0; i < ConnectionsList.Count; i++)
            {
                SelectedConnectionModel connectionModel = ConnectionsList.GetItem<SelectedConnectionModel>(i);

                if (connectionModel.Selected)
                {
                    // Each item keeps the data source, the connection ID and the main group, and
                    // items follow the list order.
                    SelectedConnectionPlayList.Add(new ConnectionPlayListItem(connectionModel.Connection.DataSourceID, connectionModel.Connection.ID, connectionModel.Connection.GroupMain));
                }
            }

            return base.OnBeforeOKClick();
        }

        #region Properties

        public ConnectionPlayList SelectedConnectionPlayList
        {
            get { return m_selectedConnectionPlayList; }
            set { m_selectedConnectionPlayList = value; }
        }

        [Export("title")]
        public string TitleHeader
        {
            // With no default play list, the wizard title is shown. With a default named "Daily",
            // the title comes from formatting DefaultPlayListX with "Daily".
            get { return string.IsNullOrEmpty(OptionManager.Options.DefaultPlayList) ? UIResources.FrmLastOpenedPlayList_WizardTitle : string.Format(MsgResources.DefaultPlayListX, OptionManager.Options.DefaultPlayList); }
        }

        public new LastOpenedPlayListView View
        {
            get { return (LastOpenedPlayListView)base.View; }
        }

        [Export("listModel")]
        NSMutableArray ConnectionsList
        {
            get { return m_connectionsList; }
            set { m_connectionsList = value; }
        }
        #endregion

		public class SelectedConnectionModel : ConnectionModel
		{
			#region Variables

            private bool m_selected;
			
			#endregion			

			public SelectedConnectionModel(Connection connection) : base(connection)
			{
                // Every connection starts checked, so clicking OK without changes puts all loaded
                // connections into the play list.
                m_selected = true;
			}

            #region Properties

            [Export("selected")]
            public bool Selected
            {
                get { return m_selected; }
                set { m_selected = value; }
            }
            
            #endregion
		}

	}
    #endregion
}
