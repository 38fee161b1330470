using System;
using Foundation;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TodoEditorViewController")]
	public partial class TodoEditorViewController : BaseViewController
    {
        private readonly TodoAssignmentsViewController todoAssignmentsViewController = new TodoAssignmentsViewController();

        private string creationDate;
        private string description;
        /// <summary>
        /// Kept as a non-nullable DateTime and converted to and from NSDate on each DueDate access,
        /// so a cleared date becomes the current time rather than null.
        /// </summary>
        private DateTime dueDate;
        private bool dueDateChecked;
        private string entry;
        private string name;
        private int priority;
        private TodoEntity todo;

        public TodoEditorViewController(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TodoEditorViewController (NSCoder coder) : base(coder)
        {            
        }
        
        public TodoEditorViewController() : base("TodoEditorView", NSBundle.MainBundle)
        {            
        }

        [Outlet]
        private NSView cvAssignments { get; set; }

        [Outlet]
        private NSView cvTask { get; set; }

        private void ReleaseDesignerOutlets()
        {
            if (this.cvAssignments != null)
            {
                this.cvAssignments.Dispose();
                this.cvAssignments = null;
            }

            if (this.cvTask != null)
            {
                this.cvTask.Dispose();
                this.cvTask = null;
            }
        }

        [Export("creationDate")]
        public string CreationDate
        {
            get { return this.creationDate; }
            set
            {
                // Each setter wraps its assignment in WillChangeValue and DidChangeValue with the
                // exported key so Cocoa bindings see the change; the key strings must match the
                // Export names.
                WillChangeValue("creationDate");

                this.creationDate = value;

                DidChangeValue("creationDate");
            }
        }

        [Export("description")]
        public string Description
        {
            get { return this.description; }
            set
            {
                WillChangeValue("description");

                this.description = value;

                DidChangeValue("description");
            }
        }

        [Export("dueDate")]
        public NSDate DueDate
        {
            get { return this.dueDate.ToNSDate(); }
            set
            {
                WillChangeValue("dueDate");

                if (value != null)
                {
                    this.dueDate = value.ToDateTime();
                }
                else
                {
                    this.dueDate = DateTime.Now;
                }

                DidChangeValue("dueDate");
            }
        }

        [Export("dueDateChecked")]
        public bool DueDateChecked
        {
            get { return this.dueDateChecked; }
            set
            {
                WillChangeValue("dueDateChecked");

                this.dueDateChecked = value;

                DidChangeValue("dueDateChecked");
            }
        }

        [Export("entry")]
        public string Entry
        {
            get { return this.entry; }
            set
            {
                WillChangeValue("entry");

                this.entry = value;

                DidChangeValue("entry");
            }
        }

        [Export("name")]
        public string Name
        {
            get { return this.name; }
            set
            {
                WillChangeValue("name");

                this.name = value;

                DidChangeValue("name");
            }
        }

        [Export("priority")]
        public int Priority
        {
            get { return this.priority; }
            set
            {
                WillChangeValue("priority");

                this.priority = value;

                DidChangeValue("priority");
            }
        }

        public new TodoEditorView View => (TodoEditorView) base.View;

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            if (this.todo == null)
            {
                return;
            }

            this.todoAssignmentsViewController.View.Frame = this.cvAssignments.Bounds;            
            this.todoAssignmentsViewController.LoadDataInControls(Kernel.UserService.GetUserNamesForComboBox(), this.todo);
            this.cvAssignments.AddSubview(this.todoAssignmentsViewController.View);
        }
        
        public bool CanSaveFromControls()
        {
            // A null name and an empty name give the same message; any name of length one or more
            // passes, so " " is accepted.
            if (this.name == null)
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.TheEntryNameIsRequired);
                return false;
            }

            if (this.name.Length < 1)
            {
                Kernel.UIService.ShowValidationMessage(MsgResources.TheEntryNameIsRequired);
                return false;
            }

            // Assignments are checked only after the name passes, so at most one failing area
            // reports a message per click.
            if (!this.todoAssignmentsViewController.CanSaveFromControls())
            {
                return false;
            }

            return true;
        }

        public void Initialize(TodoEntity todo)
        {
            this.todo = todo;
            this.LoadFormData();
        }

        public override bool OnBeforeOKClick()
        {
            if (this.CanSaveFromControls())
            {
                this.SaveDataFromControls();
                TodoManager.SaveTodoEntity(ConnectionManager.FindConnection(this.todo.ConnectionID), this.todo);
                return true;
            }

            return false;
        }

        public void SaveDataFromControls()
        {
            if (this.todoAssignmentsViewController == null)
            {
                return;
            }

            if (!this.todoAssignmentsViewController.SaveDataFromControls())
            {
                return;
            }

            this.todo.Name = this.name;
            this.todo.Data = this.description;
            this.todo.Priority = this.priority;
            // The stored date goes through the DueDate getter and back to DateTime; it is kept
            // only while the checkbox is ticked.
            this.todo.DueDate = this.DueDateChecked ? this.DueDate.ToDateTime() : (DateTime?) null;
        }

        private void DueDateCheckToggled()
        {                        
            // Unticks the due date; setting DueDate to null makes dueDate the current time through
            // the setter.
            this.DueDateChecked = false;
            this.DueDate = null;
        }
        
        private void LoadFormData()
        {
            if (this.todo == null)
            {
                this.DueDate = null;
                this.Description = String.Empty;
                this.Name = String.Empty;
                this.Priority = 1;
                this.CreationDate = String.Empty;

                return;
            }

            if (this.todo.DueDate.HasValue)
            {
                this.DueDate = this.todo.DueDate.Value.ToNSDate();
                this.DueDateChecked = true;
            }
            else
            {
                this.DueDateCheckToggled();
                this.DueDateChecked = false;
            }

            this.Name = this.todo.Name;
            Connection connection = ConnectionManager.FindConnection(this.todo.ConnectionID);
            // Shows the connection's formatted name, or an empty string when no connection matches
            // the ID.
            this.Entry = connection != null ? connection.NameFormatted : String.Empty;
            this.Description = this.todo.Data; 
            // The creation date is converted to local time and then formatted as a display string.
            this.CreationDate = FormatManager.FormatDateTime(this.todo.CreationDate.ToLocalTime());
            if (this.todo.Priority == null)
            {
                this.Priority = 1;
            }
            else
            {
                this.Priority = this.todo.Priority.Value;                
            }
        }
    }
}
