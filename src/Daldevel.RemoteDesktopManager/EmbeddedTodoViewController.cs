using System;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("EmbeddedTodoViewController")]
	public class EmbeddedTodoViewController : BaseEmbeddedViewController
    {
        private readonly TodoTableViewController todoTableView = new TodoTableViewController();

        public EmbeddedTodoViewController(nint handle) : base(handle)
        {
        }

        /// <summary>
        /// Loads the "EmbeddedTodoView" nib by name and keeps the connection so AwakeFromNib can
        /// put its name into the panel title.
        /// </summary>
        public EmbeddedTodoViewController(Connection connection) : base("EmbeddedTodoView")
        {
            this.Connection = connection;            
        }

        [Outlet]
        private NSView cvTodos { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (this.cvTodos != null)
            {
                this.cvTodos.Dispose();
                this.cvTodos = null;
            }
        }

        public TodoTableViewController TodoTableView => this.todoTableView;

        public new EmbeddedTodoView View => (EmbeddedTodoView) base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            this.AddConnectionToTitle(this.Connection);

            if (this.todoTableView == null)
            {
                return;
            }

            // The frame is copied from the placeholder's bounds, so the table fills cvTodos
            // starting at its origin.
            this.todoTableView.View.Frame = this.cvTodos.Bounds;
            this.cvTodos.AddSubview(this.todoTableView.View);
        }

        private void AddConnectionToTitle(Connection connection)
        {
            // The title is left unchanged when there is no connection or no embedded container.
            if (connection != null)
            {
                if (this.EmbeddedContainer != null)
                {
                    this.EmbeddedContainer.StandardTitle = UIResources.lblTodo + " - " + connection.NameExpanded;
                }
            }
        }
    }
}
