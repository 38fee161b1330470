/*
 * Asks the user which sessions a batch macro should run on. The macro constructor stores the
 * connections and a prompt naming the macro. AwakeFromNib then builds a
 * SelectSessionViewController over those connections, preselects all of them by ID and embeds its
 * view in the gbConnectionsList box. SelectedConnections reads the child's current selection, so
 * it is null until the nib has loaded.
 */
using System;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Client;
using CoreGraphics;
using Foundation;
using System.Linq;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("SelectBatchMacroScriptSessionsViewController")]
	public class SelectBatchMacroScriptSessionsViewController : BaseViewController
	{

		private readonly Connection[] _connectionsToLoad;
		private string _message;
		private SelectSessionViewController _selectSessionController;

		public SelectBatchMacroScriptSessionsViewController (IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectBatchMacroScriptSessionsViewController (NSCoder coder) : base(coder)
		{
		}

        public SelectBatchMacroScriptSessionsViewController(string macroName, Connection[] connectionsToLoad) : base("SelectBatchMacroScriptSessionsView", NSBundle.MainBundle)
        {
            // Stored through the exported message property so the bound label shows the prompt
            // with the macro name inserted.
            message = string.Format(UIResources.lblExecuteXOnTheFollowingSessions, macroName);
	        _connectionsToLoad = connectionsToLoad;
		}

        [Outlet]
	    private NSBox gbConnectionsList { get; set; }

	    private void dispose()
	    {
            if (gbConnectionsList != null)
	        {
	            gbConnectionsList.Dispose();
	            gbConnectionsList = null;
	        }
	    }

        public Connection[] SelectedConnections
        {
	        get
	        {
	            if (_selectSessionController == null)
	                return null;

	            return _selectSessionController.SelectedConnections;
	        }
	    }

        public new SelectBatchMacroScriptSessionsView View => (SelectBatchMacroScriptSessionsView) base.View;

        [Export("message")]
        private string message
        {
            get => _message;
            set
            {
                WillChangeValue("message");
                _message = value;
                DidChangeValue("message");
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

	        _selectSessionController = new SelectSessionViewController(_connectionsToLoad);
	        // Every passed connection starts selected, so SelectedConnections returns all of them
	        // unless the user changes the selection.
	        _selectSessionController.SelectedConnectionGuids = _connectionsToLoad.Select(connection => connection.ID).ToArray();
	        gbConnectionsList.ContentView = _selectSessionController.View;
	    }
	}
}
