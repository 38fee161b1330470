using System;
using System.Linq;
using System.Collections.Generic;
using Foundation;
using AppKit;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Services;
using Kernel = Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;
using Client;
using Client.Scaffolds;
using System.Security.Cryptography;
using Daldevel.Sparkle;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TodoAssignmentsViewController")]
	public partial class TodoAssignmentsViewController : BaseViewController
    {
        string comment;
        TodoStatus status;
        UserNameKVP currentUserName;
        bool isUserSupported;
        NSArray statuses;
        /// <summary>
        /// The entity handed to LoadDataInControls; SaveDataFromControls writes into it directly,
        /// so it is null until a load has happened.
        /// </summary>
        TodoEntity todo;
        UserNameKVP[] userNames;

        public TodoAssignmentsViewController (nint handle) : base (handle)
		{
		}

        [Export ("initWithCoder:")]
        public TodoAssignmentsViewController (NSCoder coder) : base(coder)
        {            
        }


        public TodoAssignmentsViewController() : base("TodoAssignmentsView", NSBundle.MainBundle)
        {
            
        }

        [Export ("currentStatus")]
        public Client.Scaffolds.EnumValueModel CurrentStatus
        {
            get
            {
                // Looks the stored status up in the current Statuses list, so it returns null when
                // that status was filtered out of the list.
                return this.Statuses.ToManagedArray<EnumValueModel>().FirstOrDefault(s => s.Value == (int) this.status);
            }
            set
            {
                WillChangeValue("currentStatus");

                if (value == null || !Enum.IsDefined(typeof(TodoStatus), value.Value))
                {
                    this.status = TodoStatus.NotStarted;
                }
                else
                {
                    this.status = (TodoStatus)value.Value;
                }

                DidChangeValue("currentStatus");
            }
        }

        [Export("comment")]
        public string Comment
        {
            get { return this.comment; }
            set
            {
                WillChangeValue("comment");

                this.comment = value;

                DidChangeValue("comment");
            }
        }

        [Export("isUserSupported")]
        public bool IsUserSupported
        {
            get { return this.isUserSupported; }
            set
            {
                WillChangeValue("isUserSupported");

                this.isUserSupported = value;

                DidChangeValue("isUserSupported");
            }
        } 

        public Guid SelectedUser
        {
            // Gives Guid.Empty when assignment is unsupported or no user is picked;
            // SaveDataFromControls stores that value as a non-null AssignedToUserID.
            get { return (this.IsUserSupported && this.currentUserName != null) ? this.currentUserName.Value : Guid.Empty; }
        }

        [Export("currentUserName")]
        UserNameKVP CurrentUserName
        {
            get { return this.currentUserName; }
            set
            {
                WillChangeValue("currentUserName");

                this.currentUserName = value;

                DidChangeValue("currentUserName");
            }
        }
        
        [Export("statuses")]
        public NSArray Statuses
        {
            get
            {
                if (this.statuses == null)
                {
                    // Until LoadDataInControls replaces it, the list is built lazily with no
                    // statuses filtered out.
                    this.statuses = UIHelper.GetEnumValues<TodoStatus>();
                }

                return this.statuses;
            }
            set
            {
                WillChangeValue("statuses");

                this.statuses = value;

                DidChangeValue("statuses");
            }
        }
                        
        [Export("userNames")]
        UserNameKVP[] UserNames
        {
            get { return this.userNames; }
            set
            {
                WillChangeValue("userNames");

                this.userNames = value;

                DidChangeValue("userNames");
            }
        }

        [Action("butCurrentUser_Click:")]
        void HandleButCurrentUserClick(NSObject sender)
        {
            // Needs UserNames to be filled by LoadDataInControls. The first case-insensitive name
            // match wins, and with no match the current selection is left unchanged.
            foreach (var userName in this.UserNames)
            {
                if (string.Compare(userName.Key, Kernel.SecurityService.CurrentLoggedUserName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    this.CurrentUserName = userName;
                    break;
                }
            }
        }

        /// <summary>
        /// Return if data from TodoAssignmentsViewController can be accepted
        /// </summary>
		public bool CanSaveFromControls()
		{
            // A user is required only when the security source supports users; otherwise any state
            // passes.
            if (this.IsUserSupported)
            {
                if (this.currentUserName == null)
                {
                    Kernel.UIService.ShowValidationMessage(MsgResources.TheUserIsRequired);
                    return false;
                }
            }

			return true;
		}
        
        public new TodoAssignmentsView View => (TodoAssignmentsView)base.View;

        public void LoadDataInControls(List<KeyValuePair<string, Guid>> users, TodoEntity todo)
        {
            this.todo = todo;

            // By default, NotSpecified and Completed are hidden from the choices.
            TodoStatus[] blackListStatus = new TodoStatus[] { TodoStatus.NotSpecified, TodoStatus.Completed };
            TodoStatus entryTodoStatus = TodoStatus.NotStarted;

            if (todo.Status.HasValue)
            {
                if (todo.StatusValue == TodoStatus.Completed)
                {
                    blackListStatus = new TodoStatus[1];
                }

                if (todo.StatusValue == TodoStatus.NotSpecified)
                {
                    // This rewrites the passed entity itself, even if the form is never saved.
                    todo.Status = (int) TodoStatus.NotStarted;
                }

                entryTodoStatus = todo.StatusValue;
            }

            // get enum status but filter by status validity
            EnumValueModel[] tempStatus = UIHelper.GetEnumValues<TodoStatus>(blackListStatus).ToManagedArray();

            // sort status enum alphabetically
            Array.Sort(tempStatus, (r, x) => string.Compare(r.Text, x.Text, StringComparison.OrdinalIgnoreCase));

            // The status array is widened to object[] before it is handed to NSArray.FromObjects.
            object[] o = tempStatus;

            // Statuses must be set before CurrentStatus, because the CurrentStatus getter searches
            // Statuses when the change notification fires.
            this.Statuses = NSArray.FromObjects(o);
            this.CurrentStatus = tempStatus.FirstOrDefault(s => s.Value == (int) entryTodoStatus);
            this.Comment = todo.Comment;

            // add the users to the list
            this.UserNames = users.Select(s => new UserNameKVP(s.Key, s.Value)).ToArray();

            // If no entry has the stored id, the previous selection stays in place, which is null
            // on a first load.
            if (todo.AssignedToUserID.HasValue)
            {
                foreach (var userName in this.UserNames)
                {
                    if (userName.Value == todo.AssignedToUserID.Value)
                    {
                        this.CurrentUserName = userName;
                        break;
                    }
                }
            }

            // Set last, and false whenever there is no security data source.
            this.IsUserSupported = Kernel.SecurityService.SecurityDataSource != null && Kernel.SecurityService.SecurityDataSource.IsUserSupported;
        }

        /// <summary>
        /// Does no validation of its own and always returns true, so CanSaveFromControls has to be
        /// checked first.
        /// </summary>
        public bool SaveDataFromControls()
        {            
            this.todo.Status = (int)this.status;
            this.todo.Comment = this.Comment;
            this.todo.AssignedToUserID = this.SelectedUser;
           
            return true;
        }

        /// <summary>
        /// An NSObject, so instances can sit in bound arrays. Only Key is exported for display, and
        /// Value holds the user id used for matching and saving.
        /// </summary>
        private class UserNameKVP : NSObject
        {
            string key;
            Guid value;

            public UserNameKVP(string key, Guid value)
            {
                this.Key = key;
                this.Value = value;
            }

            [Export("key")]
            public string Key { get { return this.key; } private set { this.key = value; } }

            public Guid Value { get { return this.value; } private set { this.value = value; } }
        }
    }
}
