using System;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Properties;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
	/// Controller for the embedded global todo list that we can place on any controller
	/// </summary>
    [Register("EmbeddedGlobalTodoListViewController")]
    public class EmbeddedGlobalTodoListViewController : BaseEmbeddedViewController
    {
		#region Property

		/// <summary>
		/// Layout to display the list
		/// </summary>
        [Outlet]
        AppKit.NSView cvTodoList { get; set; }
        
		/// <summary>
		/// todo list controller to display and edit todo
		/// </summary>
        readonly TodoGlobalListViewController _todoListController = new TodoGlobalListViewController();


        public new EmbeddedGlobalTodoListView View
        {
            get { return (EmbeddedGlobalTodoListView)base.View; }
        }

        #endregion

        #region Constructor/Destructor

        #region Constructor
        #region Construct with handle

        // Called when created from unmanaged code
        public EmbeddedGlobalTodoListViewController(IntPtr handle) : base(handle)
        {

        }

        #endregion

        #region Construct with Nib

        // Called when created directly from a XIB file
        public EmbeddedGlobalTodoListViewController() : base("EmbeddedGlobalTodoListViewController")
        {
        }

        #endregion

        #endregion

        void ReleaseDesignerOutlets()
        {
            if (cvTodoList != null)
            {
                cvTodoList.Dispose();
                cvTodoList = null;
            }
        }

		#endregion

		#region Method

		public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            _todoListController.View.Frame = cvTodoList.Bounds;

            this.cvTodoList.AddSubview(_todoListController.View);
            this.EmbeddedContainer.StandardTitle = UIResources.lblTodo;

        }

		public override void SaveOptions()
        {
            base.SaveOptions();
            if (_todoListController != null)
            {
                _todoListController.SaveOptions();
            }
        }

		public override void SetControlStates()
        {
            base.SetControlStates();
            if (_todoListController != null)
            {
                _todoListController.SetControlStates();
                _todoListController.RefreshData();
            }
        }
		#endregion
	}
}
