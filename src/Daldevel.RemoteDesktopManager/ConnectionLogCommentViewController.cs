using System;
using AppKit;
using Client;
using Foundation;

namespace Daldevel.RemoteDesktopManager
{
	[Register("ConnectionLogCommentViewController")]
	public class ConnectionLogCommentViewController : BaseViewController
	{
		private string _connectionName;
		private string _message;
		private string _notes;
		private NSDate _startDate;
		private NSDate _endDate;
		private bool _hasEndDate;

		#region Constructors

		public ConnectionLogCommentViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ConnectionLogCommentViewController(NSCoder coder) : base(coder)
		{
		}

		public ConnectionLogCommentViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
		{
		}

		public ConnectionLogCommentViewController() : base(nameof(ConnectionLogCommentViewController), NSBundle.MainBundle)
		{
		}

		#endregion

		[Export("connectionName")]
		public string ConnectionName
		{
			get { return _connectionName; }
			set
			{
				WillChangeValue("connectionName");
				_connectionName = value;
				DidChangeValue("connectionName");
			}
		}

		[Export("message")]
		public string Message
		{
			get { return _message; }
			set
			{
				WillChangeValue("message");
				_message = value;
				DidChangeValue("message");
			}
		}

		[Export("notes")]
		public string Notes
		{
			get { return _notes; }
			set
			{
				WillChangeValue("notes");
				_notes = value;
				DidChangeValue("notes");
			}
		}

		[Export("startDate")]
		public NSDate StartDate
		{
			get { return _startDate; }
			set
			{
				WillChangeValue("startDate");
				_startDate = value;
				DidChangeValue("startDate");
			}
		}

		[Export("endDate")]
		public NSDate EndDate
		{
			get { return _endDate; }
			set
			{
				WillChangeValue("endDate");
				_endDate = value;
				DidChangeValue("endDate");
			}
		}

		/// <summary>The comment covers a period that has an end.</summary>
		[Export("hasEndDate")]
		public bool HasEndDate
		{
			get { return _hasEndDate; }
			set
			{
				WillChangeValue("hasEndDate");
				_hasEndDate = value;
				DidChangeValue("hasEndDate");
			}
		}

		public void LoadDataInControls(string connectionName, DateTime startDate, DateTime endDate)
		{
			ConnectionName = connectionName;
			StartDate = startDate.ToNSDate();
			EndDate = endDate.ToNSDate();
		}

		/// <summary>
		/// A comment needs its message, and a period that does not end before it starts.
		/// </summary>
		public override bool OnBeforeOKClick()
		{
			if (string.IsNullOrWhiteSpace(Message))
			{
				return false;
			}

			if (HasEndDate && StartDate != null && EndDate != null && EndDate.ToDateTimeUtc() < StartDate.ToDateTimeUtc())
			{
				return false;
			}

			return base.OnBeforeOKClick();
		}
	}
}
