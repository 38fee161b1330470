namespace Daldevel.RemoteDesktopManager
{
    using System;
    using System.Collections.Generic;
    using Client;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Entities;
    using Daldevel.RemoteDesktopManager.Managers;
    using Foundation;

    [Register("TodoTableViewController")]
    public class TodoTableViewController : BaseViewController
    {
        private List<TodoEntity> todos = new List<TodoEntity>();

        public TodoTableViewController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TodoTableViewController(NSCoder coder) : base(coder)
        {
        }

        public TodoTableViewController() : base("TodoTableView", NSBundle.MainBundle)
        {
        }

        public new TodoTableView View
        {
            get { return (TodoTableView)base.View; }
        }

        /// <summary>The filter of the last load.</summary>
        public TodoFilter Filter { get; private set; }

        /// <summary>The to-dos shown, as the last load found them.</summary>
        public IList<TodoEntity> Todos
        {
            get { return this.todos; }
        }

        /// <summary>
        /// Loads again the to-dos that the filter selects (none when the data source keeps no to-dos).
        /// </summary>
        public void RefreshData(TodoFilter filter)
        {
            this.Filter = filter ?? new TodoFilter();

            WillChangeValue("todos");
            this.todos = TodoManager.IsSupported
                ? (ConnectionManager.DataSource.Todo.GetTodo(this.Filter) ?? new List<TodoEntity>())
                : new List<TodoEntity>();
            DidChangeValue("todos");
        }
    }
}
