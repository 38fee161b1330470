using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Daldevel.RemoteDesktopManager.Managers;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// View controller that permit to choose multiple options
	/// </summary>
	[Register("MultiSelectTodoStatusViewController")]
	public class MultiSelectTodoStatusViewController : BaseViewController
	{
		#region Field

		/// <summary>
		/// Cache behind Statuses; null until the first read, then reused so check state persists.
		/// </summary>
		private MultiSelectChoice[] _statuses;

		private class MultiSelectChoice : NSObject
		{
			private bool _checked;
			private string _key;
			private TodoStatus? _value;

			public MultiSelectChoice(string key, TodoStatus? value, bool @checked = false)
			{
				this.Key = key;
				this.Value = value;
				this._checked = false;
			}

			[Export("isChecked")]
			public bool IsChecked
			{
				get
				{
					return (this._checked);
				}
				set
				{
					// Wrapping the write in WillChangeValue/DidChangeValue raises key-value
					// observing notifications for "isChecked", so observers of that key see the
					// new state.
					this.WillChangeValue("isChecked");
					this._checked = value;
					this.DidChangeValue("isChecked");
				}
			}

			[Export("key")]
			public string Key
			{
				get { return (this._key); }
				private set { _key = value; }
			}

			public TodoStatus? Value
			{
				get { return (this._value); }
				private set { _value = value; }
			}
		}

		#endregion

		#region property

		[Export("statuses")]
		private MultiSelectChoice[] Statuses
		{
			get
			{
				if (_statuses == null)
				{
					// Ordering is by the enum member name, not by the translated label shown as
					// Key.
					var datas = Enum.GetValues(typeof(TodoStatus)).Cast<TodoStatus>()
													.OrderBy(df => df.ToString())
													.Select(df => new MultiSelectChoice(LocalizationManager.TranslateEnum(df), df))
													.ToArray();
					_statuses = datas;
				}
				return (_statuses);
			}
		}

		public new MultiSelectTodoStatusView View
		{
			get { return (MultiSelectTodoStatusView)base.View; }
		}

		public TodoStatus[] Selected
		{
			get
			{
				// Only checked choices that carry a value are returned, in the same order as
				// Statuses.
				return (from v in this.Statuses.Where(df => df.IsChecked && df.Value.HasValue) select v.Value.Value).ToArray();
			}
		}

		#endregion

		#region Constructor

		// Called when created from unmanaged code
		public MultiSelectTodoStatusViewController(IntPtr handle) : base(handle)
		{
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public MultiSelectTodoStatusViewController(NSCoder coder) : base(coder)
		{
		}

		public MultiSelectTodoStatusViewController(IEnumerable<TodoStatus> selected) : base("MultiSelectTodoStatusViewController", NSBundle.MainBundle)
		{
			this.PopulateSelected(selected);
		}

		#endregion

		#region Method

		/// <summary>
		/// Will preselect the items
		/// </summary>
		/// <param name="selected"></param>
		private void PopulateSelected(IEnumerable<TodoStatus> selected)
		{
			// A null selection leaves every choice unchecked.
			if (selected == null)
				return;
			foreach (var t in this.Statuses.Where(df => df.Value != null && selected.Contains(df.Value.Value)).ToArray())
			{
				t.IsChecked = true;
			}
		}

		#endregion

	}
}
