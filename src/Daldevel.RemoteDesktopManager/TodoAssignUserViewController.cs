using System;
using System.Collections.Generic;
using System.Linq;

using Foundation;
using AppKit;
using Client;

namespace Daldevel.RemoteDesktopManager
{
	[Register ("TodoAssignUserViewController")]
	public class TodoAssignUserViewController : BaseViewController
	{
		public TodoAssignUserViewController (nint handle):base(handle)
		{
		}

		[Export ("initWithCoder:")]
		public TodoAssignUserViewController (NSCoder coder) : base(coder)
		{
		}

		public TodoAssignUserViewController(Business.Entities.TodoEntity todo) : base("TodoAssignUserView", NSBundle.MainBundle)
		{
			if (todo == null)
				return;

			TodoEntity = todo;

			var userNames = Kernel.UserService.GetUserNamesForComboBox();
			LoadInControls(userNames);
		}

		public Guid SelectedUser
		{
			// With no selection this yields Guid.Empty, which OK then stores as the assignee.
			get { return currentUserName?.Value ?? Guid.Empty; }
		}

		Business.Entities.TodoEntity todoEntity;
		public Business.Entities.TodoEntity TodoEntity
		{
			get { return todoEntity; }
			set { todoEntity = value; }
		}

		public new TodoAssignUserView View
		{
			get { return (TodoAssignUserView)base.View; }
		}

		

		/// <summary>
		/// This derives from NSObject and exports Key so Cocoa bindings can read it as the item's
		/// display text.
		/// </summary>
		class CustomComboBoxItem : NSObject
		{
			public CustomComboBoxItem(String key, Guid value)
			{
				Key = key;
				Value = value;
			}

			[Export("key")]
			public String Key
			{
				get;
				private set;
			}

			public Guid Value
			{
				get;
				private set;
			}
		}

		CustomComboBoxItem currentUserName;

		[Export("currentUserName")]
		CustomComboBoxItem CurrentUserName
		{
			get { return currentUserName; }
			set
			{
				// The Will/DidChangeValue pair notifies key-value observers such as the combo box
				// binding, which otherwise would not refresh.
				WillChangeValue("currentUserName");
				currentUserName = value;
				DidChangeValue("currentUserName");
			}
		}

		CustomComboBoxItem[] userNames;

		[Export("userNames")]
		CustomComboBoxItem[] UserNames
		{
			get { return userNames; }
			set
			{
				WillChangeValue("userNames");
				userNames = value;
				DidChangeValue("userNames");
			}
		}

		public void LoadInControls(List<KeyValuePair<string, Guid>> users)
		{
			UserNames = users.Select(x => new CustomComboBoxItem(x.Key, x.Value)).ToArray();

			// An assignee missing from the list leaves nothing selected.
			var userid = TodoEntity.AssignedToUserID;

			if (userid != null)
			{
				foreach (var t in UserNames)
					if (t.Value == userid.Value)
					{
						CurrentUserName = t;
						break;
					}
			}
		}



		[Action("butCurrentUser_Click:")]
		void butCurrentUser_Click(NSObject sender)
		{
			// This matches by display name and takes the first match; with no match the selection
			// stays unchanged.
			foreach (var t in UserNames)
				if (t.Key == Kernel.SecurityService.CurrentLoggedUserName)
				{
					CurrentUserName = t;
					return;
				}
		}




		public override bool OnBeforeOKClick()
		{
			TodoEntity.AssignedToUserID = SelectedUser;
			return base.OnBeforeOKClick ();
		}
	}
}
